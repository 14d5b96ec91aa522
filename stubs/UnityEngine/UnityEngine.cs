// A stand-in for the Unity engine: only the members that the menu scripts in src/ use, run on its own
// game clock by a plain player loop instead of the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine.SceneManagement { }
namespace UnityEngine.Advertisements { }

namespace UnityEngine
{
    public class Component
    {
        public GameObject gameObject;
        public T GetComponent<T>() => gameObject.components.OfType<T>().FirstOrDefault();
    }

    public class GameObject
    {
        public List<Component> components = new List<Component>();
        public bool activeSelf = true;
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        List<IEnumerator> coroutines = new List<IEnumerator>();
        List<Invoke> invokes = new List<Invoke>();

        class Invoke
        {
            public string method;
            public int next, rate;
        }

        // Runs the routine to its first yield at once, as Unity does.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines.Add(routine);
        }

        public void StopCoroutine(IEnumerator routine) => coroutines.Remove(routine);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            invokes.Add(new Invoke { method = methodName, next = Time.frame + Time.Frames(time), rate = Time.Frames(repeatRate) });

        // By name, private too, as the engine calls Awake, Start and invokes.
        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        internal void Frame()
        {
            foreach (Invoke invoke in invokes.ToArray())
                if (invoke.next <= Time.frame)
                {
                    invoke.next += invoke.rate;
                    Call(invoke.method);
                }
            foreach (IEnumerator routine in coroutines.ToArray())
                if (!(routine.Current is CustomYieldInstruction wait && wait.keepWaiting) && !routine.MoveNext())
                    coroutines.Remove(routine);
        }
    }

    // The game clock moves on a tenth of a second a frame, only while the player loop runs.
    public static class Time
    {
        internal static int frame;
        internal static int Frames(float seconds) => (int)Math.Round(seconds * 10);
    }

    public static class PlayerLoop
    {
        // Awake, then Start, once on every script of the scene; then the frames of the given seconds.
        public static void Run(GameObject[] scene, float seconds)
        {
            List<MonoBehaviour> scripts = scene.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            List<MonoBehaviour> fresh = scripts.Where(s => !s.started).ToList();
            fresh.ForEach(s => s.Call("Awake"));
            fresh.ForEach(s => { s.started = true; s.Call("Start"); });
            for (int i = Time.Frames(seconds); i > 0; i--)
            {
                Time.frame++;
                scripts.ForEach(s => s.Frame());
            }
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitForSeconds : CustomYieldInstruction
    {
        int until;
        public WaitForSeconds(float seconds) => until = Time.frame + Time.Frames(seconds);
        public override bool keepWaiting => Time.frame < until;
    }

    public class WWWForm
    {
        internal Dictionary<string, string> fields = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) => fields[fieldName] = value;
    }

    public class WWW : CustomYieldInstruction
    {
        public string text = string.Empty;
        public bool isDone;

        // Sent at once to the server that WWW_SERVER names, keeping the URL's path: a form as a POST,
        // else a GET. A failed request leaves text empty.
        public WWW(string url, WWWForm form = null)
        {
            try
            {
                using HttpClient client = new HttpClient();
                string target = Environment.GetEnvironmentVariable("WWW_SERVER") + new Uri(url).AbsolutePath;
                HttpResponseMessage reply = (form == null ? client.GetAsync(target)
                    : client.PostAsync(target, new FormUrlEncodedContent(form.fields))).Result;
                text = reply.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
            }
            catch (Exception) { }
            isDone = true;
        }

        public override bool keepWaiting => !isDone;
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
        public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        // Without WWW_SERVER there is no network.
        public static NetworkReachability internetReachability => string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WWW_SERVER"))
            ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    // Kept in a file in the working directory, read on each get.
    public static class PlayerPrefs
    {
        const string path = "playerprefs.txt";

        static Dictionary<string, string> read() => File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

        public static string GetString(string key) => read().GetValueOrDefault(key, string.Empty);
        public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = read();
            prefs[key] = value;
            File.WriteAllLines(path, prefs.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        // As in Unity, the integer upper bound is excluded.
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
    }

    // Audio clips are blank placeholders with a name.
    public class AudioClip
    {
        public string name;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        int playFrame;
        public bool isPlaying => clip != null && Time.frame >= playFrame;
        public void PlayDelayed(float delay) => playFrame = Time.frame + Time.Frames(delay);
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }
}

namespace UnityEngine.UI
{
    public class Text
    {
        public string text = string.Empty;
        public int fontSize;
        public Color color;
        float from = 1, to = 1;
        int start, frames;

        public float alpha => frames == 0 ? to : from + (to - from) * Math.Min(1f, (float)(Time.frame - start) / frames);

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            from = this.alpha;
            to = alpha;
            start = Time.frame;
            frames = Time.Frames(duration);
        }
    }

    public class InputField
    {
        public string text = string.Empty;
    }

    public class Button { }
}
