// 启动程序：做 Unity 宿主的那一份。用代码搭出场景（场景文件和 Inspector 里的物体、组件、字段值、事件连线），
// 再运行引擎替身的帧循环。参数选场景：web（默认）、local、sql、ping、tt。
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// new UTF8Encoding(false) is UTF-8 with no byte-order mark. Standard input is also read as
    /// UTF-8, so click and type commands can name objects with Chinese names, such as the icon
    /// names.
    /// </summary>
    public static void Main(string[] args)
    {
        Console.OutputEncoding = new UTF8Encoding(false);
        // With no argument the web scene is used. Any argument after the first is ignored.
        Player.Run(new StreamReader(Console.OpenStandardInput(), Encoding.UTF8), Scene(args.Length > 0 ? args[0] : "web"));
    }

    /// <summary>
    /// Returns the one root object of the chosen scene. Host.Load calls this directly and loads the
    /// root into Player itself. An unknown name throws ArgumentException listing the valid names.
    /// </summary>
    public static GameObject Scene(string name)
    {
        switch (name)
        {
            case "web":
                return WebScene();
            case "local":
                return LocalScene();
            case "sql":
                // The sql, ping and tt scenes are each a single root object carrying one
                // component. Its field values are filled in here as the Inspector would, and there
                // is no UI to click.
                TestCliectSQL sql = Node("TestCliectSQL", null).AddComponent<TestCliectSQL>();
                sql.userName = "lab";
                sql.password = "lab123";
                return sql.gameObject;
            case "ping":
                ConnectionServer server = Node("ConnectionServer", null).AddComponent<ConnectionServer>();
                server.ServersIp = "127.0.0.1";
                return server.gameObject;
            case "tt":
                TT tt = Node("TT", null).AddComponent<TT>();
                tt.url = "http://127.0.0.1:8066/8066/ZALLAFEN01.zip";
                return tt.gameObject;
        }
        throw new ArgumentException("场景: web, local, sql, ping, tt");
    }

    #region 网络启动器场景
    /// <summary>
    /// Everything hangs under one Canvas root. Player's Find walks from the loaded roots, so every
    /// click or type path in this scene starts with Canvas/.
    /// </summary>
    static GameObject WebScene()
    {
        GameObject canvas = Node("Canvas", null);
        canvas.AddComponent<SetScreenToTargetFBL>();
        GameObject downLoadObj = Node("DownLoad", canvas);
        // The tag makes this object reachable through GameObject.FindGameObjectWithTag, which
        // matches only objects active in the hierarchy. This one is created active.
        downLoadObj.tag = "DownLoad";
        DefaultWebDownLoad downLoad = downLoadObj.AddComponent<DefaultWebDownLoad>();
        // These panels are created inactive. Find and show skip inactive objects, so their buttons
        // cannot be clicked until something activates the panel.
        downLoad.Connecting = Node("Connecting", canvas, false);
        downLoad.CanotConnection = Node("CanotConnection", canvas, false);
        downLoad.IcoParent = Node("Icons", canvas).transform;
        // IcoPrefab is a detached template. Node with no parent keeps it out of Player's roots, so
        // it is never shown, found or sent Awake or Start; only its Instantiate copies take part.
        downLoad.IcoPrefab = WebIcon();
        downLoad.openWrongTip = Node("OpenWrongTip", canvas, false);
        downLoad.deleteWrongTip = Node("DeleteWrongTip", canvas, false);
        downLoad.MaskObj = Node("Mask", canvas, false);
        Closer(Button(downLoad.openWrongTip, "Close", null), downLoad.openWrongTip);
        Closer(Button(downLoad.deleteWrongTip, "Close", null), downLoad.deleteWrongTip);
        // Besides listing CanotConnection as the object to close, the Retry closer carries the
        // DownLoad object in funcObj and the name ConnectionFunc in funcName.
        ButtonCloseOBJs retry = Closer(Button(downLoad.CanotConnection, "Retry", null), downLoad.CanotConnection);
        retry.funcObj = downLoadObj;
        retry.funcName = "ConnectionFunc";

        // The inspector sits on the Canvas itself. Content is set to the same Transform as
        // downLoad.IcoParent, so both components work on one icon container.
        DefaultWebInspectorControl inspector = canvas.AddComponent<DefaultWebInspectorControl>();
        inspector.downLoadInfo = downLoad;
        inspector.Content = downLoad.IcoParent;
        // The host's type command sets the field's text and then invokes onValueChanged. That
        // invocation is the only path by which typed text reaches SearchIco.
        Node("Search", canvas).AddComponent<InputField>().onValueChanged.AddListener(inspector.SearchIco);
        GameObject settings = Node("SettingsPanel", canvas, false);
        inspector.ipInput = Node("IP", settings).AddComponent<InputField>();
        Closer(Button(settings, "Save", inspector.SetIPInfo), settings);
        Closer(Button(settings, "Close", null), settings);
        // The Settings button calls GetIpValue on click and lists the hidden SettingsPanel in its
        // ButtonOpenOBJs. The panel's Save and Close buttons list it in their ButtonCloseOBJs.
        Button(canvas, "Settings", inspector.GetIpValue).AddComponent<ButtonOpenOBJs>().copeneddObjs = new[] { settings };
        Button(canvas, "Exit", inspector.ExitGame);
        return canvas;
    }

    /// <summary>
    /// Builds the icon template and returns its Transform, as IcoPrefab expects. When Instantiate
    /// copies it, the references to the template's own children are remapped to the clone's
    /// children, and the listeners bound to func are retargeted to the clone's func. This covers
    /// nameText, LoadTip, deleteBtn's click and myEvent.
    /// </summary>
    static Transform WebIcon()
    {
        GameObject icon = Node("Ico", null);
        icon.AddComponent<Image>();
        icon.AddComponent<Button>();
        Ico_defaultWebFunc func = icon.AddComponent<Ico_defaultWebFunc>();
        // Sprites here are plain named objects. The show command prints an Image's sprite by name,
        // so DontDown and HadDown tell the two icon states apart in the output.
        func.DontDownSprite = new Sprite { name = "DontDown" };
        func.HadDownSprite = new Sprite { name = "HadDown" };
        func.nameText = Node("Name", icon).AddComponent<Text>();
        func.LoadTip = Node("LoadTip", icon, false);
        // Percent is a child of LoadTip, so show prints it only while LoadTip is active.
        func.loadPercent = Node("Percent", func.LoadTip).AddComponent<Text>();
        func.loadingImg = Node("Loading", icon, false).AddComponent<Image>();
        func.unZipObj = Node("UnZip", icon, false);
        func.deltetingOBJ = Node("Deleting", icon, false);
        func.deleteBtn = Button(icon, "Delete", func.DeleteExpiriment);
        ButtonDoubleClickToOpenObjs doubleClick = icon.AddComponent<ButtonDoubleClickToOpenObjs>();
        doubleClick.myEvent = new UnityEvent();
        doubleClick.myEvent.AddListener(func.DoubleClickFunc);
        return icon.transform;
    }
    #endregion

    #region 本地启动器场景
    /// <summary>
    /// Unlike the web scene there is no downloader object. The launcher component on the Canvas is
    /// given the icon container and template directly.
    /// </summary>
    static GameObject LocalScene()
    {
        GameObject canvas = Node("Canvas", null);
        canvas.AddComponent<SetScreenToTargetFBL>();
        NoProtectToUse launcher = canvas.AddComponent<NoProtectToUse>();
        launcher.IcoParent = Node("Icons", canvas).transform;
        launcher.OtherExpirimentHadOn = Node("OtherExpirimentHadOn", canvas, false);
        Closer(Button(launcher.OtherExpirimentHadOn, "Close", null), launcher.OtherExpirimentHadOn);
        Node("Search", canvas).AddComponent<InputField>().onValueChanged.AddListener(launcher.SearchIco);

        GameObject icon = Node("Ico", null);
        Node("Name", icon).AddComponent<Text>();
        StartOnExpiriment start = icon.AddComponent<StartOnExpiriment>();
        // The click listener is bound to this template's StartOnExpiriment. When the template is
        // cloned, Remap retargets it to the clone's own component, so each icon opens through
        // itself.
        icon.AddComponent<Button>().onClick.AddListener(start.OpenExpiriment);
        launcher.IcoPrefab = icon.transform;
        return canvas;
    }
    #endregion

    /// <summary>
    /// Sets only the object's own active flag; activeInHierarchy still depends on every parent. A
    /// null parent leaves the object detached and outside Player's roots unless it is passed to
    /// Load.
    /// </summary>
    static GameObject Node(string name, GameObject parent, bool active = true)
    {
        GameObject obj = new GameObject(name);
        obj.SetActive(active);
        if (parent != null)
        {
            obj.transform.SetParent(parent.transform);
        }
        return obj;
    }

    /// <summary>
    /// A null call adds a Button with no listener. This is used for buttons whose behaviour comes
    /// only from the ButtonCloseOBJs or ButtonOpenOBJs added afterwards.
    /// </summary>
    static GameObject Button(GameObject parent, string name, UnityAction call)
    {
        GameObject obj = Node(name, parent);
        Button button = obj.AddComponent<Button>();
        if (call != null)
        {
            button.onClick.AddListener(call);
        }
        return obj;
    }

    /// <summary>
    /// Lists exactly one object to close. The closer is returned so a caller, as with Retry, can
    /// set further fields.
    /// </summary>
    static ButtonCloseOBJs Closer(GameObject button, GameObject closed)
    {
        ButtonCloseOBJs closer = button.AddComponent<ButtonCloseOBJs>();
        closer.closedObjs = new[] { closed };
        return closer;
    }
}
