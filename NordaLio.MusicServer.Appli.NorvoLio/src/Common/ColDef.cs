/*
 * Holds the application's shared palette as public static Color fields on ColDef, plus SColset, a
 * value type that bundles five colors: a back color and fore/back pairs for text and for an
 * attribute. Code elsewhere reads the fields by name, and nothing here computes or switches
 * between them. The fields are static and not readonly, so assigning one changes it for every
 * later reader in the process. Several names hold identical values, so changing one name leaves
 * the matching names as they were.
 */
namespace NordaLio.MusicServer.Appli.NorvoLio.Common
{
	using System;
	using System.Drawing;

	/// <summary>
	/// Declares only static members and one constant; the public empty constructor lets instances
	/// be made, but they carry no state of their own.
	/// </summary>
	public class ColDef
	{
		public ColDef()
		{
		}

		// Scale of the art: clip and layout coordinates are multiplied by it (the art is drawn 1:1).
		public const int BITMAP_ZOOM = 1;
		/// <summary>
		/// Three-argument FromArgb yields a fully opaque color (alpha 255), with red, green and
		/// blue each in 0 to 255; a value outside that range makes FromArgb throw, which would
		/// surface as a type initializer exception the first time ColDef is used.
		/// </summary>
		public static Color WIN_BACK_WHITE = Color.FromArgb(211,217,229);
		public static Color WIN_BACK_BLUE1 = Color.FromArgb(101,140,183);
		public static Color WIN_BACK_BLUE2 = Color.FromArgb(80,124,172);
		public static Color WIN_BACK_BLUE3 = Color.FromArgb(44,93,151);

		public static Color PANEL_BACK_WHITE = Color.FromArgb(242,242,242);
		/// <summary>
		/// Same RGB 60,68,82 as DLG_Title_BLACK, STRING_BLACK and SETTINGINFO_STRING_BRACK; each is
		/// a separate field, so reassigning one leaves the others unchanged.
		/// </summary>
		public static Color PANEL_STRING_BLACK = Color.FromArgb(60,68,82);
		public static Color PANEL_STRING_GRAY = Color.FromArgb(100,104,115);
		public static Color PANEL_STRING_WHITE = Color.FromArgb(255,255,255);
		public static Color PANEL_STRING_GRAY2 = Color.FromArgb(151,153,158);

		public static Color SCROLL_BACK_GRAY = Color.FromArgb(166,166,166);
		public static Color SCROLL_BAR_GRAY = Color.FromArgb(204,204,204);

		public static Color PANEL_TOPBACK = Color.FromArgb(213,221,231);
		public static Color PANEL_DOWNBACK = Color.FromArgb(192,196,207);

		public static Color PANEL_DOWNBACK2 = Color.FromArgb(189,195,205);

		public static Color STRING_WHITE = Color.FromArgb(255,255,255);
		
		public static Color DLG_BACK_WIHTE = Color.FromArgb(229,229,229);
		public static Color DLG_BACK_BLUE = Color.FromArgb(205,212,221);
		public static Color DLG_BACK_NAVY = Color.FromArgb(197,206,220);

		public static Color DLG_Title_BLACK = Color.FromArgb(60,68,82);
		public static Color DLG_Title_BULE = Color.FromArgb(77,77,77);
		public static Color DLG_Title_WHITE = Color.FromArgb(255,255,255);
		public static Color DLG_Title_WHITEBLUE = Color.FromArgb(238,236,241);

		public static Color DLG_STATIC_BLACK = Color.FromArgb(107,111,121);

		/// <summary>
		/// LIST_SEL_* and LIST_DSEL_* each pair a back color with a string color; both string
		/// colors are white, so only the back color tells the two apart.
		/// </summary>
		public static Color LIST_SEL_BACK = Color.FromArgb(220,175,11);
		public static Color LIST_SEL_STRING = Color.FromArgb(255,255,255);
		public static Color LIST_DSEL_BACK = Color.FromArgb(139,159,199);
		public static Color LIST_DSEL_STRING = Color.FromArgb(255,255,255);

