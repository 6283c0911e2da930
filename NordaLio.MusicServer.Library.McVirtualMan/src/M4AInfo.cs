/*
 * Fills a FileMetadata record for an M4A track from one of two sources: a library XML file under
 * the user's music folder, or the folder layout of the track's path. GetMetadataFrom_iTunesXml
 * reads the whole XML into one string and hands it, with the track path, to FormatXml. FormatXml
 * finds the track's entry by matching the path encoded the way the XML writes it (EscapeFilePath
 * with EscapeTable), then pulls Name, Artist, Album, Genre and Track Number by plain string
 * search. A machine-wide registry value chooses the method through Metod, and it also switches
 * FormatXml between searching each key from the segment start or from the end of the previous
 * value.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
    public class M4AInfo
    {
		public M4AInfo() {}
		
		/// <summary>
		/// Replacements applied in array order by EscapeFilePath after non-ASCII characters are
		/// already percent-encoded; '&amp;' comes after '#' and ';' so the '#' and ';' inside
		/// '&amp;#38;' are not rewritten, and backslash becomes '/' so Windows paths match the URL
		/// form in the XML.
		/// </summary>
		private static readonly EscapeInfo[] EscapeTable = new EscapeInfo[]
		{
			new EscapeInfo(" ", "%20"),
			new EscapeInfo("#", "%23"),
			new EscapeInfo(";", "%3B"),
			new EscapeInfo("&", "&#38;"),
			new EscapeInfo(@"\", @"/"),
			new EscapeInfo(@"[", @"%5B"),
			new EscapeInfo(@"]", @"%5D"),
			new EscapeInfo(@"^", @"%5E"),
			new EscapeInfo(@"{", @"%7B"),
			new EscapeInfo(@"}", @"%7D"),
		};

        private const int XML_TAG_DEPEND_ORDER = 4;	// XMLタグ探索順序依存度

        /// <summary>
        /// Scratch values that FormatXml fills through a ref parameter; strings start empty and
        /// TrackNo at 0, so a key the XML segment lacks keeps that default, which the caller then
        /// copies into the metadata.
        /// </summary>
        private struct TrackInfo
        {
            public TrackInfo(String path)
			{
				Title = "";
				DiscName = "";
				Artist = "";
				Genre = "";
				FilePath = path;
				TrackNo = 0;
            }
            public String Title;
            public String DiscName;
            public String Artist;
            public String Genre;
			public String FilePath;
			public Int32 TrackNo;
        };

		private struct EscapeInfo
		{
			public EscapeInfo(String src, String dst)
			{
				Source      = src;
				Destinaton  = dst;
            }
			public String Source;
			public String Destinaton;
		};

        /*
		 * XMLからメタデータを入手
		 * 他フォーマットでは FileMetadata.FromM4AFile() で取得するが iTunes ではなぜかタグが取れない。
		 * よって iTunes XMLがある場合はこれを使い、ない場合は iTunes の既定設定を使うのと前提でパス名から推測する。
		 */
        internal static bool GetMetadataFrom_iTunesXml ( ref FileMetadata metadata )
        {
			bool bResult = false;
			TrackInfo info = new TrackInfo(metadata.FilePath);

		    // iTunesXml#Track.Name(曲名)
		    // iTunesXml#Track.Artist(アーティスト名)
		    // iTunesXml#Track.Album(アルバム名)
		    // iTunesXml#Track.Genre(ジャンル名)

		    String szITunesFilePath = Get_iTunesXmlPath();

		    // An empty path from Get_iTunesXmlPath or a missing file returns false and leaves
		    // metadata untouched.
		    if ( szITunesFilePath.Equals("") == false && File.Exists(@szITunesFilePath) != false )
		    {
				
				// An exception from reading or from FormatXml leaves bResult false, so the method
				// returns false.
				try
				{
					FileStream iTunesFile;
					// FileShare.ReadWrite lets the file be opened while another process has it
					// open for writing.
					iTunesFile = File.Open(@szITunesFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

					String sztotal = "";
					int read;
					int DataLen;
					// Reads in chunks of at most 10240000 bytes, or one chunk of the file's size
					// when it is smaller, appending each decoded chunk to sztotal.
					DataLen = 10240000;
					if (iTunesFile.Length < DataLen)
					{
						DataLen = (int)(iTunesFile.Length);						
					}
					Byte[] pszReadData = new Byte[DataLen];
					while ((read = iTunesFile.Read(pszReadData, 0, DataLen)) > 0)
					{
						sztotal += System.Text.Encoding.UTF8.GetString( pszReadData, 0, read ) ;
						pszReadData = new Byte[DataLen];
					}
					iTunesFile.Close();

					// True means the track's entry was found, not that every field was; fields
					// missing from the entry overwrite metadata with "" or 0.
					bResult = FormatXml(sztotal, ref info);
					if (bResult == true)
					{
						metadata.Title = info.Title;
						metadata.DiscName = info.DiscName;
						metadata.Artist = info.Artist;
						metadata.Genre = info.Genre;
						metadata.OriginalTrackNo  = info.TrackNo;
					} 
				}					
				catch (Exception)
				{
					//File open error
				}
			}

			return bResult;
        }

        internal static bool GetMetadataFrom_Folder( ref FileMetadata metadata )
        {
			// Title and DiscName are set from the file name and its directory either way; only
			// when the full path contains the library audio folder plus '\' (case-insensitive,
			// anywhere in the path) is Artist taken from the grandparent folder and true returned.
			// E.g. <audio>\Band\Live\01 Intro.m4a gives Title '01 Intro', DiscName 'Live', Artist
			// 'Band'.
			bool bResult = false;
			String path = metadata.FilePath;

			FileInfo itunesTrack = new FileInfo(path);			
			String szITunesPath = VirtualMusicLibrary.GetiTuneDestAudioPath() + @"\";

			// LastIndexOf strips only the last extension: 'a.b.m4a' gives 'a.b'.
			int iPos = itunesTrack.Name.LastIndexOf(".");
			metadata.Title = itunesTrack.Name.Substring(0, iPos);

			metadata.DiscName = itunesTrack.Directory.Name;
			if ((itunesTrack.FullName).ToLower().IndexOf(szITunesPath.ToLower() ) >= 0) 
			{
				if (itunesTrack.Directory.Parent != null)
				{
					metadata.Artist = itunesTrack.Directory.Parent.Name;
				}
				bResult = true;
			}

			return bResult;
        }

		/*
		 * XMLの文字列情報を分解して情報を得る。
		 */
        private static bool FormatXml(String xml, ref TrackInfo info)
        {
			bool bResult = false;
			String path = info.FilePath;

            // iTunesXml#Userタグ #Dictグループ #Dictグループ #Trackタグ #Dictグループ .Keyタグ(Name)
            // iTunesXml#Userタグ #Dictグループ #Dictグループ #Trackタグ #Dictグループ .Keyタグ(Artist)
            // iTunesXml#Userタグ #Dictグループ #Dictグループ #Trackタグ #Dictグループ .Keyタグ(Album)
            // iTunesXml#Userタグ #Dictグループ #Dictグループ #Trackタグ #Dictグループ .Keyタグ(Genre)

			bResult = false;
			int i = 0;
			int j = 0;
			bool bSearchFromPrev = false;
			// Registry value 4 makes each key search start where the previous value ended; any
			// other value restarts every search at the segment start.
			if (GetM4AMetaMethodFromRegistory() == 4)
			{
				bSearchFromPrev = true;
			}

			String pathname = "";
			pathname = EscapeFilePath(path);
			// The escaped path is looked up in the whole XML, and the segment kept runs from the
			// last '<key>Track ID</key>' before that match up to the match, so only keys written
			// before the path are searched.
			if ((i = xml.IndexOf(pathname)) >= 0)
			{
				String offset = xml.Substring(0, i);
				i = offset.LastIndexOf("<key>Track ID</key>");
				if (i >= 0)
				{
					xml = offset.Substring(i, offset.Length - i);
					bResult = true;	// xmlの特定場所確認OK 
				}
			} 
			if (bResult == false)
				return bResult;			// xmlの特定場所確認NG

				i = 0;
				j = 0;

            // Each key is matched together with its opening value tag, and the value runs to the
            // next closing tag; only '&#38;' is turned back into '&'.
            i = xml.IndexOf("<key>Name</key><string>", i);
            if (i >= 0) 
            {
                i += "<key>Name</key><string>".Length;
                j = xml.IndexOf("</string>", i);
                info.Title = xml.Substring(i, j-i).Replace("&#38;","&");
            }

			// In sequential mode i takes the end of the previous value; if that key was missing, j
			// is still 0 and the next search starts over from the segment start.
			if (bSearchFromPrev) 
			{
				i = j;
			}
			else 
			{
				i = 0;
			}
			j=0;
			i = xml.IndexOf("<key>Artist</key><string>", i);
            if (i >= 0) 
            {
                i += "<key>Artist</key><string>".Length;
                j = xml.IndexOf("</string>", i);
                info.Artist = xml.Substring(i, j-i).Replace("&#38;","&");
            }
			if (bSearchFromPrev) 
			{
				i = j;
			}
			else 
			{
				i = 0;
			}
			j=0;
				i = xml.IndexOf("<key>Album</key><string>", i);
            if (i >= 0) 
            {
				i += "<key>Album</key><string>".Length;
                j = xml.IndexOf("</string>", i);
                info.DiscName = xml.Substring(i, j-i).Replace("&#38;","&");
            }
			if (bSearchFromPrev) 
			{
				i = j;
			}
			else 
			{
				i = 0;
			}
			j=0;
			i = xml.IndexOf("<key>Genre</key><string>", i);
            if (i >= 0) 
            {
				i += "<key>Genre</key><string>".Length;
                j = xml.IndexOf("</string>", i);
                info.Genre = xml.Substring(i, j-i).Replace("&#38;","&");
            }
			if (bSearchFromPrev) 
			{
				i = j;
			}
			else 
			{
				i = 0;
			}
			j=0;
			i = xml.IndexOf("<key>Track Number</key><integer>", i);
            if (i >= 0) 
            {
				i += "<key>Track Number</key><integer>".Length;
                j = xml.IndexOf("</integer>", i);
                // Convert.ToInt32 throws on non-numeric text; the caller's catch turns that into a
                // false result.
                info.TrackNo = Convert.ToInt32(xml.Substring(i, j-i));
            }

			return bResult;
		}

		/*
		 * XMLのファイルパスはエスケープ文字が入っているので分かりにくい。
		 * 2文字1組になっていないエスケープ文字はないので、
		 * XMLのエスケープ文字で出てきた場合は2文字に補正する。
		 */
        private static String ConvertEscapeFilePath(String location)
        {
			String ret = location;
			int iPos = "file://localhost/".Length;

			location = location.Substring(iPos, location.Length - iPos);

			String b = "";		// param between location-string
			char[] Array = location.ToCharArray();
			// Sized to the character count, which is enough because every '%XX' yields one byte
			// from three characters.
			byte[] iArray = new byte[Array.Length];

			int j=0;
			for (int i=0; i<Array.Length; i++)
			{
				if (Array[i] == '%')
				{
					b="";
					i++;
					b += Array[i];
					i++;
					b += Array[i];

					iArray[j] = (System.Convert.ToByte(b, 16));
					j++;
				}
				else
				{
					iArray[j] = (byte)Array[i];
					j++;
				}
			}

			ret = System.Text.Encoding.UTF8.GetString( iArray, 0, j ) ;
			// Reverses two of the EscapeTable replacements: '/' back to '\' and '&#38;' back to
			// '&'.
			ret = ret.Replace("/", "\\");
			ret = ret.Replace("&#38;", "&");

			return ret;
		}

		/*
		 * XMLはファイルパスにエスケープを入れるが、
		 * 実パスには入れないので、
		 * M4Aのファイルパスを受け取り、iTunesXml内を探すのに使用するための
		 * エスケープ文字列に変換する。
		 */
		private static String EscapeFilePath(String path)
        {
			String ret = "";
			String rec = "";
			String one = "";
			byte[] byteArray = null;

			// '%' becomes '%25' first so literal percent signs stay distinct from the escapes
			// added next; those escapes are not touched again because no table entry rewrites '%'.
			ret = "file://localhost/" + path;
			ret = ret.Replace("%","%25");

			for (int i=0; i<ret.Length; i++)
			{
				one = ret.Substring(i,1);
				// A character whose UTF-8 form is longer than one byte is written as one uppercase
				// '%XX' per byte; single-byte characters are kept as they are.
				byteArray = System.Text.Encoding.UTF8.GetBytes( one );
				if (byteArray.Length > 1)
				{
					for (int j=0; j<byteArray.Length; j++)
					{
						rec = rec + "%";
						rec = rec + byteArray[j].ToString("X2");
					}
				}
				else
				{
					rec = rec + one;
				}
			}

			for (int i=0; i<EscapeTable.Length; i++)
			{
				rec = rec.Replace(EscapeTable[i].Source, EscapeTable[i].Destinaton);
			}

			ret = rec;

			return ret;
		}

		/*
		 * デフォルト設定だとiTunesXmlは以下の場所にある。
		 */
        public static String Get_iTunesXmlPath()
        {
            String ret = "";

            // An exception from the music-folder lookup yields "", which GetMetadataFrom_iTunesXml
            // treats as no XML.
            try
            {
                String path = "";
                path = VirtualMusicLibrary.GetMyMusicPath();
                ret = path + @"\iTunes\iTunes Music Library.xml";
            }
            catch (Exception)
            {
            }

			return ret;
        }

        public static GetM4AMetaMethod Metod
        {
            get 
            {
                int table = M4AInfo.GetM4AMetaMethodFromRegistory();

                // -1 means the value is absent or unreadable; that, and any number outside the
                // four listed methods, falls back to XML.
                if (table == -1)
                {
                    return GetM4AMetaMethod.XML;
                }
                else
                {
                    switch (table)
                    {
                        case (int)GetM4AMetaMethod.XML:
                        case (int)GetM4AMetaMethod.XML_ESCAPE:
                        case (int)GetM4AMetaMethod.Folder:
                        case (int)GetM4AMetaMethod.Metadata:
                            return (GetM4AMetaMethod)table;
                        default:
                            return GetM4AMetaMethod.XML;
                    }
                }
            }
        }

        private static int GetM4AMetaMethodFromRegistory()
        {
            int table = -1;

            int temp = -1;
            String path = "SOFTWARE\\Sony Corporation\\Mcrew Music Server";
            String name = "m4a-metod";

            // Opens the key read-only under the local machine hive; a missing key returns -1.
            RegistryKey regkey = Registry.LocalMachine.OpenSubKey(path, false);
            if (regkey!=null)
            {
                try
                {
                    // The unboxing cast throws when the value is absent (null) or not a DWORD, and
                    // the catch keeps -1; Close still runs afterwards.
                    temp = (int)regkey.GetValue(name);
                    if (temp != -1)
                    {
                        table = temp;
                    }
                }
                catch (Exception)
                {
                }
                regkey.Close();
            }

            return table;
        }
    }	// class M4AInfo
}
