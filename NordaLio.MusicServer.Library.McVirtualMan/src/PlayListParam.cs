namespace NordaLio.MusicServer.Library.McVirtualMan {

	using System;

	// ---------------------------------
	// struct: PlayListParam
	// ---------------------------------
	/// <summary>
	/// VirtualMusicLibrary.FolderCollection.AddItemでプレイリスト関係を追加するときに使用する
	/// 引数パラメータです。
	/// </summary>
	public struct PlayListParam : ICloneable {
		/// <summary>
		/// プレイリストの属性
		/// </summary>
		public ObjectClass ClassID;
		/// <summary>
		/// プレイリストタイトル名
		/// </summary>
		public string Title1;
		/// <summary>
		/// プレイリストタイトル名：読み
		/// </summary>
		public string Title2;
		/// <summary>
		/// スマートプレイリストを作成するときに条件
		/// </summary>
		public SmartCondition Condition;

		// ---------------------------------
		// method: PlayListParam
		// ---------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="classID">属性</param>
		/// <param name="title1">プレイリストタイトル名</param>
		/// <param name="title2">プレイリストタイトル名：読み</param>
		public PlayListParam(ObjectClass classID, string title1, string title2) {
			ClassID = classID;
			Title1 = title1;
			Title2 = title2;
			// A null Condition means no smart-playlist rule.
			Condition = null;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="classID">属性</param>
		public PlayListParam(ObjectClass classID) {
			ClassID = classID;
			// "Favorite" is used as both the title and its reading.
			Title1 = "Favorite";
			Title2 = "Favorite";
			Condition = null;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="classID">属性</param>
		/// <param name="title1">プレイリストタイトル名</param>
		/// <param name="title2">プレイリストタイトル名：読み</param>
		/// <param name="condition">条件</param>
		public PlayListParam(ObjectClass classID, string title1, string title2, SmartCondition condition) {
			ClassID = classID;
			Title1 = title1;
			Title2 = title2;
			// The condition is cloned, so the caller's later changes do not reach this parameter.
			// condition must not be null.
			Condition = (SmartCondition) condition.Clone();
		}

		/// <summary>
		/// コピーを作ります
		/// </summary>
		/// <returns>コピー</returns>
		public object Clone() {
			// Returns a boxed copy. Condition still refers to the same object as in the source.
			return this;
		}
	}
}// NordaLio.MusicServer.Library.McVirtualMan
