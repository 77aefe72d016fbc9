/*
 * Stand-in for the Unity engine: the host's part. It holds the scene and plays frames in Unity's
 * order (Start before a component's first Update, Update, coroutines, due Invokes, LateUpdate, each
 * camera's OnRenderImage, OnGUI), finds messages by name on the class and its base classes (private
 * ones too, the most derived winning), logs an exception in a message and goes on. A test or the
 * example presses keys and mouse buttons for the next frame, clicks GUI buttons by label, runs a
 * gizmo pass and reads what Debug logged and what Gizmos, GUI and Graphics drew.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>One call of Gizmos, GUI or Graphics, with what it was given.</summary>
    public class Drawing
    {
        public string Kind;
        public Color Color;
        public Vector3 From, To;
        public Rect Rect;
        public string Text;
        public Object Item;
    }

    public static class Host
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        /// <summary>Each Debug call as "Log: ...", "Warning: ...", "Error: ..." or "Exception: ...".</summary>
        public static readonly List<string> Logged = new List<string>();
        public static readonly List<Drawing> Drawn = new List<Drawing>();
        /// <summary>The game time of a frame at time scale 1.</summary>
        public static float FrameTime = 1f / 64;

        internal static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>(), Up = new HashSet<KeyCode>();
        internal static float Clock;
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly HashSet<Behaviour> started = new HashSet<Behaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static string clicked;
        static int frame;
        static bool quit;

        class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Steps;
            public int Frame;
        }

        /// <summary>Empties the scene and what was logged and drawn, and sets time back to 0.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects)
            {
                go.destroyed = true;
                go.components.ForEach(component => component.destroyed = true);
            }
            Objects.Clear();
            started.Clear();
            routines.Clear();
            invokes.Clear();
            Logged.Clear();
            Drawn.Clear();
            pressed.Clear();
            released.Clear();
            clicked = null;
            Clock = 0;
            Time.timeScale = 1;
            Application.isPlaying = true;
        }

        /// <summary>Holds the key (or KeyCode.Mouse0 and up for a mouse button) down in the next frame.</summary>
        public static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        /// <summary>Lets the key or mouse button up in the next frame.</summary>
        public static void Release(KeyCode key)
        {
            released.Add(key);
        }

        /// <summary>Clicks the GUI button with this label in the next frame.</summary>
        public static void Click(string label)
        {
            clicked = label;
        }

        internal static bool TakeClick(string label)
        {
            if (clicked != label) return false;
            clicked = null;
            return true;
        }

        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count && !quit; i++)
            {
                frame++;
                Time.deltaTime = FrameTime * Time.timeScale;
                Clock += Time.deltaTime;
                Down.UnionWith(pressed);
                Up.UnionWith(released);
                pressed.Clear();
                released.Clear();

                foreach (MonoBehaviour behaviour in Behaviours())
                {
                    if (behaviour.enabled && !behaviour.destroyed && started.Add(behaviour)) Send(behaviour, "Start");
                }
                Each("Update");
                foreach (Routine routine in routines.ToArray())
                {
                    if (routine.Frame != frame) Step(routine);
                }
                foreach (var pending in invokes.ToArray())
                {
                    if (Clock < pending.due) continue;
                    invokes.Remove(pending);
                    if (!pending.owner.destroyed) Send(pending.owner, pending.method);
                }
                Each("LateUpdate");
                foreach (Camera camera in Object.FindObjectsOfType(typeof(Camera)))
                {
                    if (!camera.enabled) continue;
                    RenderTexture source = new RenderTexture(Screen.width, Screen.height);
                    RenderTexture destination = new RenderTexture(Screen.width, Screen.height);
                    foreach (MonoBehaviour effect in camera.GetComponents<MonoBehaviour>())
                    {
                        if (effect.enabled) Send(effect, "OnRenderImage", source, destination);
                    }
                }
                Each("OnGUI");
                clicked = null;
                Down.Clear();
                Up.Clear();
            }
        }

        /// <summary>Calls OnDrawGizmos everywhere, in edit mode when playing is false.</summary>
        public static void DrawGizmos(bool playing)
        {
            Application.isPlaying = playing;
            foreach (MonoBehaviour behaviour in Behaviours()) Send(behaviour, "OnDrawGizmos");
            Application.isPlaying = !quit;
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour behaviour in Behaviours()) Send(behaviour, "OnApplicationQuit");
            quit = true;
            Application.isPlaying = false;
        }

        static MonoBehaviour[] Behaviours()
        {
            return Array.ConvertAll(Object.FindObjectsOfType(typeof(MonoBehaviour)), found => (MonoBehaviour)found);
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.enabled && !behaviour.destroyed) Send(behaviour, message);
            }
        }

        /// <summary>Calls the message on a MonoBehaviour if its class or a base class has it.</summary>
        internal static bool Send(Component target, string message, params object[] args)
        {
            if (!(target is MonoBehaviour)) return false;
            var key = (target.GetType(), message, args.Length);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = Array.Find(type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        candidate => candidate.Name == message && candidate.GetParameters().Length == args.Length);
                }
                messages[key] = method;
            }
            if (method == null) return false;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine routine = new Routine { Owner = owner, Steps = steps, Frame = frame };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            bool more = false;
            try
            {
                more = !routine.Owner.destroyed && routine.Steps.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (!more) routines.Remove(routine);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add((owner, method, Clock + time));
        }

        /// <summary>Runs OnDisable and takes the object, and a game object's children, out of the scene.</summary>
        internal static void Destroy(Object obj)
        {
            if (!obj) return;
            GameObject go = obj as GameObject;
            Component[] parts = go ? go.components.ToArray() : new[] { (Component)obj };
            if (go)
            {
                foreach (Transform child in go.transform) Destroy(child.gameObject);
            }
            foreach (Component part in parts)
            {
                if (part is Behaviour && ((Behaviour)part).enabled) Send(part, "OnDisable");
                part.destroyed = true;
            }
            if (go)
            {
                Objects.Remove(go);
                go.transform.parent = null;
                go.destroyed = true;
            }
            else
            {
                parts[0].gameObject.components.Remove(parts[0]);
            }
        }
    }
}
