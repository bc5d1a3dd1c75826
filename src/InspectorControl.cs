/*
 * Drives a settings panel: filters the children of Content by name, quits the application, and
 * shows or stores the serverIP value held in downLoadInfo's MyJSON.
 */
using UnityEngine;
using UnityEngine.UI;
public class InspectorControl : MonoBehaviour
{
    public DefaultWebDownLoad downLoadInfo;
    public Transform Content;
    public InputField ipInput;
	void Start ()
    {
		
	}
    /// <summary>
    /// Empty text shows every child; otherwise a child stays visible only if its name contains the
    /// text, compared case-sensitively.
    /// </summary>
    public void SearchIco(string name)
    {
        if (name == string.Empty)
        {
            for (int i = 0; i < Content.childCount; i++)
            {
                Content.GetChild(i).gameObject.SetActive(true);
            }
            return;
        }
        for (int i = 0; i < Content.childCount; i++)
        {
            if (!Content.GetChild(i).name.Contains(name))
            {
                Content.GetChild(i).gameObject.SetActive(false);
            }
            else
            {
                Content.GetChild(i).gameObject.SetActive(true);
            }
        }
    }
    
    public void ExitGame()
    {
        Application.Quit();
    }
    public void GetIpValue()
    {
        // A missing key shows "0", the fallback of MyJSON.GetString.
        ipInput.text = downLoadInfo.myJson.GetString("serverIP");
    }
    public void SetIPInfo()
    {
        // SetValue also rewrites the JSON file, so the new address is saved before ConnectionFunc
        // runs.
        downLoadInfo.myJson.SetValue("serverIP", ipInput.text);
        downLoadInfo.ConnectionFunc();
    }
}
