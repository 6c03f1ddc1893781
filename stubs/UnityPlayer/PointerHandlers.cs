// Stand-in for the Unity player's event triggers: the pointer enter, exit, down and up handlers that a scene wires.
using UnityEngine;
using UnityEngine.Events;

public class PointerHandlers : MonoBehaviour
{
    public UnityEvent onEnter = new UnityEvent();
    public UnityEvent onExit = new UnityEvent();
    public UnityEvent onDown = new UnityEvent();
    public UnityEvent onUp = new UnityEvent();
}
