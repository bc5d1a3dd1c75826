// Unity 引擎的替身（stand-in），不是 Unity：只有 src/ 和启动程序用到的成员。
// 物体、组件、层级克隆、帧末销毁，以及宿主的帧循环（Player）。
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        /// <summary>
        /// Position and rotation are ignored, and the copy keeps the source's name. Unity places
        /// the clone at the given pose and appends "(Clone)" to its name.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Player.Clone(original, parent);
        }

        /// <summary>
        /// Only a GameObject can be destroyed in this stub, because Remove casts to GameObject.
        /// Unity's Destroy also removes a single component or an asset.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Player.destroyQueue.Add(obj);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only the flag changes here. Unity also sends OnEnable or OnDisable, and deactivating
        /// stops the object's coroutines, which keep running in this stub.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.owner = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                received |= Player.Message(behaviour, methodName);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// Any tag string is accepted here, and a tag with no match gives null. Unity throws for a
        /// tag not defined in the tag manager.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Player.Scene().FirstOrDefault(obj => obj.tag == tag && obj.activeInHierarchy);
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        // show 命令打印的组件状态
        internal virtual string Describe()
        {
            return string.Empty;
        }
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Player.StartCoroutine(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    /// <summary>
    /// 替身的宿主：场景的根物体、生命周期消息、协程、帧末销毁，以及读标准输入命令的帧循环
    /// </summary>
    public static class Player
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public double resumeAt;
        }

        static List<GameObject> roots = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static int frame;
        static bool quitting;

        public static void Load(params GameObject[] sceneRoots)
        {
            roots = sceneRoots.ToList();
            routines.Clear();
            destroyQueue.Clear();
            quitting = false;
        }

        /// <summary>
        /// 帧循环：每帧执行标准输入送来的一条命令（click、type、show、quit），输入结束即退出
        /// </summary>
        public static void Run(TextReader input, params GameObject[] sceneRoots)
        {
            Load(sceneRoots);
            ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
            new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    commands.Enqueue(line);
                }
                commands.Enqueue("quit");
            }) { IsBackground = true }.Start();

            while (!quitting)
            {
                Frame();
                string command;
                if (commands.TryDequeue(out command))
                {
                    Command(command);
                }
                Thread.Sleep(15);
            }
        }

        /// <summary>
        /// Only Awake and Start are sent. Unlike Unity, no Update or LateUpdate is ever called, so
        /// behaviours advance only through coroutines and events.
        /// </summary>
        public static void Frame()
        {
            frame++;
            List<MonoBehaviour> behaviours = roots.SelectMany(Behaviours).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Message(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && b.gameObject.activeInHierarchy))
            {
                behaviour.started = true;
                Message(behaviour, "Start");
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.owner)
                {
                    routines.Remove(routine);
                }
                else if (routine.frame < frame && clock.Elapsed.TotalSeconds >= routine.resumeAt)
                {
                    Advance(routine);
                }
            }
            foreach (Object obj in destroyQueue.ToArray())
            {
                Remove(obj);
            }
            destroyQueue.Clear();
        }

        public static void Command(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3);
            try
            {
                switch (words[0])
                {
                    case "click":
                        Find(words[1]).GetComponent<Button>().onClick.Invoke();
                        break;
                    case "type":
                        InputField field = Find(words[1]).GetComponent<InputField>();
                        field.text = words.Length > 2 ? words[2] : string.Empty;
                        field.onValueChanged.Invoke(field.text);
                        break;
                    case "show":
                        Console.WriteLine("Screen " + Screen.width + "x" + Screen.height);
                        roots.ForEach(root => Show(root, string.Empty));
                        break;
                    case "quit":
                        Application.Quit();
                        break;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(line + ": " + e.Message);
            }
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour behaviour in roots.SelectMany(Behaviours).ToList())
            {
                Message(behaviour, "OnApplicationQuit");
            }
            quitting = true;
        }

        internal static IEnumerable<GameObject> Scene()
        {
            return roots.SelectMany(Tree).ToList();
        }

        static IEnumerable<GameObject> Tree(GameObject root)
        {
            return new[] { root }.Concat(root.transform.children.SelectMany(child => Tree(child.gameObject)));
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject root)
        {
            return Tree(root).Where(obj => obj.activeInHierarchy).SelectMany(obj => obj.components.OfType<MonoBehaviour>());
        }

        static GameObject Find(string path)
        {
            IEnumerable<GameObject> level = roots;
            GameObject found = null;
            foreach (string name in path.Split('/'))
            {
                found = level.FirstOrDefault(obj => obj.activeInHierarchy && obj.name == name);
                if (found == null)
                {
                    throw new ArgumentException("no active object " + name);
                }
                level = found.transform.children.Select(child => child.gameObject);
            }
            return found;
        }

        static void Show(GameObject obj, string indent)
        {
            if (obj.activeSelf)
            {
                Console.WriteLine(indent + obj.name + string.Concat(obj.components.Select(c => c.Describe())));
                obj.transform.children.ForEach(child => Show(child.gameObject, indent + "  "));
            }
        }

        internal static bool Message(MonoBehaviour behaviour, string methodName)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Advance(routine);
        }

        // 协程运行到下一个 yield；WaitForSeconds 等到时间，其余等下一帧
        static void Advance(Routine routine)
        {
            try
            {
                if (!routine.body.MoveNext())
                {
                    routines.Remove(routine);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                routines.Remove(routine);
                return;
            }
            // Every yield other than WaitForSeconds resumes on the next frame. Unity resumes
            // WaitForEndOfFrame within the same frame and waits on a yielded WWW until its
            // download is done.
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            routine.frame = frame;
            routine.resumeAt = clock.Elapsed.TotalSeconds + (wait == null ? 0 : wait.seconds);
        }

        static void Remove(Object obj)
        {
            GameObject gameObj = (GameObject)obj;
            foreach (GameObject part in Tree(gameObj).ToList())
            {
                part.destroyed = true;
                part.components.ForEach(c => c.destroyed = true);
            }
            gameObj.transform.SetParent(null);
            roots.Remove(gameObj);
        }

        // 克隆整个层级：公有字段逐个复制，指向原层级内部的引用（字段、数组、事件监听）改指克隆体
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
            {
                // Only public instance fields are copied, and any other reference, such as a list,
                // is shared with the original. Unity copies every serialized field, private ones
                // marked SerializeField included, and deep-copies serializable lists and classes.
                foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                }
            }
            copy.transform.SetParent(parent);
            if (parent == null)
            {
                roots.Add(copy);
            }
            foreach (MonoBehaviour behaviour in Behaviours(copy).ToList())
            {
                behaviour.awoken = true;
                Message(behaviour, "Awake");
            }
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                map[component] = copy.AddComponent(component.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object found;
            Object[] array = value as Object[];
            if (value is Object && map.TryGetValue((Object)value, out found))
            {
                return found;
            }
            if (array != null)
            {
                Object[] copy = (Object[])Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy[i] = (Object)Remap(array[i], map);
                }
                return copy;
            }
            UnityEventBase unityEvent = value as UnityEventBase;
            return unityEvent == null ? value : unityEvent.Clone(target => Remap(target, map));
        }
    }
}
