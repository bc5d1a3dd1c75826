/*
 * Downloads one file when the object starts and writes the response bytes to a fixed path under
 * streaming assets, printing progress each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;



public class TT : MonoBehaviour
{
    string DownLoadTo;
    public string url = "http://192.168.1.11/starter.zip";
    public IEnumerator DownloadVideo(string url)
    {
        WWW www = new WWW(url);

        // Polls once per frame and prints progress, a value from 0 to 1, until the request
        // finishes.
        while (!www.isDone)
        {
            print(www.progress);
            yield return new WaitForEndOfFrame();
        }
        // On error nothing is written, so any earlier file at the destination remains.
        if (www.error != null)
        {
            Debug.LogError(www.error);
            yield break;
        }
        byte[] bytes = www.bytes;
             FileStream outputStream = new FileStream(DownLoadTo, FileMode.Create);
        outputStream.Write(bytes, 0, bytes.Length);
        outputStream.Close();
        outputStream.Dispose();

    }

    void CreatFile(byte[] bytes)
    {
        FileStream outputStream = new FileStream(DownLoadTo, FileMode.Create);
        outputStream.Write(bytes, 0, bytes.Length);
        outputStream.Close();
        outputStream.Dispose();
    }

	// Use this for initialization
	void Start ()
    {
        // Set before the coroutine starts, since the coroutine writes to this path.
        DownLoadTo = Application.streamingAssetsPath + "/FTPDownLoad/ZIP/01";
        StartCoroutine(DownloadVideo(url));

    }
	
}
