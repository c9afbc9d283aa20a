// The host's input: one command a line, as README.md lists them. Frames run 1/60 s apart; a touch
// is a tap that begins in the next frame and lasts that frame.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// One frame's length; wait advances time only in whole frames of this size.
    /// </summary>
    const float FrameStep = 1 / 60f;
    /// <summary>
    /// Touch replaces this array, so only the last touch before a wait counts.
    /// </summary>
    static Touch[] nextTouches = new Touch[0];

    public static void Run(string line)
    {
        // Runs of spaces count as one separator, so extra spacing adds no empty arguments.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # do nothing.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        // A missing argument, a bad number or a failing game method prints an error, and the next
        // line still runs.
        try
        {
            switch (words[0])
            {
                case "call":
                    Call(words[1], words[2], words.Skip(3).ToArray());
                    break;
                case "toggle":
                    Toggle toggle = Find(words[1]).GetComponent<Toggle>();
                    toggle.isOn = !toggle.isOn;
                    break;
                case "touch":
                    nextTouches = new[] { new Touch { position = new Vector2(Number(words[1]), Number(words[2])), phase = TouchPhase.Began } };
                    break;
                case "stick":
                    // Any side other than left picks the right stick.
                    Joystick stick = Find(words[1] == "left" ? "JoystickLeft" : "JoystickRight").GetComponent<Joystick>();
                    stick.offset = new Vector2(Number(words[2]), Number(words[3]));
                    // An offset of 0 0 releases the stick; any other offset holds it.
                    stick.isMoving = stick.offset.x != 0 || stick.offset.y != 0;
                    break;
                case "lang":
                    // The name must match a SystemLanguage member exactly, case included.
                    Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), words[1]);
                    break;
                case "sync":
                    Vector3 position = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
                    // The view is given a stream built from the position, with the other two
                    // vectors zero.
                    Find(words[1]).GetComponent<PhotonView>().Serialize(new PhotonStream(false, position, Vector3.zero, Vector3.zero));
                    break;
                case "wait":
                    // The half-step margin absorbs float drift: wait 1 runs frames at waited 0 to
                    // 59/60, which is 60 frames, and wait 0 runs none.
                    for (float waited = 0; waited < Number(words[1]) - FrameStep / 2; waited += FrameStep)
                    {
                        Input.touches = nextTouches;
                        // Clearing after the first frame makes a tap last exactly one frame.
                        nextTouches = new Touch[0];
                        Engine.Frame(FrameStep);
                    }
                    break;
                case "show":
                    Show(Find(words[1]));
                    break;
                default:
                    Console.WriteLine("Unknown command: " + line);
                    break;
            }
        }
        catch (Exception e)
        {
            // A called method's exception comes wrapped in TargetInvocationException, so the inner
            // message is the one printed.
            Console.WriteLine("Error: " + ((e as TargetInvocationException)?.InnerException ?? e).Message);
        }
    }

    static float Number(string word)
    {
        // Invariant culture makes the decimal point '.' whatever the machine's locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    // An object by name, or by its path from a top object ("PlayerTank/Body").
    static GameObject Find(string name)
    {
        // The first part is found by name; each later part is searched among all descendants of
        // the current object, not only its direct children, and the first name match wins.
        string[] path = name.Split('/');
        GameObject go = GameObject.Find(path[0]);
        foreach (string child in path.Skip(1))
        {
            // Once a part is missing, go stays null for the rest of the path, and the check below
            // reports the whole name.
            go = go?.GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(o => o.name == child);
        }
        if (go == null)
        {
            throw new ArgumentException("no active object " + name);
        }
        return go;
    }

    // A button press or an arriving RPC: the method on the object's components, or a static method
    // of the game's class of that name, with the words converted to its parameters.
    static void Call(string target, string method, string[] words)
    {
        GameObject go = GameObject.Find(target);
        Type type = typeof(Money).Assembly.GetType(target);
        // An object of that name wins over a type of that name. Its MonoBehaviours are tried in
        // turn. A type alone gives one null receiver, which selects static methods, and neither
        // gives no receivers and the error below.
        object[] receivers = go != null ? go.GetComponents<MonoBehaviour>() : type != null ? new object[] { null } : new object[0];
        foreach (object receiver in receivers)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | (receiver == null ? BindingFlags.Static : BindingFlags.Instance);
            // Overloads that take numbers are tried before those that take text.
            foreach (MethodInfo m in (receiver == null ? type : receiver.GetType()).GetMethods(flags).Where(m => m.Name == method)
                .OrderBy(m => m.GetParameters().Count(p => p.ParameterType == typeof(string))))
            {
                // With F(int) and F(string), "5" binds to F(int), while "abc" fails conversion
                // there and falls through to F(string); the first method that fits is invoked
                // once.
                object[] args = Arguments(m.GetParameters(), words, go);
                if (args != null)
                {
                    m.Invoke(receiver, args);
                    return;
                }
            }
        }
        throw new ArgumentException("no method " + method + " for " + words.Length + " argument(s) on " + target);
    }

    /// <summary>
    /// Binds words to parameters in order, or returns null when the method doesn't fit, so that
    /// Call tries the next overload.
    /// </summary>
    static object[] Arguments(ParameterInfo[] parameters, string[] words, GameObject go)
    {
        object[] args = new object[parameters.Length];
        int used = 0;
        for (int i = 0; i < parameters.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            // This parameter uses up no word, and it needs go to carry a PhotonView.
            if (type == typeof(PhotonMessageInfo))
            {
                // An RPC that arrives comes from the owner of the view it is sent to.
                args[i] = new PhotonMessageInfo { sender = go.GetComponent<PhotonView>().owner };
            }
            else if (used < words.Length)
            {
                string word = words[used++];
                try
                {
                    // A Component parameter takes an object path and gets that object's first
                    // component of the type; any other parameter is converted from text.
                    args[i] = typeof(Component).IsAssignableFrom(type) ? Find(word).GetComponents<Component>().First(type.IsInstanceOfType)
                        : Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    // Only a format failure rejects the overload. Other failures, such as an
                    // unknown object or a number too large for an int, end the command with an
                    // error.
                    return null;
                }
            }
            else if (parameters[i].HasDefaultValue)
            {
                args[i] = parameters[i].DefaultValue;
            }
            else
            {
                return null;
            }
        }
        // Leftover words reject the method too: M(int) given "1 2" binds 1 and leaves 2 over.
        return used == words.Length ? args : null;
    }

    static void Show(GameObject go)
    {
        // The facing is the object's local forward axis turned into world space.
        Console.WriteLine(go.name + " at " + go.transform.position + " facing " + go.transform.TransformDirection(Vector3.forward));
        foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            var fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" + Format(f.GetValue(c)));
            // Members declared on Component or UnityEngine.Object are left out, and so are
            // indexers, which can't be read without arguments.
            var properties = c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.DeclaringType != typeof(Component) && p.DeclaringType != typeof(UnityEngine.Object) && p.GetIndexParameters().Length == 0)
                .Select(p => p.Name + "=" + Format(p.GetValue(c)));
            Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", fields.Concat(properties)));
        }
    }

    static string Format(object value)
    {
        if (value == null)
        {
            return "null";
        }
        if (value is UnityEngine.Object o)
        {
            // Unity objects are checked before collections, so an enumerable one still prints as
            // its name.
            return o.name;
        }
        if (value is IEnumerable list && !(value is string))
        {
            // Strings are enumerable but print whole; other collections print their items
            // recursively, as [a, b].
            return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
        }
        // Invariant formatting prints decimals with '.', the same way commands parse them.
        return string.Format(CultureInfo.InvariantCulture, "{0}", value);
    }
}
