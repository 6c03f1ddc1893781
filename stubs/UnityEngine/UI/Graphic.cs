// Stand-in for Unity's UnityEngine.UI.Graphic: the base of the visible UI elements (Text, Image), with a colour.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }
}
