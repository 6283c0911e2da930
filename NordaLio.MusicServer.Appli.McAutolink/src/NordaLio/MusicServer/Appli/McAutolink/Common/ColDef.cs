// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/Common/ColDef.cs, namespace renamed.
namespace NordaLio.MusicServer.Appli.McAutolink.Common
{
	using System.Drawing;

	/// <summary>
	/// 色の定義を行う。
	/// </summary>
	public class ColDef
	{
		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public ColDef(){}

		/// <summary>
		/// COL_WIN_BACK_WHITE
		/// </summary>
		public static Color WIN_BACK_WHITE			= Color.FromArgb(211,217,229);

		/// <summary>
		/// COL_WIN_BACK_BLUE1
		/// </summary>
		public static Color WIN_BACK_BLUE1			= Color.FromArgb(101,140,183);

		/// <summary>
		/// COL_WIN_BACK_BLUE2
		/// </summary>
		public static Color WIN_BACK_BLUE2			= Color.FromArgb(80,124,172);

		/// <summary>
		/// COL_WIN_BACK_BLUE3
		/// </summary>
		public static Color WIN_BACK_BLUE3			= Color.FromArgb(44,93,151);

		/// <summary>
		/// COL_PANEL_BACK_WHITE
		/// </summary>
		public static Color PANEL_BACK_WHITE		= Color.FromArgb(242,242,242);

		/// <summary>
		/// COL_PANEL_STRING_BLACK
		/// </summary>
		public static Color PANEL_STRING_BLACK		= Color.FromArgb(60,68,82);

		/// <summary>
		/// COL_PANEL_STRING_GRAY
		/// </summary>
		public static Color PANEL_STRING_GRAY		= Color.FromArgb(100,104,115);

		/// <summary>
		/// COL_PANEL_STRING_WHITE
		/// </summary>
		public static Color PANEL_STRING_WHITE		= Color.FromArgb(255,255,255);

		/// <summary>
		/// COL_PANEL_STRING_GRAY2
		/// </summary>
		public static Color PANEL_STRING_GRAY2		= Color.FromArgb(151,153,158);

		/// <summary>
		/// COL_SCROLP_BACK_GRAY
		/// </summary>
		public static Color SCROLL_BACK_GRAY		= Color.FromArgb(166,166,166);

		/// <summary>
		/// COL_PANEL_BAR_GRAY
		/// </summary>
		public static Color SCROLL_BAR_GRAY			= Color.FromArgb(204,204,204);

		/// <summary>
		/// COL_PANEL_TOPBACK
		/// </summary>
		public static Color PANEL_TOPBACK			= Color.FromArgb(213,221,231);

		/// <summary>
		/// COL_PANEL_DOWNBACK
		/// </summary>
		public static Color PANEL_DOWNBACK			= Color.FromArgb(192,196,207);

		/// <summary>
		/// COL_PANEL_DOWNBACK2
		/// </summary>
		public static Color PANEL_DOWNBACK2		= Color.FromArgb(189,195,205);

		/// <summary>
		/// COL_PANEL_DOWNBACK2
		/// </summary>
		public static Color STRING_WHITE			= Color.FromArgb(255,255,255);

		/// <summary>
		/// COL_DLG_BACK_WIHTE
		/// </summary>
		public static Color DLG_BACK_WIHTE			= Color.FromArgb(229,229,229);

		/// <summary>
		/// COL_DLG_BACK_BLUE
		/// </summary>
		public static Color DLG_BACK_BLUE			= Color.FromArgb(205,212,221);

		/// <summary>
		/// COL_DLG_BACK_NAVY
		/// </summary>
		public static Color DLG_BACK_NAVY			= Color.FromArgb(197,206,220);

		/// <summary>
		/// COL_DLG_Title_BLACK
		/// </summary>
		public static Color DLG_Title_BLACK		= Color.FromArgb(60,68,82);

		/// <summary>
		/// COL_DLG_Title_BULE
		/// </summary>
		public static Color DLG_Title_BULE			= Color.FromArgb(77,77,77);

