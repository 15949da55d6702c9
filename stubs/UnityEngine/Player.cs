// Stand-in for Unity: the player loop that loads the scene and runs frames (Awake, Start, Update,
// coroutines, SendMessage), stepped by the host at a fixed game-time step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool stopped;
        internal int resumeFrame;
        internal double resumeTime;
    }

    public static class Player
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static Queue<string[]> messages = new Queue<string[]>();
        static int frame;
        static double time;
        static bool loaded;

        /// <summary>Game time one frame takes; the host sets it.</summary>
        public static float step = 0.02f;
        /// <summary>Set by Application.Quit.</summary>
        public static bool quit;
        /// <summary>Exceptions thrown by scripts and logged, as Unity does.</summary>
        public static int exceptions;

        public static GameObject[] roots => objects.Where(o => o.transform.parent == null).ToArray();

        /// <summary>Empties the scene for a new one; PlayerPrefs are read again from their file.</summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            messages.Clear();
            frame = 0;
            time = 0;
            loaded = false;
            quit = false;
            exceptions = 0;
            PlayerPrefs.values = null;
        }

        /// <summary>Takes an object and its children out of the scene: a prefab only Instantiate copies.</summary>
        public static void MakePrefab(GameObject prefab)
        {
            foreach (GameObject go in Tree(prefab))
            {
                objects.Remove(go);
                go.inScene = false;
            }
        }

        /// <summary>Scene load: Awake on every object active in the hierarchy.</summary>
        public static void Load()
        {
            loaded = true;
            foreach (GameObject go in objects.ToArray())
            {
                Awaken(go);
            }
        }

        public static void Frame()
        {
            frame++;
            // Each frame adds the fixed step to game time, whereas Unity's deltaTime follows real
            // elapsed time; with the default 0.02, Wait(1) runs 50 frames.
            Time.deltaTime = step;
            time += step;
            while (messages.Count > 0)
            {
                string[] m = messages.Dequeue();
                GameObject target = GameObject.Find(m[0]);
                if (target == null)
                {
                    Debug.LogError("UnitySendMessage: object " + m[0] + " not found!");
                }
                else
                {
                    target.SendMessage(m[1], m[2]);
                }
            }
            MonoBehaviour[] behaviours = Active().ToArray();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && Alive(b))
                {
                    b.started = true;
                    Invoke(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.started))
            {
                if (Alive(b))
                {
                    Invoke(b, "Update");
                }
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.stopped || !Alive(c.owner))
                {
                    coroutines.Remove(c);
                }
                else if (frame >= c.resumeFrame && time >= c.resumeTime - 1e-6)
                {
                    Step(c);
                }
            }
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Wait(float seconds)
        {
            double end = time + seconds - 1e-6;
            do
            {
                Frame();
            } while (time < end && !quit);
        }

        public static void Pause(bool pause)
        {
            foreach (MonoBehaviour b in Active().ToArray())
            {
                Invoke(b, "OnApplicationPause", pause);
            }
        }

        /// <summary>UnitySendMessage from the Java side: delivered on the next frame.</summary>
        public static void Post(string objectName, string methodName, string message)
        {
            messages.Enqueue(new[] { objectName, methodName, message });
        }

        static IEnumerable<MonoBehaviour> Active()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>());
        }

        static bool Alive(MonoBehaviour b)
        {
            return !b.gameObject.destroyed && b.gameObject.inScene && b.gameObject.activeInHierarchy;
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                foreach (GameObject g in Tree(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        /// <summary>Awake for the components that are now active in the scene and not yet awake.</summary>
        internal static void Awaken(GameObject go)
        {
            if (!loaded || !go.inScene || !go.activeInHierarchy)
            {
                return;
            }
            foreach (GameObject g in Tree(go).Where(g => g.activeInHierarchy))
            {
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        // Only Awake runs here; Unity also calls OnEnable right after Awake on
                        // each enabled component, which this loop does not.
                        Invoke(b, "Awake");
                    }
                }
            }
        }

        internal static void Remove(GameObject go)
        {
            go.transform.parent?.children.Remove(go.transform);
            foreach (GameObject g in Tree(go))
            {
                g.destroyed = true;
                objects.Remove(g);
            }
        }

        internal static GameObject Instantiate(GameObject original)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, copies);
            clone.name = original.name + "(Clone)";
            foreach (Component c in copies.Values.OfType<Component>())
            {
                // Only public instance fields are copied and remapped, and only fields that hold
                // an Object directly; Unity also copies private fields marked for serialization
                // and remaps references held in arrays and lists.
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (f.GetValue(c) is Object o && copies.TryGetValue(o, out Object copy))
                    {
                        f.SetValue(c, copy);
                    }
                }
            }
            foreach (GameObject g in Tree(clone))
            {
                g.inScene = true;
                objects.Add(g);
            }
            Awaken(clone);
            return clone;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            GameObject go = new GameObject(original.name, (Transform)CopyFields(original.transform));
            go.tag = original.tag;
            go.SetActive(original.activeSelf);
            copies[original] = go;
            copies[original.transform] = go.transform;
            foreach (Component c in original.components.Skip(1))
            {
                Component copy = CopyFields(c);
                copy.gameObject = go;
                go.components.Add(copy);
                copies[c] = copy;
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copies).transform.parent = go.transform;
            }
            return go;
        }

        static Component CopyFields(Component c)
        {
            Component copy = (Component)Activator.CreateInstance(c.GetType());
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                f.SetValue(copy, f.GetValue(c));
            }
            return copy;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            if (Step(c))
            {
                coroutines.Add(c);
            }
            return c;
        }

        /// <summary>Runs a coroutine to its next yield; false once it has ended.</summary>
        static bool Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (!more)
            {
                coroutines.Remove(c);
                return false;
            }
            c.resumeFrame = frame + 1;
            // Any yielded value other than WaitForSeconds resumes on the next frame, including a
            // Coroutine or an IEnumerator; Unity first waits for a yielded Coroutine or
            // IEnumerator to finish.
            c.resumeTime = c.routine.Current is WaitForSeconds wait ? time + wait.seconds : 0;
            return true;
        }

        /// <summary>Finds a method by name on the class or its bases, private ones too, as Unity does.</summary>
        static MethodInfo Find(Type type, string name, int parameters)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        static bool Invoke(Component target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null)
            {
                return false;
            }
            try
            {
                // A Start that returns IEnumerator is called and its enumerator dropped, so its
                // body never runs; Unity runs such a Start as a coroutine.
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            return true;
        }

        internal static void SendMessage(GameObject go, string methodName, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                received |= Call(c, methodName, value);
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>Calls one component's method by name, as a scene binding does; false if it has none.</summary>
        public static bool Call(Component target, string methodName, object value)
        {
            MethodInfo m = value == null ? Find(target.GetType(), methodName, 0) : null;
            m = m ?? Find(target.GetType(), methodName, 1);
            if (m == null)
            {
                return false;
            }
            try
            {
                object[] args = new object[m.GetParameters().Length];
                if (args.Length == 1)
                {
                    Type type = m.GetParameters()[0].ParameterType;
                    args[0] = value is string s && type != typeof(string) ? Convert.ChangeType(s, type, CultureInfo.InvariantCulture) : value;
                }
                m.Invoke(target, args);
            }
            catch (Exception e)
            {
                LogException(e is TargetInvocationException t ? t.InnerException : e);
            }
            return true;
        }

        static void LogException(Exception e)
        {
            exceptions++;
            string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + (at == null ? "" : " (" + at + ")"));
        }
    }
}
