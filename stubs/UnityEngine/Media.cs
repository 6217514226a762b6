// Stand-in for Unity's media and scene-object types (textures, sprites, audio, camera, renderers, colliders, animator, microphone): state only, nothing drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        byte[] m_Bytes;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// textureFormat and mipChain are ignored and no pixels are allocated; only the size is
        /// kept.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        // Reads the size from PNG (IHDR) or JPEG (SOFn) bytes and keeps the bytes; false for anything else.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ImageSize(data, out w, out h)) return false;
            width = w;
            height = h;
            m_Bytes = data;
            return true;
        }

        internal static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = Be(d, 16, 4);
                h = Be(d, 20, 4);
                return w > 0 && h > 0;
            }
            if (d[0] != 0xFF || d[1] != 0xD8) return false;
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF) { i++; continue; }
                int m = d[i + 1];
                if (m == 0xFF) { i++; continue; }
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    h = Be(d, i + 5, 2);
                    w = Be(d, i + 7, 2);
                    return w > 0 && h > 0;
                }
                if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7)) { i += 2; continue; }
                i += 2 + Be(d, i + 2, 2);
            }
            return false;
        }

        static int Be(byte[] d, int at, int n)
        {
            int v = 0;
            for (int k = 0; k < n; k++) v = (v << 8) | d[at + k];
            return v;
        }

        // Nothing is rendered: reading the screen or changing pixels forgets the kept image.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { m_Bytes = null; }
        /// <summary>
        /// Empty: Unity uploads changed pixels to the GPU here.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        /// <summary>
        /// Unity encodes the texture's pixels; here LoadImage's bytes come back unchanged (a loaded
        /// JPEG stays JPEG), and a texture without them gives a 1x1 image whatever its size.
        /// </summary>
        public byte[] EncodeToPNG() => m_Bytes != null ? (byte[])m_Bytes.Clone() : BlankPng();
        public byte[] EncodeToJPG() => m_Bytes != null ? (byte[])m_Bytes.Clone() : BlankJpg();

        // A 1x1 black grey-scale PNG.
        static byte[] BlankPng()
        {
            var o = new List<byte> { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 };
            Chunk(o, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 0, 0, 0, 0 });
            // zlib stream: one stored block holding the row's filter byte and its pixel, then the Adler-32.
            Chunk(o, "IDAT", new byte[] { 0x78, 0x01, 0x01, 2, 0, 0xFD, 0xFF, 0, 0, 0, 2, 0, 1 });
            Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }

        static void Chunk(List<byte> o, string type, byte[] data)
        {
            var body = new List<byte>();
            foreach (char c in type) body.Add((byte)c);
            body.AddRange(data);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            crc = ~crc;
            o.AddRange(new[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length });
            o.AddRange(body);
            o.AddRange(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
        }

        // A 1x1 grey-scale baseline JPEG: flat quantisation, one-code Huffman tables, a single zero block.
        static byte[] BlankJpg()
        {
            var o = new List<byte> { 0xFF, 0xD8, 0xFF, 0xDB, 0, 67, 0 };
            for (int k = 0; k < 64; k++) o.Add(1);
            o.AddRange(new byte[] { 0xFF, 0xC0, 0, 11, 8, 0, 1, 0, 1, 1, 1, 0x11, 0 });
            foreach (byte tc in new byte[] { 0x00, 0x10 })
            {
                o.AddRange(new byte[] { 0xFF, 0xC4, 0, 20, tc, 1 });
                for (int k = 0; k < 15; k++) o.Add(0);
                o.Add(0);
            }
            o.AddRange(new byte[] { 0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 63, 0, 0x3F, 0xFF, 0xD9 });
            return o.ToArray();
        }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// pivot and pixelsPerUnit are ignored; Unity uses them to place and scale the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Material : Object { }

    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? samples / (float)frequency : 0;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] bool m_Playing, m_Paused;
        [NonSerialized] float m_Start;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        // A clip that does not loop stops by itself after its length.
        public bool isPlaying => m_Playing && !m_Paused && (loop || clip == null || Time.realtimeSinceStartup - m_Start < clip.length);
        public void Play() { m_Playing = true; m_Paused = false; m_Start = Time.realtimeSinceStartup; }
        public void Stop() { m_Playing = m_Paused = false; }
        public void Pause() { m_Paused = true; }
        public void UnPause() { m_Paused = false; }
        /// <summary>
        /// Both are empty: Unity plays the clip once (PlayClipAtPoint through a temporary object at
        /// that position), while nothing changes here.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }

        // An orthographic view of orthographicSize half-height centred on the camera; rotation ignored.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = orthographicSize * 2 / Screen.height;
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    // Nothing collides here (no physics); the type exists for OnCollisionEnter's signature.
    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public sealed class Animator : Behaviour
    {
        [NonSerialized] string m_State;
        /// <summary>
        /// Only the name is kept; layer and normalizedTime are ignored and no animation runs,
        /// unlike Unity.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { m_State = stateName; }
    }

    public static class Microphone
    {
        static AudioClip s_Clip;
        static bool s_Loop;
        static float s_Start;

        /// <summary>
        /// A fixed single entry, where Unity lists the recording devices actually present.
        /// </summary>
        public static string[] devices => new[] { "Microphone" };

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            // deviceName is ignored, so every name shares this clip, and no sound is recorded into
            // it, unlike Unity.
            s_Clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            s_Loop = loop;
            s_Start = Time.realtimeSinceStartup;
            return s_Clip;
        }

        // Recording stops by itself at the clip's end unless it loops.
        public static bool IsRecording(string deviceName) => s_Clip != null && (s_Loop || Elapsed < s_Clip.samples);

        public static int GetPosition(string deviceName)
        {
            if (s_Clip == null || s_Clip.samples == 0) return 0;
            int e = Elapsed;
            return s_Loop ? e % s_Clip.samples : Math.Min(e, s_Clip.samples);
        }

        public static void End(string deviceName) { s_Clip = null; }

        static int Elapsed => (int)((Time.realtimeSinceStartup - s_Start) * s_Clip.frequency);
    }
}
