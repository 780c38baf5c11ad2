// A plain stand-in for the Unity engine, written from this game's calls: the loaded scene, scene loads and frames.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // the loaded scene's objects and those kept across loads
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Scene active;
        static string pending;
        static bool inFrame;

        // The host's part: assemble makes the scene's objects, as a scene file does in Unity.
        public static void Register(string sceneName, Action assemble)
        {
            scenes[sceneName] = assemble;
        }

        public static Scene GetActiveScene() => active;

        // Loads at the end of the running frame, or at once outside a frame.
        public static void LoadScene(string sceneName)
        {
            if (inFrame)
                pending = sceneName;
            else
                Load(sceneName);
        }

        static void Load(string sceneName)
        {
            objects.RemoveAll(o => !o.kept);
            active = new Scene { name = sceneName };
            scenes[sceneName]();
            foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>())
                if (!script.awake)
                    script.Wake();
        }

        // One frame: Start where due, then Update on each script of the loaded scene, then a pending load.
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            MonoBehaviour[] scripts = Object.FindObjectsOfType<MonoBehaviour>();
            inFrame = true;
            foreach (MonoBehaviour script in scripts)
                if (!script.started)
                {
                    script.started = true;
                    script.Send("Start");
                }
            foreach (MonoBehaviour script in scripts)
                script.Send("Update");
            inFrame = false;
            Input.NextFrame();
            if (pending != null)
            {
                string sceneName = pending;
                pending = null;
                Load(sceneName);
            }
        }
    }
}
