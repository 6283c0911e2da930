/*
 * Holds an HTTP message as plain strings, either parsed from raw text or built up piece by piece.
 * SetAlldata splits raw text into header and body and extracts the method and version; GetUri and
 * GetHeaderValue then read those stored parts, so SetAlldata must run first. To build a message,
 * callers append a status line, then header lines, then the blank line, in that order. All joins
 * header and body when no raw text was set.
 */
using System;

namespace NordaLio.MusicServer.Service.MimeLia
{
	public class HTTPMessage
	{
		protected string sHeader;
		protected string sMethod;
		protected string sVersion;
		protected string sBody;
		protected string sAll;
		public const string CRLF = "\r\n";

		public HTTPMessage()
		{
			sAll	= "";
			sHeader	= "";
			sMethod = "";
			sVersion= "";
			sBody	= "";
		}

		public virtual bool SetAlldata(string sData)
		{
			int		intIndex	= 0;
			int		intIndex2	= 0;
			
			sAll	= sData;

			//Body
			if ((intIndex = sData.IndexOf("\r\n\r\n", intIndex)) >= 0)
			{
				// The header keeps the CRLF that ends its last line, and the body starts after the
				// blank line; with no blank line, both keep their previous values.
				sHeader	= sData.Substring(0, (intIndex + 2));
				sBody	= sData.Substring((intIndex + 4), (sData.Length - (intIndex + 4)));
			}
			

			//Method
			intIndex = 0;
			if ((intIndex = sHeader.IndexOfAny(new Char[]{' ', '\t'}, 0)) >= 0)
			{
				sMethod = sHeader.Substring(0, intIndex);
			}

			//Version
			string sH	= sHeader.ToLower();
			intIndex = 0;
			// The version runs from the first "http/", in any case, to the end of the first line,
			// with spaces and tabs dropped: "GET /x HTTP/1.1" gives "HTTP/1.1".
			if ((intIndex = sH.IndexOf("HTTP/".ToLower(), 0)) >= 0)
			{
				if ((intIndex2 = sH.IndexOf("\r\n", 0)) >= 0)
				{
					if (intIndex2 > intIndex)
					{
						sVersion = sHeader.Substring(intIndex, (intIndex2 - intIndex)).Replace(" ", "");
						sVersion = sVersion.Replace("\t", "");
					}
					else
					{
						sVersion = "";
					}
				}
			}

			return true;
		}

		/// <summary>
		/// HTTPのURI部分の取得
		/// </summary>
		/// <returns></returns>
		public string GetUri()
		{
			int		intIndex	= 0;
			int		intIndex2	= 0;
			string	sUri= "";
			
			//URI
			intIndex	= this.sMethod.Length + 1;
			// For "GET /x HTTP/1.1" the URI spans index 4 to 6, giving "/x"; an empty version
			// makes IndexOf return 0, so the URI comes back empty.
			intIndex2	= (this.sHeader.IndexOf(sVersion, 0) - 1);
			if (intIndex2 > intIndex)
			{
				sUri	= this.sHeader.Substring(intIndex, (intIndex2 - intIndex)).Replace(" ", "");
				sUri	= sUri.Replace("\t", "");
			}

			return sUri;
		}

		public void SetHTTPStatus(string sStatus)
		{
			sHeader	= sHeader + sStatus + "\r\n";
		}

		public string GetHeaderValue(string sHeaderName)
		{
			int		intIndex	= 0;
			int		intIndex2	= 0;
			string	sValue		= "";
			string	sH			= this.sHeader.ToLower();
			string	sHeaderName2= sHeaderName.ToLower();
			string  findParam;
			
			// The leading newline matches names only at the start of a line after the first; the
			// lowercased copy makes the match case-insensitive, while the value is cut from the
			// original header.
			findParam	= "\n" + sHeaderName2 + ":";
			
			if ((intIndex = sH.IndexOf(findParam, 0)) >= 0)
			{
				if ((intIndex2 = sHeader.IndexOf("\r\n", intIndex)) >= 0)
				{
					//次の行に":"が無ければ継続行なので、その行末までを値とする
					int		intIndex3;
					int		intIndex4;
					intIndex3=sHeader.IndexOf(":",intIndex2+1);
					intIndex4=sHeader.IndexOf("\r\n",intIndex2+1);

					if(intIndex3>intIndex4 || (intIndex3==-1 && intIndex4!=-1))
					{
						// For "Foo:\r\n a b\r\n" followed by "Bar: 1", the value is "ab".
						sValue=this.sHeader.Substring((intIndex + findParam.Length), (intIndex4 - (intIndex + findParam.Length))).Replace(" ", "");
						sValue					= sValue.Replace("\r\n", "");
						sValue					= sValue.Replace("\t", "");

					}
					else
					{
				
						sValue	= this.sHeader.Substring((intIndex + findParam.Length), (intIndex2 - (intIndex + findParam.Length))).Replace(" ", "");
						sValue	= sValue.Replace("\t", "");
					}
				}
			}
			return sValue;
		}

		public void SetHeaderValue(string sHeaderName, string sHeaderValue)
		{
			this.sHeader = sHeader + sHeaderName + ": " + sHeaderValue + "\r\n";
		}

		public void SetEndHeader()
		{
			this.sHeader = sHeader + "\r\n";
		}

		public static bool IsResponseVersion(string sVersion)
		{
			bool	rtn = false;
			
			if (sVersion.ToLower().Equals("HTTP/1.0".ToLower()) || sVersion.ToLower().Equals("HTTP/1.1".ToLower()) )
			{
				rtn = true;
			}

			return rtn;
		}

		public string Header
		{
			get{return sHeader; }
			set{sHeader = value;}
		}
		public string Body
		{
			get{return sBody;}
			set{sBody = value;}
		}
		public string Method
		{
			get{return sMethod;}
		}
		public string Version
		{
			get{return sVersion;}
		}
		public string All
		{
			get
			{
				string	strAll	= "";

				if (sAll.Equals(""))
				{
					strAll	= sHeader + sBody;
				}
				else
				{
					strAll	= sAll;
				}

				return strAll;
			}
		}
	}
}
