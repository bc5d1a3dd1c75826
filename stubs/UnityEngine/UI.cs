// Unity 引擎的替身（stand-in），不是 Unity：UI 组件与事件，只有 src/ 和启动程序用到的成员。
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;

        internal override string Describe()
        {
            return " text=\"" + text + "\" " + color;
        }
    }

    public class Image : Component
    {
        public Sprite sprite;
        public float fillAmount = 1;

        internal override string Describe()
        {
            return " sprite=" + (sprite ? sprite.name : "none") + " fill=" + fillAmount.ToString("0.00");
        }
    }

    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Component
    {
        /// <summary>
        /// Setting text here fires nothing; only the host's type command invokes onValueChanged.
        /// Unity's text setter raises that event itself.
        /// </summary>
        public string text = string.Empty;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        internal override string Describe()
        {
            return " input=\"" + text + "\"";
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();

        // 克隆时把监听者的目标换成克隆体中的对应物
        internal UnityEventBase Clone(Func<object, object> remap)
        {
            // Listeners added by AddListener are copied and retargeted here. Unity's Instantiate
            // copies only persistent listeners.
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (Delegate listener in listeners)
            {
                copy.listeners.Add(listener.Target == null ? listener
                    : Delegate.CreateDelegate(listener.GetType(), remap(listener.Target), listener.Method));
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
