// A plain stand-in for the Unity engine, written from this game's calls: vectors, maths, time, input, camera and fog.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Color
    {
        public float r, g, b, a;
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        // max is excluded
        public static int Range(int min, int max) => source.Next(min, max);
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// Only raises quitting and returns; Unity's Quit ends the player, while here the process
        /// ends only once the host's loop sees the flag the event set.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public enum KeyCode { W, A, S, D, UpArrow, DownArrow, LeftArrow, RightArrow }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldLastFrame = held;

        public static bool GetKey(KeyCode key) => held.Contains(key);

        // true on the first frame the key is held
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldLastFrame.Contains(key);

        // The keys that the player holds from the next frame on.
        public static void Hold(params KeyCode[] keys)
        {
            held = new HashSet<KeyCode>(keys);
        }

        internal static void NextFrame()
        {
            heldLastFrame = held;
        }
    }

    public class Camera : Component
    {
        public Color backgroundColor { get; set; }

        // the loaded scene's camera
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();
    }

    public enum FogMode { ExponentialSquared }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; }
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
    }
}
