using System.Drawing;
namespace NordaLio.MusicServer.Appli.McWLANSearch.Common
{
	/// <summary>
	/// ネームスペース NordaLio.MusicServer.Appli.McWLANSearch.Common
	///──────────────────
	///機能：BMPイメージの場所一覧。
	///──────────────────
	/// </summary>
	///==================
	public class BMPLocation
	{
		/// <summary>
		/// デフォルターコンストラクター
		/// </summary>
		public BMPLocation(){ }
	//----------------------------------------------
	//---------- インナーCLASS（Inner Class）　
	//----------------------------------------------
		/// <summary>
		/// CLASS BaseParts  BMPImage Resource file metrix
		/// </summary>
		public class BaseParts
		{
			/// <summary>
			/// デフォルターコンストラクター
			/// </summary>
			public BaseParts(){ }

		//--------Node Image	
			/// <summary>
			///	global public tree close bmp location
			/// </summary>
			public static Rectangle TreeClose = new Rectangle(26,225,9,9);
			/// <summary>
			///	global public tree open bmp location
			/// </summary>
			public static Rectangle TreeOpen = new Rectangle(26,216,9,9);
			/// <summary>
			///	global public yellow floder bmp location
			/// </summary>
			public static Rectangle YellowFloder = new Rectangle(36,216,13,11);
			/// <summary>
			///	global public blue floder bmp location
			/// </summary>
			public static Rectangle BlueFloder = new Rectangle(36,228,13,11);
			/// <summary>
			///	global public blue disc bmp location
			/// </summary>
			public static Rectangle BlueDisc = new Rectangle(36,240,16,16);
			/// <summary>
			///	global public yellow disc bmp location
			/// </summary>
			public static Rectangle YellowDisc = new Rectangle(36,257,16,16);
			/// <summary>
			///	global public star bmp location
			/// </summary>
			public static Rectangle BlueStar = new Rectangle(36,274,18,17);
			/// <summary>
			///	global public file bmp location
			/// </summary>
			public static Rectangle File = new Rectangle(36,192,15,18);
		}
	}
}
