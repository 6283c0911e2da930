// Stand-in for the COM class WmfWrapperClass (002 RenmeVex, the Windows Media Format wrapper): opens a PCM WAV
// file or an http:// stream of one, reads its header (fmt, LIST/INFO tags, data size), and on Start delivers the
// samples in real time through SendSample, with SendStatus/SendBuffering as the callers expect them.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;

namespace RenmeVex
{
	public class WmfWrapperClass : IWmfWrapper, WmfWrapper
	{
		public event _IWmfWrapperEvents_SendStatusEventHandler SendStatus;
		public event _IWmfWrapperEvents_SendBufferingEventHandler SendBuffering;
		public event _IWmfWrapperEvents_SendSampleEventHandler SendSample;
		public event _IWmfWrapperEvents_SendPlayTimeEventHandler SendPlayTime;
		IWebProxy proxy;
		Stream input;
		Thread player;
		volatile bool stop;
		AUDIOSTATUS status = AUDIOSTATUS.Stopped;
		string url, title = "", author = "", copyright = "", genre = "", album = "";
		int channels, rate, bits, byterate, trackno, buffer;
		long pcmsize, filesize, played;
		PLAY_MODE mode;

		void Status(McWMT_STATUS s) { var h = SendStatus; if (h != null) h((int)s); }
		void Buffering(int p) { buffer = p; var h = SendBuffering; if (h != null) h(p); }

