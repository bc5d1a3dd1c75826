/*
 * Drives the "web" launcher scene through Host. Loading it connects to the server, lists one icon
 * per experiment and sets the registry flag staterState to "true". Host.Do plays input commands,
 * with the same click given twice counting as a double click. Host.Show returns the UI tree as
 * text that the assertions search for node names, sprites, text and gray or white state. Gray
 * names mark experiments not on disk, and white names mark downloaded ones unpacked under folder.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class WebLauncherTests
{
    const string Icon = "click Canvas/Icons/细胞观察";
    /// <summary>
    /// This is where ZALLAFEN01 is unpacked; whether it exists decides if a double click downloads
    /// or opens.
    /// </summary>
    static readonly string folder = Host.Assets + "/FTPDownLoad/Expiriments/ZALLAFEN01";

    static string Flag()
    {
        // Reads the launcher's registry flag, which is "false" right after loading and after exit,
        // and "true" once the icons are listed.
        return SetSoftWareInfo.GetInstace().GetValue("staterState");
    }

    // 列出图标，再等过双击的 0.5 秒
    static void Listed()
    {
        Assert.True(Host.RunUntil(() => Flag() == "true"));
        Host.RunUntil(() => false, 0.6);
    }

    [Fact]
    public void ConnectListsOneGreyIconPerExperiment()
    {
        Host.Load("web");
        Player.Frame();
        Assert.Equal("false", Flag());
        Assert.Contains("Connecting", Host.Show());
        Listed();
        string screen = Host.Show();
        Assert.Contains("Screen 1024x576", screen);
        Assert.Contains("    细胞观察 sprite=DontDown", screen);
        Assert.Contains("Name text=\"细胞观察\" gray", screen);
        Assert.Contains("Name text=\"植物光合作用\" gray", screen);
        Assert.DoesNotContain("CanotConnection", screen);
        Assert.DoesNotContain("Connecting", screen);
    }

    // ZIP 里留着的别的压缩包不跟着解压；同一次运行里可以再下载一个
    [Fact]
    public void DoubleClickDownloadsAndUnpacks()
    {
        string leftover = Host.Assets + "/FTPDownLoad/ZIP/01";
        File.Copy(Host.Repo + "stubs/server/www/8066/ZALLAFEN02.zip", leftover, true);
        Host.Load("web");
        Listed();
        Host.Do(Icon, Icon);
        // Right after the double click, the progress text starts at 0%.
        Assert.Contains("Percent text=\"0%\"", Host.Show());
        Assert.True(Host.RunUntil(() => Host.Show().Contains("Name text=\"细胞观察\" white"), 15));
        Assert.True(File.Exists(folder + "/ZALLAFEN01.exe"));
        Assert.False(File.Exists(Host.Assets + "/FTPDownLoad/ZIP/ZALLAFEN01"));
        string screen = Host.Show();
        Assert.Contains("      Delete", screen);
        Assert.DoesNotContain("Mask", screen);
        Assert.DoesNotContain("UnZip", screen);
        Assert.False(Directory.Exists(Host.Assets + "/FTPDownLoad/Expiriments/ZALLAFEN02"));
        File.Delete(leftover);
        Host.Do("click Canvas/Icons/植物光合作用", "click Canvas/Icons/植物光合作用");
        Assert.True(Host.RunUntil(() => Host.Show().Contains("Name text=\"植物光合作用\" white"), 15));
        Assert.True(File.Exists(Host.Assets + "/FTPDownLoad/Expiriments/ZALLAFEN02/ZALLAFEN02.exe"));
    }

    [Fact]
    public void FailedDownloadLeavesTheIconNotDownloaded()
    {
        Host.Load("web");
        Listed();
        // An unknown port in the saved settings makes the download fail. The icon must then stay
        // gray, with no Mask left over.
        GameObject.FindGameObjectWithTag("DownLoad").GetComponent<DefaultWebDownLoad>().myJson.SetValue("Port", "missing");
        Host.Do(Icon, Icon);
        Assert.True(Host.RunUntil(() => !Host.Show().Contains("Loading")));
        string screen = Host.Show();
        Assert.Contains("Name text=\"细胞观察\" gray", screen);
        Assert.DoesNotContain("Mask", screen);
    }

    [Fact]
    public void DoubleClickOpensUnlessAnExperimentRuns()
    {
        Host.Load("web");
        // The experiment is already unpacked, so the double click opens it instead of downloading.
        Host.Unpack("ZALLAFEN01");
        Listed();
        Host.Do(Icon, Icon);
        Assert.True(Host.RunUntil(() => Process.GetProcessesByName("ZALLAFEN01").Length == 1));
        Assert.DoesNotContain("OpenWrongTip", Host.Show());
        // A second double click while it runs shows OpenWrongTip and starts no second process.
        Host.Do(Icon, Icon);
        Assert.Single(Process.GetProcessesByName("ZALLAFEN01"));
        Assert.Contains("OpenWrongTip", Host.Show());
        Host.Do("click Canvas/OpenWrongTip/Close");
        Assert.DoesNotContain("OpenWrongTip", Host.Show());
    }

    [Fact]
    public void DeleteRemovesTheFolderUnlessItRuns()
    {
        Host.Load("web");
        Host.Unpack("ZALLAFEN01");
        Listed();
        Process experiment = Process.Start(folder + "/ZALLAFEN01.exe");
        // While the experiment runs, Delete only shows DeleteWrongTip and keeps the folder.
        Host.Do("click Canvas/Icons/细胞观察/Delete");
        Assert.Contains("DeleteWrongTip", Host.Show());
        Assert.True(Directory.Exists(folder));
        experiment.Kill();
        experiment.WaitForExit();
        Host.Do("click Canvas/Icons/细胞观察/Delete");
        Assert.False(Directory.Exists(folder));
        Assert.Contains("Deleting", Host.Show());
        Assert.True(Host.RunUntil(() => Host.Show().Contains("Name text=\"细胞观察\" gray")));
        // The trailing newline matches a node named exactly Delete, not DeleteWrongTip.
        Assert.DoesNotContain("Delete\n", Host.Show());
    }

    [Fact]
    public void SearchShowsOnlyMatchingIcons()
    {
        Host.Load("web");
        Listed();
        Host.Do("type Canvas/Search 光合");
        Assert.DoesNotContain("细胞观察", Host.Show());
        Assert.Contains("植物光合作用", Host.Show());
        // Typing nothing clears the filter and shows every icon again.
        Host.Do("type Canvas/Search");
        Assert.Contains("细胞观察", Host.Show());
    }

    [Fact]
    public void SavedServerAddressConnectsAgain()
    {
        Host.Load("web");
        Listed();
        Host.Do("click Canvas/Settings");
        Assert.Contains("IP input=\"127.0.0.1:8066\"", Host.Show());
        // Saving writes the new address to UserConnectionInfo.json and reconnects. Nothing listens
        // on port 1, so the failure panel replaces both the icons and the settings panel.
        Host.Do("type Canvas/SettingsPanel/IP 127.0.0.1:1", "click Canvas/SettingsPanel/Save");
        Assert.Contains("127.0.0.1:1", File.ReadAllText(Host.Assets + "/UserConnectionInfo.json"));
        Assert.True(Host.RunUntil(() => Host.Show().Contains("CanotConnection")));
        string screen = Host.Show();
        Assert.DoesNotContain("Name", screen);
        Assert.DoesNotContain("SettingsPanel", screen);
        // Retry hides the failure panel and starts connecting again.
        Host.Do("click Canvas/CanotConnection/Retry");
        Assert.DoesNotContain("CanotConnection", Host.Show());
        Assert.Contains("Connecting", Host.Show());
    }

    [Fact]
    public void ExitSetsTheFlagBackToFalse()
    {
        Host.Load("web");
        Listed();
        Host.Do("click Canvas/Exit");
        Assert.Equal("false", Flag());
    }
}
