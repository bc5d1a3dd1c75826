// Unity 引擎的替身（stand-in），不是 Unity：应用、屏幕、日志、数学与颜色、协程等待，以及真实的 HTTP 下载（WWW）和 ICMP（Ping）。
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// 程序旁边的 StreamingAssets 文件夹
        /// </summary>
        public static string streamingAssetsPath
        {
            // Resolves next to the program's base directory. A Unity Windows player uses the
            // StreamingAssets folder inside its _Data folder instead.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets"); }
        }

        public static void Quit()
        {
            Player.Quit();
        }
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;

        /// <summary>
        /// The fullscreen argument is ignored and the size applies at once. Unity applies a
        /// resolution change only when the current frame finishes.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("[Error] " + message);
        }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color gray
        {
            get { return new Color(0.5f, 0.5f, 0.5f, 1); }
        }

        public static Color white
        {
            get { return new Color(1, 1, 1, 1); }
        }

        /// <summary>
        /// Gray and white print as names, and other colors use default float formatting. Unity
        /// prints every color as RGBA with three decimals.
        /// </summary>
        public override string ToString()
        {
            return Equals(gray) ? "gray" : Equals(white) ? "white" : string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a);
        }
    }

    public struct Vector3
    {
        public static readonly Vector3 zero = new Vector3();
    }

    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion();
    }

    /// <summary>
    /// 空白的精灵，代替美术资源
    /// </summary>
    public class Sprite : Object
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    /// <summary>
    /// 构造时在后台开始真实的 HTTP GET
    /// </summary>
    public class WWW
    {
        volatile bool done;
        long received;
        long length = -1;
        byte[] data = new byte[0];
        string failure;

        public WWW(string url)
        {
            new Thread(() =>
            {
                try
                {
                    using (WebResponse response = WebRequest.Create(url).GetResponse())
                    using (Stream stream = response.GetResponseStream())
                    {
                        MemoryStream buffer = new MemoryStream();
                        byte[] chunk = new byte[8192];
                        int count;
                        length = response.ContentLength;
                        while ((count = stream.Read(chunk, 0, chunk.Length)) > 0)
                        {
                            buffer.Write(chunk, 0, count);
                            received += count;
                        }
                        data = buffer.ToArray();
                    }
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
                done = true;
            }) { IsBackground = true }.Start();
        }

        public bool isDone
        {
            get { return done; }
        }

        public float progress
        {
            get { return done ? 1 : length > 0 ? (float)received / length : 0; }
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public string error
        {
            get { return failure; }
        }
    }

    /// <summary>
    /// 真实的 ICMP 回显；收到回复后 isDone 为 true
    /// </summary>
    public class Ping
    {
        volatile bool replied;

        public Ping(string address)
        {
            new Thread(() =>
            {
                try
                {
                    replied = new System.Net.NetworkInformation.Ping().Send(address, 5000).Status == System.Net.NetworkInformation.IPStatus.Success;
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public bool isDone
        {
            get { return replied; }
        }
    }
}
