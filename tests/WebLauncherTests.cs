using Xunit;

public class WebLauncherTests
{
    static string Flag()
    {
        return SetSoftWareInfo.GetInstace().GetValue("staterState");
    }

    [Fact]
    public void ConnectListsOneGreyIconPerExperiment()
    {
        Host.Load("web");
        UnityEngine.Player.Frame();
        Assert.Equal("false", Flag());
        Assert.Contains("Connecting", Host.Show());
        Assert.True(Host.RunUntil(() => Flag() == "true"));
        string screen = Host.Show();
        Assert.Contains("    细胞观察 sprite=DontDown", screen);
        Assert.Contains("Name text=\"细胞观察\" gray", screen);
        Assert.Contains("Name text=\"植物光合作用\" gray", screen);
        Assert.DoesNotContain("CanotConnection", screen);
        Assert.DoesNotContain("Connecting", screen);
    }

    [Fact]
    public void WithNoServerShowsTheTipAndNoIcons()
    {
        Host.Load("web", "127.0.0.1:1");
        Assert.True(Host.RunUntil(() => Host.Show().Contains("CanotConnection")));
        Assert.DoesNotContain("Name", Host.Show());
        Assert.Equal("false", Flag());
    }
}
