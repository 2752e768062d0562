// Stand-in for the Unity engine: WWW, which reads local files (file://, plain paths, jar:file://...!/assets/x) and is done from the next frame on; there is no network.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>Reads the file when it is made, but as in Unity is not done on the frame it is made: isDone from the next frame on.</summary>
	public class WWW
	{
		readonly string file;
		readonly int madeFrame = Time.frameCount;
		byte[] data;
		AssetBundle bundle;
		bool bundleRead;

		public WWW(string url)
		{
			this.url = url;
			file = LocalPath(url);
			if (file == null)
				error = "Cannot connect to destination host (there is no network here): " + url;
			else if (!File.Exists(file))
				error = "Couldn't open file " + file;
			else
				data = File.ReadAllBytes(file);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		/// <summary>The file a URL names: "...!/assets/x" is &lt;dataPath&gt;/StreamingAssets/x, "file://" is dropped, http(s) is null.</summary>
		internal static string LocalPath(string url)
		{
			int assets = url.IndexOf("!/assets/", StringComparison.Ordinal);
			if (assets >= 0)
				return Path.Combine(Application.dataPath, "StreamingAssets", Uri.UnescapeDataString(url.Substring(assets + "!/assets/".Length)));
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				return null;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				return Uri.UnescapeDataString(url.Substring("file://".Length));
			return url;
		}

		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return Time.frameCount > madeFrame; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public ThreadPriority threadPriority { get; set; }

		public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }

		string AssetName { get { return Path.GetFileNameWithoutExtension(file ?? url); } }

		/// <summary>A blank texture named after the file, sized from the PNG header when it is a PNG (else 8x8).</summary>
		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(8, 8) { name = AssetName };
				if (data != null && data.Length >= 24 && data[0] == 137 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
				{
					tex.width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
					tex.height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
				}
				return tex;
			}
		}

		public AudioClip GetAudioClip(bool threeD, bool stream) { return AudioClip.FromBytes(AssetName, data); }

		/// <summary>The bundle in the file (JSON, see AssetBundle), the same object on every read; null when there is none.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!bundleRead)
				{
					bundleRead = true;
					if (data != null)
						bundle = AssetBundle.FromJson(Encoding.UTF8.GetString(data), file);
				}
				return bundle;
			}
		}
	}
}
