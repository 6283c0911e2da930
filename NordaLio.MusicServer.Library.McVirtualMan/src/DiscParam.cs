namespace NordaLio.MusicServer.Library.McVirtualMan {

	using System;

	// ---------------------------------
	// struct: DiscParam
	// ---------------------------------
	/// <summary>
	/// VirtualMusicLibrary.AllDiscs.AddItemでDisc関係を追加するときに使用する
	/// 引数パラメータです。
	/// </summary>
	public struct DiscParam : ICloneable {
		/// <summary>
		/// CDDiscを作成するかどうか
		/// </summary>
		public bool CDDisc;
		/// <summary>
		/// アルバムタイトル名
		/// </summary>
		public string Title1;
		/// <summary>
		/// アルバムタイトル名:読み 
		/// </summary>
		public string Title2;
		/// <summary>
		/// CDDB情報
		/// </summary>
		public string	CDDBInfo;
		/// <summary>
		/// タグID
		/// </summary>
		public string	TagID;
		/// <summary>
		/// 最初のトラックの番号
		/// </summary>
		public int StartTrackNo;
		/// <summary>
		/// 最後のトラックの番号
		/// </summary>
		public int EndTrackNo;
		/// <summary>
		/// CDテキスト情報
		/// </summary>
		public string	CDText;

		// ---------------------------------
		// method: DiscParam
		// ---------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="cddisc">CDDiscを作成するかどうか</param>
		/// <param name="title1">アルバムタイトル</param>
		/// <param name="title2">アルバムタイトル:読み</param>
		/// <param name="cddb">CDDB情報</param>
		/// <param name="tagId">タグID</param>
		/// <param name="starttrack">先頭トラック番号</param>
		/// <param name="endtrack">最後のトラック番号</param>
		/// <param name="cdtext">CD-Text情報</param>
		public DiscParam(bool cddisc, string title1, string title2, string cddb,
						 string tagId, int starttrack, int endtrack, string cdtext) {
			// Sets every field, including the TOC text that the disc lookup compares.
			CDDisc = cddisc;
			Title1 = title1;
			Title2 = title2;
			CDDBInfo = cddb;
			TagID = tagId;
			StartTrackNo = starttrack;
			EndTrackNo = endtrack;
			CDText = cdtext;
		}

		/// <summary>
		/// コンストラクタ（CD-Text情報をセットしない）
		/// </summary>
		/// <param name="cddisc">CDDiscを作成するかどうか</param>
		/// <param name="title1">アルバムタイトル</param>
		/// <param name="title2">アルバムタイトル:読み</param>
		/// <param name="cddb">CDDB情報</param>
		/// <param name="tagId">タグID</param>
		/// <param name="starttrack">先頭トラック番号</param>
		/// <param name="endtrack">最後のトラック番号</param>
		public DiscParam(bool cddisc, string title1, string title2, string cddb,
						 string tagId, int starttrack, int endtrack) {
			CDDisc = cddisc;
			Title1 = title1;
			Title2 = title2;
			CDDBInfo = cddb;
			TagID = tagId;
			StartTrackNo = starttrack;
			EndTrackNo = endtrack;
			// CD-Text becomes an empty string, not null.
			CDText = "";
		}

		/// <summary>
		/// コンストラクタ（CDDB情報、タグID、トラック番号、CD-Text情報をセットしない）
		/// </summary>
		/// <param name="cddisc">CDDiscを作成するかどうか</param>
		/// <param name="title1">アルバムタイトル</param>
		/// <param name="title2">アルバムタイトル:読み</param>
		public DiscParam(bool cddisc, string title1, string title2) {
			CDDisc = cddisc;
			Title1 = title1;
			Title2 = title2;
			// For entries without a CD, empty strings and -1 mark the TOC, tag ID and track range
			// as absent.
			TagID = "";
			CDDBInfo = "";
			StartTrackNo = -1;
			EndTrackNo = -1;
			CDText = "";
		}

		/// <summary>
		/// コピーを作ります
		/// </summary>
		/// <returns>コピー</returns>
		public object Clone() {
			// Returns a boxed copy of the struct. Its string fields cannot change, so the copy
			// stands alone.
			return this;
		}
	}
}// namespace NordaLio.MusicServer.Library.McVirtualMan