		/// <summary>
		/// COL_DLG_Title_WHITE
		/// </summary>
		public static Color DLG_Title_WHITE		= Color.FromArgb(255,255,255);

		/// <summary>
		/// COL_DLG_Title_WHITEBLUE
		/// </summary>
		public static Color DLG_Title_WHITEBLUE	= Color.FromArgb(238,236,241);

		/// <summary>
		/// COL_DLG_STATIC_BLACK
		/// </summary>
		public static Color DLG_STATIC_BLACK		= Color.FromArgb(107,111,121);

		/// <summary>
		/// COL_LIST_SEL_BACK
		/// </summary>
		public static Color LIST_SEL_BACK			= Color.FromArgb(220,175,11);

		/// <summary>
		/// COL_LIST_SEL_STRING
		/// </summary>
		public static Color LIST_SEL_STRING		= Color.FromArgb(255,255,255);

		/// <summary>
		/// COL_LIST_DSEL_BACK
		/// </summary>
		public static Color LIST_DSEL_BACK			= Color.FromArgb(139,159,199);

		/// <summary>
		/// COL_LIST_DSEL_STRING
		/// </summary>
		public static Color LIST_DSEL_STRING		= Color.FromArgb(255,255,255);

		/// <summary>
		/// COL_LIST_FOCUS_LINE
		/// </summary>
		public static Color LIST_FOCUS_LINE		= Color.FromArgb(215,159,0);

		/// <summary>
		/// COL_LIST_DFOCUS_LINE
		/// </summary>
		public static Color LIST_DFOCUS_LINE		= Color.FromArgb(215,212,221);

		/// <summary>
		/// COL_LIST_PLAING_BACK
		/// </summary>
		public static Color LIST_PLAY_BACK		= Color.FromArgb(36,193,94);

		/// <summary>
		/// COL_LIST_PLAYING_STRING
		/// </summary>
		public static Color LIST_PLAY_STRING		= Color.FromArgb(255,255,255);

		/// <summary>
		/// COL_LIST_RECING_BACK
		/// </summary>
		public static Color LIST_REC_BACK			= Color.FromArgb(217,86,45);

		/// <summary>
		/// COL_LIST_RECING_STRING
		/// </summary>
		public static Color LIST_REC_STRING		= Color.FromArgb(255,255,255);

		/// <summary>
		/// COL_LIST_RECIN_CAN_BACK
		/// </summary>
		public static Color LIST_RECCAN_BACK		= Color.FromArgb(227,84,40);

		/// <summary>
		/// COL_LAUNCHER_STRING_YELLOW
		/// </summary>
		public static Color LAUNCHER_STRING_YELLOW	= Color.FromArgb(255,242,204);

		/// <summary>
		/// COL_WIN_BACK_NAVY
		/// </summary>
		public static Color WIN_BACK_NAVY			= Color.FromArgb(7,21,33);

		/// <summary>
		/// COL_WIN_BACK_WBLUE
		/// </summary>
		public static Color WIN_BACK_WBLUE			= Color.FromArgb(104,114,126);

		/// <summary>
		/// COL_WIN_BACK_UNDER
		/// </summary>
		public static Color WIN_BACK_UNDER			= Color.FromArgb(9,18,30);

		/// <summary>
		/// COL_FRAME_YELLOW
		/// </summary>
		public static Color FRAME_YELLOW        = Color.FromArgb(255, 232, 139);

		/// <summary>
		/// COL_FRAME_BLUE
		/// </summary>
		public static Color FRAME_BLUE          = Color.FromArgb(152,187,255);

		/// <summary>
		/// COL_PANEL_WHITE
		/// </summary>
		public static Color PANEL_WHITE         = Color.FromArgb(102,207,211,225);

		/// <summary>
		/// COL_SELECT_YELLOW
		/// </summary>
		public static Color SELECT_YELLOW       = Color.FromArgb(76,242,195,50);

