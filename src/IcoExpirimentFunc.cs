/*
 * Drives one experiment icon in a list. It checks whether a folder named after the experiment
 * exists under the streaming-assets download directory and shows either the downloaded or the
 * not-downloaded look. On double-click it either starts a download through the shared
 * DefaultWebDownLoad component or launches the experiment's exe. ShowLoadPercent polls download
 * progress each frame, then hands off to GetStateInfo to wait out the unzip and settle the final
 * state. Start must have found the downloader, and InitInfo must have set zipName, before clicks
 * or deletes arrive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;

public class IcoExpirimentFunc : MonoBehaviour {
    public Sprite DontDownSprite;//图标未下载精灵
    public Sprite HadDownSprite;//图标已下载精灵
    public Text nameText;//实验名字文本
    public GameObject LoadTip;//下载提示
    public Text loadPercent;//下载进度
    public GameObject unZipObj;//解压中提示
    public Image loadingImg;//加载条背景
    /// <summary>
    /// One Process object is reused for every launch, and only its FileName is set before each
    /// Start.
    /// </summary>
    private System.Diagnostics.Process myProcess = new System.Diagnostics.Process();

    public GameObject deleteBtn;//删除按钮

    private string expirimentName;

    private DefaultWebDownLoad downLoadFunc;

    private string zipName;//需要下载的压缩包名


    public StateInfo myState;

    public enum StateInfo
    {
        //未下载
        DontDown,
        //已下载
        HadDown
    }
    void Start()
    {
        // Every member that touches downLoadFunc relies on this lookup having found an object
        // tagged DownLoad.
        downLoadFunc = GameObject.FindGameObjectWithTag("DownLoad").GetComponent<DefaultWebDownLoad>();
    }
    //设置名字
    public void SetName(string _name)
    {
        nameText.text = _name;
    }

    public void InitInfo(string _zipName)
    {
        zipName = _zipName;
        FindFile(Application.streamingAssetsPath + "/FTPDownLoad/Expiriments");
    }

    /// <summary>
    /// Recurses through subfolders at any depth, so a matching folder nested deeper also counts as
    /// downloaded. It never sets DontDown, so an earlier HadDown stays. Exceptions such as a
    /// missing root directory are swallowed. SetState runs once per recursive call, not just once.
    /// </summary>
    void FindFile(string dir)
    {
        DirectoryInfo fatherFolder = new DirectoryInfo(dir);
        try
        {
            foreach (DirectoryInfo folder in fatherFolder.GetDirectories())
            {
                FindFile(folder.FullName);
                if (folder.Name == zipName)
                {
                    myState = StateInfo.HadDown;
                }
            }
        }
        catch (Exception)
        {
        }
        SetState();
    }

    void SetState()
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
        }
    }
    //鼠标双击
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
        }
    }

    /// <summary>
    /// Blocks launching when any running process name begins with the eight characters "ZALLAFEN".
    /// For example, "ZALLAFEN_Exp1" is cut to "ZALLAFEN" and returns false. Names shorter than
    /// eight characters are skipped so that Substring cannot throw.
    /// </summary>
    bool CanUse()
    {
        System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
        for (int i = 0; i < processes.Length; i++)
        {
            string processStr = processes[i].ProcessName;
            if (processStr.Length >= 8)
            {
                processStr = processStr.Substring(0, 8);
                if (processStr == "ZALLAFEN")
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Matches the whole process name against zipName. That is the name the exe started by
    /// OpenExpiriment runs under, because its file is zipName.exe and process names omit the
    /// extension.
    /// </summary>
    bool SelfOpend()
    {
        System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
        for (int i = 0; i < processes.Length; i++)
        {
            string processStr = processes[i].ProcessName;
            if (processStr==zipName)
            {
                return true;
            }
        }
        return false;
    }

    void DownExpirimentFromServer()
    {
        print(zipName);
        // Only exceptions thrown synchronously by DownLoadWithName are caught. When one is thrown,
        // the progress coroutine is not started.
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
        // Any downloader state other than DownLoading or UnZip ends the wait. Only Completed leads
        // to HadDown; every other state resets the icon to DontDown.
        while (downLoadFunc.myInfo == DefaultWebDownLoad.StateInfo.DownLoading || downLoadFunc.myInfo == DefaultWebDownLoad.StateInfo.UnZip)
        {
            yield return new WaitForEndOfFrame();
        }
        unZipObj.SetActive(false);
        loadingImg.gameObject.SetActive(false);
        myState = downLoadFunc.myInfo == DefaultWebDownLoad.StateInfo.Completed ? StateInfo.HadDown : StateInfo.DontDown;
        SetState();
    }

    

    void OpenExpiriment()
    {
        myState = StateInfo.HadDown;
        myProcess.StartInfo.FileName = Application.streamingAssetsPath + "/FTPDownLoad/Expiriments/" + zipName + "/" + zipName + ".exe";
        myProcess.Start();
    }
    public GameObject deltetingOBJ;
    IEnumerator ShowLoadPercent()
    {
        loadingImg.gameObject.SetActive(true);
        LoadTip.SetActive(true);
        // The percent is treated as 0 to 100 and divided by 100 for fillAmount. The loop ends once
        // the rounded value reaches 100, so 99.5 already counts as done.
        while (Mathf.RoundToInt(downLoadFunc.GetPercent()) < 100)
        {
            float temp = downLoadFunc.GetPercent();
            loadingImg.fillAmount = temp / 100;
            loadPercent.text = Mathf.RoundToInt(temp).ToString() + "%";
            yield return new WaitForEndOfFrame();
        }
        LoadTip.SetActive(false);
        unZipObj.SetActive(true);
        StartCoroutine(GetStateInfo());
    }

    public void DeleteExpiriment()
    {
        if (SelfOpend())
        {
            downLoadFunc.CanotDelete();
            return;
        }

        // The folder is deleted synchronously right after this starts. The coroutine only covers
        // the UI for three seconds and then sets DontDown whatever the deletion did.
        StartCoroutine(WaitforDelete());

        string dir = Application.streamingAssetsPath + "/FTPDownLoad/Expiriments/" + zipName;
        DeleteFolder(dir);
    }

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

    /// <summary>
    /// Deletes files one by one and recurses into subfolders before removing the directory itself.
    /// A path that does not exist is ignored.
    /// </summary>
    public void DeleteFolder(string dir)
    {
        if (Directory.Exists(dir))
        {
            foreach (string file in Directory.GetFileSystemEntries(dir))
            {
                if (File.Exists(file))
                    File.Delete(file);
                else
                    DeleteFolder(file);
            }
            Directory.Delete(dir, true);
        }
   }


}
