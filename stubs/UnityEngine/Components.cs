// Stands in for the Unity engine: the components that src/ uses, with no renderer, speakers or physics beyond velocity.
namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture == null ? "Sprite" : texture.name, texture = texture, rect = rect };
        }
    }

    public class Material : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>Instead of speakers: the clip's name is told to the host.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            Engine.Output.Add("sound: " + (clip == null ? "(none)" : clip.name));
        }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = new Color(1, 1, 1);
    }

    public class Animation : Behaviour
    {
        /// <summary>How long each clip of this object plays, in seconds.</summary>
        public float Length = 0.25f;
        string playing;
        float startedAt;

        /// <summary>Starts the clip, replacing the one playing.</summary>
        public bool Play(string animation)
        {
            playing = animation;
            startedAt = Time.time;
            return true;
        }

        public bool IsPlaying(string animation)
        {
            return playing == animation && Time.time < startedAt + Length;
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>How long the particles live after the system goes live.</summary>
        public float Lifetime = 0.5f;
        public int Particles = 8;
        float bornAt = float.MaxValue;

        internal override void Live() { bornAt = Time.time; }

        public int particleCount
        {
            get { return Time.time >= bornAt && Time.time < bornAt + Lifetime ? Particles : 0; }
        }
    }

    public class Rigidbody2D : Component
    {
        /// <summary>Each frame the transform moves by velocity x deltaTime.</summary>
        public Vector2 velocity;
    }

    public class BoxCollider2D : Component
    {
        /// <summary>Mouse messages go to the object whose box, centred on it, holds the pointer.</summary>
        public Vector2 size = new Vector2(1, 1);

        internal bool Holds(Vector2 point)
        {
            Vector3 p = transform.position;
            return Mathf.Abs(point.x - p.x) <= size.x / 2 && Mathf.Abs(point.y - p.y) <= size.y / 2;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get; } = new Camera();

        /// <summary>Screen and world points are the same here.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }
}
