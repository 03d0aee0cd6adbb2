// Stand-in for the Unity engine: audio clips and sources (printed, not heard), line renderers and textures.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; internal set; }

		// An empty file is a silent placeholder of no length.
		internal static AudioClip FromWav(string file)
		{
			byte[] data = File.ReadAllBytes(file);
			AudioClip clip = new AudioClip();
			if (data.Length >= 44 && Encoding.ASCII.GetString(data, 0, 4) == "RIFF")
			{
				int byteRate = BitConverter.ToInt32(data, 28);
				if (byteRate > 0) clip.length = (float)(data.Length - 44) / byteRate;
			}
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		double startTime;
		bool playing;

		public float volume = 1;
		public AudioClip clip;
		public bool playOnAwake = true;
		public bool loop;

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Engine.time - startTime < clip.length); }
		}

		public void Play()
		{
			if (clip == null) return;
			playing = true;
			startTime = Engine.time;
			Console.WriteLine("audio: " + clip.name + " volume " + volume);
		}

		public void Stop()
		{
			playing = false;
		}
	}

	public class LineRenderer : Component
	{
		internal readonly List<Vector3> positions = new List<Vector3>();

		/// <summary>
		/// Grows the list until the index fits; Unity instead rejects an index beyond the count of
		/// positions set on the renderer.
		/// </summary>
		public void SetPosition(int index, Vector3 position)
		{
			while (positions.Count <= index) positions.Add(Vector3.zero);
			positions[index] = position;
		}
	}

	public enum TextureFormat { RGB24 = 3 }

	// No renderer draws here, so pixels read from the screen are blank.
	public class Texture2D : Object
	{
		readonly int width, height;
		readonly byte[] pixels;

		/// <summary>
		/// The format and mipmap arguments are ignored: every texture holds three bytes a pixel
		/// with no mipmaps, while Unity honours both.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 3];
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
			Array.Clear(pixels, 0, pixels.Length);
		}

		/// <summary>
		/// Does nothing here; in Unity it uploads the changed pixels to the graphics card.
		/// </summary>
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				for (int y = height - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					z.Write(pixels, y * width * 3, width * 3);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			BigEndian(width).CopyTo(header, 0);
			BigEndian(height).CopyTo(header, 4);
			header[8] = 8;
			header[9] = 2;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte[] BigEndian(int v)
		{
			return new byte[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] body = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
			data.CopyTo(body, 4);
			s.Write(BigEndian(data.Length), 0, 4);
			s.Write(body, 0, body.Length);
			uint crc = 0xffffffff;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			s.Write(BigEndian((int)~crc), 0, 4);
		}
	}
}
