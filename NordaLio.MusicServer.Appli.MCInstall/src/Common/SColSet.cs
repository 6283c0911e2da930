/*
 * A value-type bundle of five colors (background, text fore and back, attribute fore and back),
 * plus an enum naming the same five slots; nothing here links enum values to properties.
 */
using System;
using System.Drawing;

namespace NordaLio.MusicServer.Appli.MCInstall.Common
{
	/// <summary>
	/// Starting at 0 makes the members 0 to 4 in declaration order.
	/// </summary>
	public enum ColItem 
	{
		BACKCOL=0,
		TEXT_FORE,
		TEXT_BACK,
		ATTRI_FORE,
		ATTRI_BACK
	};

	public struct SColset : ICloneable
	{
		private Color PBackCol;
		private Color PTextFore;
		private Color PTextBack;
		private Color PAttriFore;
		private Color PAttriBack;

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
				return PBackCol;
			}
			set
			{
				PBackCol = value;
			}
		}
		public Color TextFore
		{
			get
			{
				return PTextFore;
			}
			set
			{
				PTextFore = value;
			}
		}
		public Color TextBack
		{
			get
			{
				return PTextBack;
			}
			set
			{
				PTextBack = value;
			}
		}
		public Color AttriFore
		{
			get
			{
				return PAttriFore;
			}
			set
			{
				PAttriFore = value;
			}
		}
		public Color AttriBack
		{
			get
			{
				return PAttriBack;
			}
			set
			{
				PAttriBack = value;
			}
		}
		// cloneメソッド
		public Object Clone() {
			// Builds a new struct from the five properties; SColset is a value type, so plain
			// assignment already copies it, and this returns the copy boxed as object.
			return new SColset(this.BackCol,this.TextFore,this.TextBack,this.AttriFore,this.AttriBack);
		}

	}
}
