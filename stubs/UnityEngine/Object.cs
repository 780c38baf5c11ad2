// A plain stand-in for the Unity engine, written from this game's calls: objects, components and the scripts' messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Each object keeps a name of its own here, so a component added by AddComponent has none,
        /// while in Unity a component's name is that of its GameObject.
        /// </summary>
        public string name { get; set; }

        // Copies the original's GameObject with all its components into the loaded scene; UI events start without listeners.
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = Owner(original);
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.components.Clear();
            foreach (Component part in source.components)
                copy.components.Add(part.CopyTo(copy));
            foreach (MonoBehaviour script in copy.components.OfType<MonoBehaviour>())
            {
                script.started = false;
                script.Wake();
            }
            return (T)(original is GameObject ? copy : (object)copy.GetComponent(original.GetType()));
        }

        public static void Destroy(Object obj)
        {
            // Removes the whole owning GameObject at once, even when given a component; Unity's
            // Destroy removes only that component, and not before the end of the frame.
            SceneManager.objects.Remove(Owner(obj));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Owner(target).kept = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return SceneManager.objects.SelectMany(o => o.components).OfType<T>().ToArray();
        }

        static GameObject Owner(Object obj)
        {
            return obj as GameObject ?? ((Component)obj).gameObject;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        // A prefab stays out of the scene until it is instantiated.
        public GameObject(string name, bool prefab = false)
        {
            this.name = name;
            AddComponent<Transform>();
            if (!prefab)
                SceneManager.objects.Add(this);
        }

        public Transform transform => GetComponent<Transform>();

        public static GameObject Find(string name)
        {
            return SceneManager.objects.Find(o => o.name == name);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T part = new T { gameObject = this };
            components.Add(part);
            return part;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        internal Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        public Component GetComponent(string type)
        {
            return components.Find(c => c.GetType().Name == type);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public Component GetComponent(string type) => gameObject.GetComponent(type);

        internal Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(UnityEventBase).IsAssignableFrom(field.FieldType))
                    field.SetValue(copy, Activator.CreateInstance(field.FieldType));
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);
        public Transform parent { get; private set; }

        public void SetParent(Transform parent)
        {
            // Only records the parent and leaves localPosition as it is; Unity's SetParent by
            // default keeps the world position and recomputes the local one.
            this.parent = parent;
        }
    }

    // Unity calls a script's private Awake, Start, Update and OnTriggerEnter; so does this stand-in, by reflection.
    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        public static void print(object message)
        {
            Console.WriteLine(message);
        }

        internal void Wake()
        {
            awake = true;
            Send("Awake");
        }

        // An exception thrown by the script is printed and the game goes on, as in Unity.
        internal void Send(string message, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }
    }
}
