// Stands in for the Unity engine (UnityEngine): the player loop that the host drives. It holds the
// one open scene, loads scenes through the builders the host registers, and runs frames: Start,
// FixedUpdate at 0.02 s with the rigidbodies' motion, Update, then coroutines and invokes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        const float FixedStep = 0.02f;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public bool invoke;
            public float wakeTime;
            public int frame;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static bool building;
        internal static string sceneToLoad;
        internal static AsyncOperation asyncLoad;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<string> buildOrder = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static float fixedTime;
        static int frameCount;

        public static bool quit;

        public static void Register(string scene, Action build)
        {
            buildOrder.Add(scene);
            builders[scene] = build;
        }

        internal static string SceneName(int buildIndex)
        {
            return buildOrder[buildIndex];
        }

        // A placeholder prefab: a blank object kept out of the scene, for Instantiate to copy.
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            objects.Remove(prefab);
            return prefab;
        }

        public static void LoadScene(string scene)
        {
            // The old scene's objects are dropped without OnDisable or OnDestroy, which Unity
            // sends when it unloads a scene, and nothing survives the load.
            objects.Clear();
            routines.Clear();
            asyncLoad = null;
            fixedTime = 0;
            building = true;
            builders[scene]();
            building = false;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && go.activeSelf)
                {
                    go.Activate();
                }
            }
            Debug.Log("Scene " + scene + " loaded");
        }

        public static void Frame(float step)
        {
            frameCount++;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Running())
            {
                if (!b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }

            float frameDelta = Time.deltaTime;
            for (fixedTime += frameDelta; fixedTime >= FixedStep; fixedTime -= FixedStep)
            {
                Time.deltaTime = FixedStep;
                foreach (MonoBehaviour b in Running())
                {
                    b.Send("FixedUpdate");
                }
                foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
                {
                    // Bodies move by their velocity alone, with no gravity, drag or collisions,
                    // unlike Unity's physics.
                    body.transform.position = body.transform.position + body.velocity * FixedStep;
                }
            }
            Time.deltaTime = frameDelta;

            foreach (MonoBehaviour b in Running())
            {
                b.Send("Update");
            }

            foreach (Routine r in routines.ToArray())
            {
                if (routines.Contains(r) && r.frame < frameCount && r.wakeTime <= Time.time)
                {
                    Step(r);
                }
            }

            if (asyncLoad != null)
            {
                // The scene is ready in the background; it opens once activation is allowed.
                asyncLoad.progress = 0.9f;
                if (asyncLoad.allowSceneActivation)
                {
                    AsyncOperation done = asyncLoad;
                    LoadScene(done.scene);
                    done.progress = 1;
                    done.isDone = true;
                }
            }
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                LoadScene(scene);
            }
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled && b.gameObject.activeInHierarchy);
        }

        internal static void Start(MonoBehaviour owner, IEnumerator body, bool invoke)
        {
            Routine r = new Routine { owner = owner, body = body, invoke = invoke };
            routines.Add(r);
            Step(r);
        }

        internal static void Stop(MonoBehaviour owner, bool invokes)
        {
            routines.RemoveAll(r => r.owner == owner && r.invoke == invokes);
        }

        // Runs a routine to its next yield: null waits a frame, WaitForSeconds scaled time.
        static void Step(Routine r)
        {
            if (r.owner != null && (!r.owner.gameObject.activeInHierarchy || !objects.Contains(r.owner.gameObject)))
            {
                routines.Remove(r);
                return;
            }
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            // Any other yielded value, such as an AsyncOperation or a nested coroutine, waits just
            // one frame here; Unity waits until that operation or coroutine has finished.
            WaitForSeconds wait = r.body.Current as WaitForSeconds;
            r.frame = frameCount;
            r.wakeTime = Time.time + (wait == null ? 0 : wait.seconds);
        }
    }
}
