/*
 * Holds fixed rectangles, as X, Y, width and height, for small picture parts. They are exposed as
 * static fields of the nested BaseParts class, so no instance is needed to read them.
 */
#region using

using System.Drawing;
#endregion
namespace NordaLio.MusicServer.Appli.MCInstall.Common
{
	/// <summary>
	/// Summary description for BMPLocation.
	/// </summary>
	public class BMPLocation
	{
		public BMPLocation()
		{
		}

		#region BaseParts class
		public class BaseParts
		{
			public BaseParts()
			{
			}
			/// <summary>
			/// TreeOpen's 9-pixel height ends at Y 225, where TreeClose begins, so the two squares
			/// sit edge to edge.
			/// </summary>
			public static Rectangle TreeClose  	    =new Rectangle(26 , 225 , 9 , 9);
			public static Rectangle TreeOpen		=new Rectangle(26 , 216 , 9 , 9);

			public static Rectangle YellowFloder    =new Rectangle(36 , 216 , 13 , 11);
			public static Rectangle BlueFloder	    =new Rectangle(36 , 228 , 13 , 11);

			public static Rectangle BlueDisc	    =new Rectangle(36 , 240 , 16 , 16);
			public static Rectangle YellowDisc	    =new Rectangle(36 , 257 , 16 , 16);

			public static Rectangle BlueStar		=new Rectangle(36 , 274 , 18 , 17);

			public static Rectangle File			=new Rectangle(36 , 192 , 15 , 18);

		}
		#endregion

	}
}
