///  The colour instance in all store. 
#region SColset

using System;
using System.Drawing;

namespace NordaLio.MusicServer.Appli.McAutolink.Common
{
	/// <summary>
	/// Description for SColset.
	/// </summary>
	public struct SColset : ICloneable
	{
		/// <summary>
		/// Bundles five colours: a plain background, a foreground and background pair for text, and
		/// another pair for attributes. Being a struct, assigning it copies all five values.
		/// </summary>
		public SColset(Color back, Color textcol, Color textback, Color attricol, Color attriback)
		{
			PBackCol  = back;
			PTextFore = textcol;
			PTextBack = textback;
			PAttriFore = attricol;
			PAttriBack = attriback;
		}
		public Color BackCol
		{
			get{return PBackCol;}set{PBackCol = value;}
		}
		public Color TextFore
		{
			get{return PTextFore;}set{PTextFore = value;}
		}
		public Color TextBack
		{
			get{return PTextBack;}set{PTextBack = value;}
		}
		public Color AttriFore
		{
			get{return PAttriFore;}set{PAttriFore = value;}
		}

		public Color AttriBack
		{
			get{return PAttriBack;}set{PAttriBack = value;}
		}
		/// <summary>
		/// Builds a new SColset from the five current values and returns it boxed as object, so
		/// callers must cast the result back to SColset.
		/// </summary>
		public object Clone()
		{
			SColset ret = new SColset(this.BackCol, this.TextFore, this.TextBack, this.AttriFore, this.AttriBack);
			return ret;
		}
		/// <summary>
		/// Backing fields for the properties above; a default SColset leaves all five as default
		/// Color values, that is Color.Empty.
		/// </summary>
		private Color PBackCol;
		private Color PTextFore;
		private Color PTextBack;
		private Color PAttriFore;
		private Color PAttriBack;
	}
}
#endregion
