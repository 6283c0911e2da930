/*
 * Answers requests for a connection manager service on a TCP socket held by the base class. HTTP
 * GET/HEAD requests for the description XML are answered with the file in 256-byte chunks. SOAP
 * control requests are parsed into a SOAPRequest and dispatched on the action name; success gives
 * a SOAP response envelope and any error code gives a UPnP fault envelope. An event subscription
 * is handed to the base class and, when it asks for it, followed by an initial notify built from
 * ProtocolInfo. Every response path shown sends the header before any body and then closes the
 * socket and sets TcpSocket to null. The file also holds a helper for line-based "Name: value"
 * messages and a parser that flattens SOAP XML into name/value arguments.
 */
using System;
using System.Net.Sockets;
using System.Text;


namespace NordaLio.MusicServer.Service.MimeLia
{
	public class ConnectionManagerService:BaseService
	{
		/// <summary>
		/// Comma-separated list of protocol entries, each with four colon-separated fields, built
		/// once in the constructor. It is returned as Source by GetProtocolInfo and as
		/// SourceProtocolInfo in the initial event, so both always report the same list.
		/// </summary>
		private string ProtocolInfo = "";

		public ConnectionManagerService(string ipaddr):base(ipaddr)
		{
			// Every entry after the first starts with a comma, so the joined string stays one
			// comma-separated list of L16 PCM formats from 8000 to 48000 Hz, in stereo and mono.
			ProtocolInfo = "";
			ProtocolInfo += "http-get:*:audio/L16;rate=8000;channels=2:*";
			ProtocolInfo += ",http-get:*:audio/L16;rate=8000;channels=1:*";
			ProtocolInfo += ",http-get:*:audio/L16;rate=11025;channels=2:*";
			ProtocolInfo += ",http-get:*:audio/L16;rate=11025;channels=1:*";
			ProtocolInfo += ",http-get:*:audio/L16;rate=16000;channels=2:*";
			ProtocolInfo += ",http-get:*:audio/L16;rate=16000;channels=1:*";
			ProtocolInfo += ",http-get:*:audio/L16;rate=22050;channels=2:*";
			ProtocolInfo += ",http-get:*:audio/L16;rate=22050;channels=1:*";
			ProtocolInfo += ",http-get:*:audio/L16;rate=24000;channels=2:*";
			ProtocolInfo += ",http-get:*:audio/L16;rate=24000;channels=1:*";
			ProtocolInfo += ",http-get:*:audio/L16;rate=32000;channels=2:*";
			ProtocolInfo += ",http-get:*:audio/L16;rate=32000;channels=1:*";
			ProtocolInfo += ",http-get:*:audio/L16;rate=44100;channels=2:*";  // 接続失敗防止条件. Prevent connection failure condition.
			ProtocolInfo += ",http-get:*:audio/L16;rate=44100;channels=2:*";  // 接続失敗防止条件. Prevent connection failure condition.
			ProtocolInfo += ",http-get:*:audio/L16;rate=44100;channels=1:*";
			ProtocolInfo += ",http-get:*:audio/L16;rate=48000;channels=2:*";
			ProtocolInfo += ",http-get:*:audio/L16;rate=48000;channels=1:*";
		}

