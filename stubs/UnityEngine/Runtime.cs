// Stands in for the Unity engine (UnityEngine): application, time, stored settings, log, input and
// the physics query. PlayerPrefs live in memory; Save() writes them to PlayerPrefs.txt in the
// working directory, one "key=value" a line, and they are read back from there at start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { DontRequireReceiver }

    public enum SystemLanguage { English, Russian }

    public enum TouchPhase { Began, Moved, Stationary }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    public class AsyncOperation
    {
        internal string scene;
        public bool allowSceneActivation = true;
        public bool isDone;
        public float progress;
    }

    public static class Application
    {
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        public static void LoadLevel(string name)
        {
            Engine.sceneToLoad = name;
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            Engine.asyncLoad = new AsyncOperation { scene = name };
            return Engine.asyncLoad;
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            return LoadLevelAsync(Engine.SceneName(index));
        }

        /// <summary>
        /// Unlike Unity's Application.Quit, which closes the player, this only logs and sets
        /// Engine.quit.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application quits");
            Engine.quit = true;
        }

        /// <summary>
        /// Only logs the address, whereas Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Open URL " + url);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// These are plain writable fields here, whereas in Unity deltaTime and time are read-only
        /// properties that the engine updates every frame.
        /// </summary>
        public static float deltaTime;
        public static float time;
    }

    /// <summary>
    /// Holds int values only, whereas Unity's PlayerPrefs also stores floats and strings through
    /// GetFloat, SetFloat, GetString and SetString.
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static readonly Dictionary<string, int> values = File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        public static void Save()
        {
            File.WriteAllLines(FileName, values.Select(p => p.Key + "=" + p.Value));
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
            Console.WriteLine("Error: " + message);
        }
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static Touch[] touches = new Touch[0];

        // No keyboard or mouse axes here: touches and joysticks are the input.
        public static float GetAxis(string axisName)
        {
            // An axis name that isn't set up also gives 0 here, whereas Unity throws an
            // ArgumentException for it.
            return 0;
        }
    }

    public struct LayerMask
    {
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Enemy" };

        int value;

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(layers, layerName);
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        // The nearest enabled collider, a sphere on a layer in layerMask, that the ray enters within
        // maxDistance. A ray that starts inside a sphere doesn't hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            direction = direction.normalized;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                Vector3 offset = origin - c.transform.position;
                float along = Vector3.Dot(offset, direction);
                float outside = Vector3.Dot(offset, offset) - c.radius * c.radius;
                float distance = along * -1 - (float)Math.Sqrt(Math.Max(along * along - outside, 0));
                if (c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && outside > 0 && along * along >= outside && distance >= 0 && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }
    }
}
