// Stand-in for Unity: the built-in components and assets the scripts use (camera, 2D collider,
// canvas, image, text, audio, cursor) and the inspector attributes.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Orthographic only: the game's scripts assume an orthographic camera.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public int pixelWidth = 800;
        public int pixelHeight = 600;

        /// <summary>
        /// Here the first active, enabled camera counts as main, whatever its tag. Unity takes the
        /// first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Player.All<Camera>().FirstOrDefault(c => c.isActiveAndEnabled);

        float HalfWidth => orthographicSize * pixelWidth / pixelHeight;

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (2f * p.x - 1f) * HalfWidth, c.y + (2f * p.y - 1f) * orthographicSize, c.z + p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z));

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(((p.x - c.x) / HalfWidth + 1f) / 2f * pixelWidth, ((p.y - c.y) / orthographicSize + 1f) / 2f * pixelHeight, p.z - c.z);
        }
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Only CircleCollider2D is tested, by x and y distance against an unscaled radius. Unity's
        /// OverlapPoint checks every kind of 2D collider.
        /// </summary>
        public static Collider2D OverlapPoint(Vector2 point) =>
            Player.All<CircleCollider2D>().FirstOrDefault(c =>
            {
                var d = (Vector2)(c.transform.position - (Vector3)point);
                return c.isActiveAndEnabled && d.x * d.x + d.y * d.y <= c.radius * c.radius;
            });
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts = true;
    }

    public class Sprite : Object { }

    public class Texture2D : Object { }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public float spatialBlend;
        public bool playOnAwake = true;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        // No sound device here: playing is silent.
        public void Play() { }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        /// <summary>The cursor the screen shows now (null: the system's).</summary>
        public static Texture2D current { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => current = texture;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public bool preserveAspect;
        public bool raycastTarget = true;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text;
    }
}
