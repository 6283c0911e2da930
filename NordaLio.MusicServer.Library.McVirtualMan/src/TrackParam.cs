namespace NordaLio.MusicServer.Library.McVirtualMan {

	using System;

	// ---------------------------------
	// struct: TrackParam
	// ---------------------------------
	/// <summary>
	/// VirtualMusicLibrary.DiscCollection.AddItemでトラック情報を追加するときに使用する
	/// 引数パラメータです。
	/// </summary>
	public struct TrackParam : ICloneable {
		/// <summary>
		/// トラックタイトル名
		/// </summary>
		public string Title1;
		/// <summary>
		/// トラックタイトル：読み
		/// </summary>
		public string Title2;
		/// <summary>
		/// アーティスト名
		/// </summary>
		public string Artist1;
		/// <summary>
		/// アーティスト名：読み
		/// </summary>
		public string Artist2;
		/// <summary>
		/// ジャンル名
		/// </summary>
		public string Genre;
		/// <summary>
		/// CDテキスト情報
		/// </summary>
		public string CDText;

		// ---------------------------------
		// method: TrackParam
		// ---------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="title1">トラックタイトル名</param>
		/// <param name="title2">トラックタイトル名：読み</param>
		/// <param name="artist1">アーティスト名</param>
		/// <param name="artist2">アーティスト名：読み</param>
		/// <param name="genre">ジャンル名</param>
		/// <param name="cdtext">CDテキスト情報</param>
		public TrackParam(string title1, string title2, string artist1, string artist2, string genre, string cdtext) {
			Title1 = title1;
			Title2 = title2;
			Artist1 = artist1;
			Artist2 = artist2;
			Genre = genre;
			CDText = cdtext;
		}

		/// <summary>
		/// コンストラクタ（CDテキスト情報をセットしない）
		/// </summary>
		/// <param name="title1">トラックタイトル名</param>
		/// <param name="title2">トラックタイトル名：読み</param>
		/// <param name="artist1">アーティスト名</param>
		/// <param name="artist2">アーティスト名：読み</param>
		/// <param name="genre">ジャンル名</param>
		public TrackParam(string title1, string title2, string artist1, string artist2, string genre) {
			Title1 = title1;
			Title2 = title2;
			Artist1 = artist1;
			Artist2 = artist2;
			Genre = genre;
			// CD text becomes an empty string, not null.
			CDText = "";
		}

		/// <summary>
		/// コピーを作ります
		/// </summary>
		/// <returns>コピー</returns>
		public object Clone() {
			// Returns a boxed copy. Its string fields cannot change, so the copy stands alone.
			return this;
		}
	}
}// NordaLio.MusicServer.Library.McVirtualMan
