/*
 * Launches the experiment program for one icon, whose folder name arrives through SetZipName; if a
 * process with a fixed name prefix is already running, it shows OtherExpirimentHadOn instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartOnExpiriment : MonoBehaviour
{
    string zipName;
    System.Diagnostics.Process myProcess = new System.Diagnostics.Process();
    public GameObject OtherExpirimentHadOn;
    public void SetZipName(string str)
    {
        zipName = str;
    }

    public void OpenExpiriment()
    {
        if (!CanUse())
        { OtherExpirimentHadOn.SetActive(true); return; }
        // The executable sits in a folder and file both named after zipName: exp01 gives
        // FTPDownLoad/Expiriments/exp01/exp01.exe under streaming assets.
        myProcess.StartInfo.FileName = Application.streamingAssetsPath + "/FTPDownLoad/Expiriments/" + zipName +"/"+ zipName + ".exe";
        myProcess.Start();
    }

    bool CanUse()
    {
        System.Diagnostics.Process[] temp = System.Diagnostics.Process.GetProcesses();
        for (int i = 0; i < temp.Length; i++)
        {
            string processName = temp[i].ProcessName;

            // Names shorter than the eight-character prefix are skipped, and the comparison is
            // case-sensitive.
            if (processName.Length >= 8)
            {
                processName = processName.Substring(0, 8);
                if (processName == "ZALLAFEN")
                {
                    return false;
                }
            }
        }
        return true;
    }
}
