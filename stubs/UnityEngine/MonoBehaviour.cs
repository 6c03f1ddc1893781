// Stand-in for Unity's UnityEngine.MonoBehaviour: the base of the game's scripts; Engine.runFrame calls their Start, Update, OnMouse* and OnDestroy.
namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
    }
}
