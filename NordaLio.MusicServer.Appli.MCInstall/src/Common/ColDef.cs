/*
 * A palette of named colors made with Color.FromArgb and kept as public static fields under the
 * existing Japanese group headings; the class has no other state or logic. Three-argument FromArgb
 * calls give fully opaque colors, and the four-argument calls take alpha first. The fields are not
 * readonly, so assigning one replaces that color for every later reader in the process.
 */
using System.Drawing;

namespace NordaLio.MusicServer.Appli.MCInstall.Common {
	/// <summary>
	/// ColDef の概要の説明です。
	/// </summary>
	public class ColDef {
		/// <summary>
		/// The constructor does nothing; every member is static, so the palette is reached through
		/// the type name and an instance adds nothing.
		/// </summary>
		public ColDef() {

		}

		// ウィンドウ背景白
		public static Color WIN_BACK_WHITE = Color.FromArgb(211,217,229);
		// ウィンドウ背景 枠
		public static Color WIN_BACK_BLUE1 = Color.FromArgb(101,140,183);
		// ウィンドウ背景 アンダーライン
		public static Color WIN_BACK_BLUE2 = Color.FromArgb(80,124,172);
		// ウィンドウ背景 ブルー
		public static Color WIN_BACK_BLUE3 = Color.FromArgb(44,93,151);

		// パネル 背景 白
		public static Color PANEL_BACK_WHITE = Color.FromArgb(222,222,222);
		// パネル文字 黒
		public static Color PANEL_STRING_BLACK = Color.FromArgb(60,68,82);
		// パネル文字 グレイ
		public static Color PANEL_STRING_GRAY = Color.FromArgb(100,104,115);
		// スクロールバー 背景 グレイ
		public static Color SCROLL_BACK_GRAY = Color.FromArgb(166,166,166);
		// スクロールバー表示部 グレイ
		public static Color SCROLL_BAR_GRAY = Color.FromArgb(204,204,204);

		// 項目選択状態 ナビー
		public static Color WIN_BACK_NAVY = Color.FromArgb(7,21,33);
		// パネル透過色 ウィンドウブルー
		public static Color WIN_BACK_WBLUE = Color.FromArgb(104,114,126);
		// ウィンドウ下敷き色 ダークブルー
		public static Color WIN_BACK_UNDER = Color.FromArgb(9,18,30);

		// パネル枠 イエロー
		public static Color FRAME_YELLOW = Color.FromArgb(255,232,139);
		// パネル枠 ブルー
		public static Color FRAME_BLUE = Color.FromArgb(152,187,255);
		// パネル白 透過
		public static Color PANEL_WHITE = Color.FromArgb(102,207,211,225);
		// 選択項目色 イエロー
		public static Color SELECT_YELLOW = Color.FromArgb(76,242,195,50);
		// 文字色 イエロー
		public static Color STRING_YELLOW = Color.FromArgb(255,232,138);
		// 文字色 ブラック
		public static Color STRING_BLACK = Color.FromArgb(51,51,51);
		// スライダーボックス色 ブルー
		public static Color SCLBOX_YELLOW = Color.FromArgb(36,97,154);
		// スライダーボックス色 グレー
		public static Color SCLBOX_GRAY = Color.FromArgb(166,166,166);

		// 録音ツールウィンドウブルー
		public static Color PANEL_BLUE = Color.FromArgb(220,220,220);
		// 録音ツールウィンドウブルー TON透過
		public static Color TPANEL_BLUE = Color.FromArgb(205,212,222);
		// 選択項目色 ブルー
		public static Color SELECT_BLUE = Color.FromArgb(155,164,181);

		//保補排
		public static Color WIN_BACK_GRAY			= Color.FromArgb(204,204,204);
		/// <summary>
		/// WIN_BACK_GRAY just above has the same value as SCROLL_BAR_GRAY; like every duplicate in
		/// this palette it is a separate field, not an alias.
		/// </summary>
		public static Color WIN_BACK_BLUE			= Color.FromArgb(124,132,172);
		/// <summary>
		/// Same RGB value as FUNC_SELECT, but the two are separate fields, so reassigning one
		/// leaves the other unchanged.
		/// </summary>
		public static Color NAMEBACK_BLUE			= Color.FromArgb(50,67,149);

		//録音ツール
		public static Color PLAY_RIGHT				= Color.FromArgb(44,253,153);
		/// <summary>
		/// PLAY_RIGHT above and this field form a pair of shades for one state, as do the REC,
		/// RECPAUSE and SELECT pairs below; the PLAY, RECPAUSE and SELECT dark shades are repeated
		/// by value in the TON_TRANSPARENT group.
		/// </summary>
		public static Color PLAY_DARK				= Color.FromArgb(137,202,157);
		
		public static Color REC_RIGHT				= Color.FromArgb(250,67,67);
		public static Color REC_DARK				= Color.FromArgb(230,10,0);

		public static Color RECPAUSE_RIGHT			= Color.FromArgb(253,162,2);
		public static Color RECPAUSE_DARK			= Color.FromArgb(242,138,45);

		public static Color SELECT_RIGHT			= Color.FromArgb(255,240,0);
		public static Color SELECT_DARK				= Color.FromArgb(242,191,13);
		public static Color FUNC_SELECT				= Color.FromArgb(50,67,149);
		public static Color FUNC_DISABLE			= Color.FromArgb(158,138,193);
		public static Color FUNC_DBSELCT			= Color.FromArgb(140,132,140);

		// 裏面
		public static Color DB_BACK					= Color.FromArgb(138,135,143);
		public static Color DB_TRACK				= Color.FromArgb(100,92,123);
		public static Color DB_SELECT				= Color.FromArgb(4,4,132);
		public static Color DB_UP					= Color.FromArgb(145,142,150);
		public static Color UNLINK_TRACK			= Color.FromArgb(122,126,180);
		public static Color TRACK_MODE				= Color.FromArgb(168,214,238);
		public static Color TRACK_MODE_BACK			= Color.FromArgb(100,97,157);
		public static Color DB_MODE_BACK			= Color.FromArgb(114,110,128);

		public static Color DB_MODE					= Color.FromArgb(239,224,255);


		//　TON透過
		public static Color TON_TRANSPARENT			= Color.FromArgb(123,130,173);
		/// <summary>
		/// Equal to PLAY_DARK, as the SELECT, RECPUASE and DB entries below equal SELECT_DARK,
		/// RECPAUSE_DARK and DB_BACK; Color is a struct copied at initialization, so later edits to
		/// a source field do not carry over here.
		/// </summary>
		public static Color TON_TRANSPARENT_PLAY	= Color.FromArgb(137,202,157);
		public static Color TON_TRANSPARENT_SELECT	= Color.FromArgb(242,191,13);
		public static Color TON_TRANSPARENT_RECPUASE= Color.FromArgb(242,138,45);
		public static Color TON_TRANSPARENT_REC		= Color.FromArgb(232,10,0);
		public static Color TON_TRANSPARENT_DB		= Color.FromArgb(138,135,143);
	}
}
