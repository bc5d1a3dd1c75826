/*
 * Drives Player for the tests without its threaded input loop. Load kills a running ZALLAFEN01,
 * empties the downloaded experiments, rewrites the settings file and loads a Program scene. Do
 * runs one frame before each command, RunUntil steps frames until a condition holds or time runs
 * out, and Show captures the show command's output. Player, Console and these files are
 * process-wide, so test parallelization is turned off.
 */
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
    public static StringWriter Output = new StringWriter();

    /// <summary>
    /// Four parent steps above the test binary's folder; Unpack reads the served zips from there.
    /// </summary>
    public static readonly string Repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../"));

    /// <summary>
    /// 搭场景；先结束运行中的示例实验、清掉已下载的实验，设置文件指向 serverIP
    /// </summary>
    public static GameObject Load(string scene, string serverIP = "127.0.0.1:8066")
    {
        foreach (Process experiment in Process.GetProcessesByName("ZALLAFEN01"))
        {
            experiment.Kill();
            experiment.WaitForExit();
        }
        foreach (string folder in Directory.GetDirectories(Assets + "/FTPDownLoad/Expiriments"))
        {
            Directory.Delete(folder, true);
        }
        // Port is fixed at 8066; only the server address varies.
        File.WriteAllText(Assets + "/UserConnectionInfo.json", "{\"serverIP\": \"" + serverIP + "\", \"Port\": \"8066\"}");
        Output = new StringWriter();
        Console.SetOut(Output);
        GameObject root = Program.Scene(scene);
        Player.Load(root);
        return root;
    }

    /// <summary>
    /// 不经启动器，把服务器上的示例实验解压到 Expiriments
    /// </summary>
    public static void Unpack(string zipName)
    {
        // Requires a 7z executable on the PATH; the output folder follows -o with no space, as 7z
        // expects.
        Process.Start("7z", "x -o" + Assets + "/FTPDownLoad/Expiriments " + Repo + "stubs/server/www/8066/" + zipName + ".zip").WaitForExit();
    }

    /// <summary>
    /// Checks after every frame, about every 15 ms, and returns false on timeout.
    /// </summary>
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
            Player.Frame();
            Player.Command(command);
        }
    }

    /// <summary>
    /// Console is redirected only for the show command, so screen dumps stay out of Output.
    /// </summary>
    public static string Show()
    {
        StringWriter screen = new StringWriter();
        Console.SetOut(screen);
        Player.Command("show");
        Console.SetOut(Output);
        return screen.ToString();
    }
}
