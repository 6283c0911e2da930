namespace NordaLio.MusicServer.Library.McVirtualMan {

	using System;

	// ---------------------------------
	// struct: ClientParam
	// ---------------------------------
	/// <summary>
	/// VirtualMusicLibrary.AllClients.AddItemでクライアント情報を追加するときに使用する
	/// 引数パラメータです。
	/// </summary>
	public struct ClientParam : ICloneable {
		/// <summary>
		/// クライアントタイトル名
		/// </summary>
		public string Title1;
		/// <summary>
		/// クライアントタイトル名：読み
		/// </summary>
		public string Title2;
		/// <summary>
		/// クライアント情報
		/// </summary>
		public string ClientInfo;

		// ---------------------------------
		// method: ClientParam
		// ---------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="title1">クライアントタイトル名</param>
		/// <param name="title2">クライアントタイトル名：読み</param>
		/// <param name="clientInfo">クライアント情報</param>
		public ClientParam(string title1, string title2, string clientInfo) {
			Title1 = title1;
			Title2 = title2;
			// All three values are stored as passed, including null.
			ClientInfo = clientInfo;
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