		/// <summary>
		/// Returns the result of the last send, or -1 when the URI does not match or the file
		/// cannot be opened. When bHead is true only the header is sent, which answers a HEAD
		/// request. If the header send returns zero or less, that value is returned at once.
		/// </summary>
		protected override int SendGetResponse(string sRequest,bool bHead)
		{
            int nRet = -1;

			System.IO.FileStream fs = null;
			string sHeader="";
			string sUri="";
			string sVersion="";
			string sServer="";
			string sDate="";
			string sCode="";
			string sLastModified="";
			byte[] bReadBuffer;
			int nReadSize;
			HTTPMessage Request = new HTTPMessage();
			HTTPMessage Response = new HTTPMessage();

			Request.SetAlldata(sRequest);
			sVersion = Request.Version;
			sUri = Request.GetUri();

			// XMLファイルアクセス. XML file access.
			String strFilename;
			// Case-insensitive substring test, so a URI with extra characters before or after the
			// configured description path still matches.
			if (sUri.ToLower().IndexOf(Define.CMSDESC_URL.ToLower()) >= 0)
			{
				strFilename = RegEdit.GetPath(PathId.CMSDesc);
			}
			else
			{
				// Any other URI gets a bodyless 404 with CONNECTION close, and the socket is
				// closed and nulled before returning.
				HTTPMessage HErrorResponse = new HTTPMessage();
				string errorcode;

				errorcode = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_404_NOT_FOUND);
				HErrorResponse.SetHTTPStatus(errorcode);
				HErrorResponse.SetHeaderValue("CONTENT-LENGTH", "0");
				HErrorResponse.SetHeaderValue("CONNECTION", "close");
				HErrorResponse.SetEndHeader();

				bReadBuffer = Encoding.UTF8.GetBytes(HErrorResponse.Header);
				nRet = ExceptionSocket.Send(TcpSocket,bReadBuffer,0,bReadBuffer.GetLength(0),SocketFlags.None);
				if (TcpSocket != null && TcpSocket.SocketType != SocketType.Unknown )
				{
					ExceptionSocket.Close(TcpSocket);
					TcpSocket = null;
				}
				return -1;
			}
			try
			{
				// FileShare.Read lets other readers keep the file open at the same time; any open
				// failure, such as a missing file, leads to a 500 reply.
				fs = System.IO.File.Open(strFilename,System.IO.FileMode.Open,
					System.IO.FileAccess.Read,System.IO.FileShare.Read);
			}
			catch (Exception )
			{
				HTTPMessage HErrorResponse = new HTTPMessage();
				string errorcode;

				errorcode = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_500_INTERNAL_SERVER_ERROR);
				HErrorResponse.SetHTTPStatus(errorcode);
				HErrorResponse.SetHeaderValue("CONTENT-LENGTH", "0");
				HErrorResponse.SetHeaderValue("CONNECTION", "close");
				HErrorResponse.SetEndHeader();
				
				bReadBuffer = Encoding.UTF8.GetBytes(HErrorResponse.Header);
				nRet = ExceptionSocket.Send(TcpSocket,bReadBuffer,0,bReadBuffer.GetLength(0),SocketFlags.None);
				ExceptionSocket.Close(TcpSocket);
				TcpSocket = null;
				return -1;
			}

			// Holds the file's byte length, which is sent as CONTENT-LENGTH below.
			sLastModified = fs.Length.ToString();

			// The modification time is converted to UTC here and gets the " GMT" suffix further
			// down, giving the LAST-MODIFIED value.
			System.DateTime fs_info_modify =
				System.IO.File.GetLastWriteTime(RegEdit.GetPath(PathId.CMSDesc));

			// RFC 2616に合わせて、時刻表記をUTCに変更.
			// Change the time notation to UTC in conformity with RFC 2616.
			sDate = LocalTime.GetLocalTimeString(fs_info_modify.ToUniversalTime());

			sCode = "HTTP/1.1 200 0K";
			Response.SetHTTPStatus(sCode);

			Response.SetHeaderValue("CONTENT-TYPE","text/xml; charset=\"utf-8\"");
			Response.SetHeaderValue("CONTENT-LENGTH",sLastModified);

			sDate += " GMT";
			Response.SetHeaderValue("LAST-MODIFIED",sDate);

			// HTTP1.1追加. RFC(http://www.isi.edu/in-notes/rfc2616.txt)
			// HTTP1.1 to add. RFC(http://www.isi.edu/in-notes/rfc2616.txt)
			string dateTime;
			// The Date header is the current time from LocalTime with the same GMT suffix.
			dateTime = LocalTime.GetLocalTimeString() + " GMT";
			Response.SetHeaderValue("Date", dateTime);

			sServer = SystemInfo.GetOSVersionName() + " UPnP/1.0 Priravel-Webradio-Server/1.0";
			Response.SetHeaderValue("SERVER",sServer);

