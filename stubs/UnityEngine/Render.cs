// Stand-in for Unity's rendering, animation, sound and immediate GUI (UnityEngine). Nothing is drawn
// or heard: each part keeps what the game sets (colours, shader, parameters and triggers, play
// counts, positions, labels) so that the host can show it. Texture2D decodes and encodes real PNG
// data through BigGustave. Not Unity's code: a plain stand-in.
using System.Collections.Generic;
using System.Linq;
using BigGustave;

namespace UnityEngine
{
    public class Shader : Object
    {
        public Shader(string name) { this.name = name; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; values = new Dictionary<string, object>(source.values); }
        public Color GetColor(string name) => values.TryGetValue(name, out var v) ? (Color)v : new Color(0, 0, 0, 0);
        public void SetColor(string name, Color c) => values[name] = c;
        public void SetFloat(string name, float f) => values[name] = f;
        public void SetTexture(string name, Texture2D t) => values[name] = t;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture2D mainTexture { get => values.TryGetValue("_MainTex", out var t) ? (Texture2D)t : null; set => SetTexture("_MainTex", value); }
        /// <summary>
        /// Unity's ToString gives the object's name and type; this one gives the shader name and
        /// every stored property instead.
        /// </summary>
        public override string ToString() => (shader?.name ?? "") + " " + string.Join(" ", values.Select(kv => kv.Key + "=" + kv.Value));
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        bool own;
        public Material sharedMaterial { get => shared; set { shared = value; own = false; } }
        /// <summary>As Unity's: the first use gives this renderer its own copy of the material.</summary>
        public Material material
        {
            get
            {
                if (!own && shared != null) { shared = new Material(shared); own = true; }
                return shared;
            }
            set { shared = value; own = true; }
        }
        internal override void OnCloned() { own = false; }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        Color32[] colors = new Color32[0];
        public Color32[] colors32 { get => (Color32[])colors.Clone(); set => colors = (Color32[])value.Clone(); }
        public override string ToString() => "colors32=[" + string.Join(", ", colors) + "]";
        internal Mesh Copy() => new Mesh { vertices = (Vector3[])vertices.Clone(), colors = colors, name = name };
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        bool own;
        public Mesh sharedMesh { get => shared; set { shared = value; own = false; } }
        /// <summary>As Unity's: the first use gives this filter its own copy of the mesh.</summary>
        public Mesh mesh
        {
            get
            {
                if (!own && shared != null) { shared = shared.Copy(); own = true; }
                return shared;
            }
        }
        internal override void OnCloned() { own = false; }
    }

    public enum FilterMode { Point, Bilinear }

    public class Texture2D : Object
    {
        Color32[] pixels;
        public int width { get; private set; }
        public int height { get; private set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }
        /// <summary>Decodes PNG data and takes its size; false when the data is no PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            Png png;
            try { png = Png.Open(data); } catch { return false; }
            width = png.Width;
            height = png.Height;
            pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var p = png.GetPixel(x, y);
                    pixels[y * width + x] = new Color32(p.R, p.G, p.B, p.A);
                }
            return true;
        }
        public byte[] EncodeToPNG()
        {
            var b = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    b.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, y);
                }
            return b.Save();
        }
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        internal readonly Dictionary<string, int> triggers = new Dictionary<string, int>();
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetTrigger(string name) => triggers[name] = triggers.TryGetValue(name, out var n) ? n + 1 : 1;
    }

    /// <summary>A sound: each clip is a blank half second; a looping one plays until paused.</summary>
    public class AudioSource : Behaviour
    {
        const float ClipLength = 0.5f;
        public float pitch = 1f;
        public bool loop;
        public int plays;
        bool played, paused;
        float since, end;
        int samples;

        public bool isPlaying => played && !paused && (loop || Time.realtimeSinceStartup < end);
        public void Play()
        {
            plays++;
            played = true;
            paused = false;
            since = Time.realtimeSinceStartup;
            end = since + ClipLength;
            samples = 0;
        }
        public void Pause() { samples = timeSamples; paused = true; }
        public void UnPause() { if (paused) { since = Time.realtimeSinceStartup; paused = false; } }
        public int timeSamples
        {
            // Samples advance at a fixed 44100 per real second whatever the pitch, unlike Unity,
            // where the count follows the clip's own sample rate and the playback pitch.
            get => !played || paused ? samples : samples + (int)((Time.realtimeSinceStartup - since) * 44100);
            set { samples = value; since = Time.realtimeSinceStartup; }
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startSize = 1f;
        public int plays;
        public void Play() => plays++;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    /// <summary>An orthographic camera: orthographicSize world units from the screen's centre to its top.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// The first tagged active object with a Camera is returned even when that camera is
        /// disabled, unlike Unity, which takes only an enabled one.
        /// </summary>
        public static Camera main => Engine.objects.Where(g => g && g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = 2 * orthographicSize / Screen.height;
            var c = transform.position;
            // The camera's rotation is ignored here, unlike Unity, where it turns the screen point
            // around the camera.
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>
        /// Position and style are ignored; only the text is recorded for the host.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => Engine.Labels.Add(text);
    }

    /// <summary>Laid-out GUI: labels are kept, a field gives the text the host typed after its label, a button is true when the host pressed it.</summary>
    public static class GUILayout
    {
        static string lastLabel = "";
        public static void Space(float pixels) { }
        public static void Label(string text)
        {
            lastLabel = text;
            Engine.Labels.Add(text);
        }
        public static string TextField(string text)
        {
            if (!Engine.Typed.TryGetValue(lastLabel, out var typed)) return text;
            Engine.Typed.Remove(lastLabel);
            return typed;
        }
        public static bool Button(string text)
        {
            Engine.Labels.Add("[" + text + "]");
            return Engine.Pressed.Remove(text);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool IsActive() => isActiveAndEnabled;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }
}
