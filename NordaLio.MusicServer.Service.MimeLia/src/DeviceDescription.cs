/*
 * Produces per-address UPnP device description XML files and serves them over HTTP.
 * CreateDeviceDesc copies a template file line by line. It rewrites lines that hold certain tags
 * with the address, SOAPPort, host name, UDN, AssistPort and ID values, and writes one file per
 * address under the index UPnPManager gives that address. Receive hands a raw GET or HEAD request
 * to SendResponse, which takes the address index from the URI, sends the headers and the matching
 * file over TcpSocket, and closes the socket. SOAPPort and AssistPort must be set before
 * CreateDeviceDesc, and SetSocket must be called before each Receive.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using NordaLio.MusicServer.Library.McDatabase;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// DeviceDescription の概略の説明です。
	/// </summary>
	public class DeviceDescription
	{
		private string	IPAddr;
		/// <summary>
		/// Connection for the current request; it is set by SetSocket and is closed and reset to
		/// null once a reply has been sent.
		/// </summary>
		private Socket  TcpSocket = null;
		private int PSOAPPort;
		private int PAssistPort;

		public DeviceDescription(string ipaddr)
		{
			this.IPAddr = ipaddr;
		}

		/// <summary>
		/// Closes any socket still held from an earlier call before storing the new one, so an
		/// instance holds one connection at a time.
		/// </summary>
		public void SetSocket(Socket socket,IPEndPoint ipEP)
		{
			ExceptionSocket.Close(this.TcpSocket);
			this.TcpSocket = socket;
		}
		/// <summary>
		/// Builds one description file for each entry of ipAddrs from the template file, and
		/// returns false if reading the template or writing any output file failed.
		/// </summary>
		public bool CreateDeviceDesc(string[] ipAddrs)
		{
			FileStream fs  = null;
			Byte[]     buf = new Byte[256] ;
			string     sTcpRecvdata;
			string     tempXML = "";
			int        sTcpRecvsize;
			int        idx;
			int        idx_end;
			bool       result;
			string     ipAddr="";

			result=true;
			// result is set to true only before the loop, so after one failure no later address
			// gets its file written and the method returns false.
			for (int idx_ip=0; idx_ip<ipAddrs.GetLength(0);idx_ip++)
			{
				tempXML = "";
				ipAddr = ipAddrs[idx_ip];
				try
				{
					fs = File.Open(RegEdit.GetPath(PathId.DeviceDesc_temp), FileMode.Open, FileAccess.Read, FileShare.Read) ;

					while (true) 
					{
						buf = new Byte[256] ;
						sTcpRecvsize = fs.Read(buf, 0, 256) ;
						if ( sTcpRecvsize==0 )
							break;
						sTcpRecvdata = Encoding.UTF8.GetString(buf,0,sTcpRecvsize);

						// Each pass handles one template line: the text up to and including the
						// first newline is kept, and the stream moves back so the next read starts
						// just after it. For ASCII text, a 256-byte read with the newline at index
						// 40 keeps 41 characters and seeks back 215 bytes. With no newline, the
						// whole chunk is kept as one piece.
						if ( (idx_end = sTcpRecvdata.IndexOf("\n"))<0 )
						{
							idx_end = sTcpRecvdata.Length-1;
						}
						fs.Seek( -(sTcpRecvsize-(idx_end+1)), System.IO.SeekOrigin.Current);				
						sTcpRecvdata = sTcpRecvdata.Substring(0,idx_end+1);
						// Only the first matching tag in this else-if chain is handled for a line.
						// The line is cut right after the opening tag, and the value, closing tag
						// and CRLF are appended, so whatever followed the opening tag on that line
						// is replaced.
						if ( (idx = sTcpRecvdata.IndexOf("<URLBase>",0))>=0 )
						{
							sTcpRecvdata = sTcpRecvdata.Substring(0,idx+"<URLBase>".Length);
							sTcpRecvdata = sTcpRecvdata + "http://" + ipAddr + ":" + PSOAPPort.ToString() + Define.ROOT_URL + "</URLBase>\r\n";
						}
						else if ( (idx = sTcpRecvdata.IndexOf("<friendlyName>",0))>=0 )
						{
							string Name = Dns.GetHostName();
							sTcpRecvdata = sTcpRecvdata.Substring(0,idx+"<friendlyName>".Length);
							sTcpRecvdata = sTcpRecvdata + Define.SERVERFRINDLEYNAME + " on " + Name + "</friendlyName>\r\n";
						}
						else if ( (idx = sTcpRecvdata.IndexOf("<UDN>",0))>=0 )
						{
							sTcpRecvdata = sTcpRecvdata.Substring(0,idx+"<UDN>".Length);
							// GetUDN is given the current address, so the UDN is looked up per
							// output file.
							sTcpRecvdata = sTcpRecvdata + "uuid:" + RegEdit.GetUDN(ipAddr) + "</UDN>\r\n";
						}
						else if ( (idx = sTcpRecvdata.IndexOf("<av:X_CXPort>",0))>=0 )
						{
							sTcpRecvdata = sTcpRecvdata.Substring(0,idx+"<av:X_CXPort>".Length);
							// Every port tag in this chain gets the same AssistPort value, and
							// every ID tag gets the same RegEdit.GetCXID() value.
							sTcpRecvdata = sTcpRecvdata + this.PAssistPort.ToString() + "</av:X_CXPort>\r\n";
						}
						else if ( (idx = sTcpRecvdata.IndexOf("<av:X_CXID>",0))>=0 )
						{
							sTcpRecvdata = sTcpRecvdata.Substring(0,idx+"<av:X_CXID>".Length);
							sTcpRecvdata = sTcpRecvdata + RegEdit.GetCXID() + "</av:X_CXID>\r\n";
						}
						else if ( (idx = sTcpRecvdata.IndexOf("<av:X_CZPort>",0))>=0 )
						{
							sTcpRecvdata = sTcpRecvdata.Substring(0,idx+"<av:X_CZPort>".Length);
							sTcpRecvdata = sTcpRecvdata + this.PAssistPort.ToString() + "</av:X_CZPort>\r\n";
						}
						else if ( (idx = sTcpRecvdata.IndexOf("<av:X_CZID>",0))>=0 )
						{
							sTcpRecvdata = sTcpRecvdata.Substring(0,idx+"<av:X_CZID>".Length);
							sTcpRecvdata = sTcpRecvdata + RegEdit.GetCXID() + "</av:X_CZID>\r\n";
						}
						else if ( (idx = sTcpRecvdata.IndexOf("<av:X_IXzPort>",0))>=0 )
						{
							sTcpRecvdata = sTcpRecvdata.Substring(0,idx+"<av:X_IXzPort>".Length);
							sTcpRecvdata = sTcpRecvdata + this.PAssistPort.ToString() + "</av:X_IXzPort>\r\n";
						}
						else if ( (idx = sTcpRecvdata.IndexOf("<av:X_IXzID>",0))>=0 )
						{
							sTcpRecvdata = sTcpRecvdata.Substring(0,idx+"<av:X_IXzID>".Length);
							sTcpRecvdata = sTcpRecvdata + RegEdit.GetCXID() + "</av:X_IXzID>\r\n";
						}
						else if ( (idx = sTcpRecvdata.IndexOf("<av:X_McPort>",0))>=0 )
						{
							sTcpRecvdata = sTcpRecvdata.Substring(0,idx+"<av:X_McPort>".Length);
							sTcpRecvdata = sTcpRecvdata + this.PAssistPort.ToString() + "</av:X_McPort>\r\n";
						}
						else if ( (idx = sTcpRecvdata.IndexOf("<av:X_McID>",0))>=0 )
						{
							sTcpRecvdata = sTcpRecvdata.Substring(0,idx+"<av:X_McID>".Length);
							sTcpRecvdata = sTcpRecvdata + RegEdit.GetCXID() + "</av:X_McID>\r\n";
						}
						tempXML += sTcpRecvdata;
					}
					fs.Close();
				}
				catch
				{
					result=false;
				}

				if ( result )
				{
					// GetIndexFormMyIPAddress returns 0 for an address not in IPAddressList, so
					// such an address writes the index-0 file.
					idx = UPnPManager.GetIndexFormMyIPAddress(ipAddr);
					// The old file is deleted first, so the Append stream below starts on an empty
					// file and the Seek to 0 stays at its start.
					if ( File.Exists(RegEdit.GetDeviceDescPath(idx)) )
					{
						File.Delete(RegEdit.GetDeviceDescPath(idx));
					}

					try
					{
						fs = File.Open(RegEdit.GetDeviceDescPath(idx), FileMode.Append, FileAccess.Write, FileShare.Read) ;
						if ( fs!=null )
						{
							fs.Seek(0, System.IO.SeekOrigin.Begin);
							
							// The whole rewritten text is encoded as UTF-8 and written in one
							// call.
							buf = Encoding.UTF8.GetBytes(tempXML);
							fs.Write(buf,0,buf.GetLength(0));
							fs.Close();
						}
					}
					catch
					{
						result=false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Entry point for a received request; the socket must already have been passed in through
		/// SetSocket.
		/// </summary>
		public int Receive(string sRecvdata)
		{
			return SendResponse(sRecvdata) ;
		}

		// UPnP処理(モード)のレスポンスを返す
		private int SendResponse(string sRequest)
		{
			// Returns -1 after an error reply, the header send result if that send fails, and
			// otherwise the result of the last send.
			int result=-1;
			FileStream fs = null ;
			string sMethod, sURI, sHTTPVer, sHTTPStatus ;
			string sAdditional = "";
			string sFilesize ;
			string sContentRange ;
			string sServerHead ;
			int  idx ;
			bool bHead=false ;
			string sFileName ;
			string sExt = "" ;
			int iIpIndex = -1;
			DateTime dt;
			byte[] buf;
			
			HTTPMessage httpStreaming = new HTTPMessage();
			HTTPMessage httpResponse  = new HTTPMessage();

			httpStreaming.SetAlldata(sRequest) ;
			sMethod = httpStreaming.Method;
			sHTTPVer = httpStreaming.Version;
			// Only GET and HEAD with a version that HTTPMessage.IsResponseVersion accepts are
			// served. Anything else gets a 400 reply with no body, and the connection is closed.
			if ( !HTTPMessage.IsResponseVersion(sHTTPVer) || (!sMethod.Equals("GET") && !sMethod.Equals("HEAD")) )
			{
				HTTPMessage httpError = new HTTPMessage();
				string HTTPStatus;

				HTTPStatus = "HTTP/1.1  " + UPnPError.GetErrorStatus(eErrorCode.eERR_400_BAD_REQUEST);
				httpError.SetHTTPStatus(HTTPStatus);

				httpError.SetHeaderValue("CONTENT-LENGTH","0");
				httpError.SetHeaderValue("CONNECTION","close");

				httpError.SetEndHeader();
				buf = Encoding.UTF8.GetBytes(httpError.Header);
                ExceptionSocket.Send(this.TcpSocket, buf, 0, buf.GetLength(0), SocketFlags.None);

				ExceptionSocket.Close(this.TcpSocket);
				this.TcpSocket = null;
				return -1 ;
			}
			if ( sMethod.Equals("HEAD") )
				bHead = true ;

			sURI = httpStreaming.GetUri() ;
			// The character just before the last dot is read as a one-digit address index, and the
			// text after the dot is taken as the extension. A URI ending in "Desc2.xml" gives
			// index 2 and "xml". A URI with no dot makes Substring throw, which sets the index to
			// -1, so only indexes 0 to 9 can be requested.
			idx = sURI.LastIndexOf(".");
			try 
			{
				iIpIndex = Convert.ToInt32(sURI.Substring(idx-1,1));
				sExt     = sURI.Substring(idx+1,sURI.Length-(idx+1));

			} 
			catch ( Exception ) 
			{
				iIpIndex = -1;
			}
			// An index outside IPAddressList gives an empty address and leads to the 404 reply.
			// Any extension other than xml, in any letter case, does the same.
			if ( !UPnPManager.GetMyIPAddressFromIndex(iIpIndex).Equals("") && 
				 sExt.ToLower().Equals("xml") )
			{
				sFileName = RegEdit.GetDeviceDescPath(iIpIndex);
			}
			else
			{
				HTTPMessage httpError = new HTTPMessage();
				string HTTPStatus;

				HTTPStatus = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_404_NOT_FOUND);
				httpError.SetHTTPStatus(HTTPStatus);

				httpError.SetHeaderValue("CONTENT-LENGTH","0");
				httpError.SetHeaderValue("CONNECTION","close");

				httpError.SetEndHeader();
				buf = Encoding.UTF8.GetBytes(httpError.Header);
                ExceptionSocket.Send(this.TcpSocket, buf, 0, buf.GetLength(0), SocketFlags.None);

				ExceptionSocket.Close(this.TcpSocket);
				this.TcpSocket = null;
				return -1 ;
			}

			try
			{
				// For a known index, a file that is missing or cannot be read gets a 500 reply
				// instead of 404.
				fs = File.Open(sFileName,  FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch ( Exception )
			{
				HTTPMessage httpError = new HTTPMessage();
				string HTTPStatus;

				HTTPStatus = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_500_INTERNAL_SERVER_ERROR);
				httpError.SetHTTPStatus(HTTPStatus);

				httpError.SetHeaderValue("CONTENT-LENGTH","0");
				httpError.SetHeaderValue("CONNECTION","close");

				httpError.SetEndHeader();
				buf = Encoding.UTF8.GetBytes(httpError.Header);
                ExceptionSocket.Send(this.TcpSocket, buf, 0, buf.GetLength(0), SocketFlags.None);

				ExceptionSocket.Close(this.TcpSocket);
				this.TcpSocket = null;
				return -1 ;
			}

		    sFilesize = fs.Length.ToString() ;

			dt = File.GetLastWriteTime(sFileName);
		    // sURI is no longer needed and is reused for the Last-Modified value: the file's write
		    // time in UTC followed by GMT.
		    sURI = LocalTime.GetLocalTimeString(dt.ToUniversalTime());
		    sURI += " GMT";

			sAdditional = "200 OK";
		    sHTTPStatus = "HTTP/1.1 " + sAdditional ;
			httpResponse.SetHTTPStatus(sHTTPStatus);
			httpResponse.SetHeaderValue("Content-Type", "text/xml; charset=\"utf-8\"");
			httpResponse.SetHeaderValue("Content-Length", sFilesize);
			httpResponse.SetHeaderValue("Last-Modified", sURI);

			// sContentRange is likewise reused, here for the Date header.
			sContentRange = LocalTime.GetLocalTimeString() + " GMT";
			httpResponse.SetHeaderValue("Date", sContentRange);

		    sServerHead = 	SystemInfo.GetOSVersionName() + " UPnP/1.0 " + Define.SERVERNAME;
			httpResponse.SetHeaderValue("SERVER", sServerHead);

			httpResponse.SetHeaderValue("Connection", "close");

			httpResponse.SetEndHeader();
			buf = Encoding.UTF8.GetBytes(httpResponse.Header) ;
			result = ExceptionSocket.Send(this.TcpSocket,buf,0,buf.GetLength(0), SocketFlags.None);
			// If the header cannot be sent, the file is closed but the socket is left open and
			// TcpSocket is kept, and the send result is returned.
			if ( result <= 0 )
			{
				fs.Close();
				return result ;
			}

			// A HEAD request gets the same headers, including Content-Length, but no body.
			if ( !bHead )
			{
				// The file is sent in 256-byte pieces until a read returns nothing or a send
				// returns 0 or less.
				do
				{
					buf = new Byte[256] ;
					idx = fs.Read(buf, 0, 256) ;
					if ( idx<=0 )
						break;
					result = ExceptionSocket.Send( this.TcpSocket, buf, 0, idx, SocketFlags.None );
				}while ( result>0 );
				buf = Encoding.UTF8.GetBytes("\r\n");
				result = ExceptionSocket.Send( this.TcpSocket, buf,0, buf.GetLength(0), SocketFlags.None );
			}
			if ( fs!=null )
				fs.Close();	
			ExceptionSocket.Close(this.TcpSocket);
			this.TcpSocket = null;
			
			return result ;
		}

		//////////////////////////// API ////////////////////////

		public int SOAPPort
		{
			// CreateDeviceDesc writes this value into URLBase, so it must be set before that call.
			get{return PSOAPPort;}
			set{PSOAPPort = value;}
		}
		public int AssistPort
		{
			// CreateDeviceDesc writes this value into every port tag of the template.
			get{return PAssistPort;}
			set{PAssistPort = value;}
		}
	}
}
