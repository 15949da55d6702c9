// Stand-in for Unity: values, assets, audio, time, logging, the application, PlayerPrefs and
// Resources, as far as the game's scripts use them. No renderer and no sound device: textures keep
// their bytes and audio sources print what they play.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", x, y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new Vector3(1, 1, 1);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.000}, {1:0.000}, {2:0.000}, {3:0.000})", r, g, b, a);
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        internal byte[] bytes = new byte[0];

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            name = "";
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(Texture2D tex, byte[] data)
        {
            // Only the bytes are kept, and width and height stay as constructed (2 by 2 for
            // Resources and WWW textures); Unity decodes the image and resizes the texture to fit
            // it.
            tex.bytes = data;
            return true;
        }

        public static byte[] EncodeToPNG(Texture2D tex)
        {
            // The stored bytes come back unchanged, so a JPEG stays a JPEG; Unity encodes the
            // pixels as PNG.
            return tex.bytes;
        }
    }

    public class Sprite : Object
    {
        public Bounds bounds;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { name = texture.name, bounds = new Bounds { size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0) } };
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        /// <summary>
        /// Stays true after Play until Stop is called, since nothing plays; in Unity it turns false
        /// when a clip that does not loop ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("[audio] " + gameObject.name + " plays " + clip + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            isPlaying = false;
            Debug.Log("[audio] " + gameObject.name + " stops");
        }

        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("[audio] " + gameObject.name + " plays once " + clip);
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public class Logger
    {
        public void Log(string tag, object message)
        {
            Debug.Log(tag + ": " + message);
        }
    }

    public static class Debug
    {
        public static Logger unityLogger = new Logger();

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("[error] " + message);
        }
    }

    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string persistentDataPath => "/storage/emulated/0/Android/data/com.example.quickspot/files";
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/');

        public static void Quit()
        {
            Debug.Log("[quit]");
            Player.quit = true;
        }
    }

    /// <summary>Kept in a file under persistentDataPath, one "key&lt;TAB&gt;value" a line.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values;
        static string file => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, string> Values()
        {
            if (values == null)
            {
                values = File.Exists(file)
                    ? File.ReadAllLines(file).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                    : new Dictionary<string, string>();
            }
            return values;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            // Here a value stored with SetString that parses as an integer is returned; Unity
            // keeps int and string entries apart and gives the default.
            return Values().TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values().TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values()[key] = value;
            // Each set rewrites the whole file at once; Unity keeps changes in memory until Save
            // is called or the application quits.
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(file, Values().Select(p => p.Key + "\t" + p.Value));
        }
    }

    /// <summary>Reads the Resources folder copied beside the build output.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string ext in new[] { ".png", ".jpg" })
            {
                if (File.Exists(file + ext))
                {
                    Texture2D texture = new Texture2D(2, 2) { name = Path.GetFileName(path) };
                    ImageConversion.LoadImage(texture, File.ReadAllBytes(file + ext));
                    return texture;
                }
            }
            foreach (string ext in new[] { ".json", ".txt", ".bytes" })
            {
                if (File.Exists(file + ext))
                {
                    return new TextAsset(File.ReadAllText(file + ext)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }
    }
}
