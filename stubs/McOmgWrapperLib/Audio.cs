// Shared by the audio-file and CD-drive stand-ins of this library: an audio file read from its own
// header and tags (PCM WAV with a LIST/INFO chunk, MP3 with an ID3v2 tag), and a play clock that
// moves a position as play, pause, fast-forward/rewind, seek and stop would (no sound output),
// raising the state and timer events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Interop.MCGSWRAPPERLib")] // the media-server stand-in reads files with AudioFile
namespace McOmgWrapperLib
{
	internal class AudioFile
	{
		public readonly string Path;
		public int Format, Codec, Rate, Channels, Bits = 16, Bitrate, Duration;
		public long DataOffset, DataBytes;
		public readonly Dictionary<int, object> Tags = new Dictionary<int, object>();

		public static COMException Error(ERR_RESULT e) { return new COMException(e.ToString(), (int)e); }

		public AudioFile(string path)
		{
			Path = path;
			try { using (BinaryReader r = new BinaryReader(File.OpenRead(path))) Read(r); }
			catch (IOException e) { throw new COMException(e.Message, (int)ERR_RESULT.E_ERR_OMGFUNCTION); }
			if (Format == 0) return;
			Duration = Format == (int)FORMAT.Format_WAV ? (int)(DataBytes * 8000 / Bitrate) : (int)((new FileInfo(path).Length - DataOffset) * 8000 / Bitrate);
		}

		void Read(BinaryReader r)
		{
			string id = Encoding.ASCII.GetString(r.ReadBytes(4));
			if (id == "RIFF") {
				r.ReadBytes(8);
				while (r.BaseStream.Position + 8 <= r.BaseStream.Length) {
					string c = Encoding.ASCII.GetString(r.ReadBytes(4));
					uint n = r.ReadUInt32();
					long next = r.BaseStream.Position + n + (n & 1);
					if (c == "fmt ") {
						Codec = r.ReadInt16() == 1 ? (int)CODEC.Codec_PCM : 0; Channels = r.ReadInt16(); Rate = r.ReadInt32();
						Bitrate = r.ReadInt32() * 8; r.ReadInt16(); Bits = r.ReadInt16();
					}
					else if (c == "data") { DataOffset = r.BaseStream.Position; DataBytes = Math.Min(n, r.BaseStream.Length - DataOffset); }
					else if (c == "LIST" && Encoding.ASCII.GetString(r.ReadBytes(4)) == "INFO")
						while (r.BaseStream.Position + 8 <= next) {
							string t = Encoding.ASCII.GetString(r.ReadBytes(4));
							int m = r.ReadInt32();
							Tag(Array.IndexOf(new[] { "INAM", "IGNR", "ICOP", "IPRD", "IART", "IMUS", "ICRD", "ITRK" }, t), Encoding.UTF8.GetString(r.ReadBytes(m)).TrimEnd('\0'));
							if ((m & 1) == 1) r.ReadByte();
						}
					r.BaseStream.Position = next;
				}
				if (Codec == (int)CODEC.Codec_PCM && DataOffset > 0 && Bitrate > 0) Format = (int)FORMAT.Format_WAV;
				return;
			}
			if (id.StartsWith("ID3")) {
				int ver = id[3];
				r.ReadBytes(2); // revision, flags
				byte[] s = r.ReadBytes(4);
				long end = 10 + (s[0] << 21 | s[1] << 14 | s[2] << 7 | s[3]);
				r.BaseStream.Position = 10;
				while (r.BaseStream.Position + 10 <= end) {
					string t = Encoding.ASCII.GetString(r.ReadBytes(4));
					byte[] z = r.ReadBytes(4);
					int m = ver == 4 ? z[0] << 21 | z[1] << 14 | z[2] << 7 | z[3] : z[0] << 24 | z[1] << 16 | z[2] << 8 | z[3];
					r.ReadBytes(2);
					if (t[0] == '\0' || m <= 0) break;
					byte[] v = r.ReadBytes(m);
					if (t[0] != 'T') continue;
					Encoding e = v[0] == 0 ? Encoding.GetEncoding(28591) : v[0] == 1 ? Encoding.Unicode : v[0] == 2 ? Encoding.BigEndianUnicode : Encoding.UTF8;
					int bom = v[0] == 1 && m > 2 && v[1] == 0xFE ? 1 : 0; // UTF-16 with a big-endian BOM
					string text = (bom == 1 ? Encoding.BigEndianUnicode : e).GetString(v, 1 + (v[0] == 1 ? 2 : 0), m - 1 - (v[0] == 1 ? 2 : 0)).TrimEnd('\0');
					Tag(Array.IndexOf(new[] { "TIT2", "TCON", "TCOP", "TALB", "TPE1", "TCOM", ver == 4 ? "TDRC" : "TYER", "TRCK" }, t), text);
				}
				r.BaseStream.Position = end;
			}
			else r.BaseStream.Position = 0;
			// first MPEG audio frame header: bitrate, sampling rate, channels (layer III)
			int[] v1 = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 }, v2 = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
			for (int i = 0, b = 0; i < 65536 && r.BaseStream.Position + 4 <= r.BaseStream.Length; i++) {
				int a = b; b = r.ReadByte();
				if (a != 0xFF || (b & 0xE6) != 0xE2) continue;
				int h = r.ReadByte(), c = r.ReadByte(), mpeg1 = (b >> 3) & 1;
				if (h >> 4 == 0 || h >> 4 == 15 || ((h >> 2) & 3) == 3) { r.BaseStream.Position -= 2; continue; }
				Bitrate = (mpeg1 == 1 ? v1 : v2)[h >> 4] * 1000;
				Rate = new[] { 44100, 48000, 32000 }[(h >> 2) & 3] >> (mpeg1 == 1 ? 0 : ((b >> 4) & 1) == 1 ? 1 : 2);
				Channels = c >> 6 == 3 ? 1 : 2;
				DataOffset = r.BaseStream.Position - 4;
				Format = (int)FORMAT.Format_MP3; Codec = (int)CODEC.Codec_MPEG1L3;
				return;
			}
		}

