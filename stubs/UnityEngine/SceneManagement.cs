// Stand-in for Unity's UnityEngine.SceneManagement: the game only imports the namespace; there is one scene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