		/// <summary>
		/// COL_STRING_YELLOW
		/// </summary>
		public static Color STRING_YELLOW       = Color.FromArgb(255,232,138);

		/// <summary>
		/// COL_STRING_BLACK
		/// </summary>
		public static Color STRING_BLACK        = Color.FromArgb(60,68,82);

		/// <summary>
		/// COL_SCLBOX_YELLOW
		/// </summary>
		public static Color SCLBOX_YELLOW       = Color.FromArgb(36,97,154);

		/// <summary>
		/// COL_PANEL_BLUE
		/// </summary>
		public static Color PANEL_BLUE		= Color.FromArgb(102,220,220,220);

		/// <summary>
		/// COL_TPANEL_BLUE
		/// </summary>
		public static Color TPANEL_BLUE		= Color.FromArgb(205,212,222);

		/// <summary>
		/// COL_STRING_BLUE
		/// </summary>
		public static Color STRING_BLUE		= Color.FromArgb(229,229,229);

		/// <summary>
		/// COL_CODE_PANEL
		/// </summary>
		public static Color PANEL_GRAY			= Color.FromArgb(229,229,229);

		/// <summary>
		/// COL_SEARCHBASE_BLUE
		/// </summary>
		public static Color SEARCHBASE_BLUE	= Color.FromArgb(213,221,231);

		/// <summary>
		/// COL_BARBTN_STRING_WHITE
		/// </summary>
		public static Color BARBTN_STRING_WHITE	= Color.FromArgb(255,255,255);

		/// <summary>
		/// COL_BARBTN_STRING_GRAY
		/// </summary>
		public static Color BARBTN_STRING_GRAY	= Color.FromArgb(211,211,211);

		/// <summary>
		/// COL_TEXT_SEARCH_PANEL
		/// </summary>
		public static Color TEXT_SEARCH_PANEL	= Color.FromArgb(213,221,231);

		/// <summary>
		/// COL_SETTINGINFO_STRING_BRACK
		/// </summary>
		public static Color SETTINGINFO_STRING_BRACK = Color.FromArgb(60,68,82);

		/// <summary>
		/// COL_RECINFOHEADER_GRAY
		/// </summary>
		public static Color RECINFOHEADER_GRAY	= Color.FromArgb(100,104,115);

		/// <summary>
		/// COL_SEARCH_STRING
		/// </summary>
		public static Color SEARCH_STRING		= Color.FromArgb(179,210,227);

		/// <summary>
		/// COL_SEARCH_STRING_ACTIVE
		/// </summary>
		public static Color SEARCH_STRING_ACTIVE	= Color.FromArgb(255,255,255);

		/// <summary>
		/// COL_BACK_COLOR_BULE
		/// </summary>
		public static Color BACK_COLOR_BULE	= Color.FromArgb(213,221,231);

		/// <summary>
		/// COL_DLG_BARCOLOR_LGRAY
		/// </summary>
		public static Color DLG_BARCOLOR_LGRAY	= Color.FromArgb(146,157,178);

		/// <summary>
		/// COL_DLG_BARCOLOR_LGRAYD
		/// </summary>
		public static Color DLG_BARCOLOR_LGRAYD	= Color.FromArgb(114,126,146);

		/// <summary>
		/// COL_DLG_BARCOLOR_DGRAY
		/// </summary>
		public static Color DLG_BARCOLOR_DGRAY	= Color.FromArgb(103,112,130);

		/// <summary>
		/// COL_DLG_BARCOLOR_DGRAYD
		/// </summary>
		public static Color DLG_BARCOLOR_DGRAYD= Color.FromArgb(72,81,99);

		/// <summary>
		/// COL_WIN_BACK_GRAY
		/// </summary>
		public static Color WIN_BACK_GRAY = Color.FromArgb(204,204,204);

