// Stand-in for the Unity engine's value types and media (UnityEngine): vectors, colours, rects,
// bounds, and sprites, textures, audio and animators whose state is kept while nothing is drawn
// or heard; also the engine's Java bridge, which logs its calls.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
		/// <summary>
		/// Only x and y are shown, with up to two decimals, while Unity's Vector3.ToString also
		/// shows z.
		/// </summary>
		public override string ToString() { return string.Format("({0:0.##}, {1:0.##})", x, y); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 min { get { return center - size * 0.5f; } }
		public Vector3 max { get { return center + size * 0.5f; } }
		internal bool Overlaps(Bounds o) { return min.x < o.max.x && o.min.x < max.x && min.y < o.max.y && o.min.y < max.y; }
	}

	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		// A blank (transparent) RGBA image of the texture's size.
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
				z.Write(new byte[(width * 4 + 1) * height]);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new byte[13];
			BE(ihdr, 0, width); BE(ihdr, 4, height);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BE(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			var body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			data.CopyTo(body, 4);
			var len = new byte[4]; BE(len, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			var tail = new byte[4]; BE(tail, 0, (int)~crc);
			s.Write(len); s.Write(body); s.Write(tail);
		}
	}

	public class Sprite : Object
	{
		public Vector3 size;
		/// <summary>
		/// The pivot is ignored, unlike Unity, and only the size in units is kept: a 128-by-64 rect
		/// at 100 pixels per unit gives 1.28 by 0.64.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { name = texture.name, size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f) };
		}
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		public Bounds bounds { get { return new Bounds(transform.position, sprite == null ? Vector3.zero : Vector3.Scale(sprite.size, transform.lossyScale)); } }
	}

	public class AudioClip : Object
	{
		public float length;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = lengthSamples / (float)frequency };
		}
	}

	// Audio plays in real time; a clip that is not looped stops after its length.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, mute;
		double playedAt = double.MinValue;
		public bool isPlaying { get { return clip != null && (loop ? playedAt > double.MinValue : Engine.realTime < playedAt + clip.length); } }
		public void Play() { playedAt = Engine.realTime; }
		public void Stop() { playedAt = double.MinValue; }
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		public string playingState;
		/// <summary>
		/// The state name is only recorded and the layer and normalizedTime are ignored, while
		/// Unity starts that state at the given time on the layer.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { playingState = stateName; }
		public void StopPlayback() { }
	}

	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject
	{
		protected string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		/// <summary>
		/// Any field name gives a new object named after the class and field, while Unity reads the
		/// Java static field.
		/// </summary>
		public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(className + "." + fieldName); }

		public void Call(string methodName, params object[] args)
		{
			Debug.Log("Java: " + className + "." + methodName);
			// The runnable runs at once on the calling thread, while Android queues it for its UI
			// thread.
			if (methodName == "runOnUiThread") ((AndroidJavaRunnable)args[0])();
		}

		public void CallStatic(string methodName, params object[] args) { Debug.Log("Java: " + className + "." + methodName + "(" + string.Join(", ", args) + ")"); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
