/*
 * Checks the local scene through Host: named icons are listed, the staterState flag is true until
 * quit, a second experiment cannot start while one runs, and search text filters the icons.
 */
using System.Diagnostics;
using UnityEngine;
using Xunit;

public class LocalLauncherTests
{
    [Fact]
    public void ListsNamedIconsAndSetsTheFlagUntilQuit()
    {
        Host.Load("local");
        Player.Frame();
        string screen = Host.Show();
        // Four spaces of indent put the icon under Canvas and Icons, with its Name child one level
        // deeper.
        Assert.Contains("    细胞观察\n      Name text=\"细胞观察\"", screen);
        Assert.Contains("    植物光合作用\n      Name text=\"植物光合作用\"", screen);
        Assert.Equal("true", SetSoftWareInfo.GetInstace().GetValue("staterState"));
        Host.Do("quit");
        Assert.Equal("false", SetSoftWareInfo.GetInstace().GetValue("staterState"));
    }

    [Fact]
    public void ClickOpensUnlessAnExperimentRuns()
    {
        Host.Load("local");
        Host.Unpack("ZALLAFEN01");
        Host.Unpack("ZALLAFEN02");
        Host.Do("click Canvas/Icons/细胞观察");
        Assert.True(Host.RunUntil(() => Process.GetProcessesByName("ZALLAFEN01").Length == 1));
        Host.Do("click Canvas/Icons/植物光合作用");
        Assert.Contains("OtherExpirimentHadOn", Host.Show());
        Assert.Empty(Process.GetProcessesByName("ZALLAFEN02"));
    }

    [Fact]
    public void SearchShowsOnlyMatchingIcons()
    {
        Host.Load("local");
        Host.Do("type Canvas/Search 细胞");
        Assert.DoesNotContain("植物光合作用", Host.Show());
        // type with no text sets an empty string, so every icon returns.
        Host.Do("type Canvas/Search");
        Assert.Contains("植物光合作用", Host.Show());
    }
}