		public static Color LIST_FOCUS_LINE =  Color.FromArgb(215,159,0);
		public static Color LIST_DFOCUS_LINE =  Color.FromArgb(215,212,221);

		public static Color LIST_PLAY_BACK = Color.FromArgb(36,193,94);
		public static Color LIST_PLAY_STRING = Color.FromArgb(255,255,255);

		public static Color LIST_REC_BACK = Color.FromArgb(217,86,45);
		public static Color LIST_REC_STRING = Color.FromArgb(255,255,255);
		public static Color LIST_RECCAN_BACK = Color.FromArgb(227,84,40);

		public static Color LAUNCHER_STRING_YELLOW = Color.FromArgb(255,242,204);
		public static Color LAUNCHER_STRING_GRAY = Color.FromArgb(95,112,135);


		public static Color WIN_BACK_NAVY = Color.FromArgb(7,21,33);

		public static Color WIN_BACK_WBLUE = Color.FromArgb(104,114,126);

		public static Color WIN_BACK_UNDER = Color.FromArgb(9,18,30);
		public static Color FRAME_YELLOW = Color.FromArgb(255,232,139);
		public static Color FRAME_BLUE = Color.FromArgb(152,187,255);
		/// <summary>
		/// Four-argument FromArgb takes alpha first: 102 of 255 is about 40% opacity over RGB
		/// 207,211,225, so this color blends with whatever lies beneath it when drawn with alpha
		/// blending.
		/// </summary>
		public static Color PANEL_WHITE = Color.FromArgb(102,207,211,225);
		/// <summary>
		/// Alpha 76 of 255, about 30% opacity, over RGB 242,195,50.
		/// </summary>
		public static Color SELECT_YELLOW = Color.FromArgb(76,242,195,50);
		public static Color STRING_YELLOW = Color.FromArgb(255,232,138);
		public static Color STRING_BLACK = Color.FromArgb(60,68,82);

		public static Color SCLBOX_YELLOW = Color.FromArgb(36,97,154);

		/// <summary>
		/// Semi-transparent like PANEL_WHITE, at alpha 102 over RGB 220,220,220.
		/// </summary>
		public static Color PANEL_BLUE = Color.FromArgb(102,220,220,220);
		public static Color TPANEL_BLUE = Color.FromArgb(205,212,222);

		public static Color STRING_BLUE = Color.FromArgb(229,229,229);
		public static Color PANEL_GRAY = Color.FromArgb(229,229,229);

		public static Color SEARCHBASE_BLUE = Color.FromArgb(213,221,231);
		public static Color BARBTN_STRING_WHITE = Color.FromArgb(255,255,255);
		public static Color BARBTN_STRING_GRAY = Color.FromArgb(211,211,211);

		public static Color TEXT_SEARCH_PANEL = Color.FromArgb(213,221,231);
		public static Color SETTINGINFO_STRING_BRACK = Color.FromArgb(60,68,82);
		public static Color RECINFOHEADER_GRAY = Color.FromArgb(100,104,115);
		public static Color SEARCH_STRING = Color.FromArgb(179,210,227);
		public static Color SEARCH_STRING_ACTIVE = Color.FromArgb(255,255,255);
		public static Color BACK_COLOR_BULE = Color.FromArgb(213,221,231);

		public static Color DLG_BARCOLOR_LGRAY = Color.FromArgb(146,157,178);
		public static Color DLG_BARCOLOR_LGRAYD = Color.FromArgb(114,126,146);
		public static Color DLG_BARCOLOR_DGRAY = Color.FromArgb(103,112,130);
		public static Color DLG_BARCOLOR_DGRAYD = Color.FromArgb(72,81,99);

		public static Color WIN_BACK_GRAY = Color.FromArgb(204,204,204);
		public static Color WIN_BACK_BLUE = Color.FromArgb(124,132,172);
	
		public static Color NAMEBACK_BLUE = Color.FromArgb(50,67,149);

