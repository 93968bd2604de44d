// Stand-in for Unity: assets, renderers, audio, the camera, IMGUI drawing and the Header attribute.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The width and height are ignored in this stub, unlike Unity, where they set the size of
        /// the new texture.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class Canvas : Behaviour { }

    public class SpriteRenderer : Component
    {
        public bool flipX { get; set; }

        private bool visible;

        // After the camera has moved: OnBecameVisible / OnBecameInvisible when the position enters or leaves its view.
        internal static void SendVisibility()
        {
            // Visibility here depends only on the transform's position against the main camera,
            // unlike Unity, which tests the renderer's bounds against each camera that draws it.
            Camera cam = Camera.main;
            if (cam == null) return;
            foreach (Component c in new List<Component>(PlayerLoop.components))
            {
                if (!(c is SpriteRenderer r) || r.IsDestroyed || !r.gameObject.activeInHierarchy) continue;
                bool now = cam.InView(r.transform.position);
                if (now == r.visible) continue;
                r.visible = now;
                Messages.Send(r.gameObject, now ? "OnBecameVisible" : "OnBecameInvisible", t => null, false);
            }
        }
    }

    // No sound is made; only the playing state is kept.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        /// <summary>
        /// Stays true here until Stop or Pause, unlike Unity, where it turns false once a clip that
        /// does not loop has finished.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
    }

    // An orthographic camera looking at a 1920 x 1080 screen centred on its position.
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 6f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in PlayerLoop.objects)
                {
                    if (go.destroyed || go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null) return cam;
                }
                return null;
            }
        }

        private float WorldHeight => 2f * orthographicSize;
        private float WorldWidth => WorldHeight * Screen.width / Screen.height;

        // Host side too: whether a world point lies in the camera's view.
        public bool InView(Vector3 p)
        {
            Vector3 c = transform.position;
            return System.Math.Abs(p.x - c.x) <= WorldWidth / 2f && System.Math.Abs(p.y - c.y) <= orthographicSize;
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * WorldWidth,
                               c.y + (p.y / Screen.height - 0.5f) * WorldHeight,
                               c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / WorldWidth * Screen.width + Screen.width / 2f,
                               (p.y - c.y) / WorldHeight * Screen.height + Screen.height / 2f,
                               p.z - c.z);
        }
    }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public static class GUI
    {
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the texture into the rectangle.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
