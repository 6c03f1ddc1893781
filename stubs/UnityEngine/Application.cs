// Stand-in for Unity's UnityEngine.Application: Quit only records the request; the player reads it through the hook isQuitRequested.
namespace UnityEngine
{
    public static class Application
    {
        private static bool s_QuitRequested;

        public static void Quit()
        {
            s_QuitRequested = true;
        }

        // Hook: whether Application.Quit has been called.
        public static bool isQuitRequested()
        {
            return s_QuitRequested;
        }
    }
}
