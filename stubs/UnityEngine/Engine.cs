// A plain stand-in for the Unity engine's static services and attributes, not the engine itself.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Inactive objects too. The array is of the asked type itself.
        /// </summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            Component[] found = Host.objects.SelectMany(gameObject => gameObject.components).Where(type.IsInstanceOfType).ToArray();
            Object[] typed = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return typed;
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type[] types;

        public RequireComponent(params Type[] types)
        {
            this.types = types;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene activeScene = new Scene { name = "SampleScene" };

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        /// <summary>
        /// Destroys the current scene's objects and makes sceneName the active scene. What is built
        /// after this is woken at the next frame, as a scene file's objects are.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Host.Unload();
            activeScene = new Scene { name = sceneName };
        }
    }
}
