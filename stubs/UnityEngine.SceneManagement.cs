// Stand-in for Unity's scene module (UnityEngine.SceneManagement): not the module. The host lists
// the scenes in build order, each with the code that builds its objects.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static (string name, System.Action build)[] scenes;
        static int active;

        public static Scene GetActiveScene() => new Scene { name = scenes[active].name };

        public static void LoadScene(string name) => LoadScene(System.Array.FindIndex(scenes, s => s.name == name));

        public static void LoadScene(int index)
        {
            active = index;
            Engine.Load(scenes[index].build);
        }
    }
}
