// Stand-in for Unity's UnityEngine.Random: a pseudo-random source (value in [0, 1]).
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random s_Random = new System.Random();

        public static float value
        {
            get { return (float)s_Random.NextDouble(); }
        }
    }
}
