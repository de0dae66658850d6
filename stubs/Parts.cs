// Stand-in for the Unity engine, not the real one: sound, sprites and 2D physics. There is no sound
// device or renderer: Play prints the clip, and a sprite is only a name and a place.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool loop;
        public AudioClip clip;
        bool played;

        /// <summary>
        /// The clips are blank, so a source that doesn't loop is done as soon as it starts.
        /// </summary>
        public bool isPlaying
        {
            get { return played && loop; }
        }

        public void Play()
        {
            played = true;
            Console.WriteLine("sound: " + clip?.name + " (volume " + volume + ")");
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
    }

    public class Collider2D : Behaviour
    {
    }

    /// <summary>
    /// An axis-aligned box around the object's position.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public static class Physics2D
    {
        const int IgnoreRaycastLayer = 2;

        /// <summary>
        /// The nearest enabled box of an active object that the ray crosses; a ray that starts in a
        /// box hits it at the origin.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            RaycastHit2D hit = new RaycastHit2D();
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            direction = direction * (1 / length);
            foreach (GameObject go in Engine.objects)
            {
                BoxCollider2D box = go.GetComponent<BoxCollider2D>();
                if (box == null || !box.enabled || !go.activeInHierarchy || go.layer == IgnoreRaycastLayer)
                {
                    continue;
                }
                Vector2 center = (Vector2)go.transform.position + box.offset;
                float near = 0, far = distance;
                if (Slab(origin.x, direction.x, center.x, box.size.x / 2, ref near, ref far)
                    && Slab(origin.y, direction.y, center.y, box.size.y / 2, ref near, ref far))
                {
                    hit.collider = box;
                    hit.point = origin + direction * near;
                    distance = near;
                }
            }
            return hit;
        }

        // Narrows near..far to where the ray is within half of center on one axis.
        static bool Slab(float from, float step, float center, float half, ref float near, ref float far)
        {
            if (step == 0)
            {
                return Math.Abs(from - center) <= half;
            }
            float a = (center - half - from) / step;
            float b = (center + half - from) / step;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
            return near <= far;
        }
    }
}
