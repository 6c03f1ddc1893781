// Stand-in for Unity's UnityEngine.UI.Image: a UI picture showing a sprite.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }
    }
}
