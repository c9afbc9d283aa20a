// Stands in for the Unity engine (UnityEngine): the built-in components the game uses, as plain
// data. A collider is a sphere; an animation clip is whatever the scene gives it to do.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public float radius = 0.5f;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class AudioSource : Component
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Animation : Component
    {
        public Dictionary<string, Action> clips = new Dictionary<string, Action>();

        public void Play(string clip)
        {
            clips[clip]();
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    // A UI object's rectangle on the screen, for EventSystem.RaycastAll.
    public class RectTransform : Component
    {
        public Rect rect;
    }

    // Looks straight down: a screen point's x and y are the world's x and z.
    public class Camera : Component
    {
        public static Camera main
        {
            get { return Array.Find(FindObjectsOfType<Camera>(), c => c.tag == "MainCamera"); }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, 100, position.y), new Vector3(0, -1, 0));
        }
    }
}
