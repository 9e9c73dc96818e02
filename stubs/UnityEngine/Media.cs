// Stand-in for Unity's cameras, renderers, animation, particles, sound and textures: data holders
// that keep what is asked of them. Nothing is drawn and nothing is heard.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public RenderTexture targetTexture;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

        /// <summary>
        /// Render does nothing in this stub, while Unity's Render draws the camera's view into its
        /// target.
        /// </summary>
        public void Render() { }

        /// <summary>Orthographic mapping of a screen point to the world around the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            var p = transform.position;
            return new Vector3(
                p.x + (position.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                p.y + (position.y / Screen.height * 2 - 1) * orthographicSize,
                p.z + position.z);
        }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        public static int StringToHash(string name) => name.Aggregate(17, (h, c) => h * 31 + c);
        /// <summary>
        /// Play, SetTrigger and ResetTrigger ignore their arguments and do nothing here, while in
        /// Unity they drive the animator's state machine.
        /// </summary>
        public void Play(int stateNameHash) { }
        public void SetTrigger(int id) { }
        public void ResetTrigger(string name) { }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        public bool isPlaying;

        public void Play(bool withChildren = true) => Each(withChildren, p => p.isPlaying = true);
        public void Stop(bool withChildren = true) => Each(withChildren, p => p.isPlaying = false);
        /// <summary>
        /// Pause stops only this system, while Unity's Pause takes withChildren, which defaults to
        /// true, and pauses child systems as well.
        /// </summary>
        public void Pause() => isPlaying = false;

        private void Each(bool withChildren, System.Action<ParticleSystem> action)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) action(p);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying;
        public AudioClip lastOneShot;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip oneShot) => lastOneShot = oneShot;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class Sprite : Object { }

    public class TextMesh : Component { }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat { ARGB32 = 5 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.ARGB32, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// ReadPixels and Apply are empty here, while Unity copies pixels from the active render
        /// target and uploads them to the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Mesh : Object { }

    public class Material : Object { }
}
