// Stand-in for Unity's renderers and render assets: UnityEngine.Renderer, MeshRenderer, SpriteRenderer, LineRenderer, Material and Sprite (plain data, nothing is drawn).
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, reading Renderer.material gives the assigned material itself, never a
    /// per-renderer copy.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    // Positions stay readable through GetPosition; numPositions (Unity 5.6) and positionCount are the same count.
    public sealed class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];

        public float widthMultiplier { get; set; } = 1f;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set
            {
                Vector3[] resized = new Vector3[System.Math.Max(0, value)];
                System.Array.Copy(m_Positions, resized, System.Math.Min(m_Positions.Length, resized.Length));
                m_Positions = resized;
            }
        }

        public int numPositions
        {
            get { return positionCount; }
            set { positionCount = value; }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }

        // Sets the first positionCount positions, as Unity.
        public void SetPositions(Vector3[] positions)
        {
            int n = System.Math.Min(positions.Length, m_Positions.Length);
            System.Array.Copy(positions, m_Positions, n);
        }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;

        internal Material()
        {
        }

        /// <summary>
        /// Only the name and colour are copied, while Unity's copy constructor also copies the
        /// shader and all other properties.
        /// </summary>
        public Material(Material source)
        {
            if (source is null) return;
            name = source.name;
            color = source.color;
        }
    }

    public sealed class Sprite : Object
    {
        internal Sprite()
        {
        }
    }
}