		/// <summary>
		/// Each state comes as a _RIGHT and a _DARK shade; several TON_TRANSPARENT_ fields below
		/// reuse the _DARK values.
		/// </summary>
		public static Color PLAY_RIGHT = Color.FromArgb(44,253,153);
		public static Color PLAY_DARK = Color.FromArgb(137,202,157);
		public static Color REC_RIGHT = Color.FromArgb(250,67,67);
		public static Color REC_DARK = Color.FromArgb(230,10,0);
		public static Color RECPAUSE_RIGHT = Color.FromArgb(253,162,2);
		public static Color RECPAUSE_DARK = Color.FromArgb(242,138,45);
		public static Color SELECT_RIGHT = Color.FromArgb(255,240,0);
		public static Color SELECT_DARK = Color.FromArgb(242,191,13);

		public static Color FUNC_SELECT = Color.FromArgb(50,67,149);
		public static Color FUNC_DISABLE = Color.FromArgb(158,138,193);

		public static Color FUNC_DBSELCT = Color.FromArgb(140,132,140);
			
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
		/// TON_TRANSPARENT_PLAY, _SELECT and _RECPUASE repeat PLAY_DARK, SELECT_DARK and
		/// RECPAUSE_DARK exactly, and TON_TRANSPARENT_DB repeats DB_BACK. TON_TRANSPARENT_REC
		/// (232,10,0) differs from REC_DARK (230,10,0) by two in red.
		/// </summary>
		public static Color TON_TRANSPARENT = Color.FromArgb(123,130,173);
		public static Color TON_TRANSPARENT_PLAY = Color.FromArgb(137,202,157);
		public static Color TON_TRANSPARENT_SELECT = Color.FromArgb(242,191,13);
		public static Color TON_TRANSPARENT_RECPUASE = Color.FromArgb(242,138,45);
		public static Color TON_TRANSPARENT_REC = Color.FromArgb(232,10,0);
		public static Color TON_TRANSPARENT_DB = Color.FromArgb(138,135,143);

		public static Color EDITBOX_BACK_GRAY = Color.FromArgb(136,141,159);
		public static Color ABOUTBOX_STR_GRAY = Color.FromArgb(198,198,198);

		public static Color DLG_WAITING_STATUS_PURPULE = Color.FromArgb(135,181,243);
	}

	//-------------------------------------------------------------------------
	// Header ColorSet Def
	//-------------------------------------------------------------------------
	public struct SColset : ICloneable
	{
		/// <summary>
		/// As a struct constructor it must assign all five backing fields before returning; the
		/// parameters map in order to back, text fore, text back, attribute fore and attribute
		/// back.
		/// </summary>
		public SColset(Color back, Color textcol, Color textback,Color attricol,Color attriback )
		{
			PBackCol = back;
			PTextFore = textcol;
			PTextBack = textback;
			PAttriFore = attricol;
			PAttriBack = attriback;
		}

		/// <summary>
		/// These fields are private by default, and each is exposed unchanged through the matching
		/// property below, with no checks on set.
		/// </summary>
		Color					PBackCol;
		Color					PTextFore;
		Color					PTextBack;
		Color					PAttriFore;
		Color					PAttriBack;

		public Color BackCol
		{
			get { return PBackCol; }
			set { PBackCol = value; }
		}

		public Color TextFore
		{
			get { return PTextFore; }
			set { PTextFore = value; }
		}

		public Color TextBack
		{
			get { return PTextBack; }
			set { PTextBack = value; }
		}

		public Color AttriFore
		{
			get { return PAttriFore; }
			set { PAttriFore = value; }
		}

		public Color AttriBack
		{
			get { return PAttriBack; }
			set { PAttriBack = value; }
		}

		/// <summary>
		/// Returns a boxed copy built from the five properties, so callers must cast the object
		/// back to SColset; because SColset is a value type, plain assignment gives the same copy.
		/// </summary>
		public object Clone()
		{
			return new SColset(BackCol,TextFore,TextBack,AttriFore,AttriBack);
		}
	}
}