		public virtual void Init(string proxy, int port, bool webout) { this.proxy = string.IsNullOrEmpty(proxy) ? null : new WebProxy(proxy, port); }
		public virtual void Open(string pwszUrl) { Open2(pwszUrl, 0); }
		public virtual void Open2(string pwszUrl, uint timeout)
		{
			Close();
			status = AUDIOSTATUS.Opening;
			Status(McWMT_STATUS.McWMT_CONNECTING);
			try
			{
				if (pwszUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
				{
					var req = (HttpWebRequest)WebRequest.Create(pwszUrl);
					req.Proxy = proxy;
					if (timeout > 0) req.Timeout = req.ReadWriteTimeout = (int)timeout;
					var res = req.GetResponse();
					filesize = Math.Max(0, res.ContentLength);
					input = res.GetResponseStream();
					mode = PLAY_MODE.STREAMING;
				}
				else
				{
					input = File.OpenRead(pwszUrl);
					filesize = input.Length;
					mode = PLAY_MODE.LOCAL;
				}
				ReadHeader(new BinaryReader(input, Encoding.ASCII));
			}
			catch (Exception e)
			{
				Close();
				status = AUDIOSTATUS.Error;
				if (e is FileNotFoundException || e is DirectoryNotFoundException || e is UnauthorizedAccessException) throw;
				throw new COMException(e.Message, unchecked((int)0x80004005));
			}
			url = pwszUrl;
			status = AUDIOSTATUS.Stopped;
			Status(McWMT_STATUS.McWMT_OPENED);
		}

		// RIFF/WAVE chunks up to "data": fmt gives the format, LIST/INFO the tags, data the PCM size.
		void ReadHeader(BinaryReader r)
		{
			if (new string(r.ReadChars(4)) != "RIFF") throw new InvalidDataException("not a WAV stream");
			r.ReadInt32();
			if (new string(r.ReadChars(4)) != "WAVE") throw new InvalidDataException("not a WAV stream");
			while (true)
			{
				string id = new string(r.ReadChars(4));
				uint size = r.ReadUInt32();
				if (id == "data") { pcmsize = size == uint.MaxValue ? 0 : size; break; }
				byte[] b = r.ReadBytes((int)(size + (size & 1)));
				if (id == "fmt ")
				{
					int tag = BitConverter.ToUInt16(b, 0);
					if (tag != 1 && tag != 0xFFFE) throw new InvalidDataException("not PCM");
					channels = BitConverter.ToUInt16(b, 2); rate = BitConverter.ToInt32(b, 4);
					byterate = BitConverter.ToInt32(b, 8); bits = BitConverter.ToUInt16(b, 14);
				}
				else if (id == "LIST" && Encoding.ASCII.GetString(b, 0, 4) == "INFO")
					for (int i = 4; i + 8 <= size; )
					{
						string tid = Encoding.ASCII.GetString(b, i, 4);
						int n = BitConverter.ToInt32(b, i + 4);
						string v = Encoding.UTF8.GetString(b, i + 8, n).TrimEnd('\0');
						switch (tid)
						{
							case "INAM": title = v; break;
							case "IART": author = v; break;
							case "ICOP": copyright = v; break;
							case "IGNR": genre = v; break;
							case "IPRD": album = v; break;
							case "ITRK": int.TryParse(v, out trackno); break;
						}
						i += 8 + n + (n & 1);
					}
			}
			if (byterate <= 0) throw new InvalidDataException("no fmt chunk");
		}

		public virtual void Start(long cnsStart)
		{
			if (input == null) throw new COMException("not opened", unchecked((int)0x8000FFFF));
			Halt();
			stop = false;
			status = AUDIOSTATUS.WaitPlaying;
			Status(McWMT_STATUS.McWMT_STARTED);
			player = new Thread(() => Play(cnsStart)) { IsBackground = true, Name = "WmfWrapper stand-in" };
			player.Start();
		}

		// Skips to the start position, buffers half a second, then hands out 100 ms blocks at the stream's pace.
		void Play(long cnsStart)
		{
			int block = Math.Max(1, channels * bits / 8);
			long left = pcmsize > 0 ? pcmsize : long.MaxValue, skip = cnsStart / 10000 * byterate / 1000 / block * block;
			byte[] b = new byte[Math.Max(block, byterate / 10 / block * block)];
			try
			{
				for (int n; skip > 0 && (n = input.Read(b, 0, (int)Math.Min(b.Length, skip))) > 0; ) { skip -= n; left -= n; }
				played = (cnsStart / 10000);
				Status(McWMT_STATUS.McWMT_BUFFERING_START);
				var pre = new MemoryStream();
				Buffering(0);
				while (!stop && pre.Length < byterate / 2 && left > 0)
				{
					int n = input.Read(b, 0, (int)Math.Min(b.Length, left));
					if (n <= 0) break;
					pre.Write(b, 0, n); left -= n;
					Buffering((int)Math.Min(100, pre.Length * 200 / byterate));
				}
				if (stop) return;
				Status(McWMT_STATUS.McWMT_BUFFERING_STOP);
				status = AUDIOSTATUS.Playing;
				Status(McWMT_STATUS.McWMT_PLAYING);
				DateTime t0 = DateTime.UtcNow;
				long sent = 0;
				Array a = pre.ToArray();
				for (int n = a.Length; !stop && n > 0; n = left > 0 ? Fill(b, ref left) : 0, a = Copy(b, n))
				{
					var h = SendSample; if (h != null) h(ref a);
					sent += n; played = cnsStart / 10000 + sent * 1000 / byterate;
					var p = SendPlayTime; if (p != null) p((int)played);
					int wait = (int)(sent * 1000 / byterate - (DateTime.UtcNow - t0).TotalMilliseconds) - 100;
					if (wait > 0) Thread.Sleep(wait);
				}
				if (stop) return;
				status = AUDIOSTATUS.Stopped;
				Status(McWMT_STATUS.McWMT_EOF);
			}
			catch (Exception)
			{
				if (stop) return;
				status = AUDIOSTATUS.Error;
				Status(McWMT_STATUS.McWMT_ERROR);
			}
		}

		// Reads one full block (or what is left of the stream).
		int Fill(byte[] b, ref long left)
		{
			int n = 0;
			for (int k; n < b.Length && n < left && (k = input.Read(b, n, (int)Math.Min(b.Length - n, left - n))) > 0; ) n += k;
			left -= n;
			return n;
		}
		static byte[] Copy(byte[] b, int n) { byte[] c = new byte[n]; Array.Copy(b, c, n); return c; }

		void Halt()
		{
			stop = true;
			var t = player;
			if (t != null && t != Thread.CurrentThread) t.Join();
			player = null;
		}
		public virtual void Stop()
		{
			Halt();
			status = AUDIOSTATUS.Stopped;
			Status(McWMT_STATUS.McWMT_STOPPED);
		}
		public virtual void Close()
		{
			Halt();
			if (input == null) return;
			input.Close();
			input = null;
			status = AUDIOSTATUS.Stopped;
			Status(McWMT_STATUS.McWMT_CLOSED);
		}
		public virtual void Exit() { Close(); }
		public virtual void Pause() { throw new NotSupportedException(); }
		public virtual void Resume() { throw new NotSupportedException(); }
		public virtual byte Get_status() { return (byte)status; }
		public virtual void Set_status(byte Status) { throw new NotSupportedException(); }
		public virtual string Get_title() { return title; }
		public virtual int Get_bitrate() { return byterate * 8; }
		public virtual string Get_author() { return author; }
		public virtual string Get_copyright() { return copyright; }
		public virtual long Get_duration() { return byterate > 0 ? pcmsize * 1000 / byterate : 0; }
		public virtual uint Get_buffer() { return (uint)buffer; }
		public virtual long Get_playedtime() { return played; }
		public virtual long Get_samplingrate() { return rate; }
		public virtual int Get_samplingbits() { return bits; }
		public virtual int Get_channnels() { return channels; }
		public virtual ulong Get_pcmsize() { return (ulong)pcmsize; }
		public virtual string Get_openedURL() { return url; }
		public virtual int Get_codec() { return (int)CODEC_TYPE.PCM; }
		public virtual void ClearContentCache() { }
		public virtual void ClearFastCache() { throw new NotSupportedException(); }
		public virtual int Get_playmode() { return (int)mode; }
		public virtual ulong Get_filesize() { return (ulong)filesize; }
		public virtual string Get_codecstring() { throw new NotSupportedException(); }
		public virtual int Get_trackno() { return trackno; }
		public virtual string Get_artist() { throw new NotSupportedException(); }
		public virtual string Get_genre() { return genre; }
		public virtual string Get_album() { return album; }
	}
}
