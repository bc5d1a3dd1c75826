using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// 测试的宿主：按启动程序的样子搭场景，一帧一帧地运行，一帧一条命令，收集输出
/// </summary>
static class Host
{
    public static readonly string Assets = Application.streamingAssetsPath;
    static readonly string settings = File.ReadAllText(Assets + "/UserConnectionInfo.json");
    public static StringWriter Output = new StringWriter();

    public static GameObject Load(string scene, string serverIP = "127.0.0.1:8066")
    {
        File.WriteAllText(Assets + "/UserConnectionInfo.json", settings.Replace("127.0.0.1:8066", serverIP));
        Output = new StringWriter();
        Console.SetOut(Output);
        GameObject root = Program.Scene(scene);
        Player.Load(root);
        return root;
    }

    public static bool RunUntil(Func<bool> done, double seconds = 10)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            Player.Frame();
            if (done())
            {
                return true;
            }
            Thread.Sleep(15);
        }
        return false;
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Player.Command(command);
            Player.Frame();
        }
    }

    public static string Show()
    {
        StringWriter screen = new StringWriter();
        Console.SetOut(screen);
        Player.Command("show");
        Console.SetOut(Output);
        return screen.ToString();
    }
}
