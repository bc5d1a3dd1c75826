/*
 * Builds the launcher's icons from the experimentList array in ExpirimentInfo.json, passing each
 * icon its label and the folder name StartOnExpiriment launches from, and filters icons by search
 * text. It sets the registry flag staterState to true once the icons exist and to false on quit.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoProtectToUse : MonoBehaviour {
    public GameObject OtherExpirimentHadOn;
    //实验图标父级
    public Transform IcoParent;
    //实验图标脚本
    public Transform IcoPrefab;
    //保存下载列表
    string[] downLoadList;
    //配置信息
    MyJSON expirimentInfo = new MyJSON();

    private void Awake()
    {
        expirimentInfo.SetPath(Application.streamingAssetsPath + "/ExpirimentInfo.json");

        // Loaded in Awake so the list is ready when Start builds the icons.
        downLoadList = expirimentInfo.GetStringArray("experimentList");
    }

    // Use this for initialization
    void Start ()
    {               
        //安排图标
        InstanceIco();
    }

    /// <summary>
    /// 指定图标
    /// </summary>
    void InstanceIco()
    {
        //删除所有子物体
        for(int i =0;i<IcoParent.childCount;i++)
            Destroy(IcoParent.GetChild(i).gameObject);

        // Destroy takes effect at the end of the frame, so childCount stays fixed while the loop
        // above runs and every old child is removed.
        for (int i = 0; i < downLoadList.Length; i++)
        {


            Transform instance = Instantiate(IcoPrefab, Vector3.zero, Quaternion.identity, IcoParent);

            string fulName = downLoadList[i];
            // Each entry is split at its first colon, so "Optics:exp01" gives the label Optics and
            // zip name exp01; an entry with no colon makes Substring throw.
            int firstIndex = fulName.IndexOf(':');
            string originalName = fulName.Substring(0, firstIndex);
            string zipName = fulName.Substring(firstIndex + 1);
            
            // The object name equals the label, which is what SearchIco matches against.
            instance.name = originalName;
            instance.GetChild(0).GetComponent<Text>().text = originalName;
            
            instance.GetComponent<StartOnExpiriment>().SetZipName(zipName);
            instance.GetComponent<StartOnExpiriment>().OtherExpirimentHadOn = OtherExpirimentHadOn;


        }


        //进入程序后设置为true 表示Starter监测到了程序
        SetSoftWareInfo.GetInstace().SetKeyAndValue("staterState", "true");

    }

    public void SearchIco(string name)
    {
        if (name == string.Empty)
        {
            for (int i = 0; i < IcoParent.childCount; i++)
            {
                IcoParent.GetChild(i).gameObject.SetActive(true);
            }
            return;
        }

        for (int i = 0; i < IcoParent.childCount; i++)
        {
            if (!IcoParent.GetChild(i).name.Contains(name))
            {
                IcoParent.GetChild(i).gameObject.SetActive(false);
            }
            else
            {
                IcoParent.GetChild(i).gameObject.SetActive(true);
            }
        }
    }

    private void OnApplicationQuit()
    {
        SetSoftWareInfo.GetInstace().SetKeyAndValue("staterState", "false");
    }
}
