namespace NordaLio.MusicServer.Library.McVirtualMan {

	using System;

	// ---------------------------------
	// struct: ProfileParam
	// ---------------------------------
	/// <summary>
	/// VirtualMusicLibrary.FolderCollection.AddItemでプロファイル情報を追加するときに使用する
	/// 引数パラメータです。
	/// </summary>
	public struct ProfileParam : ICloneable {
		/// <summary>
		/// プロファイルタイトル名
		/// </summary>
		public string Title1;
		/// <summary>
		/// プロファイルタイトル名：読み
		/// </summary>
		public string Title2;

		// ---------------------------------
		// method: ProfileParam
		// ---------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="title1">プロファイルタイトル名</param>
		/// <param name="title2">プロファイルタイトル名：読み</param>
		public ProfileParam(string title1, string title2) {
			Title1 = title1;
			// Both titles are stored as passed, including null.
			Title2 = title2;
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
