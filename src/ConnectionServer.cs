/*
 * Checks in several separate ways whether the host in ServersIp can be reached. Start launches a
 * coroutine that polls a Unity Ping every 0.1 s and prints one of two markers, depending on
 * whether the ping finished before the timeout. Other methods send a blocking ICMP echo, try an
 * FTP directory listing on port 21, or look up a host's hardware address through ARP using Windows
 * native libraries. The only state they share is ServersIp and the reusable _ping instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 尝试与服务器建立 ping 连接
/// 服务器和 客户端 要保持在同一局域网下
/// </summary>
public class ConnectionServer : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        StartCoroutine(PingConnect());
    }

    /// <summary>
    /// 尝试建立连接
    /// </summary>
    /// <returns></returns>
    IEnumerator PingConnect()
    {
        Ping ping = new Ping(ServersIp);
        int addTime = 0;
        int requestCount = 50;
        // Each pass waits 0.1 s and then checks addTime. With requestCount 50, the break comes on
        // the 52nd wait, about 5.2 s after the ping started.
        while (!ping.isDone)
        {
            yield return new WaitForSeconds(0.1f);
            if (addTime > requestCount)
            {
                addTime = 0;
                print("sb");
                yield break;
            }
            addTime++;
        }

        // Reached only when isDone turned true before the timeout break.
        if (ping.isDone)
        {
            print("cg");
            yield return null;
        }
    }

    public string ServersIp = "192.168.1.11";
    System.Net.NetworkInformation.Ping _ping = new System.Net.NetworkInformation.Ping();

    /// <summary>
    /// 评估服务器是否可以ping通
    /// </summary>
    /// <returns></returns>
    bool CanPing()
    {

        // Send blocks the calling thread until a reply arrives or 100 ms pass. Any status other
        // than Success, including TimedOut, gives false.
        var _PingReply = _ping.Send(ServersIp, 100);//send在100ms内返回Status.Sucess表示可以连通该服务器
        if (_PingReply.Status == System.Net.NetworkInformation.IPStatus.Success)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 评测 服务器能否建立 ftp连接
    /// </summary>
    /// <returns></returns>
    public bool CanConnectionFTP()
    {
        try
        {
            // The LIST request succeeds only if the server accepts the login and returns a
            // listing. The listing itself is thrown away.
            System.Net.FtpWebRequest ftpWebRequest = (System.Net.FtpWebRequest)System.Net.WebRequest.Create(new System.Uri("ftp://" + ServersIp + ":21"));//这里的serverIP是FTP服务器的地址
            ftpWebRequest.UseBinary = true;//指定文件传输的数据类型 
            ftpWebRequest.Credentials = new System.Net.NetworkCredential("FTP_USER", "FTP_PASSWORD");//用户名和密码 
            ftpWebRequest.Method = "LIST";
            System.Net.FtpWebResponse response = (System.Net.FtpWebResponse)ftpWebRequest.GetResponse();
            response.Close();
            return true;

        }
        catch  
        {
            // Any failure, such as a bad address, a refused connection or a rejected login, is
            // reported as false instead of being thrown.
            return false;
        }
    }

    #region 建立Socket连接

    #region 调用Dll  建立连接
    /// <summary>
    /// Windows imports: inet_addr turns a dotted IPv4 string into a network-order integer, and
    /// SendARP asks for the MAC address that matches it.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("ws2_32.dll")]
    private static extern int inet_addr(string cp);
    [System.Runtime.InteropServices.DllImport("Iphlpapi.dll")]
    private static extern int SendARP(int DestIP, int SrcIP, ref Int64 pMacAddr, ref int PhyAddrLen);
    #endregion

    /// <summary>
    /// 尝试Ping 29 项目
    /// </summary>
    /// <returns></returns>
    bool Ping()
    {
        System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();
        System.Net.NetworkInformation.PingOptions options = new System.Net.NetworkInformation.PingOptions();
        options.DontFragment = true;
        string data = "Test Data!";
        byte[] buffer = System.Text.Encoding.ASCII.GetBytes(data);
        int timeout = 1000;
        // Sends the 10-byte ASCII payload with DontFragment set and waits up to 1000 ms. Only a
        // Success status counts as reachable.
        System.Net.NetworkInformation.PingReply reply = pingSender.Send(ServersIp, timeout, buffer, options);
        if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    #region  服务器的Wi-Fi  硬件信息
    public static string GetMacAddress(string hostip)
    {
        string macAddress = string.Empty;
        try
        {
            Int32 ldest = inet_addr(hostip); //目的ip 
            Int64 macinfo = 0;
            Int32 len = 6;
            // If SendARP fills nothing, macinfo stays 0 and the result becomes 00-00-00-00-00-00.
            SendARP(ldest, 0, ref macinfo, ref len);
            // The six bytes land low byte first in the Int64, so the hex string is padded to 12
            // digits and its pairs are read back to front. Example: bytes AA BB CC DD EE FF give
            // "ffeeddccbbaa", and the loop builds AA-BB-CC-DD-EE-FF.
            string macHex = System.Convert.ToString(macinfo, 16).PadLeft(12, '0');
            macAddress = macHex.Substring(0, 2).ToUpper();
            for (int i = 2; i < macHex.Length; i += 2)
            {
                macAddress = macHex.Substring(i, 2).ToUpper() + "-" + macAddress;
            }
        }
        catch (Exception Err)
        {
            // Errors such as a missing native library come back inside the returned string, so
            // callers cannot assume it is in MAC format.
            macAddress = "获取远程主机的MAC错误：" + Err.Message;
        }
        return macAddress;
    }
    #endregion
    #endregion
}
