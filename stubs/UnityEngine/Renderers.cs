// Stand-in for UnityEngine's Renderer, SpriteRenderer, SpriteMask, TrailRenderer, MeshRenderer, MeshFilter, Mesh (Unity engine, not rebuilt):
// they keep their values; nothing is drawn. A renderer counts as visible while it is enabled and its object is active.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public int sortingLayerID;
        public int sortingOrder;

        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public string sortingLayerName { get => SortingLayer.IDToName(sortingLayerID); set => sortingLayerID = SortingLayer.NameToID(value); }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        // The product of the local scales up the hierarchy (rotation ignored).
        protected Vector3 WorldScale()
        {
            Vector3 s = Vector3.one;
            for (Transform t = transform; t != null; t = t.parent) s = Vector3.Scale(s, t.localScale);
            return s;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public SpriteMaskInteraction maskInteraction;
        // Size of the drawn sprite in local units; a placeholder sprite is one unit square unless the prefab says otherwise.
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = WorldScale();
                return new Bounds(transform.position, new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite;
        public bool isCustomRangeActive;
        public int frontSortingLayerID, frontSortingOrder, backSortingLayerID, backSortingOrder;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
        public int[] triangles = new int[0];
        public void Clear() { vertices = new Vector3[0]; colors = new Color[0]; triangles = new int[0]; }
    }
}
