// Stand-in for the Unity engine's built-in components (UnityEngine is not available here): an
// orthographic camera, renderers that only keep their settings, 2D trigger colliders, and sound
// and particles that only record that they were asked to play.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get { return Engine._components.Find(c => c is Camera && c.CompareTag("MainCamera") && c.gameObject.activeInHierarchy) as Camera; }
        }

        public float aspect { get { return Screen.width / (float)Screen.height; } }

        // The viewport runs from (0, 0) at the bottom left to (1, 1) at the top right.
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }
    }

    public class Texture2D : Object
    {
        public readonly int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { bounds = new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)) };
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public Bounds bounds
        {
            // As in Unity, a renderer that is not in the active hierarchy has empty bounds.
            get { return sprite == null || !gameObject.activeInHierarchy ? new Bounds() : new Bounds(transform.position, Vector3.Scale(sprite.bounds.size, transform.lossyScale)); }
        }
    }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> _positions = new List<Vector3>();

        public int positionCount { get { return _positions.Count; } }

        public void SetPosition(int index, Vector3 position)
        {
            while (_positions.Count <= index)
            {
                _positions.Add(Vector3.zero);
            }
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index) { return _positions[index]; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip lastPlayed { get; private set; }

        public void PlayOneShot(AudioClip clip) { lastPlayed = clip; }
    }

    // Trigger colliders only: the engine loop sends OnTriggerEnter2D and OnTriggerExit2D.
    public class Collider2D : Behaviour
    {
        internal Vector2 Center { get { return transform.position; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        // An axis-aligned box, whatever the rotation.
        internal Vector2 HalfSize
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) / 2; }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        }
    }
}
