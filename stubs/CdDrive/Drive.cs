// Stands in for a CD drive and the disc in it (shared by the CD stand-ins; reads only, play/rip are
// the callers'). The disc is the folder named by the DiscFolder value under <product key>\CDDrive:
// its *.wav files sorted by name are tracks 1..N; optional cdtext.txt (UTF-8) holds
// "Title<TAB>Artist<TAB>Genre" for the disc on line 1 and for track N on line N+1. The slot is empty
// when the folder is missing, holds no .wav or holds ".ejected"; Eject creates ".ejected", refused
// while the tray is locked (a ".locked" file, so every process sees the same drive).
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace Stubs.CdDrive
{
	internal class Drive
	{
		// CD-Text genre codes (0 not used, 1 not defined); a name not listed gives 1
		static readonly string[] Genres = ("|Unknown|Adult Contemporary|Alternative Rock|Childrens|Classical|Contemporary Christian|Country|Dance|Easy Listening|Erotic|Folk|Gospel|Hip Hop|Jazz|Latin|Musical|New Age|Opera|Operetta|Pop|Rap|Reggae|Rock|Rhythm & Blues|Sound Effects|Soundtrack|Spoken Word|World Music").ToLower().Split('|');
		// read once: Mono's registry hands a thread null while another thread closes the same key
		public readonly string Folder;

		public Drive(string productKey) { using (RegistryKey k = Registry.LocalMachine.OpenSubKey(productKey + "\\CDDrive")) Folder = k == null ? null : k.GetValue("DiscFolder") as string; }

		string Dir
		{
			get { string f = Folder; if (f == null || !Directory.Exists(f)) throw new IOException("no disc folder"); return f; }
		}

		public bool HasDisc
		{
			get { string f = Folder; return f != null && Directory.Exists(f) && !File.Exists(Path.Combine(f, ".ejected")) && Directory.GetFiles(f, "*.wav").Length > 0; }
		}

		/// <summary>Track files 1..N; throws when the slot is empty.</summary>
		public string[] Tracks
		{
			get { if (!HasDisc) throw new IOException("no disc"); string[] t = Directory.GetFiles(Folder, "*.wav"); Array.Sort(t, StringComparer.Ordinal); return t; }
		}

		/// <summary>Frame addresses: [t-1] the start of track t (track 1 at 150), [N] the lead-out.</summary>
		public int[] Toc()
		{
			string[] t = Tracks;
			int[] a = new int[t.Length + 1];
			a[0] = 150;
			for (int i = 0; i < t.Length; i++) a[i + 1] = a[i] + (int)((DataBytes(t[i]) + 2351) / 2352);
			return a;
		}

		/// <summary>Size of a WAV file's data chunk.</summary>
		public static long DataBytes(string wav)
		{
			using (BinaryReader r = new BinaryReader(File.OpenRead(wav))) {
				r.BaseStream.Position = 12;
				while (true) {
					string id = Encoding.ASCII.GetString(r.ReadBytes(4));
					uint n = r.ReadUInt32();
					if (id == "data") return n;
					r.BaseStream.Position += n + (n & 1);
				}
			}
		}

		/// <summary>CD-text field (0 title, 1 artist, 2 genre) of a track (0 the disc); null when absent.</summary>
		public string Text(int track, int field)
		{
			if (!HasDisc) return null;
			string p = Path.Combine(Folder, "cdtext.txt");
			if (!File.Exists(p)) return null;
			string[] l = File.ReadAllLines(p, Encoding.UTF8);
			if (track >= l.Length) return null;
			string[] f = l[track].Split('\t');
			return field < f.Length ? f[field] : null;
		}

		public static int GenreCode(string name)
		{
			int i = Array.IndexOf(Genres, name.ToLower());
			return i < 0 ? 1 : i;
		}

		public bool Locked
		{
			get { return File.Exists(Path.Combine(Dir, ".locked")); }
			set { string p = Path.Combine(Dir, ".locked"); if (value) File.Create(p).Close(); else File.Delete(p); }
		}

		public void Eject()
		{
			if (Locked) throw new IOException("eject locked");
			File.Create(Path.Combine(Dir, ".ejected")).Close();
		}
	}
}