		void Tag(int i, string v)
		{
			if (i < 0 || v.Length == 0) return;
			int n;
			if (i == 7) { if (int.TryParse(v.Split('/')[0], out n)) Tags[4357] = n; }
			else Tags[new[] { 4615, 4616, 4617, 4620, 4624, 4627, 5120 }[i]] = v;
		}

		/// <summary>The file property ids the callers ask for; a tag the file lacks raises E_ERR_NOTSUPPORT.</summary>
		public object Property(int id)
		{
			long size = new FileInfo(Path).Length;
			switch (id) {
				case 4352: case 4378: return Duration;
				case 4353: return Format;
				case 4354: return Codec;
				case 4355: return Bitrate;
				case 4356: return (int)size;
				case 4364: return Channels;
				case 4365: return (int)((long)Duration * Rate / 1000 * Channels * Bits / 8);
				case 4368: return Rate;
				case 4370: return Bits;
			}
			object v;
			if (Format != 0 && Tags.TryGetValue(id, out v)) return v;
			throw Error(ERR_RESULT.E_ERR_NOTSUPPORT);
		}

		/// <summary>Writes the file as a PCM WAV (header and data chunk), reporting percent done; false when aborted.</summary>
		public bool WriteWav(string dst, Func<int, bool> progress)
		{
			if (Format != (int)FORMAT.Format_WAV) throw Error(ERR_RESULT.E_ERR_NOTSUPPORT);
			using (FileStream i = File.OpenRead(Path))
			using (BinaryWriter w = new BinaryWriter(File.Create(dst))) {
				w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write((int)(36 + DataBytes)); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
				w.Write(16); w.Write((short)1); w.Write((short)Channels); w.Write(Rate); w.Write(Bitrate / 8);
				w.Write((short)(Channels * Bits / 8)); w.Write((short)Bits); w.Write(Encoding.ASCII.GetBytes("data")); w.Write((int)DataBytes);
				i.Position = DataOffset;
				byte[] buf = new byte[65536];
				for (long done = 0; done < DataBytes; ) {
					int n = i.Read(buf, 0, (int)Math.Min(buf.Length, DataBytes - done));
					if (n <= 0) break;
					w.Write(buf, 0, n); done += n;
					if (!progress((int)(done * 100 / DataBytes))) return false;
				}
			}
			return true;
		}
	}

	/// <summary>Position clock of a player: ms since the start at the current rate, a timer event every 500 ms.</summary>
	internal class PlayClock
	{
		readonly Action<short> state;
		readonly Action<int, int> timer;
		public int Duration;
		int basePos, rate;
		short st = (short)PLAY_STATE.state_Stopped;
		DateTime t0 = DateTime.UtcNow;
		Timer tick;
		// events reach the sinks after the call that caused them, in order, as COM delivers them
		System.Threading.Tasks.Task events = System.Threading.Tasks.Task.FromResult(0);
		void Post(Action a) { lock (this) events = events.ContinueWith(t => a()); }

		public PlayClock(Action<short> onState, Action<int, int> onTimer) { state = onState; timer = onTimer; }

		public short State { get { lock (this) return st; } }
		public int Position { get { lock (this) return Pos(); } }

		int Pos()
		{
			int p = basePos + (int)((DateTime.UtcNow - t0).TotalMilliseconds * rate);
			return p < 0 ? 0 : p > Duration ? Duration : p;
		}

		/// <summary>New state and rate (1 play, 0 pause/stop, 4 fast-forward, -4 rewind); the event only on a change.</summary>
		public void Set(PLAY_STATE s, int r)
		{
			bool changed;
			lock (this) {
				basePos = s == PLAY_STATE.state_Stopped ? 0 : Pos(); t0 = DateTime.UtcNow; rate = r;
				changed = st != (short)s; st = (short)s;
				if (r != 0 && tick == null) tick = new Timer(Tick, null, 500, 500);
				if (r == 0 && tick != null) { tick.Dispose(); tick = null; }
			}
			if (changed) Post(() => state((short)s));
		}

		/// <summary>Moves the position by distance ms from the origin, a System.IO.SeekOrigin as every caller passes it.</summary>
		public void Seek(int distance, int origin)
		{
			lock (this) {
				basePos = Math.Max(0, Math.Min(Duration, distance + (origin == (int)SeekOrigin.End ? Duration : origin == (int)SeekOrigin.Current ? Pos() : 0)));
				t0 = DateTime.UtcNow;
			}
		}

		void Tick(object o)
		{
			int p, r;
			lock (this) { if (rate == 0) return; p = Pos(); r = rate; }
			Post(() => timer(p, Duration));
			// at the end of the file the player reports the end of the track, then stops
			if (p >= Duration && r > 0) { Post(() => state((short)PLAY_STATE.state_EndOfTrack)); Set(PLAY_STATE.state_Stopped, 0); }
		}
	}
}
