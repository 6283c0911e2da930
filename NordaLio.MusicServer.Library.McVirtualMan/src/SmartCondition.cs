/*
 * Holds a collection kind and its parameter, and converts them to and from the string form
 * "code,param". The enum constructor clips Genre, Artist and Text parameters to 50 characters and
 * sets the parameter to "" for the song-list kinds and Unknown. The string constructor splits the
 * text at the first comma and maps the code back to a kind. ToString and the implicit conversion
 * give the same string. Clone rebuilds the object through the enum constructor, so its parameter
 * passes through the same rules.
 */
using System;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	public class	SmartCondition : ICloneable
	{
		CollectCondition	PCondition	= CollectCondition.Unknown;
		string				PParam;

		// constructor
		public							SmartCondition(CollectCondition condition, string param)
		{
			PCondition	= condition;
			// Genre, Artist and Text need a non-null param, since its Length is read. Kinds that
			// no case lists leave PParam null.
			switch (PCondition)
			{
				case CollectCondition.Genre:
					if (param.Length > 50)
						PParam	= param.Substring(0, 50);
					else
						PParam	= param;
					break;
				case CollectCondition.Artist:
					if (param.Length > 50)
						PParam	= param.Substring(0, 50);
					else
						PParam	= param;
					break;
				case CollectCondition.BestListenSongs:
					PParam	= "";
					break;
				case CollectCondition.RecentlyListenSongs:
					PParam	= "";
					break;
				case CollectCondition.WhatsNewSongs:
					PParam	= "";
					break;
				case CollectCondition.NonListenSongs:
					PParam	= "";
					break;
				case CollectCondition.Text:
					if (param.Length > 50)
						PParam	= param.Substring(0, 50);
					else
						PParam	= param;
					break;
				case CollectCondition.Unknown:
					PParam	= "";
					break;
				default:
					break;
			}
		}

		// constructor
		public							SmartCondition(String condition)
		{
			// Only the first comma splits, so "T,a,b" gives Text with "a,b". No clipping happens
			// on this path, and an unrecognised code such as "X,y" gives Unknown with "y".
			int		index	= condition.IndexOf(",");
			if (index < 0)
			{
				PCondition	= ConvertCondition(condition);
				PParam		= "";
			}
			else
			{
				string	strCond	= condition.Substring(0, index);
				PCondition	= ConvertCondition(strCond);
				PParam		= condition.Substring(index + 1, condition.Length - (index + 1));
			}
		}

		/// <summary>
		/// Unknown maps to "", so an Unknown condition whose parameter is "y" prints as ",y".
		/// </summary>
		private	string	ConvertCondition(CollectCondition condition)
		{
			string	ret	= "";

			switch (condition)
			{
				case CollectCondition.Genre:			ret	= "G";					break;
				case CollectCondition.Artist:			ret	= "A";					break;
				case CollectCondition.BestListenSongs:	ret	= "BS";					break;
				case CollectCondition.RecentlyListenSongs:	ret	= "RS";				break;
				case CollectCondition.WhatsNewSongs:	ret	= "WS";					break;
				case CollectCondition.NonListenSongs:	ret	= "NS";					break;
				case CollectCondition.Text:				ret	= "T";					break;
				case CollectCondition.Unknown:			ret	= "";					break;
			}

			return ret;
		}
		
		private CollectCondition	ConvertCondition(String condition)
		{
			CollectCondition		ret	= CollectCondition.Unknown;

			switch (condition)
			{
				case "G":						ret	= CollectCondition.Genre;				break;
				case "A":						ret	= CollectCondition.Artist;				break;
				case "BS":						ret	= CollectCondition.BestListenSongs;		break;
				case "RS":						ret	= CollectCondition.RecentlyListenSongs;	break;
				case "WS":						ret	= CollectCondition.WhatsNewSongs;		break;
				case "NS":						ret	= CollectCondition.NonListenSongs;		break;
				case "T":						ret	= CollectCondition.Text;				break;
			}

			return ret;
		}

		// ICloneable interface
		public object					Clone()
		{
			// Going through the constructor resets the parameter of the song-list kinds and
			// Unknown to "".
			return new SmartCondition(PCondition, PParam);
		}

		public static implicit operator String(SmartCondition condition)
		{
			return condition.ToString();
		}

		// string conversion function
		public override String			ToString()
		{
			string	condition	= ConvertCondition(PCondition);
			// A null or empty parameter is left out, so Genre with "" prints "G", and reading "G"
			// back gives Genre with "".
			if (Param != null && !Param.Equals(""))
				condition	+= "," + Param;
			return condition;
		}

		// property
		public CollectCondition			Condition					{get{return PCondition;}}
		public string					Param						{get{return PParam;}}
	}
}
