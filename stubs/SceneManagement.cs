// Stand-in for Unity's scene loading (UnityEngine.SceneManagement). Scenes are not files here: the
// host registers a builder under each scene's name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active;

        public static void RegisterScene(string name, Action build)
        {
            builders[name] = build;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = active };
        }

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, builds the scene again, then runs
        /// Awake on all of its components; Start follows in the next frame.
        /// </summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.kept && go.transform.parent == null)
                {
                    Engine.Kill(go);
                }
            }
            active = name;
            int first = Engine.objects.Count;
            Engine.loading = true;
            builders[name]();
            Engine.loading = false;
            foreach (GameObject go in Engine.objects.GetRange(first, Engine.objects.Count - first))
            {
                if (go.transform.parent == null)
                {
                    Engine.Wake(go);
                }
            }
        }
    }
}
