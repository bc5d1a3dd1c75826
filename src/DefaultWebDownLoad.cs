/*
 * Builds the experiment icon list from a local JSON file, checks that the HTTP server named in a
 * second JSON file answers, and downloads and extracts an experiment's zip on request. Awake binds
 * both JSON files. ConnectionFunc runs at Start and again after the IP setting is saved; it
 * rebuilds URLs and paths, then starts a coroutine that shows either the icons or a cannot-connect
 * panel. An icon calls DownLoadWithName, which fetches the zip with WWW, writes it under
 * StreamingAssets, runs the bundled 7z.exe to extract it and deletes the zip. Progress and myInfo
 * are public so icons can poll them each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

/// <summary>
/// 实验列表的获取：实验列表来自本地的实验信息表，
///				 实验的压缩包(.zip结尾)通过 HTTP 从服务器下载并解压
/// </summary>
public class DefaultWebDownLoad : MonoBehaviour
{
    #region  变量
    /// <summary>
    /// Shown over the UI during a download and extraction; icons also show it while a deletion
    /// notice is up.
    /// </summary>
    public GameObject MaskObj;
    /// <summary>
    /// 实验的下载目录
    /// </summary>
    string DownLoadTo;
    /// <summary>
    /// 实验的名称，例如： XX/XXX/SubJect01.zip *****只是对应实验的名称
    /// </summary>
    string[] downLoadList;

    /// <summary>
    /// 实验下载进度
    /// </summary>
    float percent;
    public GameObject Connecting;
    public GameObject CanotConnection;
    public Transform IcoParent;
    public Transform IcoPrefab;
    /// <summary>
    /// 7zip压缩控件路径
    /// </summary>
    string zip7exePath;

    /// <summary>
    /// 解压路径
    /// </summary>
    string outPath;
    /// <summary>
    /// 当前状态
    /// </summary>
    public StateInfo myInfo = StateInfo.normal;
    public GameObject openWrongTip;
    public GameObject deleteWrongTip;
    #endregion
    /// <summary>
    /// Server settings: serverIP builds the base URL, and Port names the server folder that zips
    /// are fetched from.
    /// </summary>
    public MyJSON myJson = new MyJSON();
    /// <summary>
    /// Supplies experimentList, whose entries become icons.
    /// </summary>
    MyJSON expirimentInfo = new MyJSON();
    private string FTPCONSTR = string.Empty;
    void Awake()
    {
        // Both files are bound in Awake so they are ready before Start calls ConnectionFunc.
        myJson.SetPath(Application.streamingAssetsPath + "/UserConnectionInfo.json", 0);
        expirimentInfo.SetPath(Application.streamingAssetsPath + "/ExpirimentInfo.json", 0);
    }
    void Start()
    {
        ConnectionFunc();
    }

    /// <summary>
    /// 连接服务器获取实验信息
    /// </summary>
    public void ConnectionFunc()
    {
        FTPCONSTR = "http://" + myJson.GetString("serverIP") + "/";
        downLoadList = expirimentInfo.GetStringArray("experimentList");
        DownLoadTo = Application.streamingAssetsPath + "/FTPDownLoad/ZIP/";
        zip7exePath = Application.streamingAssetsPath + "/7-Zip/7z.exe";
        outPath = Application.streamingAssetsPath + "/FTPDownLoad/Expiriments";

        // staterState is false while connecting, is set to true only after every icon is built,
        // and is set back to false on quit.
        SetSoftWareInfo.GetInstace().SetKeyAndValue("staterState", "false");
        Connecting.SetActive(true);
        myInfo = StateInfo.Connection;
        StartCoroutine(StartConnection());
    }


    /// <summary>
    /// 第一次启动， 连接HTTP  服务器 
    /// </summary>
    /// <returns></returns>
    IEnumerator StartConnection()
    {
        // Waiting a second first lets the Connecting panel appear before CanConnectionHTTP blocks
        // the main thread.
        yield return new WaitForSeconds(1);
        if (CanConnectionHTTP())
        {
            print("网址连接成功");
            //生成对应的实例Ico
            InstanceIco();
            CanotConnection.SetActive(false);
        }
        else
        {
            print("网址连接失败");
            CanotConnection.SetActive(true);
            // Destroy takes effect at the end of the frame, so childCount and the child indices
            // stay stable while this loop runs.
            for (int i = 0; i < IcoParent.childCount; i++)
            {
                Destroy(IcoParent.GetChild(i).gameObject);
            }
        }
        Connecting.SetActive(false);
    }

    /// <summary>
    /// 尝试http头连接的方式连接远程主机
    /// </summary>
    /// <returns></returns>
    bool CanConnectionHTTP()
    {
        HttpWebRequest request = null;
        HttpWebResponse response = null;
        bool cans = true;
        try
        {
            // Any response that GetResponse returns counts as reachable. An error status such as
            // 404 throws a WebException and gives false.
            request = (HttpWebRequest)WebRequest.Create(FTPCONSTR);

            response = (HttpWebResponse)request.GetResponse();
        }
        catch (Exception)
        {
            cans = false;

        }
        finally
        {
            // The response is closed in finally, so the connection is released whether or not the
            // check passed.
            if (response != null)
            {

                response.Close();
            }
        }

        return cans;
    }

    /// <summary>
    /// 生成Ico图标，表示实验的符号
    /// </summary>
    void InstanceIco()
    {
        //先删除原有的预设件，再添加新的预设件
        for (int i = 0; i < IcoParent.childCount; i++)
        {
            // Old icons are removed only at frame end, so the new ones sit beside them for the
            // rest of this frame.
            Destroy(IcoParent.GetChild(i).gameObject);
        }

        //再进行实例化
        for (int i = 0; i < downLoadList.Length; i++)
        {
            Transform instance = Instantiate(IcoPrefab, Vector3.zero, Quaternion.identity,IcoParent);

            string fulName = downLoadList[i];
            // Entries are split at the first colon: "Cell:Cell01" gives display name Cell and zip
            // name Cell01. An entry without a colon makes IndexOf return -1, and Substring then
            // throws, which ends the coroutine.
            int firstIndex = fulName.IndexOf(':');
            string originalName = fulName.Substring(0, firstIndex);
            string zipName = fulName.Substring(firstIndex + 1);
            //设置名称
            instance.name = originalName;
            //设置预设件的描述
            instance.GetComponent<Ico_defaultWebFunc>().SetName(originalName);
            //设置实验的ZIP压缩包名称
            instance.GetComponent<Ico_defaultWebFunc>().InitInfo(zipName);
        }

        // Reached only after every entry parsed, so true means the whole list is shown.
        SetSoftWareInfo.GetInstace().SetKeyAndValue("staterState", "true");
    }

    /// <summary>
    /// 对指定文件名开启下载压缩包
    /// </summary>
    /// <param name="fileName"></param>
    public void DownLoadWithName(string fileName)
    {
        MaskObj.SetActive(true);
        myInfo = StateInfo.DownLoading;
        // The zip name is passed both as the remote path and as the local file name. Only the URL
        // gets the .zip suffix.
        StartCoroutine(DownloadWithHttpPath(fileName, DownLoadTo, fileName));
    }

    /// <summary>
    /// 获取进度
    /// </summary>
    /// <returns></returns>
    public float GetPercent()
    {
        // Ranges from 0 to 100. The icon's ShowLoadPercent polls it every frame and stops once it
        // rounds to 100.
        return percent;

    }

    /// <summary>
    /// 下载压缩包并进行解包
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="ftpfilepath"></param>
    /// <param name="filePath"></param>
    /// <returns></returns>
    IEnumerator DownloadWithHttpPath(string ftpfilepath, string filePath, string fileName)
    {
        string expiriemntName = ftpfilepath;
        print("实验名称: " + expiriemntName);
        ftpfilepath = ftpfilepath + ".zip";
        filePath = filePath.Replace("我的电脑\\", string.Empty);
        // GetFileName keeps only the last path segment, so the file is always saved directly in
        // the ZIP folder.
        string onlyFileName = Path.GetFileName(fileName);
        string newFileName = filePath + onlyFileName;
        string folderName = myJson.GetString("Port");
        string my_url = FTPCONSTR +folderName+"/"+ ftpfilepath;

        print(my_url);
        WWW www = new WWW(my_url);

        // Progress is sampled once per frame until WWW finishes. The assignment after the loop
        // records its value once isDone is set.
        while (!www.isDone)
        {
            percent = www.progress * 100;
            yield return new WaitForEndOfFrame();
        }
        percent = www.progress * 100;
        // On error the mask is hidden, myInfo goes back to normal, and nothing is written or
        // extracted.
        if (www.error != null)
        {
            Debug.LogError("未能访问：ftpfilepath " + www.error);
            MaskObj.SetActive(false);
            myInfo = StateInfo.normal;
            yield break;
        }
        byte[] results = www.bytes;
        // FileMode.Create overwrites any earlier copy, and the stream is closed before 7-Zip opens
        // the file.
        FileStream outputStream = new FileStream(newFileName, FileMode.Create);
        outputStream.Write(results, 0, results.Length);

        outputStream.Close();
        outputStream.Dispose();

        // myInfo stays DownLoading during this two-second pause, so polling icons keep waiting.
        yield return new WaitForSeconds(2);
        // newFileName is passed twice: as the archive to extract and as the file to delete
        // afterwards.
        UnZip(zip7exePath, newFileName, outPath, expiriemntName, newFileName);
    }

    System.Diagnostics.Process process;
    /// <summary>
    /// 解压文件中的文件     指定 编辑器的路径，传入的文件路径，输出文件的路径
    /// 7zip exe     7-Zip
    /// </summary>
    /// <param name="strInFilePath"></param>
    /// <param name="strOutDirectoryPath"></param>
    /// <returns></returns>
    private void UnZip(string zipexepath, string strInFilePath, string strOutDirectoryPath, string expirimentNM, string deleteZipPath)
    {
        myInfo = StateInfo.UnZip;
        process = new System.Diagnostics.Process();
        process.StartInfo.FileName = zipexepath;
        // 7-Zip switches: x extracts with full paths, -aoa overwrites existing files without
        // asking, -o sets the output folder and -r recurses.
        process.StartInfo.Arguments = " x \"" + strInFilePath + "\" -aoa  -o\"" + strOutDirectoryPath + "\" -r ";
        process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
        process.Start();
        // WaitForExit blocks the main thread. UnZip is therefore set and replaced by Completed
        // within one frame, so per-frame pollers see DownLoading and then Completed.
        process.WaitForExit();
        process.Dispose();
        process.Close();
        print("解压完毕");
        MaskObj.SetActive(false);
        // Completed stays set until the next download or connection, and the icon's GetStateInfo
        // turns it into HadDown.
        myInfo = StateInfo.Completed;
        DeleteZIP(deleteZipPath);
    }

    //删除在压缩前的文件  ***删除ZIP***
    private void DeleteZIP(string filePath)
    {
        // Removes only the downloaded archive; the extracted files under outPath stay.
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }

    //判断是否占用  system.diagnostics
    private bool CanUse()
    {
        // Returns true unless a running process name starts with the eight characters ZALLAFEN.
        // Shorter names are skipped before Substring.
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
    /// 监测别的实验是否占用
    /// </summary>
    public void OtherExpirimentHadOn()
    {

        // Called by an icon when its own CanUse finds a matching process already running.
        openWrongTip.SetActive(true);
    }

    public void CanotDelete()
    {
        // Called by an icon when a process named after its zip is running.
        deleteWrongTip.SetActive(true);
    }

    /// <summary>
    /// Connection while checking; DownLoading through the transfer and the two-second pause; UnZip
    /// while 7-Zip runs; Completed after the zip is removed; normal after a failed download.
    /// </summary>
    public enum StateInfo
    {
        normal,
        Connection,
        DownLoading,
        UnZip,
        Completed
    }

    #region ftp 操作

    /// <summary>
    /// ftp 下载指定文件
    /// </summary>
    /// <param name="ftpads"> 远程ip地址  如 ftp://192.168.1.11:21/test </param>
    /// <param name="name">文件名称  如 hhh.txt</param>
    /// <param name="type"> 下载文件类型  如：LIST</param>
    /// <returns></returns>
    public  string[] ftp(string ftpads, string name, string type)
    {
        // Reads the response as text lines in the system default encoding and splits them on
        // newline. Each line gets a trailing newline, so the array ends with an empty string. A
        // request error gives an empty array.
        WebResponse response = null;
        StreamReader reader = null;
        FtpWebRequest request = null;
        try
        {
            // ftpads and name are joined directly, so ftpads must end with a slash when name is a
            // file.
            request = (FtpWebRequest)WebRequest.Create(new Uri(ftpads + name));
            request.Method = type;
            response = request.GetResponse();
            reader = new StreamReader(response.GetResponseStream(), Encoding.Default);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
            return new string[0];
        }
        StringBuilder str = new StringBuilder();
        string lineStr = reader.ReadLine();
        while (lineStr != null)
        {
            str.Append(lineStr);
            str.Append("\n");
            lineStr = reader.ReadLine();
        }
        reader.Close();
        response.Close();
        return str.ToString().Split('\n');
    }


    #endregion

    private void OnApplicationQuit()
    {
        // Resets staterState on quit, the same as during a reconnect.
        SetSoftWareInfo.GetInstace().SetKeyAndValue("staterState", "false");
    }
}
