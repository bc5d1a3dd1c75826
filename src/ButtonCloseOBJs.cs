/*
 * Hides every object in closedObjs when the Button on this object is clicked, then sends the
 * method name in funcName as a message to funcObj if one is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonCloseOBJs : MonoBehaviour
{
    public GameObject funcObj;
    public string funcName;
    public GameObject[] closedObjs;
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(CloseObj);
    }
    void CloseObj()
    {
        for (int i = 0; i < closedObjs.Length; i++)
        {
            closedObjs[i].SetActive(false);
        }
        if(funcObj)
        { 
            // DontRequireReceiver keeps the call silent when nothing on funcObj has a method
            // called funcName.
            funcObj.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
        }
    }


}
