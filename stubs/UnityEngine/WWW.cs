// Stand-in for Unity's WWW (UnityEngine): a download; here only file:// URLs are read (there is no network), at once, so it is done when made.
using System;
using System.IO;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		/// <summary>The bytes read; null when the read failed.</summary>
		public readonly byte[] bytes;
		/// <summary>Why the read failed; null when it succeeded.</summary>
		public readonly string error;

		public WWW(string url)
		{
			if (url == null || !url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				error = "Only file:// URLs can be read here: " + url;
				return;
			}
			try
			{
				bytes = File.ReadAllBytes(new Uri(url).LocalPath);
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public bool isDone
		{
			get { return true; }
		}

		/// <summary>
		/// A new texture holding the downloaded image (a 2×2 blank one when the bytes are not a PNG).
		/// </summary>
		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				if (bytes != null)
				{
					tex.LoadImage(bytes);
				}
				return tex;
			}
		}

		/// <summary>Nothing is held open here: the file was read whole when the WWW was made.</summary>
		public void Dispose()
		{
		}
	}
}
