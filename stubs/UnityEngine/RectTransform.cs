// Stand-in for Unity's UnityEngine.RectTransform: the transform of a UI element, with a size.
// rect size = sizeDelta + (anchorMax - anchorMin) * the parent RectTransform's rect size, as Unity computes it.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Rect rect
        {
            get
            {
                Vector2 parentSize = Vector2.zero;
                if (m_Parent is RectTransform p)
                {
                    Rect pr = p.rect;
                    parentSize = new Vector2(pr.width, pr.height);
                }
                Vector2 size = sizeDelta;
                size.x += (anchorMax.x - anchorMin.x) * parentSize.x;
                size.y += (anchorMax.y - anchorMin.y) * parentSize.y;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
