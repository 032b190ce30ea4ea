// Stand-ins for Unity's sprites, materials, renderers, sound and RectTransform: they hold what the game
// sets; nothing is drawn or heard. An AudioSource plays for its clip's length, or for ever when it loops.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out Color color) ? color : default;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Material material;
    }

    public class AudioClip : Object
    {
        public float length { get; init; }
    }

    public enum AudioRolloffMode
    {
        Logarithmic
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        public AudioRolloffMode rolloffMode;
        public float maxDistance = 500;
        bool playing;
        float playedAt;

        /// <summary>
        /// Only time and looping are checked, not the enabled flag or the object's active state.
        /// Unity stops a source that is disabled.
        /// </summary>
        public bool isPlaying => playing && clip != null && (loop || Time.time - playedAt < clip.length);

        public void Play()
        {
            playing = true;
            playedAt = Time.time;
        }
    }

    public struct Rect
    {
        public float height;
    }

    public class RectTransform : Component
    {
        public enum Axis
        {
            Vertical
        }

        [SerializeField]
        Rect size;

        public Rect rect => size;

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            this.size.height = size;
        }
    }
}
