// Stands in for UnityEngine.Video.VideoPlayer: nothing is decoded. Prepare fetches the url (http or file) and reads
// the MP4/MOV header for the length and picture size; it completes on a later frame (Host.OnFrame), and playback
// time runs with the frames until the end raises loopPointReached.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Video
{
	public class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);

		private static readonly HttpClient http = new HttpClient();

		private string source;
		private Task<byte[]> loading;
		private bool ticking, playRequested;
		private float length, time;

		public event EventHandler prepareCompleted;
		public event EventHandler loopPointReached;

		public string url
		{
			get { return source; }
			set { if (value != source) { Stop(); source = value; } }
		}

		public bool isPrepared { get; private set; }
		public bool isPlaying { get; private set; }
		public Texture texture { get; private set; }

		public void Prepare()
		{
			if (isPrepared || loading != null)
				return;
			loading = Fetch(source);
			if (!ticking)
				Host.OnFrame += Tick;
			ticking = true;
		}

		public void Play()
		{
			playRequested = true;
			if (isPrepared)
				isPlaying = true;
			else
				Prepare();
		}

		public void Pause()
		{
			playRequested = isPlaying = false;
		}

		public void Stop()
		{
			playRequested = isPlaying = isPrepared = false;
			loading = null;
			texture = null;
			time = 0;
		}

		private static async Task<byte[]> Fetch(string url)
		{
			var uri = new Uri(url ?? "", UriKind.RelativeOrAbsolute);
			if (uri.IsAbsoluteUri && uri.Scheme.StartsWith("http"))
				return await http.GetByteArrayAsync(uri);
			return await File.ReadAllBytesAsync(uri.IsAbsoluteUri ? uri.LocalPath : url);
		}

		private void Tick()
		{
			if (this == null)
			{
				Host.OnFrame -= Tick;
				return;
			}
			if (loading != null)
			{
				if (!loading.IsCompleted)
					return;
				var done = loading;
				loading = null;
				int width = 0, height = 0;
				length = 0;
				if (done.Status == TaskStatus.RanToCompletion)
					ReadHeader(done.Result, 0, done.Result.Length, ref width, ref height);
				// Only MP4/MOV boxes are read, so a WebM source, which Unity's player can play,
				// ends here in the error log and the player is never prepared.
				if (width <= 0 || height <= 0 || length <= 0)
				{
					Debug.LogError("VideoPlayer cannot play url " + source + ": " + (done.Exception != null ? done.Exception.InnerException.Message : "no MP4 video track"));
					return;
				}
				texture = new RenderTexture(width, height, 0);
				isPrepared = true;
				isPlaying = playRequested;
				if (prepareCompleted != null)
					prepareCompleted(this);
			}
			else if (isPlaying && (time += Time.deltaTime) >= length)
			{
				time = 0;
				playRequested = isPlaying = false;
				if (loopPointReached != null)
					loopPointReached(this);
			}
		}

		// Walks the MP4 boxes: the movie length from 'mvhd', the picture size from the first 'tkhd' that has one.
		private void ReadHeader(byte[] b, int start, int end, ref int width, ref int height)
		{
			for (int i = start; i + 8 <= end; )
			{
				long size = Int(b, i, 4);
				int head = 8;
				if (size == 1 && i + 16 <= end) { size = Int(b, i + 8, 8); head = 16; }
				else if (size == 0) size = end - i;
				if (size < head || i + size > end)
					return;
				int body = i + head, version = b[body];
				string type = Encoding.ASCII.GetString(b, i + 4, 4);
				if (type == "moov" || type == "trak")
					ReadHeader(b, body, (int)(i + size), ref width, ref height);
				else if (type == "mvhd" && size >= head + 32)
				{
					long scale = Int(b, body + (version == 1 ? 20 : 12), 4);
					if (scale > 0)
						length = (float)Int(b, body + (version == 1 ? 24 : 16), version == 1 ? 8 : 4) / scale;
				}
				else if (type == "tkhd" && width <= 0 && size >= head + (version == 1 ? 96 : 84))
				{
					int at = body + (version == 1 ? 88 : 76);
					width = (int)(Int(b, at, 4) >> 16);
					height = (int)(Int(b, at + 4, 4) >> 16);
				}
				i += (int)size;
			}
		}

		private static long Int(byte[] b, int at, int count)
		{
			long v = 0;
			for (int i = 0; i < count; i++)
				v = (v << 8) | b[at + i];
			return v;
		}
	}
}
