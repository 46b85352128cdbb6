// Stand-in for Unity's device, graphics and audio surface: Screen, QualitySettings, SystemInfo, Shader, audio, Camera, Animator, assets, Gizmos and attributes.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English,
        Russian
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static bool showCursor = true;
        public static int sleepTimeout;
    }

    public static class QualitySettings
    {
        private static int level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            // applyExpensiveChanges is ignored and only the index is kept, whereas Unity also
            // switches the active quality settings.
            level = index;
        }

        public static int GetQualityLevel()
        {
            return level;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The host sets it; false by default.
        /// </summary>
        public static bool supportsGyroscope;

        /// <summary>
        /// Stable on one machine: a hash of its name.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
                return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }

    public static class Shader
    {
        private static Dictionary<string, float> globals = new Dictionary<string, float>();

        public static int globalMaximumLOD = int.MaxValue;

        public static void SetGlobalFloat(string name, float value)
        {
            globals[name] = value;
        }

        public static float GetGlobalFloat(string name)
        {
            float value;
            globals.TryGetValue(name, out value);
            return value;
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Play only raises the flag, and nothing but Stop clears it, so isPlaying stays true
            // after the clip would have ended, unlike Unity.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Camera : Component
    {
        public float fieldOfView = 60f;
        public Rect pixelRect = new Rect(0f, 0f, Screen.width, Screen.height);

        public static Camera main
        {
            // Returns the first Camera on an active object whatever its tag, whereas Unity returns
            // the first enabled camera tagged MainCamera.
            get { return FindObjectOfType<Camera>(); }
        }
    }

    public class Animator : Component
    {
        /// <summary>
        /// The state last played.
        /// </summary>
        public string state;

        public void Play(string stateName)
        {
            state = stateName;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public class AnimationClip : Object
    {
    }

    public struct RaycastHit
    {
    }

    public static class Gizmos
    {
        public static Color color;

        /// <summary>
        /// Centres drawn in the last gizmo pass.
        /// </summary>
        public static List<Vector3> drawn = new List<Vector3>();

        public static void DrawSphere(Vector3 center, float radius)
        {
            drawn.Add(center);
        }
    }

    public class WaitForEndOfFrame
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }
}
