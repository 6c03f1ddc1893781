// Stand-in for Unity's UnityEngine.UI.Selectable and UnityEngine.UI.ColorBlock: a UI control that can be made non-interactable, with its state colours.
namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                // Unity's default block also sets colorMultiplier to 1 and fadeDuration to 0.1;
                // this stub keeps only four colours.
                ColorBlock block = new ColorBlock();
                block.normalColor = new Color(1f, 1f, 1f, 1f);
                block.highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f);
                block.pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f);
                block.disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f);
                return block;
            }
        }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
    }
}
