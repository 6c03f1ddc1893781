// Stand-in for Unity's UnityEngine.Random: a pseudo-random source (value in [0, 1]); InitState seeds it for repeatable runs.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        public static float value
        {
            get { return (float)s_Random.NextDouble(); }
        }

        public static void InitState(int seed)
        {
            s_Random = new System.Random(seed);
        }
    }
}
