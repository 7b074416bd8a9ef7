// Stand-in for the Unity engine's built-in components, which cannot run here: blank meshes, box
// colliders and UI that only hold their values.
namespace UnityEngine
{
    public class Camera : Component
    {
        public static Camera main => FindObjectOfType<Camera>();
    }

    /// <summary>A box at its object's world position with the size of its world scale.</summary>
    public class Collider : Component
    {
        internal bool Overlaps(Collider other)
        {
            Vector3 a = transform.position, b = other.transform.position, sa = transform.lossyScale, sb = other.transform.lossyScale;
            return Mathf.Abs(a.x - b.x) * 2 < Mathf.Abs(sa.x) + Mathf.Abs(sb.x)
                && Mathf.Abs(a.y - b.y) * 2 < Mathf.Abs(sa.y) + Mathf.Abs(sb.y)
                && Mathf.Abs(a.z - b.z) * 2 < Mathf.Abs(sa.z) + Mathf.Abs(sb.z);
        }
    }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshRenderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingLayerID, sortingOrder;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public float fillAmount;
    }
}
