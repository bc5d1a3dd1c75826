/*
 * Drives one experiment icon: it shows whether the extracted folder exists, and a double click
 * either downloads and extracts the experiment through the shared DefaultWebDownLoad or launches
 * its executable. InstanceIco calls SetName and InitInfo right after instantiating, before Start
 * looks up the downloader by the DownLoad tag, so InitInfo must not use downLoadFunc. A download
 * runs two coroutines in turn: one mirrors the downloader's percent, and one waits for myInfo to
 * leave the download and extraction states before refreshing the sprite. Deleting removes the
 * extracted folder and resets the icon after a three-second notice.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
public class Ico_defaultWebFunc : MonoBehaviour
{
    #region  状态说明
    /// <summary>
    /// 状态0      Dont   状态表示尚未下载
    /// 状态1      Had  状态表示已经进行了下载以及解压操作
    /// </summary>
    public Sprite DontDownSprite;
    public Sprite HadDownSprite;
    #endregion
    public StateInfo myState = StateInfo.DontDown;

    /// <summary>
    /// 实验的名称(
    /// </summary>
    string expirimentName;
    /// <summary>
    /// Stays null until Start, so it is unset during InitInfo.
    /// </summary>
    DefaultWebDownLoad downLoadFunc;

    /// <summary>
    /// 压缩包的名称(只包含其中文件名，必须是ZIP压缩类型)
    /// 例如： 细胞.zip
    /// </summary>
    string zipName;
    #region 内嵌描述
    public Text nameText;
    #endregion

    #region 下载进度提示
    public GameObject LoadTip;
    public Text loadPercent;
    #endregion

    #region 文件解压进度提示
    public GameObject unZipObj;
    public Image loadingImg;
    #endregion

    void Start()
    {
        // Needs an active object tagged DownLoad that carries DefaultWebDownLoad; otherwise
        // GetComponent is called on null and throws.
        downLoadFunc = GameObject.FindGameObjectWithTag("DownLoad").GetComponent<DefaultWebDownLoad>();
    }


    public void SetName(string _name)
    {
        nameText.text = _name;
    }

    #region 压缩包提示
    public GameObject deleteBtn;
    #endregion


    #region 判断自己文件夹是否存在，存在则表示已经下载了
    /// <summary>
    /// 传入实验压缩包的名称
    /// </summary>
    /// <param name="_zipName"></param>
    public void InitInfo(string _zipName)
    {
        zipName = _zipName;
        // The search is recursive and matches folder names only, so a folder named zipName at any
        // depth marks the icon as HadDown.
        FindFile(Application.streamingAssetsPath + "/FTPDownLoad/Expiriments");
    }
    /// <summary>
    /// 遍历文件夹，查找实验 的压缩包名称是否 与 文件夹名称一致  若一致则设置文件状态
    /// </summary>
    /// <param name="dir"></param>
    void FindFile(string dir)
    {
        DirectoryInfo din = new DirectoryInfo(dir);

        // A missing Expiriments folder makes GetDirectories throw. The error is swallowed and the
        // icon keeps its current state.
        try
        {
            foreach (DirectoryInfo d in din.GetDirectories())
            {
                // Every recursive call ends with SetState, and myState is only ever raised to
                // HadDown here, never reset. The top-level call applies the final state last.
                FindFile(d.FullName);
                if (d.Name == zipName)//*****在指定的路径中进行查找,若找到与其名称相同的文件夹，则设置状态为 HadDown
                {
                    myState = StateInfo.HadDown;
                }
            }
        }
        catch (System.Exception)
        {
        }

        SetState();
    }
    #endregion

    #region 设置状态
    /// <summary>
    /// 可能的实验执行包含的状态
    /// </summary>
    public enum StateInfo
    {
        /// <summary>
        /// 还未进行下载
        /// </summary>
        DontDown = 0,

        /// <summary>
        /// 已经下载并解压到对应文件夹
        /// </summary>
        HadDown = 1,
    }
    /// <summary>
    /// DontDown shows a gray name and hides the delete button; HadDown shows a white name and the
    /// delete button.
    /// </summary>
    private void SetState()
    {
        switch (myState)
        {
            case StateInfo.DontDown:
                GetComponent<Image>().sprite = DontDownSprite;
                nameText.color = Color.gray;
                deleteBtn.SetActive(false);
                break;
            case StateInfo.HadDown:
                GetComponent<Image>().sprite = HadDownSprite;
                nameText.color = Color.white;
                deleteBtn.SetActive(true);
                break;
            default:
                break;
        }
    }
    #endregion

    #region 触发
    /// <summary>
    /// Not downloaded: starts the download. Downloaded: launches the experiment unless a process
    /// starting with ZALLAFEN is already running, in which case the downloader shows its tip.
    /// </summary>
    public void DoubleClickFunc()
    {
        switch (myState)
        {
            case StateInfo.DontDown:
                DownExpirimentFromServer();
                break;

            case StateInfo.HadDown:
                if (CanUse())
                {
                    OpenExpiriment();
                }
                else
                {
                    print("已有其它 EXE打开");
                    downLoadFunc.OtherExpirimentHadOn();
                }
                break;

            default:
                break;
        }
    }
    #endregion

    #region 判断是否有实验打开
    /// <summary>
    /// 判断是否有实验打开
    /// </summary>
    /// <returns></returns>
    private bool CanUse()
    {
        // Same check as DefaultWebDownLoad.CanUse: any process name whose first eight characters
        // are ZALLAFEN blocks the launch.
        System.Diagnostics.Process[] tasklist = System.Diagnostics.Process.GetProcesses();
        for (int i = 0; i < tasklist.Length; i++)
        {
            string tempname = tasklist[i].ProcessName;
            if (tempname.Length >= 8)
            {
                tempname = tempname.Substring(0, 8);
                if (tempname == "ZALLAFEN")
                {
                    //已经占用了
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// 判断是否是自己打开的
    /// </summary>
    /// <returns></returns>
    private bool SelfOpend()
    {
        System.Diagnostics.Process[] tasklist = System.Diagnostics.Process.GetProcesses();
        for (int i = 0; i < tasklist.Length; i++)
        {
            string tempname = tasklist[i].ProcessName;
            // ProcessName has no .exe suffix, so this matches the zipName.exe started by
            // OpenExpiriment.
            if (tempname == zipName)
            {
                //自己的版本在上面打开着
                return true;
            }
        }
        return false;
    }
    #endregion

    #region 下载进度要显示的物体

    /// <summary>
    /// 将实验压缩包下载下来
    /// </summary>
    private void DownExpirimentFromServer()
    {
        print(zipName);
        // The try guards only the start of the download. Errors inside the coroutines are not
        // caught here.
        try
        {
            downLoadFunc.DownLoadWithName(zipName);
            StartCoroutine(ShowLoadPercent());
        }
        catch
        {
            print("目标不存在");
        }
    }

    IEnumerator GetStateInfo()
    {
        // Starts only after percent reaches 100. The two-second pause before extraction keeps
        // myInfo at DownLoading, so the loop does not end early.
        while (downLoadFunc.myInfo == DefaultWebDownLoad.StateInfo.DownLoading
            || downLoadFunc.myInfo == DefaultWebDownLoad.StateInfo.UnZip)
        {
            yield return new WaitForEndOfFrame();
        }
        //隐藏进度提示，下载解压完成则切换物体的状态为 HadDown
        unZipObj.SetActive(false);
        loadingImg.gameObject.SetActive(false);
        // Completed gives HadDown; normal, which follows a failed download, gives DontDown.
        myState = downLoadFunc.myInfo == DefaultWebDownLoad.StateInfo.Completed ? StateInfo.HadDown : StateInfo.DontDown;
        SetState();
    }

    /// <summary>
    /// 打开对应的实验程序
    /// </summary>
    private void OpenExpiriment()
    {
        myState = StateInfo.HadDown;
        // One Process per icon is reused for each launch. The path is
        // Expiriments/zipName/zipName.exe, a folder that FindFile would also find.
        myProcess.StartInfo.FileName = Application.streamingAssetsPath + "/FTPDownLoad/Expiriments/" + zipName + "/" + zipName + ".exe";
        myProcess.Start();
    }

    System.Diagnostics.Process myProcess = new System.Diagnostics.Process();



    IEnumerator ShowLoadPercent()
    {
        loadingImg.gameObject.SetActive(true);
        LoadTip.SetActive(true);

        // Loops until the rounded percent reaches 100, so 99.6 already ends it. fillAmount takes
        // the fraction from 0 to 1.
        while (Mathf.RoundToInt(downLoadFunc.GetPercent()) < 100)
        {
            float vl = downLoadFunc.GetPercent();
            loadingImg.fillAmount = vl / 100;
            loadPercent.text = Mathf.RoundToInt(vl).ToString() + "%";
            yield return new WaitForEndOfFrame();
        }
        LoadTip.SetActive(false);//关闭显示进度的提示
        unZipObj.SetActive(true);
        // Hands over to GetStateInfo, which waits for extraction to finish.
        StartCoroutine(GetStateInfo());
    }

    /// <summary>
    /// 删除开始对指定的实验，压缩包进行操作
    /// </summary>
    public void DeleteExpiriment()
    {
        // Refuses while a process named zipName is running, and shows the downloader's tip
        // instead.
        if (SelfOpend())
        {
            downLoadFunc.CanotDelete();
            return;
        }
        // The folder below is deleted at once in this frame. The coroutine only shows the notice
        // for three seconds and then resets the icon to DontDown.
        StartCoroutine(WaitforDelete());


        string delete_path = Application.streamingAssetsPath + "/FTPDownLoad/Expiriments/" + zipName;
        DeleteFolder(delete_path);
    }

    public GameObject deltetingOBJ;//正在删除的提示

    IEnumerator WaitforDelete()
    {
        downLoadFunc.MaskObj.SetActive(true);
        deltetingOBJ.SetActive(true);
        yield return new WaitForSeconds(3f);
        downLoadFunc.MaskObj.SetActive(false);
        deltetingOBJ.SetActive(false);
        myState = StateInfo.DontDown;
        SetState();

    }

    //删除指定文件夹及其中的所有文件和子文件夹
    public void DeleteFolder(string dir)
    {
        if (Directory.Exists(dir))         //如果存在这个文件夹删除之 
        {

            // Files are deleted one by one and subfolders recursively before the folder itself is
            // removed.
            foreach (string d in Directory.GetFileSystemEntries(dir))
            {
                if (File.Exists(d))
                {
                    File.Delete(d);
                }
                else
                    DeleteFolder(d);//删除文件夹
            }
          
            Directory.Delete(dir, true); //删除文件夹    
        }

    }

    #endregion
}
