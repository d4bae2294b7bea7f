// Stand-in for the Unity engine: Resources, assets (text, textures, audio) and the built-in components (Camera, Animator, AudioSource, BoxCollider2D).
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	// Reads the Resources folder beside the program: .png as a blank texture of its size, .json/.txt/.csv as text.
	public class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		static Object Load(string path, Type type)
		{
			string b = Path.Combine(EngineHost.ResourcesPath, path), n = Path.GetFileName(path);
			// Only the PNG header's width and height are read, and the texture's pixels stay
			// blank, whereas Unity loads the image itself.
			if (type.IsAssignableFrom(typeof(Texture2D)) && File.Exists(b + ".png"))
			{
				byte[] h = new byte[24];
				using (FileStream f = File.OpenRead(b + ".png")) f.ReadExactly(h);
				return new Texture2D(BinaryPrimitives.ReadInt32BigEndian(h.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(h.AsSpan(20))) { name = n };
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string e in new[] { ".json", ".txt", ".csv" })
					if (File.Exists(b + e)) return new TextAsset(File.ReadAllText(b + e)) { name = n };
			return null;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	public class Texture : Object
	{
		Color[] px;
		public int width { get; protected set; }
		public int height { get; protected set; }
		internal Color[] pixels { get { return px ?? (px = new Color[width * height]); } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// Format and mip chain are ignored.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
		public Color GetPixel(int x, int y) { return pixels[y * width + x]; }

		// Copies from RenderTexture.active.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			// With no active render texture nothing is copied, whereas Unity then reads from the
			// screen.
			if (rt == null) return;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
					if (sx < rt.width && sy < rt.height && dx < width && dy < height) pixels[dy * width + dx] = rt.pixels[sy * rt.width + sx];
				}
		}

		/// <summary>
		/// Empty here; Unity uploads the pixels to the GPU, but these pixels are already what every
		/// reader sees.
		/// </summary>
		public void Apply() { }

		// RGBA 8-bit PNG, rows written top first (row 0 of the texture is the bottom).
		public byte[] EncodeToPNG()
		{
			byte[] raw = new byte[(width * 4 + 1) * height];
			int k = 0;
			for (int y = height - 1; y >= 0; y--)
			{
				raw[k++] = 0;
				for (int x = 0; x < width; x++)
				{
					Color32 c = pixels[y * width + x];
					raw[k++] = c.r; raw[k++] = c.g; raw[k++] = c.b; raw[k++] = c.a;
				}
			}
			byte[] ihdr = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(ihdr, width);
			BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), height);
			ihdr[8] = 8; ihdr[9] = 6;
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] n = new byte[4], td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			BinaryPrimitives.WriteInt32BigEndian(n, data.Length);
			s.Write(n);
			s.Write(td);
			uint c = 0xFFFFFFFF;
			foreach (byte b in td)
			{
				c ^= b;
				for (int i = 0; i < 8; i++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			BinaryPrimitives.WriteUInt32BigEndian(n, ~c);
			s.Write(n);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	// Camera.main: the first enabled camera on an active object tagged "MainCamera".
	public class Camera : Behaviour
	{
		public Color backgroundColor { get; set; }
		public RenderTexture targetTexture { get; set; }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); } }

		// No renderer: the target is filled with the background colour.
		public void Render() { if (targetTexture != null) Array.Fill(targetTexture.pixels, backgroundColor); }
	}

	public class Animator : Behaviour
	{
		public string lastState { get; private set; }
		/// <summary>
		/// Only records the state name; no animation runs.
		/// </summary>
		public void Play(string stateName) { lastState = stateName; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		public AudioClip lastClip { get; private set; }
		/// <summary>
		/// Only records the clip; no sound plays.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { lastClip = clip; }
		public void Play() { isPlaying = true; lastClip = clip; }
		public void Stop() { isPlaying = false; }
	}

	public class BoxCollider2D : Behaviour { }
}
