// Stand-ins for Unity's SpriteRenderer, TrailRenderer and ParticleSystem: plain components, nothing is drawn.
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Color color { get; set; } = Color.white;
    }

    public class TrailRenderer : Component
    {
    }

    public class ParticleSystem : Component
    {
    }
}
