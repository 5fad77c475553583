// Stands in for the Unity engine: UnityEngine.Material and UnityEngine.Shader, keeping their values.
namespace UnityEngine
{
    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            mainTexture = source.mainTexture;
            name = source.name;
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Any name gives a new shader here; Unity returns null for unknown names.
            return new Shader { name = name };
        }
    }
}
