// Stand-in for the Unity engine: Application, Time, Debug, PlayerPrefs (a JSON file in
// persistentDataPath), and the input, camera and physics classes, which keep their values only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        WP8Player = 20
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        private static string s_dataPath = Path.Combine(Directory.GetCurrentDirectory(), "data");

        /// Set by the player's --platform option.
        public static RuntimePlatform platform = RuntimePlatform.Android;

        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Only WindowsEditor counts here, so a platform of OSXEditor gives false, unlike Unity,
        /// where isEditor is true inside the editor on any system.
        /// </summary>
        public static bool isEditor
        {
            get { return platform == RuntimePlatform.WindowsEditor; }
        }

        /// Set by the player's --data option; PlayerPrefs live here.
        public static string persistentDataPath
        {
            get { return s_dataPath; }
            set
            {
                s_dataPath = value;
                PlayerPrefs.Reload();
            }
        }

        public static string loadedLevelName { get; private set; } = string.Empty;

        public static bool isQuitting { get; private set; }

        /// <summary>
        /// Quit only logs and sets isQuitting in this stub, unlike Unity, whose Quit closes the
        /// running player.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            isQuitting = true;
        }

        public static void LoadLevel(string name)
        {
            Debug.Log("Application.LoadLevel(" + name + ")");
            loadedLevelName = name;
            FrameLoop.LoadLevel(name);
        }

        /// <summary>
        /// The address is only logged here, unlike Unity, which hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL(" + url + ")");
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }

        public static float realtimeSinceStartup
        {
            get { return (float)FrameLoop.RealTime; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> s_values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return s_values;
            }
        }

        internal static void Reload()
        {
            s_values = null;
        }

        /// <summary>
        /// Every set rewrites the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save or quit.
        /// </summary>
        private static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition;

        /// <summary>
        /// GetMouseButtonUp and GetMouseButtonDown always give false in this stub, unlike Unity,
        /// which reports the real mouse buttons.
        /// </summary>
        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// No renderer and no physics: a ray never hits.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            return false;
        }
    }

    public class Camera : Behaviour
    {
        public int cullingMask = -1;

        /// <summary>
        /// The ray ignores the screen point and the camera's rotation, starting at the camera's
        /// position along world forward, unlike Unity, which casts through the given pixel.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position, Vector3.forward);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }
}
