// Stand-in for Unity's UnityEngine.Analytics namespace: the scripts only name it in a using directive; nothing is sent.
namespace UnityEngine.Analytics
{
    internal static class Analytics
    {
    }
}
