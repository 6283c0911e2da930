// *********************************************************************
// 
// BmpLocation.cs
// 
// 画像イメージ位置情報を固定定義しています
//
// *********************************************************************
using System.Drawing;

namespace NordaLio.MusicServer.Appli.NorvoLio.Common
{
	/// <summary>
	/// bmpLocation 
	/// </summary>
	public class BMPLocation
	{
		#region 定義
		/// <summary>
		/// ベースイメージパーツ領域
		/// </summary>
		public class BaseParts
		{
			/// <summary>
			/// Each rectangle is a source region of a shared bitmap, with every coordinate and size
			/// multiplied by ColDef.BITMAP_ZOOM. For example, with a zoom of 2 this one becomes
			/// (52, 450, 18, 18). These are plain static fields rather than readonly ones, so any
			/// reassignment changes the region for every later reader.
			/// </summary>
			public static Rectangle TreeClose = new Rectangle((26 * NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BITMAP_ZOOM), 
				(225 * NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BITMAP_ZOOM), (9 * ColDef.BITMAP_ZOOM), (9 * ColDef.BITMAP_ZOOM));       //!< "－" ノード展開状況
			/// <summary>
			/// TreeOpen has the same X and size as TreeClose but sits 9 rows higher (216 against
			/// 225). The two 9-pixel-high cells therefore touch without overlapping.
			/// </summary>
			public static Rectangle TreeOpen = new Rectangle((26 * NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BITMAP_ZOOM), 
				(216 * NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BITMAP_ZOOM), (9 * ColDef.BITMAP_ZOOM), (9 * ColDef.BITMAP_ZOOM));       //!< "＋" ノード折りたたみ状況
			/// <summary>
			/// The node images use the column at X 36, which is one pixel right of the tree glyphs
			/// (26 + 9 = 35). The blue folder starts at 228 = 216 + 11 + 1, leaving a one-row gap
			/// below the 11-high yellow folder.
			/// </summary>
			public static Rectangle YellowFloder = new Rectangle((36 * NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BITMAP_ZOOM), 
				(216 * NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BITMAP_ZOOM), (13 * ColDef.BITMAP_ZOOM), (11 * ColDef.BITMAP_ZOOM));      //!< Folder（Yellow）ノードイメージ
			public static Rectangle BlueFloder = new Rectangle((36 * NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BITMAP_ZOOM), 
				(228 * NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BITMAP_ZOOM), (13 * ColDef.BITMAP_ZOOM), (11 * ColDef.BITMAP_ZOOM));    //!< Folder（Blue）ノードイメージ
			/// <summary>
			/// Discs are 16×16. The yellow disc starts at 257 = 240 + 16 + 1, so the one-row
			/// spacing is kept.
			/// </summary>
			public static Rectangle BlueDisc = new Rectangle((36 * NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BITMAP_ZOOM), 
				(240 * NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BITMAP_ZOOM), (16 * ColDef.BITMAP_ZOOM), (16 * ColDef.BITMAP_ZOOM));    //!< Disc（Blue）ノードイメージ
			public static Rectangle YellowDisc = new Rectangle((36 * NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BITMAP_ZOOM), 
				(257 * NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BITMAP_ZOOM), (16 * ColDef.BITMAP_ZOOM), (16 * ColDef.BITMAP_ZOOM));   //!< Disc（Yellow）ノードイメージ
            /// <summary>
            /// The star starts at 274 = 257 + 16 + 1 and is 18×17, so it is wider than the 13-pixel
            /// folders in the same column.
            /// </summary>
            public static Rectangle BlueStar = new Rectangle((36 * NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BITMAP_ZOOM),
                (274 * NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BITMAP_ZOOM), (18 * ColDef.BITMAP_ZOOM), (17 * ColDef.BITMAP_ZOOM));    //!< star（Blue）ノードイメージ
            /// <summary>
            /// File lies above the folders in the same column. It runs from Y 192 to 210 (18 high),
            /// which ends 6 rows before the folders start at 216.
            /// </summary>
            public static Rectangle File = new Rectangle((36 * NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BITMAP_ZOOM),
				(192 * NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BITMAP_ZOOM), (15 * ColDef.BITMAP_ZOOM), (18 * ColDef.BITMAP_ZOOM));   //!< File ノードイメージ
		}

		#endregion
	}
}