			Response.SetHeaderValue("CONNECTION","close");	

			Response.SetEndHeader();

			sHeader = Response.Header;
			bReadBuffer = Encoding.UTF8.GetBytes(sHeader);
			nRet = ExceptionSocket.Send(TcpSocket,bReadBuffer,0,bReadBuffer.GetLength(0),SocketFlags.None);
			if (nRet <= 0)
			{
				return nRet;
			}

			if (!bHead)
			{
				// メッセージ送信. Message transmission.
				while(true)
				{
					// A fresh 256-byte buffer each pass, and only nReadSize bytes are sent, so a
					// short last read sends no stale bytes. For example, a 600-byte file goes out
					// as 256, 256 and 88 bytes, and the read of 0 ends the loop.
					bReadBuffer = new byte[256];
					nReadSize = fs.Read(bReadBuffer , 0, 256);
					if (nReadSize <= 0)
					{
						// All read.
						break;
					}
					nRet = ExceptionSocket.Send(TcpSocket,bReadBuffer,0,nReadSize,SocketFlags.None);
					// A failed send stops streaming; its result becomes the method's return value.
					if (nRet <= 0)
					{
						break;
					}
				}
				bReadBuffer = Encoding.UTF8.GetBytes("\r\n");
				nRet = ExceptionSocket.Send(TcpSocket,bReadBuffer,0,bReadBuffer.GetLength(0),SocketFlags.None);
			}

			// The file is closed before the socket on the normal path.
			if (fs != null)
			{
				fs.Close();
			}

			if (TcpSocket != null && TcpSocket.SocketType != SocketType.Unknown )
			{
				ExceptionSocket.Close(TcpSocket);
				TcpSocket = null;
			}

