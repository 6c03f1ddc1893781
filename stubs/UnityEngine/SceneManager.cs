// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: LoadScene records the scene; Engine.runFrame swaps it at the end of the frame
// (the old scene's objects are destroyed, then Engine.sceneBuilder builds the new one).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.requestScene(sceneName);
        }
    }
}
