// Stand-in for Unity's scene manager (UnityEngine.SceneManagement): the scenes in build order, each
// built by the host's code, and LoadScene, which replaces the loaded scene at the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> _scenes = new List<(string, Action)>();
        static Scene _active;
        static int? _pending;

        /// <summary>Adds a scene to the build order; build creates its objects.</summary>
        internal static void AddScene(string name, Action build) => _scenes.Add((name, build));

        public static Scene GetActiveScene() => _active;

        public static void LoadScene(int sceneBuildIndex) => _pending = sceneBuildIndex;

        internal static void LoadPending()
        {
            if (_pending == null)
            {
                return;
            }
            int index = _pending.Value;
            _pending = null;
            Engine.Objects.ToList().ForEach(Engine.DestroyNow);
            _active = new Scene { name = _scenes[index].name, buildIndex = index };
            Engine._loading = true;
            _scenes[index].build();
            Engine._loading = false;
            Engine.Objects.Where(o => o.transform.parent == null).ToList().ForEach(Engine.Wake);
        }

        internal static void Reset()
        {
            _scenes.Clear();
            _active = default;
            _pending = null;
        }
    }
}
