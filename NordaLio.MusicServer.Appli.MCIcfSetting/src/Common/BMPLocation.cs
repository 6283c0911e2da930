/*
 * Holds fixed rectangles, each an x, y, width and height in pixels, that mark where small icons
 * sit within an image: tree open and close toggles, yellow and blue folders and discs, a blue star
 * and a file glyph. Callers read them as static fields of the nested BaseParts class, with no
 * instance needed.
 */
namespace NordaLio.MusicServer.Appli.MCIcfSetting.Common
{
	/// <summary>
	/// BMPLocation の概要の説明です。
	/// </summary>
	public class BMPLocation
	{
		public BMPLocation()
		{

		}

		/// <summary>
		/// The fields are public static and not readonly, so an assignment anywhere changes the
		/// region for every reader. TreeOpen at y 216 and TreeClose at y 225 are both 9 by 9, so
		/// they sit directly one above the other.
		/// </summary>
		public class BaseParts
		{
			public BaseParts()
			{

			}

			//ツリーを閉じる場合の処理
			public static System.Drawing.Rectangle TreeClose = new System.Drawing.Rectangle(26,225,9,9);

			//ツリーを開く場合の処理
			public static System.Drawing.Rectangle TreeOpen = new System.Drawing.Rectangle(26,216,9,9);
			
			//カレントフォルダと黄色
			public static System.Drawing.Rectangle YellowFloder = new System.Drawing.Rectangle(36,216,13,11);
			
			//カレントフォルダと青色
			public static System.Drawing.Rectangle BlueFloder = new System.Drawing.Rectangle(36,228,13,11);

			//CDサムネイルと青
			public static System.Drawing.Rectangle BlueDisc = new System.Drawing.Rectangle(36,240,16,16);

			//CDサムネイルと黄
			public static System.Drawing.Rectangle YellowDisc = new System.Drawing.Rectangle(36,257,16,16);
			
			//お気に入りのサムネイルと青
			public static System.Drawing.Rectangle BlueStar = new System.Drawing.Rectangle(36,274,18,17);

			// CSV画像サムネール
			public static System.Drawing.Rectangle File = new System.Drawing.Rectangle(36,192,15,18);

		}
	}
}
