/*
 * Holds five colors for one display element, a background plus text and Attri fore/back pairs, set
 * together by the constructor and changed one by one through properties.
 */
namespace NordaLio.MusicServer.Appli.McWLANSearch.Common
{
	using System;
	using System.Drawing;

	/// <summary>
	/// SColset の概要の説明です。
	/// </summary>
	public struct SColset: ICloneable
	{
		private Color PBackCol;
		private Color PTextFore;
		private Color PTextBack;
		private Color PAttriFore;
		private Color PAttriBack;
		/// <summary>
		/// Arguments map in order to BackCol, TextFore, TextBack, AttriFore, AttriBack, so swapping
		/// two arguments swaps those colors.
		/// </summary>
		public SColset(Color back,Color textcol,Color textback,Color attricol,Color attriback)
		{
			PBackCol = back;
			PTextFore = textcol;
			PTextBack = textback;
			PAttriFore = attricol;
			PAttriBack = attriback;
		}
		public Color BackCol
		{
			get
			{
				return this.PBackCol;
			}
			set
			{
				PBackCol=value;
			}
		}
		public Color TextFore
		{
			get
			{
				return this.PTextFore;
			}
			set
			{
				this.PTextFore=value;
			}
		}
		public Color TextBack
		{
			get
			{
				return this.PTextBack;
			}
			set
			{
				this.PTextBack=value;
			}
		}
		public Color AttriFore
		{
			get
			{
				return this.PAttriFore;
			}
			set
			{
				this.PAttriFore=value;
			}
		}
		public Color AttriBack
		{
			get
			{
				return this.PAttriBack;
			}
			set
			{
				this.PAttriBack=value;
			}
		}

		/// <summary>
		/// Builds a new struct from the five property values and returns it boxed, so callers must
		/// cast back to SColset.
		/// </summary>
		public object Clone()
		{
			SColset c = new SColset( this.BackCol, this.TextFore, this.TextBack, this.AttriFore, this.AttriBack);
			return c;
		}
	}
}
