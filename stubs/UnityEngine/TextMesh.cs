// Stands in for the Unity engine: UnityEngine.TextMesh, keeping its text and look.
namespace UnityEngine
{
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
        public float characterSize = 1f;
        public float lineSpacing = 1f;
    }
}
