// Stand-in for Unity's scene management (UnityEngine.SceneManagement). Scenes have no files here:
// loading one destroys what DontDestroyOnLoad doesn't keep, makes it active and raises sceneUnloaded.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<string> names = new List<string> { "Main" };
        static Scene active = new Scene { name = "Main", buildIndex = 0 };
        static readonly List<(AsyncOperation op, Scene scene)> pending = new List<(AsyncOperation, Scene)>();

        public static event UnityAction<Scene> sceneUnloaded;

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// A name not yet known is added as a new scene, unlike Unity, which can't load a scene
        /// missing from the build settings.
        /// </summary>
        static Scene Named(string name)
        {
            if (!names.Contains(name)) names.Add(name);
            return new Scene { name = name, buildIndex = names.IndexOf(name) };
        }

        /// <summary>
        /// An index past the end adds placeholder scenes up to it, where Unity would refuse the
        /// load.
        /// </summary>
        static Scene Indexed(int index)
        {
            while (names.Count <= index) names.Add("Scene" + names.Count);
            return new Scene { name = names[index], buildIndex = index };
        }

        public static void LoadScene(string name) => Queue(Named(name), 1);
        public static void LoadScene(int index) => Queue(Indexed(index), 1);
        public static AsyncOperation LoadSceneAsync(string name) => Queue(Named(name), 3);
        public static AsyncOperation LoadSceneAsync(int index) => Queue(Indexed(index), 3);

        static AsyncOperation Queue(Scene scene, int frames)
        {
            var op = new AsyncOperation();
            op.readyFrame = Time.frameCount + frames;
            op.complete = () => Activate(scene);
            pending.Add((op, scene));
            return op;
        }

        /// <summary>Called at the start of each frame: a load whose time has come replaces the scene.</summary>
        internal static void ApplyPending()
        {
            foreach (var p in pending.ToArray())
                if (p.op.isDone) pending.Remove(p);
        }

        static void Activate(Scene scene)
        {
            Scene old = active;
            PlayerLoop.UnloadScene();
            active = scene;
            sceneUnloaded?.Invoke(old);
        }
    }
}
