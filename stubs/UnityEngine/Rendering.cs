// Stand-in for the Unity engine's rendering components and assets (no Unity here, nothing is drawn): lights, canvas, renderers, particles, materials, meshes, sky and gizmos only hold their settings.
namespace UnityEngine
{
    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2,
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public LightShadows shadows = LightShadows.None;
    }

    public class Canvas : Behaviour
    {
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class ParticleSystem : Component
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    // Gizmos are drawn only in the editor, which does not exist here.
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale)
        {
        }
    }
}
