/*
 * Stand-in for the Unity engine: application, time, input, logging, screen and resources, and the
 * rendering calls, which are not rebuilt: Gizmos, GUI and Graphics note each call in Host.Drawn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum KeyCode { F12 = 293, Mouse0 = 323 }

    public static class Application
    {
        public static bool isPlaying { get; internal set; } = true;

        /// <summary>A per-user folder, unless the variable PERSISTENT_DATA_PATH names another.</summary>
        public static string persistentDataPath
        {
            get
            {
                // Unity builds this path from the company and product names and reads no
                // environment variable; here the variable wins, else a folder named after the
                // running program.
                return Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppDomain.CurrentDomain.FriendlyName);
            }
        }

        /// <summary>Sends OnApplicationQuit and ends play.</summary>
        public static void Quit()
        {
            Host.Quit();
        }

        /// <summary>Writes a blank PNG of superSize times the screen's size; nothing is rendered.</summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int width = Screen.width * superSize;
            int height = Screen.height * superSize;
            using (FileStream file = File.Create(filename))
            {
                // The file holds a black grey-scale image of the right size, where Unity saves
                // what the screen shows.
                new ImageWriter().WritePng(new byte[width * height], width, height, StbImageWriteSharp.ColorComponents.Grey, file);
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;

        /// <summary>The frame's game time, scaled by timeScale.</summary>
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Host.Down.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return Host.Down.Contains(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return Host.Up.Contains(KeyCode.Mouse0 + button);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write("Log", message);
        }

        /// <summary>
        /// The context is ignored here; in Unity it marks the object that the Editor selects for
        /// the message.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write("Log", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogError(object message)
        {
            Write("Error", message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception", exception);
        }

        static void Write(string type, object message)
        {
            Host.Logged.Add(type + ": " + message);
            Console.Error.WriteLine(type + ": " + message);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The fullscreen argument is ignored, where Unity also switches fullscreen mode.
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Resources
    {
        /// <summary>Loads the image Resources/path.png beside the program as a Texture2D, or null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Only a PNG file in a Resources folder beside the program is read, and
            // systemTypeInstance is ignored, where Unity loads built-in assets of the asked type.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (!File.Exists(file)) return null;

            ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(file), StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            Texture2D texture = new Texture2D(image.Width, image.Height);
            texture.name = path;
            Color[] pixels = new Color[image.Width * image.Height];
            for (int i = 0; i < pixels.Length; i++)
            {
                // Unity counts rows from the bottom, the image from the top.
                int from = ((image.Height - 1 - i / image.Width) * image.Width + i % image.Width) * 4;
                pixels[i] = new Color(image.Data[from] / 255f, image.Data[from + 1] / 255f, image.Data[from + 2] / 255f, image.Data[from + 3] / 255f);
            }
            texture.SetPixels(pixels);
            return texture;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>One shader object a name, as the project's shader assets are.</summary>
        public static Shader Find(string name)
        {
            if (!shaders.ContainsKey(name))
            {
                // Any name gives a shader here, where Unity's Find returns null for a shader it
                // does not have.
                shaders[name] = new Shader();
                shaders[name].name = name;
            }
            return shaders[name];
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public void SetFloat(string name, float value)
        {
            properties[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            properties[name] = value;
        }

        public void SetVector(string name, Vector2 value)
        {
            properties[name] = value;
        }

        public float GetFloat(string name)
        {
            return properties.ContainsKey(name) ? (float)properties[name] : 0;
        }

        public Color GetColor(string name)
        {
            return properties.ContainsKey(name) ? (Color)properties[name] : default(Color);
        }

        public Vector2 GetVector(string name)
        {
            return properties.ContainsKey(name) ? (Vector2)properties[name] : default(Vector2);
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>Pixels are counted from the bottom row up, as in Unity.</summary>
    public class Texture2D : Texture
    {
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color[] GetPixels()
        {
            return GetPixels(0, 0, width, height);
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int i = 0; i < block.Length; i++)
            {
                block[i] = pixels[(y + i / blockWidth) * width + x + i % blockWidth];
            }
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            SetPixels(0, 0, width, height, colors);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int i = 0; i < colors.Length; i++)
            {
                pixels[(y + i / blockWidth) * width + x + i % blockWidth] = colors[i];
            }
        }

        /// <summary>Nothing to upload: there is no graphics card here.</summary>
        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            // The destination is left untouched, where Unity renders source through the material
            // into it.
            Host.Drawn.Add(new Drawing { Kind = "Blit", Item = mat });
        }
    }

    public static class GUI
    {
        /// <summary>True in the frame after Host.Click named this button.</summary>
        public static bool Button(Rect position, string text)
        {
            Host.Drawn.Add(new Drawing { Kind = "Button", Rect = position, Text = text });
            return Host.TakeClick(text);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Host.Drawn.Add(new Drawing { Kind = "DrawTexture", Rect = position, Item = image });
        }

        public static void BeginGroup(Rect position)
        {
            Host.Drawn.Add(new Drawing { Kind = "BeginGroup", Rect = position });
        }

        public static void EndGroup()
        {
            Host.Drawn.Add(new Drawing { Kind = "EndGroup" });
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawCube(Vector3 center, Vector3 size)
        {
            Host.Drawn.Add(new Drawing { Kind = "DrawCube", Color = color, From = center, To = size });
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
            Host.Drawn.Add(new Drawing { Kind = "DrawWireCube", Color = color, From = center, To = size });
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
            Host.Drawn.Add(new Drawing { Kind = "DrawLine", Color = color, From = from, To = to });
        }
    }
}