			return nRet;
		}

		/// <summary>
		/// Builds the whole reply before sending anything: either the action's response envelope or
		/// a fault envelope. The header and body are then sent as two separate sends.
		/// </summary>
		protected override int SendSOAPResponse(string sRequest)
		{
			SOAPRequest SoapRequest = new SOAPRequest();
			SOAPResponse SoapResponse = new SOAPResponse();
			string sBody;
			string sEnvelopeNS;
			string sEncodStyle;
			string sActionName;
			int nRet=-1;
			bool bRet;
			byte[] bReadBuffer;
			byte[] bHeaderBuffer;
			int nBodySize;
			string sTmp;
			string sHeader;
			string sServer;
			string sDate;
			eErrorCode errorcode;

			// A false parse result skips all action handling and ends as a 401 invalid-action
			// fault.
			bRet = SoapRequest.SetAlldata(sRequest);
			string sContLength = SoapRequest.XML;

			if (bRet)
			{
				bool SoapCheckResult=true;

				SoapRequest.GetContentLength();
				SoapRequest.GetContentType();
				sActionName = SoapRequest.GetSOAPAction(ServiceType.ConnectionManager);
				sEncodStyle = SoapRequest.EncodingStyle;
				// The request's envelope namespace and encoding style are echoed into the response
				// envelope.
				sEnvelopeNS = SoapRequest.EnvelopeNameSpaceUri;
				string sActionNS = SoapRequest.ActionNameSpaceUri;

				SoapResponse.SetStartEnvelope(sEnvelopeNS);
				SoapResponse.SetEncodingStyle(sEncodStyle);
				SoapResponse.SetStartBody();
				SoapResponse.SetStartSOAPAction(sActionName,"urn:schemas-upnp-org:service:ConnectionManager:1");

				// Each known action first checks the request's tags with CheckSoapTag; a failed
				// check, or an unknown action name, gives 401.
				if (sActionName.CompareTo("GetProtocolInfo") == 0)
				{
					SoapCheckResult = SoapRequest.CheckSoapTag(SOAPActions.GetProtocolInfo);
					if (SoapCheckResult)
					{
						// The int returned by the helper is cast straight to eErrorCode.
						errorcode = (eErrorCode)SetGetProtocolInfoResponse(ref SoapResponse);
					}
					else
					{
						errorcode = eErrorCode.eERR_401_INVALID_ACTION;
					}
				}
				else if (sActionName.CompareTo("GetCurrentConnectionIDs") == 0)
				{
					SoapCheckResult = SoapRequest.CheckSoapTag(SOAPActions.GetCurrentConnectionIDs);
					if (SoapCheckResult)
					{
						// This service always reports the single connection ID "0".
						SoapResponse.SetArgument("ConnectionIDs","0");
						errorcode = eErrorCode.eERR_200_OK;
					}
					else
					{
						errorcode = eErrorCode.eERR_401_INVALID_ACTION;
					}
				}
				else if (sActionName.CompareTo("GetCurrentConnectionInfo") == 0)
				{
					// This helper checks tags and the ConnectionID argument itself and returns the
					// error code to use.
					errorcode = (eErrorCode)SetGetCurrentConnectionInfoResponse(SoapRequest,ref SoapResponse);
				}
				else
				{
					errorcode = eErrorCode.eERR_401_INVALID_ACTION;
				}
			}
			else
			{
				errorcode = eErrorCode.eERR_401_INVALID_ACTION;
			}

			if (errorcode == eErrorCode.eERR_200_OK)
			{
				SoapResponse.SetEndSOAPAction();
				SoapResponse.SetEndBody();
				SoapResponse.SetEndEnvelope();

				sBody = SoapResponse.XML;
				// CONTENT-LENGTH counts UTF-8 bytes, not characters, so a character such as "é"
				// counts as 2.
				bReadBuffer = Encoding.UTF8.GetBytes(sBody);
				nBodySize = bReadBuffer.GetLength(0);

				SoapResponse.SetHTTPStatus("HTTP/1.1 200 OK");
				SoapResponse.SetHeaderValue("CONTENT-TYPE","text/xml; charset=\"utf-8\"");
				SoapResponse.SetHeaderValue("CONTENT-LENGTH",nBodySize.ToString());
				SoapResponse.SetHeaderValue("CONNECTION", "close");

				sDate = LocalTime.GetLocalTimeString() + " GMT";

				// HTTP1.1追加. RFC(http://www.isi.edu/in-notes/rfc2616.txt)
				SoapResponse.SetHeaderValue("Date", sDate);

				sServer = SystemInfo.GetOSVersionName() + " UPnP/1.0 Priravel-Webradio-Server/1.0";
                SoapResponse.SetHeaderValue("SERVER", sServer);

                // EXT is sent with an empty value.
                SoapResponse.SetHeaderValue("EXT", "");
				SoapResponse.SetEndHeader();

				sHeader = SoapResponse.Header;
				bHeaderBuffer = Encoding.UTF8.GetBytes(sHeader);
			}
			else	// Error Processing
			{
				// Fault reply: the HTTP status line, errorCode and errorDescription all come from
				// UPnPError for the same errorcode, inside a fault with faultcode s:Client.
				SOAPErrorResponse soaperr = new SOAPErrorResponse();

				sTmp = "HTTP/1.1 " + UPnPError.GetErrorStatus(errorcode);

				soaperr.SetStartEnvelope("http://schemas.xmlsoap.org/soap/envelope/");
				soaperr.SetEncodingStyle("http://schemas.xmlsoap.org/soap/encoding/");
				soaperr.SetStartBody();

				soaperr.SetStartFault();
				soaperr.SetArgument("faultcode","s:Client");
				soaperr.SetArgument("faultstring","UPnPError");
				soaperr.SetStartDetail();

				soaperr.SetStartUPnPError();

				soaperr.SetArgument("errorCode",UPnPError.GetErrorCode(errorcode).ToString());
				soaperr.SetArgument("errorDescription",UPnPError.GetErrorDescription(errorcode));

				soaperr.SetEndUPnPError();

				soaperr.SetEndDetail();
				soaperr.SetEndFault();

				soaperr.SetEndBody();
				soaperr.SetEndEnvelope();

				sBody = soaperr.XML;
				bReadBuffer = Encoding.UTF8.GetBytes(sBody);
				nBodySize = bReadBuffer.GetLength(0);

				soaperr.SetHTTPStatus(sTmp);
				soaperr.SetHeaderValue("EXT", "");
				soaperr.SetHeaderValue("CONTENT-TYPE","text/xml; charset=\"utf-8\"");
				soaperr.SetHeaderValue("CONTENT-LENGTH",nBodySize.ToString());
				
				// 日付
				// Date
				sDate = LocalTime.GetLocalTimeString() + " GMT";

				// HTTP1.1追加. RFC(http://www.isi.edu/in-notes/rfc2616.txt)
				soaperr.SetHeaderValue("Date", sDate);

				sServer = SystemInfo.GetOSVersionName() + " UPnP/1.0 Priravel-Webradio-Server/1.0";
                soaperr.SetHeaderValue("SERVER", sServer);

                soaperr.SetHeaderValue("CONNECTION", "close");
				soaperr.SetEndHeader();
				sHeader = soaperr.Header;
				bHeaderBuffer = Encoding.UTF8.GetBytes(sHeader);
			}

			// If the header send fails, the body is not sent and the send result is returned.
			nRet = ExceptionSocket.Send(TcpSocket,bHeaderBuffer,0,bHeaderBuffer.GetLength(0),SocketFlags.None);
			if (nRet <= 0)
			{
				return nRet;
			}

			nRet = ExceptionSocket.Send(TcpSocket,bReadBuffer,0,nBodySize,SocketFlags.None);

			if (TcpSocket != null || TcpSocket.SocketType != SocketType.Unknown )
			{
				ExceptionSocket.Close(TcpSocket);
				TcpSocket = null;
			}
			return nRet;
		}

		/// <summary>
		/// Fills Source with the full ProtocolInfo list and leaves Sink empty; it always returns 0.
		/// </summary>
		private int SetGetProtocolInfoResponse(ref SOAPResponse soapResponse)
		{
			soapResponse.SetArgument("Source",ProtocolInfo);
			soapResponse.SetArgument("Sink","");
			return 0;
		}

		/// <summary>
		/// Returns 0 on success or the int of an eErrorCode. If ConnectionID appears more than
		/// once, the last value wins; if it is missing, the result is 401.
		/// </summary>
		private int SetGetCurrentConnectionInfoResponse(SOAPRequest soapRequest,ref SOAPResponse soapResponse)
		{
			string sKey = null;

			// 要求   Request
			string sArgName="";
			string sArgValue="";

			bool SoapCheckResult=true;
			SoapCheckResult = soapRequest.CheckSoapTag(SOAPActions.GetCurrentConnectionInfo);
			if (SoapCheckResult)
			{
				int nCount = soapRequest.GetArgumentCount();
				for (int i=0;i < nCount;i++)
				{
					// GetArgument fills the name and value through its ref parameters.
					soapRequest.GetArgument(i,ref sArgName,ref sArgValue);
					switch(sArgName)
					{
						case "ConnectionID":
							sKey =	sArgValue;
							break;
						default:
							break;
					}
				}

				if (sKey == null)
				{
					return (int)eErrorCode.eERR_401_INVALID_ACTION;
				}
			}
			else
			{
				return (int)eErrorCode.eERR_401_INVALID_ACTION;
			}

			// Only the exact string "0" is the known connection and gets fixed placeholder values;
			// "00" parses as a number and falls through to 706.
			if (sKey.Equals("0"))
			{
				soapResponse.SetArgument("RcsID","-1");
				soapResponse.SetArgument("AVTransportID","-1");
				soapResponse.SetArgument("ProtocolInfo","");
				soapResponse.SetArgument("PeerConnectionManager","");
				soapResponse.SetArgument("PeerConnectionID","-1");
				soapResponse.SetArgument("Direction","Output");
				soapResponse.SetArgument("Status","Unknown");
				return 0;
			}
			else
			{
				try
				{
					// Any other integer, such as "5", gives 706. A non-integer such as "abc" or ""
					// throws a FormatException, and a value such as "99999999999" throws an
					// OverflowException; both give 402.
					int nNum = Convert.ToInt32(sKey);
					return (int)eErrorCode.eERR_706_INVALID_CONNECTION_REFERENCE;
				}
				catch (Exception )
				{
					return (int)eErrorCode.eERR_402_INVALID_ARGS;
				}
			}
		}

		protected override int SendGENAResponse(string sRequest)
		{
			bool NeedNotify=false;
			string sSID="";

			// The base method handles the subscription and reports the new SID and whether an
			// initial event must follow.
			int nRet = SendGENAResponseBase(sRequest, out sSID, out NeedNotify);

			if (NeedNotify)
			{
				SetInitializeGENAEvent(sSID);
			}
			return nRet;
		}

		/// <summary>
		/// Sends the three evented state variables to the new subscriber. Returns -1 when the
		/// notify result is zero or less, and 0 otherwise.
		/// </summary>
		private int SetInitializeGENAEvent(string sSID)
		{
			int nRet = 0;
			int nNotifyResult;
			string[] Variables	= new string[3];
			string[] Values		= new string[3];

			Variables[0] = "SourceProtocolInfo";
			Values[0] = ProtocolInfo;
			Variables[1] = "SinkProtocolInfo";
			Values[1] = "";
			Variables[2] = "CurrentConnectionIDs";
			Values[2] = "0";

			nNotifyResult = SendGENAInitializeNotify(sSID,Variables,Values);
			if (nNotifyResult <= 0)
			{
				nRet = -1;
			}

			return nRet;
		}
	}

	/// <summary>
	/// Reads and writes line-based "Name: value\r\n" text kept in the inherited sBody.
	/// </summary>
	public class CMTPMessage:HTTPMessage
	{
		public CMTPMessage()
		{
		}


		/// <summary>
		/// Finds the first "request " anywhere in the body, ignoring case, and returns the rest of
		/// that line with all spaces removed. For example, "Request GET /a\r\n" gives "GET/a". It
		/// returns "" when there is no match or no CRLF after it.
		/// </summary>
		public string GetCMTPRequest()
		{
			int nRet;
			int nEndStartPos;

			string sSearch="";
			string sRet="";
			string sLowerMessage = sBody.ToLower();

			sSearch = "Request ".ToLower();
			
			if((nRet = sLowerMessage.IndexOf(sSearch,0)) >= 0)
			{
				if((nEndStartPos = sLowerMessage.IndexOf("\r\n",nRet)) >= 0)
				{
					sRet = sBody.Substring(nRet + sSearch.Length, nEndStartPos - (nRet + sSearch.Length));
					sRet = sRet.Replace(" ","");
				}
			}

			return sRet;
		}

		public void SetCMTPResponse(string sRequest)
		{
			// Appends a fixed status line to the body.
			sBody += "Response SENA/1.0\r\n";
		}

		/// <summary>
		/// Tries "\nname: " first and then "\nname:". Because a newline is required before the
		/// name, a header on the body's first line is never found. For example, a body containing
		/// "\r\nHost: a b\r\n" asked for "host" gives "ab"; a missing header gives "".
		/// </summary>
		public string GetCMTPHeaderValue(string sHeaderName)
		{
			int nRet;
			int nEndStartPos;

			string lowerheader;
			string sSearch = "";
			string sResult = "";
			string lowerbody = sBody.ToLower();

			sSearch = "\n" + sHeaderName + ": ";
			lowerheader = sSearch.ToLower();

			sSearch = "\n" + sHeaderName + ":";
			sSearch = sSearch.ToLower();

			if((nRet = lowerbody.IndexOf(lowerheader,0)) >= 0)
			{
				if((nEndStartPos = lowerbody.IndexOf("\r\n",nRet)) >= 0)
				{
					sResult = sBody.Substring(nRet + lowerheader.Length, nEndStartPos - (nRet + lowerheader.Length));
				}
			}
			else if((nRet = lowerbody.IndexOf(sSearch,0)) >= 0)
			{
				if((nEndStartPos = lowerbody.IndexOf("\r\n",nRet)) >= 0)
				{
					sResult = sBody.Substring(nRet + sSearch.Length, nEndStartPos - (nRet + sSearch.Length));
				}
			}

			sResult = sResult.Replace(" ","");
			return sResult;
		}

		public void SetCMTPHeaderValue(string sHeaderName, string sHeaderValue)
		{
			// Writes the value with no space after the colon; the second search form in
			// GetCMTPHeaderValue reads it back.
			sBody += sHeaderName + ":" + sHeaderValue + "\r\n";
		}
	}

	public class SOAPRequestParser
	{
		public SOAPRequestParser()
		{
		}

		public bool Parse(string sXML, SOAPRequest request)
		{
			// テキストリーダの作成. Text reader creation.
			System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(new System.IO.StringReader(sXML));
			// With no resolver, external DTDs and entities referenced by the XML are not fetched.
			reader.XmlResolver = null;

			// テキストリーダをタグごとのDOMに整形. Text reader to the DOM of each tag formatting.
			return FormatXml(reader, request);
		}

		/// <summary>
		/// Flattens the XML into arguments. A start tag clears the text, a text node stores its
		/// value, and each end tag stores its local name with the current text. For
		/// "&lt;u:X&gt;&lt;A&gt;1&lt;/A&gt;&lt;/u:X&gt;" this gives ("A","1") and then ("X","1"),
		/// since the text is only cleared by a start tag. An empty element such as "&lt;A/&gt;" has
		/// no end tag, so it adds no argument.
		/// </summary>
		private bool FormatXml(System.Xml.XmlTextReader reader, SOAPRequest request)
		{
			string sName="";
			string sText="";

			try
			{
				// タグごとに処理. Process for each tag.
				while(reader.Read())
				{
					switch (reader.NodeType)
					{
						case System.Xml.XmlNodeType.Element:
							if(reader.IsStartElement())
							{
								// The prefix is tested by substring, so a name such as "ns:Tag"
								// also matches "s:". When several elements match, the last one's
								// namespace overwrites the earlier ones.
								if(reader.Name.IndexOf("s:",0) >= 0)
									request.EnvelopeNameSpaceUri = reader.NamespaceURI;
								else if(reader.Name.IndexOf("u:",0) >= 0)
									request.ActionNameSpaceUri = reader.NamespaceURI;
								else if(reader.Name.IndexOf("cx:",0) >= 0)
									request.ActionNameSpaceUri = reader.NamespaceURI;
										
								if(reader.HasAttributes)
								{
									// Only an attribute written with exactly the "s:" prefix is
									// found here.
									string tmp = reader.GetAttribute("s:encodingStyle");
									if(tmp!=null)
									{
										request.EncodingStyle = tmp;
									}
								}
								
								sText = "";
							}
							break;
			
						case System.Xml.XmlNodeType.Text:
							sText = reader.Value;
							break;
			
						case System.Xml.XmlNodeType.EndElement:
							sName = reader.LocalName;
							request.SetArgument(sName, sText);
							break;
			
						case System.Xml.XmlNodeType.Attribute:
							break;
						case System.Xml.XmlNodeType.CDATA:
							break;
						case System.Xml.XmlNodeType.EntityReference:
							break;
						case System.Xml.XmlNodeType.Entity:
							break;
						case System.Xml.XmlNodeType.ProcessingInstruction:
							break;
						case System.Xml.XmlNodeType.Comment:
							break;
						case System.Xml.XmlNodeType.Document:
							break;
						case System.Xml.XmlNodeType.Whitespace:
							break;
						case System.Xml.XmlNodeType.SignificantWhitespace:
							break;
					}
				}
			}
			catch	// Parsing error.
			{
				// Malformed XML returns false, but any arguments already stored before the error
				// stay in the request.
				return false;
			}

			return true;
		}
	}
}
