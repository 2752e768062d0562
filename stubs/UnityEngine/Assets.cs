// Stand-in for the Unity engine: the asset classes (textures, audio clips, materials, shaders, meshes, fonts, text assets); blank, they keep the state the scripts set.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D() : this(8, 8) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		/// <summary>
		/// Does nothing in this stub, unlike Unity, which copies the screen's pixels into the
		/// texture; Apply below is empty too.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		/// <summary>A valid PNG of the texture's size, all black (nothing is rendered here).</summary>
		public byte[] EncodeToPNG()
		{
			int w = Math.Max(width, 1), h = Math.Max(height, 1);
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				var row = new byte[1 + w * 3];
				for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new byte[13];
			PutInt(ihdr, 0, w); PutInt(ihdr, 4, h);
			ihdr[8] = 8; ihdr[9] = 2;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void PutInt(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			PutInt(head, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			var tail = new byte[4];
			PutInt(tail, 0, (int)~crc);
			s.Write(tail, 0, 4);
		}
	}

	public sealed class AudioClip : Object
	{
		/// <summary>Seconds; from a WAV header or an asset bundle's "length" (the host may set it).</summary>
		public float length { get; set; }

		/// <summary>A clip named <paramref name="name"/>, its length read from the bytes when they are a RIFF/WAVE file.</summary>
		internal static AudioClip FromBytes(string name, byte[] bytes)
		{
			var clip = new AudioClip { name = name };
			if (bytes != null && bytes.Length >= 12 && Encoding.ASCII.GetString(bytes, 0, 4) == "RIFF" && Encoding.ASCII.GetString(bytes, 8, 4) == "WAVE")
			{
				int byteRate = 0;
				for (int at = 12; at + 8 <= bytes.Length; )
				{
					string id = Encoding.ASCII.GetString(bytes, at, 4);
					int size = BitConverter.ToInt32(bytes, at + 4);
					if (id == "fmt " && at + 20 <= bytes.Length) byteRate = BitConverter.ToInt32(bytes, at + 16);
					if (id == "data") { if (byteRate > 0) clip.length = (float)((uint)size / (double)byteRate); break; }
					at += 8 + size + (size & 1);
				}
			}
			return clip;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		/// <summary>
		/// Any name gives a shader in this stub, one per name and kept for later calls, unlike
		/// Unity, which returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	/// <summary>Keeps the shader, colours, textures and floats the scripts set.</summary>
	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			floats = new Dictionary<string, float>(source.floats);
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { Texture t; textures.TryGetValue("_MainTex", out t); return t; } set { textures["_MainTex"] = value; } }

		public bool HasProperty(string propertyName)
		{
			// Here _Color and _MainTex count as present on every material whatever its shader,
			// while Unity asks the shader.
			return propertyName == "_Color" || propertyName == "_MainTex" || floats.ContainsKey(propertyName) || colors.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
	}

	public sealed class Mesh : Object
	{
		public Bounds bounds { get; set; }
		public int subMeshCount { get; set; } = 1;

		/// <summary>No geometry is kept: the result has one submesh per instance, or one when merged.</summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices) { subMeshCount = mergeSubMeshes ? 1 : combine.Length; }
	}

	public sealed class Font : Object { }

	public class TextAsset : Object
	{
		/// <summary>
		/// Both text and bytes are settable in this stub; in Unity they are read-only.
		/// </summary>
		public string text { get; set; }
		public byte[] bytes { get; set; }
	}
}
