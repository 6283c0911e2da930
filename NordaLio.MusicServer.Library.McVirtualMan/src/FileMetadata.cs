/*
 * Holds the metadata of one audio file: text tags, a file path and numeric audio properties,
 * filled in after construction.
 */
namespace NordaLio.MusicServer.Library.McVirtualMan {
	struct FileMetadata
	{
		public string Title;
		public string Artist;
		public string Genre;
		public string DiscName;
		public string Composer;
		public string FilePath;
		public string Copyright;
		public string ReleaseDate;
		public int Bitrate;
		public long FileSize;
		public int OriginalTrackNo;
		public int Channels;
		public int SamplingBit;
		public int SamplingRate;
		public int Codec;
		public int Format;
		public long PCMSize;
		public int Duration;

		/// <summary>
		/// Only the path comes from the argument. Every other text field starts empty and every
		/// numeric field starts at -1.
		/// </summary>
		public FileMetadata(string path) {
			Title = "";
			Artist = "";
			Genre = "";
			DiscName = "";
			Composer = "";
			FilePath = path;
			Copyright = "";
			ReleaseDate = "";
			Bitrate = -1;
			FileSize = -1;
			Channels = -1;
			OriginalTrackNo = -1;
			SamplingBit = -1;
			SamplingRate = -1;
			Codec = -1;
			Format = -1;
			PCMSize = -1;
			Duration = -1;
		}
	}
} // namespace NordaLio.MusicServer.Library.McVirtualMan
