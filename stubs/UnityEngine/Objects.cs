// Stands in for the Unity engine (UnityEngine): objects, components and the transform hierarchy of
// the one open scene. No rendering; transforms carry a position and a rotation, children follow
// their parent's position only.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        public static void Destroy(Object obj)
        {
            // The object leaves the scene at once and gets no OnDisable or OnDestroy; Unity delays
            // destruction until after the current Update loop and sends both.
            if (obj is GameObject go)
            {
                go.transform.SetParent(null);
                go.Remove();
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
        }

        public static void Destroy(Object obj, float delay)
        {
            Engine.Start(null, DestroyLater(obj, delay), false);
        }

        static IEnumerator DestroyLater(Object obj, float delay)
        {
            yield return new WaitForSeconds(delay);
            Destroy(obj);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject can be copied here; Unity also accepts a component, copies its
            // whole object and returns the copied component.
            GameObject copy = Clone((GameObject)original, null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (copy.activeInHierarchy)
            {
                copy.Activate();
            }
            return copy;
        }

        static GameObject Clone(GameObject source, Transform parent)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelf = source.activeSelf;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component clone = c.Copy();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, copy.transform);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            // While a scene is being built, Awake waits for LoadScene's activation pass; Unity
            // runs Awake inside AddComponent when the object is active.
            if (!Engine.building && activeInHierarchy && c is MonoBehaviour b)
            {
                b.Wake();
            }
            return c;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            // Deactivating sends no OnDisable; Unity sends it to each enabled script that goes
            // inactive.
            activeSelf = value;
            if (!was && activeInHierarchy)
            {
                Activate();
            }
        }

        // Awake for what never woke, then OnEnable, down the active hierarchy.
        internal void Activate()
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
            {
                b.Wake();
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Activate();
                }
            }
        }

        internal void Remove()
        {
            Engine.objects.Remove(this);
            foreach (Transform child in transform.children)
            {
                child.gameObject.Remove();
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return new T[0];
            }
            return components.OfType<T>().Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            // The options are ignored, so a missing receiver logs nothing even with
            // RequireReceiver, which makes Unity log an error.
            foreach (MonoBehaviour b in gameObject.GetComponents<MonoBehaviour>())
            {
                b.Send(methodName);
            }
        }

        internal Component Copy()
        {
            // The copy is shallow: fields that point into the copied hierarchy still point to the
            // originals, and lists are shared; Unity points such references at the new copies and
            // copies serialized lists.
            Component copy = (Component)MemberwiseClone();
            if (copy is MonoBehaviour b)
            {
                b.awake = false;
                b.started = false;
            }
            return copy;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                bool was = isEnabled;
                isEnabled = value;
                // Turning a script off sends no OnDisable, which Unity would send.
                if (!was && value && gameObject.activeInHierarchy && this is MonoBehaviour b && b.awake)
                {
                    b.Send("OnEnable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        internal void Wake()
        {
            if (!awake)
            {
                awake = true;
                Send("Awake");
            }
            if (enabled)
            {
                Send("OnEnable");
            }
        }

        // Unity's messages: a method of that name without parameters, public or not; none is fine.
        internal void Send(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Start(this, routine, false);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Start(this, Repeat(methodName, time, -1), true);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.Start(this, Repeat(methodName, time, repeatRate), true);
        }

        IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                Send(methodName);
                if (repeatRate < 0)
                {
                    yield break;
                }
                yield return new WaitForSeconds(repeatRate);
            }
        }

        public void CancelInvoke()
        {
            Engine.Stop(this, true);
        }
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform root
        {
            get { return parent == null ? this : parent.root; }
        }

        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            position = worldPosition;
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }
}
