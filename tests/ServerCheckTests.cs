/*
 * Checks the server reachability helpers. The "ping" scene prints "cg" on a reply and "sb"
 * otherwise, ConnectionServer answers FTP and MAC address queries, DefaultWebDownLoad.ftp runs an
 * FTP command and returns its reply lines, and the "tt" scene saves a download to disk. Most
 * checks run against servers on 127.0.0.1.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ServerCheckTests
{
    [Fact]
    public void PingScenePrintsSuccess()
    {
        Host.Load("ping");
        Assert.True(Host.RunUntil(() => Host.Output.ToString().Contains("cg")));
    }

    [Fact]
    public void PingWithNoReplyPrintsFailureAfterItsWait()
    {
        Host.Load("ping").GetComponent<ConnectionServer>().ServersIp = "203.0.113.1";
        // Nothing is printed within a limit of 4; the failure only shows after that wait.
        Assert.False(Host.RunUntil(() => Host.Output.ToString().Length > 0, 4));
        Assert.True(Host.RunUntil(() => Host.Output.ToString().Contains("sb")));
        Assert.DoesNotContain("cg", Host.Output.ToString());
    }

    [Fact]
    public void FtpCheckAnswersWhetherTheServerIsUp()
    {
        ConnectionServer server = new GameObject("ConnectionServer").AddComponent<ConnectionServer>();
        server.ServersIp = "127.0.0.1";
        Assert.True(server.CanConnectionFTP());
        server.ServersIp = "127.0.0.2";
        Assert.False(server.CanConnectionFTP());
    }

    [Fact]
    public void FtpListsAFolder()
    {
        DefaultWebDownLoad download = new GameObject("DownLoad").AddComponent<DefaultWebDownLoad>();
        string[] lines = download.ftp("ftp://127.0.0.1:21/", "8066", "LIST");
        // The leading space makes the match take the whole file name at the end of each listing
        // line.
        Assert.Contains(lines, line => line.EndsWith(" ZALLAFEN01.zip"));
        Assert.Contains(lines, line => line.EndsWith(" ZALLAFEN02.zip"));
        // An FTP port with no server gives an empty array, not an exception.
        Assert.Empty(download.ftp("ftp://127.0.0.1:1/", "8066", "LIST"));
    }

    [Fact]
    public void MacAddressComesFromTheArpTable()
    {
        // Takes the first ARP entry whose flags column is 0x2. Its first field is the IP and its
        // fourth the hardware address, which the helper returns upper-cased with dashes.
        string[] entry = File.ReadAllLines("/proc/net/arp").Skip(1)
            .Select(line => line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).First(fields => fields[2] == "0x2");
        Assert.Equal(entry[3].ToUpper().Replace(':', '-'), ConnectionServer.GetMacAddress(entry[0]));
        Assert.Equal("00-00-00-00-00-00", ConnectionServer.GetMacAddress("203.0.113.1"));
    }

    [Fact]
    public void TTSceneSavesTheDownload()
    {
        string saved = Host.Assets + "/FTPDownLoad/ZIP/01";
        // Removing the old copy first keeps the check from passing on a file saved by an earlier
        // run.
        File.Delete(saved);
        Host.Load("tt");
        byte[] served = File.ReadAllBytes(Host.Repo + "stubs/server/www/8066/ZALLAFEN01.zip");
        Assert.True(Host.RunUntil(() => File.Exists(saved) && File.ReadAllBytes(saved).SequenceEqual(served)));
    }
}