		/// <summary>
		/// These fields are static but not readonly, so any code can reassign one, and every later
		/// reader then sees the new colour. The three-argument FromArgb sets alpha to 255, so every
		/// colour from here down is opaque. A component outside 0 to 255 throws while the class
		/// initialises, and the first use of ColDef then fails with TypeInitializationException.
		/// </summary>
		public static Color WIN_BACK_BLUE = Color.FromArgb(124,132,172);

		/// <summary>
		/// This holds the same numbers as FUNC_SELECT, (50,67,149), but the two are separate
		/// fields, so changing one leaves the other unchanged.
		/// </summary>
		public static Color NAMEBACK_BLUE = Color.FromArgb(50,67,149);

		public static Color PLAY_RIGHT = Color.FromArgb(44,253,153);

		/// <summary>
		/// This matches TON_TRANSPARENT_PLAY, (137,202,157), and editing it does not update that
		/// field.
		/// </summary>
		public static Color PLAY_DARK = Color.FromArgb(137,202,157);

		public static Color REC_RIGHT = Color.FromArgb(250,67,67);

		/// <summary>
		/// REC_DARK and TON_TRANSPARENT_REC differ only in red, 230 against 232, so they are not
		/// the same Color when compared with ==.
		/// </summary>
		public static Color REC_DARK = Color.FromArgb(230,10,0);

		public static Color RECPAUSE_RIGHT = Color.FromArgb(253,162,2);

		public static Color RECPAUSE_DARK = Color.FromArgb(242,138,45);

		public static Color SELECT_RIGHT = Color.FromArgb(255,240,0);

		/// <summary>
		/// This matches TON_TRANSPARENT_SELECT, (242,191,13), and editing it does not update that
		/// field.
		/// </summary>
		public static Color SELECT_DARK = Color.FromArgb(242,191,13);

		public static Color FUNC_SELECT = Color.FromArgb(50,67,149);

		public static Color FUNC_DISABLE = Color.FromArgb(158,138,193);

		public static Color FUNC_DBSELCT = Color.FromArgb(140,132,140);

		/// <summary>
		/// This matches TON_TRANSPARENT_DB, (138,135,143), and editing it does not update that
		/// field.
		/// </summary>
		public static Color DB_BACK = Color.FromArgb(138,135,143);

		public static Color DB_TRACK = Color.FromArgb(100,92,123);

		public static Color DB_SELECT = Color.FromArgb(4,4,132);

		public static Color DB_UP = Color.FromArgb(145,142,150);

		public static Color UNLINK_TRACK = Color.FromArgb(122,126,180);

		public static Color TRACK_MODE = Color.FromArgb(168,214,238);

		public static Color TRACK_MODE_BACK = Color.FromArgb(100,97,157);

		public static Color DB_MODE_BACK = Color.FromArgb(114,110,128);

		public static Color DB_MODE = Color.FromArgb(239,224,255);

		/// <summary>
		/// Each TON_TRANSPARENT_* field repeats another field's numbers rather than referring to
		/// it. PLAY matches PLAY_DARK, SELECT matches SELECT_DARK, RECPUASE matches RECPAUSE_DARK
		/// and DB matches DB_BACK. REC is (232,10,0) against REC_DARK's (230,10,0). Keeping a pair
		/// matched means editing both fields.
		/// </summary>
		public static Color TON_TRANSPARENT = Color.FromArgb(123,130,173);

		public static Color TON_TRANSPARENT_PLAY = Color.FromArgb(137,202,157);

		public static Color TON_TRANSPARENT_SELECT = Color.FromArgb(242,191,13);

		public static Color TON_TRANSPARENT_RECPUASE = Color.FromArgb(242,138,45);

		public static Color TON_TRANSPARENT_REC = Color.FromArgb(232,10,0);

		public static Color TON_TRANSPARENT_DB = Color.FromArgb(138,135,143);

		public static Color EDITBOX_BACK_GRAY = Color.FromArgb(136,141,159);

		public static Color ABOUTBOX_STR_GRAY = Color.FromArgb(198,198,198);		//	Stringの色（Gray）


	}
}
