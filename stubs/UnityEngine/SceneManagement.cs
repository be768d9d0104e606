// Stand-in for Unity's UnityEngine.SceneManagement: the one scene the objects live in.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        // null for an asset, which belongs to no scene.
        public string name
        {
            get { return sceneName; }
        }
    }
}
