// A plain stand-in for the Unity engine, written from this game's calls: UI events, buttons, texts and input fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        readonly List<Delegate> listeners = new List<Delegate>();

        protected void Add(Delegate call)
        {
            listeners.Add(call);
        }

        // An exception thrown by a listener is printed and the game goes on, as in Unity.
        protected void Call(params object[] args)
        {
            foreach (Delegate call in listeners.ToArray())
                try
                {
                    call.DynamicInvoke(args);
                }
                catch (TargetInvocationException e)
                {
                    Console.WriteLine(e.InnerException);
                }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(Action call) => Add(call);
        public void Invoke() => Call();
    }

    public class UnityEvent<T> : UnityEventBase
    {
        public void AddListener(Action<T> call) => Add(call);
        public void Invoke(T arg) => Call(arg);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Component
    {
        public string text { get; set; }
    }

    // The example clicks a button by invoking its onClick.
    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }

    // The example types into a field by setting its text, and ends the edit by invoking its onEndEdit.
    public class InputField : Component
    {
        public enum ContentType { Standard, IntegerNumber }

        string shown = string.Empty;

        public ContentType contentType { get; set; }
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        // An IntegerNumber field takes only digits and a leading '-'.
        public string text
        {
            get => shown;
            set => shown = contentType == ContentType.Standard ? value
                : new string(value.Where((c, i) => char.IsDigit(c) || c == '-' && i == 0).ToArray());
        }
    }
}
