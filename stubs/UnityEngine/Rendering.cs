// Stand-in for the Unity engine: cameras, renderers, materials, textures and sounds. Nothing is
// drawn or heard; each keeps what the game sets on it, and AudioSource records what plays.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public int cullingMask = -1;
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }

        // A plain orthographic projection around the camera's position.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float pixels = Screen.height / (2f * orthographicSize);
            return new Vector3(Screen.width * 0.5f + local.x * pixels, Screen.height * 0.5f + local.y * pixels, local.z);
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;

        public void SetTextureOffset(string propertyName, Vector2 offset) { mainTextureOffset = offset; }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        public bool enabled = true;
        public bool receiveShadows = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioClip : Object
    {
    }

    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom
    }

    public class AudioSource : Behaviour
    {
        // Each clip that any source started, oldest first: the stand-in's speaker.
        public static readonly List<string> Played = new List<string>();

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public AudioRolloffMode rolloffMode;
        public bool isPlaying { get; private set; }

        // A clip here is blank (no sound, no length): a looping source plays on, any other is over
        // as soon as it starts, as a played clip ends in Unity.
        public void Play()
        {
            isPlaying = clip != null && loop;
            if (clip != null)
                Played.Add(clip.name + " @" + volume.ToString("0.##"));
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null)
                Played.Add(oneShot.name + " @" + volume.ToString("0.##"));
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
        public static bool operator !=(Rect a, Rect b) { return !(a == b); }

        public override bool Equals(object other) { return other is Rect r && this == r; }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (width.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }
    }

    public static class LayerMask
    {
        static List<string> sLayers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        // A layer that no scene names gets the next free number, as a project's layer list would.
        public static int NameToLayer(string layerName)
        {
            if (!sLayers.Contains(layerName))
                sLayers.Add(layerName);
            return sLayers.IndexOf(layerName);
        }
    }
}
