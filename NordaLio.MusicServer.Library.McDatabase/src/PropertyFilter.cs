using NordaLio.MusicServer;
using NordaLio.MusicServer.Library;

namespace NordaLio.MusicServer.Library.McDatabase {
	/// <summary>
	/// FilterOp の値です。
	/// </summary>
	public enum FilterOp {
		/// <summary>
		/// Members have the implicit values 0 to 9 in declaration order, so inserting one shifts
		/// every later value.
		/// </summary>
		Equal,
		NotEqual,
		GreaterThan,
		GreaterEqual,  // 大なりイコール
		LessThan,
		LessEqual,
		Like,
		EqualNoCase,
		NotEqualNoCase,
		LikeNoCase,
	}


    /// <summary>
    /// Values are explicit and not declared in numeric order, and Unknown is -1.
    /// </summary>
    public enum ObjectClassID {
        Disc = 0,                   /* フラットコンテナ */
        PlayList = 1,               /* プレイリストコンテナ */
        Track = 100,                /* オーディオ */
        Artist = 4624,              /* すべてのアーティスト */
        Genre = 4616,               /* ジャンル別トラック */
        CDDisc = 200,               /* CDディスク */
        ImportDisc = 300,           /* インポートディスク */
        NormalPlayList = 400,       /* 通常 of プレイリスト */
        FavoritePlayList = 500,     /* お気に入り of プレイリスト */
        SmartPlayList = 600,        /* スマート・プレイリスト */
        Station = 700,              /* ラジオ */
        Profile= 800,               /* プロファイル */
        Client = 900,               /* クライアント */
        Unknown = -1                /* 未知の ID */
    }
}
