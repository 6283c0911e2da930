// Stands in for the CDDB control (the online CD title service; its coclass is not in 004's interop
// fragment). The "server" is a folder of disc records, the CDDB data path (CDDBParam.CDDBPath,
// <install>\CDDB\); looked-up records are copied to the cache folder (CDDBParam.CachePath) and found
// there first. A record is <TagID>.txt, UTF-8 KEY=value lines: TOC (track start frames and the
// lead-out, space separated), TITLE, ARTIST, GENRE, LANG for the disc, TITLEn, ARTISTn, GENREn for
// track n. Several records with one TOC are several matches.
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace VelroRix
{
	internal class CddbControl
	{
		string DataPath, CachePath;

		public bool Init(string dataPath, string cachePath)
		{
			DataPath = dataPath;
			CachePath = cachePath;
			try { Directory.CreateDirectory(cachePath); return true; }
			catch (Exception) { return false; }
		}

		static Hashtable Read(string file)
		{
			Hashtable r = new Hashtable();
			foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
			{
				int i = line.IndexOf('=');
				if (i > 0) r[line.Substring(0, i).Trim().ToUpper()] = line.Substring(i + 1);
			}
			r["TAGID"] = Path.GetFileNameWithoutExtension(file);
			return r;
		}

		string[] Files(string dir)
		{
			return (dir == null || dir == "" || !Directory.Exists(dir)) ? new string[0] : Directory.GetFiles(dir, "*.txt");
		}

		/// <summary>Records whose TOC is toc: from the cache, else from the data folder (then cached).</summary>
		public Hashtable[] Lookup(string toc)
		{
			ArrayList found = Find(CachePath, toc);
			if (found.Count == 0)
			{
				found = Find(DataPath, toc);
				foreach (Hashtable r in found) Write(CachePath, r);
			}
			return (Hashtable[])found.ToArray(typeof(Hashtable));
		}

		ArrayList Find(string dir, string toc)
		{
			ArrayList found = new ArrayList();
			string[] files = Files(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
			{
				Hashtable r = Read(f);
				if (toc.Equals(r["TOC"])) found.Add(r);
			}
			return found;
		}

		/// <summary>Records by tag ID ("id1;id2;...").</summary>
		public Hashtable[] LookupByTagID(string tagIDs)
		{
			ArrayList found = new ArrayList();
			foreach (string id in tagIDs.Split(';'))
			{
				if (id == "" || id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) continue;
				foreach (string dir in new string[] { CachePath, DataPath })
				{
					string f = Path.Combine(dir ?? "", id + ".txt");
					if (dir != null && dir != "" && File.Exists(f)) { found.Add(Read(f)); break; }
				}
			}
			return (Hashtable[])found.ToArray(typeof(Hashtable));
		}

		static void Write(string dir, Hashtable r)
		{
			StringBuilder sb = new StringBuilder();
			foreach (DictionaryEntry e in r)
				if ((string)e.Key != "TAGID") sb.Append(e.Key).Append('=').Append(e.Value).Append('\n');
			File.WriteAllText(Path.Combine(dir, (string)r["TAGID"] + ".txt"), sb.ToString(), Encoding.UTF8);
		}

		/// <summary>Stores a submitted disc in the data folder (a new tag ID when it has none).</summary>
		public bool Submit(Hashtable r)
		{
			if (DataPath == null || DataPath == "") return false;
			if (r["TAGID"] == null || (string)r["TAGID"] == "") r["TAGID"] = Guid.NewGuid().ToString("N");
			try { Write(DataPath, r); if (File.Exists(Path.Combine(CachePath, r["TAGID"] + ".txt"))) Write(CachePath, r); return true; }
			catch (Exception) { return false; }
		}

		public void ClearCache()
		{
			foreach (string f in Files(CachePath)) File.Delete(f);
		}

		/// <summary>Genres named in the records.</summary>
		public string[] Genres()
		{
			ArrayList g = new ArrayList();
			foreach (string dir in new string[] { DataPath, CachePath })
				foreach (string f in Files(dir))
					foreach (DictionaryEntry e in Read(f))
						if (((string)e.Key).StartsWith("GENRE") && !g.Contains(e.Value)) g.Add(e.Value);
			return (string[])g.ToArray(typeof(string));
		}
	}
}
