/*
 * Holds one SOAP request received over HTTP. SetAlldata stores the raw text and lets the
 * HTTPMessage base split headers from body. It then passes sBody and this request to
 * SOAPRequestParser, and the argument list is filled through SetArgument. Callers then use
 * CheckSoapTag to confirm the required elements were seen, read arguments by position or name, and
 * pull Content-Length, Content-Type or the action name from the headers. SetAlldata must run
 * first, and each call discards the previous message's arguments and namespace values.
 */
using System;
using System.Collections;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// SOAP request message received over HTTP.
	/// </summary>
	public class SOAPRequest : HTTPMessage
	{
		/// <summary>
		/// Holds SoapArgument entries in the order they were added. SetArgument does not reject
		/// repeated names, so a name can appear more than once.
		/// </summary>
		private ArrayList ArgumentArray;
		private string sEncodingStyle;
		private string sEnvelopeNameSpaceUri;
		private string sActionNameSpaceUri;

		public SOAPRequest()
		{
			ArgumentArray = new ArrayList();
		}
		/// <summary>
		/// The order is reset, store the raw text, parse the HTTP part, then parse sBody as XML.
		/// The parse must come after base.SetAlldata because it reads sBody. The return value is
		/// only the XML parser's result.
		/// </summary>
		override public bool SetAlldata(string sData)
		{
			//parse HTTP and xml
			SOAPRequestParser parser = new SOAPRequestParser();
			/// Re-initialize
			sAll = ""; //bytes all
			sEncodingStyle = ""; //"http://schemas.xmlsoap.org/soap/encoding/"
			sEnvelopeNameSpaceUri = "";//"http://schemas.xmlsoap.org/soap/envelope/"
			sActionNameSpaceUri = "";//"urn:schemas-upnp-org:service:ContentDirectory:1"
			// Without this clear, a reused request would mix arguments from the earlier message
			// into CheckSoapTag and the lookups.
			if (ArgumentArray.Count > 0)
			{
				ArgumentArray.Clear();
			}
			//alldata
			sAll = sData;
			//HTTP message analyze
			base.SetAlldata(sData);
			//soap tag analyze
			bool bParse = parser.Parse(sBody, this);

			//initialize again
			this.EnvelopeNameSpaceUri = "http://schemas.xmlsoap.org/soap/envelope/";
			// Both fixed URIs overwrite whatever parsing stored, even when bParse is false.
			// ActionNameSpaceUri is left as parsing set it, or as "" from the reset.
			this.EncodingStyle = "http://schemas.xmlsoap.org/soap/encoding/";
			return bParse;
		}

		public void SetArgument(string argumentName,string argumentValue)
		{
			// Empty names are dropped silently. A null name throws, because Equals is called on
			// it.
			if(!argumentName.Equals(""))
			{
				SoapArgument argument = new SoapArgument(argumentName,argumentValue);
				ArgumentArray.Add(argument);
			}
		}

		public int GetArgumentCount()
		{
			int result = 0;
			if(ArgumentArray != null)
			{
				result = ArgumentArray.Count;
			}
			return result;
		}

		/// <summary>
		/// Checks that the Envelope, Body and (where required) action tags are present
		/// </summary>
		/// <param name="action"></param>
		/// <returns name="bool"></returns>
		public bool CheckSoapTag(SOAPActions action)
		{
			int iMax = 0;
			bool bEnvelope = false;
			bool bBody = false;
			bool bAction = false;
			bool bMatch = false;
			// Fewer than two entries cannot hold both Envelope and Body, so the result is false at
			// once.
			if(GetArgumentCount() < 2)
			{
				return bMatch;
			}
			SoapArgument arg;
			switch(action)
			{
				case(SOAPActions.Browse):
					iMax = GetArgumentCount() - 1;
					// Scans from the last entry backwards and stops as soon as every required name
					// has been seen. Names are compared case-sensitively here, unlike in
					// GetArgumentValue. For example, with Envelope, Body, Browse, ObjectID, the
					// scan starts at ObjectID and all three flags are set at index 0, giving true.
					for (int i = iMax; i >= 0; i--)
					{
						arg = (SoapArgument)ArgumentArray[i];
						if(arg.argName.Equals("Envelope"))
							bEnvelope = true;
						else if(arg.argName.Equals("Body"))
							bBody = true;
						else if(arg.argName.Equals("Browse"))
							bAction = true;
						if(bEnvelope && bBody && bAction)
							break;
					}
					if(bEnvelope && bBody && bAction)
					{
						//match tag name
						bMatch = true;
					}
					break;
				case(SOAPActions.Search):
					iMax = GetArgumentCount() - 1;
					for (int i = iMax; i >= 0; i--)
					{
						arg = (SoapArgument)ArgumentArray[i];
						if(arg.argName.Equals("Envelope"))
							bEnvelope = true;
						else if(arg.argName.Equals("Body"))
							bBody = true;
						else if(arg.argName.Equals("Search"))
							bAction = true;
						if(bEnvelope && bBody && bAction)
							break;
					}
					if(bEnvelope && bBody && bAction)
					{
						//match tag name
						bMatch = true;
					}
					break;
				case(SOAPActions.GetCurrentConnectionInfo):
					iMax = GetArgumentCount() - 1;
					for (int i = iMax; i >= 0; i--)
					{
						arg = (SoapArgument)ArgumentArray[i];
						if(arg.argName.Equals("Envelope"))
							bEnvelope = true;
						else if(arg.argName.Equals("Body"))
							bBody = true;
						else if(arg.argName.Equals("GetCurrentConnectionInfo"))
							bAction = true;
						if(bEnvelope && bBody && bAction)
							break;
					}
					if(bEnvelope && bBody && bAction)
					{
						//match tag name
						bMatch = true;
					}
					break;
				// These five actions are checked only for Envelope and Body; no action element is
				// required.
				case(SOAPActions.GetSearchCapabilities):
				case(SOAPActions.GetSortCapabilities):
				case(SOAPActions.GetSystemUpdateID):
				case(SOAPActions.GetProtocolInfo):
				case(SOAPActions.GetCurrentConnectionIDs):

					iMax = GetArgumentCount() - 1;
					for (int i = iMax; i >= 0; i--)
					{
						arg = (SoapArgument)ArgumentArray[i];
						if(arg.argName.Equals("Envelope"))
							bEnvelope = true;
						else if(arg.argName.Equals("Body"))
							bBody = true;
						if(bEnvelope && bBody)
							break;
					}
					if(bEnvelope && bBody)
					{
						//match tag name
						bMatch = true;
					}
					break;
				// Only values outside the listed SOAPActions reach here, and they give false.
				default:
					break;
			}//action of switch-case
			return bMatch;
		}

		public void GetArgument(int index,ref string argumentName, ref string argumentValue)
		{
			// An index at or past the count leaves both ref values as the caller passed them, so
			// callers should preset them.
			if(ArgumentArray.Count > index)
			{
				SoapArgument soapArgument = (SoapArgument)ArgumentArray[index];
				argumentName = soapArgument.argName;
				argumentValue = soapArgument.argValue;
			}
		}

		public string GetArgumentValue(string argumentName)
		{
			// Matching ignores case and the first match wins. A missing name returns "", which
			// looks the same as an argument with an empty value.
			string argument = argumentName.ToLower();
			string ret = "";
			for (int i = 0; i < ArgumentArray.Count; i++)
			{
				SoapArgument arg = (SoapArgument)ArgumentArray[i];
				if (arg.argName.ToLower() == argument)
				{
					ret = arg.argValue;
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// contentLength value
		/// </summary>
		public int GetContentLength()
		{
			string conLength="";
			int intLength=0;
			conLength = GetHeaderValue("Content-Length");
			// A missing header gives 0. A non-numeric or overflowing value makes Convert throw,
			// and the catch also turns that into 0; for example, "abc" gives 0.
			if(conLength.CompareTo("") != 0)
			{
				try
				{
					intLength = Convert.ToInt32(conLength);
				}
				catch(Exception)
				{
					intLength = 0;
				}
			}
			return intLength;
		}

		/// <summary>
		/// content type
		/// </summary>
		public string GetContentType()
		{
			string strType="";
			// Looks the header up under its upper-case spelling first, then falls back to the
			// mixed-case spelling.
			strType = GetHeaderValue("CONTENT-TYPE");
			if(strType.CompareTo("") == 0)
			{
				strType = GetHeaderValue("Content-Type");
			}
			return strType;
		}

		/// <summary>
		/// SoapAction
		/// </summary>
		public string GetSOAPAction()
		{
			int iStart,iEnd;
			string soapAction="";
			string action = "";
			soapAction = GetHeaderValue("SOAPACTION");
			if(soapAction.CompareTo("") != 0)
			{
				// The action name is the text after '#' up to the next quote. For example,
				// "urn:schemas-upnp-org:service:ContentDirectory:1#Browse" in quotes gives Browse.
				// With no '#', iStart becomes 0, so a header that begins with a quote yields "".
				iStart = soapAction.IndexOf("#",0)+1;
				iEnd = soapAction.IndexOf("\"",iStart);
				if ( iEnd >= 0 )
				{
					action = soapAction.Substring(iStart,iEnd-iStart);
				}
				else
				{
					action = soapAction.Substring(iStart,soapAction.Length-iStart);
				}
			}
			return action;
		}

		/// <summary>
		/// SoapAction for CDS
		/// </summary>
		public string GetSOAPAction(ServiceType type)
		{
			int iStart, iEnd;
			string soapAction = "";
			string action = "";
			bool bRule = false;
			soapAction = GetHeaderValue("SOAPACTION");
			if(soapAction.CompareTo("") != 0)
			{
				// CXAssist accepts any SOAPACTION header. The other two services need their
				// service URN inside the header, otherwise "" is returned.
				switch(type)
				{
					case(ServiceType.ConnectionManager):
						if(soapAction.IndexOf("urn:schemas-upnp-org:service:ConnectionManager:1") >= 0)
						{
							bRule = true;
						}
						break;
					case(ServiceType.ContentDirectory):
						if(soapAction.IndexOf("urn:schemas-upnp-org:service:ContentDirectory:1") >= 0)
						{
							bRule = true;
						}
						break;
					case(ServiceType.CXAssist):
						bRule = true;
						break;
					default:
						break;
				}//switch - case

				if(bRule)
				{
					iStart = soapAction.IndexOf("#",0)+1;
					iEnd = soapAction.IndexOf("\"",iStart);
					if ( iEnd >= 0 )
					{
						action = soapAction.Substring(iStart,iEnd-iStart);
					}
					else
					{
						action = soapAction.Substring(iStart,soapAction.Length-iStart);
					}
				}
			}
			return action;
		}


		#region properties
		public string ActionNameSpaceUri
		{
			get{return this.sActionNameSpaceUri;}
			set{this.sActionNameSpaceUri = value;}
		}

		public string EnvelopeNameSpaceUri
		{
			get{return this.sEnvelopeNameSpaceUri;}
			set{this.sEnvelopeNameSpaceUri = value;}
		}

		public string EncodingStyle
		{
			get{return this.sEncodingStyle;}
			set{this.sEncodingStyle = value;}
		}

		public string XML
		{
			// Exposes the base class's sBody directly; setting it does not re-run parsing or
			// change the stored arguments.
			get{return this.sBody;}
			set{this.sBody = value;}
		}
		#endregion properties

		///<summary>
		/// Name/value pair of a SOAP argument.
		///</summary>
		public struct SoapArgument 
		{
			/// <summary>
			/// SoapArgument is a struct, so entries read from the ArrayList are unboxed copies, and
			/// changing a copy leaves the stored entry unchanged.
			/// </summary>
			public string argName;
			public string argValue;
			
			public SoapArgument(string Name,string Value) 
			{
				argName  = Name;
				argValue = Value;
			}
		}

	}

}
