/*
 * Serves a UPnP ContentDirectory over a list of web radio stations. A GET returns the service
 * description file, SOAP actions are answered from the item set's station records, and event
 * subscriptions receive SystemUpdateID. Each SOAP request is queued with its socket and answered
 * on its own thread, which builds a response envelope or a UPnP fault and then closes the socket.
 * Browse and Search write DIDL-Lite text for a fixed tree: the root (0), one WebRadio container
 * (-1), its stations, and each station's programs read from its playlist through McAsxReader. When
 * resource data is asked for, each program URL is checked by CheckRes and opened with a WmfWrapper
 * to read its audio format, and AsxArray and WmfArray let EndProcess cancel or exit whatever is
 * still open.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using NordaLio.MusicServer.Library;
using NordaLio.MusicServer.Library.McDatabase;
using NordaLio.MusicServer.Library.McAsxReader;
using RenmeVex;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// Summary description for ContentDirectoryService.
	/// </summary>
	public class ContentDirectoryService : BaseService
	{
		//
		// Constants
		//

		public const string CDS_CONTENTID = "@id";
		public const string CDS_PARENTID = "@parentID";
		public const string CDS_RESTRICTED = "@restricted";
		public const string CDS_TITLE = "dc:title";
		public const string CDS_CLASSID = "upnp:class";
		public const string CDS_CHILDCOUNT = "@childCount";
		public const string CDS_SEARCHABLE = "@searchable";
		public const string CDS_RESOURCEURI = "res";
		public const string CDS_RESOURCEPROTOCOLINFO = "res@protocolInfo";
		public const string CDS_REFERENCEID = "@refID";
		public const string CDS_GENRE = "upnp:genre";
		public const string CDS_RES_CODEC = "res@av:codec";
		public const string CDS_RES_BITRATE = "res@bitrate";
		public const string CDS_RES_SIZE = "res@size";
		public const string CDS_TOTALDURATION = "av:totalDuration";
		public const string CDS_RES_DURATION = "res@duration";
		public const string CDS_RES_SAMPLEFREQUENCY = "res@sampleFrequency";
		public const string CDS_RES_BITSPERSAMPLE = "res@bitsPerSample";
		public const string CDS_RES_NRAUDIOCHANNELS = "res@nrAudioChannels";
		public const string CDS_CREATOR = "dc:creator";
		public const string CDS_DATE = "dc:date";
		public const string CDS_ORIGINALTRACKNUMBER = "upnp:originalTrackNumber";
		public const string CDS_ORIGINALFILEFORMAT = "av:originalFileFormat";
		public const string CDS_ORIGINALCODEC = "av:originalCodec";
		public const string CDS_ARTIST = "upnp:artist";
		public const string CDS_SEARCHCLASS = "upnp:searchClass";
		public const string CDS_SEARCHCLASS_INCLUDEDERIVED = "upnp:searchClass@includeDerived";
		public const string CDS_ALBUM = "upnp:album";
		public const string CDS_CXEVENTINGURL = "av:cxEventingURI";
		/// <summary>
		/// Class ids written as upnp:class. Root and WebRadio are plain containers, stations use
		/// CX_MUSICTSTATION_CLASSID and programs use CX_MUSICTPROGRAM_CLASSID. The first four ids
		/// also form the searchClass list and the accepted Search criteria.
		/// </summary>
		public const string CONTAINER_CLASSID = "object.container";
		public const string ALBUM_CLASSID = "object.container.album";
		public const string MUSICALBUM_CLASSID = "object.container.album.musicAlbum";
		public const string MUSICARTIST_CLASSID = "object.container.person.musicArtist";
		public const string MUSICTRACK_CLASSID = "object.item.audioItem.musicTrack";
		public const string AV_MUSICTRACK_CLASSID = "object.item.audioItem.musicTrack.avMusicTrack";
		public const string CX_MUSICTSTATION_CLASSID = "object.container.album.musicAlbum.cxMusicStation";
		public const string CX_MUSICTPROGRAM_CLASSID = "object.item.audioItem.audioBroadcast.cxAudioBroadcast";
		private const int DEFAULT_PROPERTY_COUNT = 10;
		/// <summary>
		/// Internal ids: 0 is the root and -1 is the single WebRadio container, which clients see
		/// as WEBRADIO_CONTAINER_CDS_ID. Stations use their database ObjectID.
		/// </summary>
		private const int ROOT_CONTAINER_ID = 0;
		private const int WEBRADIO_CONTAINER_ID = -1;
		private const string WEBRADIO_CONTAINER_CDS_ID = "webradio_all";
		private const string WEBRADIO_CONTAINER_NAME = "WebRadio";
		/// <summary>
		/// Number of times Open2 is tried on a program's first URL before falling back to its
		/// second. An UnauthorizedAccessException on the second try can add one more, as traced in
		/// SetBrowseResponse.
		/// </summary>
		private const int CDS_WMF_OPEN_RETRY_COUNT = 2;

		//
		// Members
		//

		// ContentDirectory DB
		private int SystemUpdateID;
		/// <summary>
		/// Backs ItemSet. Its WebRadio collection is filtered afresh on every Browse and Search, so
		/// station changes show on the next request.
		/// </summary>
		private DataItemSet PItemSet;

		// media Info
		private int PMediaPort;
		/// <summary>
		/// PSENAPort and PMediaPort back SENAPort and MediaPort, the ports placed in each program's
		/// eventing URL and res URL.
		/// </summary>
		private int PSENAPort;
		
		// Default properties
		private string[] PropertyArray = new string[] {CDS_CONTENTID,
														  CDS_PARENTID,
														  CDS_CHILDCOUNT,
														  CDS_RESTRICTED,
														  CDS_REFERENCEID,
														  CDS_SEARCHABLE,
														  CDS_TITLE,
														  CDS_CLASSID,
														  CDS_SEARCHCLASS,
														  CDS_SEARCHCLASS_INCLUDEDERIVED,
														  CDS_DATE,
														  CDS_GENRE,
														  CDS_CREATOR,
														  CDS_ALBUM,
														  CDS_ORIGINALTRACKNUMBER,
														  CDS_ARTIST,
														  
														  CDS_RESOURCEURI,
														  CDS_RESOURCEPROTOCOLINFO,
														  CDS_RES_BITRATE,
														  CDS_RES_SIZE,
														  CDS_RES_DURATION,
														  CDS_RES_SAMPLEFREQUENCY,
														  CDS_RES_BITSPERSAMPLE,
														  CDS_RES_NRAUDIOCHANNELS};

		/// <summary>
		/// Players created while probing streams. One is added only when
		/// WmfControl.GetExitControl() is not NotExit. ClearWmf drops entries whose opened URL
		/// reads null or throws, and TerminateWmf exits those left at shutdown.
		/// </summary>
		private ArrayList WmfArray = new ArrayList();

		// Asx array
		private ArrayList AsxArray = new ArrayList();

		// response control
		private bool TerminateResponse = false;

		//
		// SOAP Send Response Thread object
		//
		private bool TerminateSOAPSendThread;
		/// <summary>
		/// Hands requests from the listener to worker threads. SendSOAPResponse adds one entry and
		/// starts one thread, and each thread removes one entry.
		/// </summary>
		private Queue SOAPRequestInfoQueue;
		/// <summary>
		/// Captures the socket and request text when the request is queued. The worker then answers
		/// on that socket and not on TcpSocket, which SetSocket replaces for the next connection.
		/// </summary>
		private struct RequestInfo
		{
			public Socket	socket;
			public IPEndPoint	endPoint;
			public string	requestData;

			public RequestInfo(Socket socketValue, IPEndPoint endPointValue, string requestDataValue)
			{
				this.socket = socketValue;
				this.endPoint = endPointValue;
				this.requestData = requestDataValue;
			}
		}

		//
		// TCP/IP communication members
		//

		private IPEndPoint LocalEndPoint;

		//
		// Constracts
		//

		/// <summary>
		/// Constractor
		/// </summary>
		/// <param name="ipaddr"></param>
		public ContentDirectoryService(string ipaddr):base(ipaddr)
		{
			// Starts at 0. It is reported by GetSystemUpdateID, in every Browse and Search
			// UpdateID, and in the first event for each new subscription.
			SystemUpdateID = 0;

			// send response Thread control object
			TerminateSOAPSendThread = false;
			// Synchronized because the listener thread enqueues while worker threads check Count
			// and dequeue at the same time.
			SOAPRequestInfoQueue = Queue.Synchronized(new Queue());
		}
		
		/// <summary>
		/// Procedure to end
		/// </summary>
		public override void EndProcess()
		{
			// Set first so Browse loops already running stop reading playlist entries and finish
			// with items that lack resource data.
			TerminateResponse = true;
			
			// Cancels playlist reads still in progress before the players are waited on and
			// exited.
			TerminateAsx();
			
			TerminateWmf();

			// terminate all SOAP send Thread Object
            TerminateSOAPSendThread = true;
			// A worker thread that starts after the flag is set and still finds a request closes
			// that socket without answering. Clearing the queue leaves later threads nothing to
			// take.
			if (SOAPRequestInfoQueue.Count > 0)
			{
				SOAPRequestInfoQueue.Clear();
			}
		}



		#region - Implimentation of Socket -
		
		/// <summary>
		/// copy of socket instanse
		/// </summary>
		/// <param name="socket"></param>
		/// <param name="ipEP"></param>
		/// <returns></returns>
		public override bool SetSocket(Socket socket, IPEndPoint ipEP)
		{
			// Keeps the socket and endpoint in base-class fields for the next Send*Response call.
			// Always returns true.
			TcpSocket = socket;
			GENAEndPoint = ipEP;
			return true;
		}
		#endregion
		
		#region - GET Response proccess methods -

		/// <summary>
		/// Serves only the service description file. A URI without the description path gets a 404
		/// with an empty body, and an unreadable file gets a 500; both close the socket. With bHead
		/// set, only the headers are sent. Returns the last send result, or -1 on the error paths.
		/// </summary>
		protected override int SendGetResponse(string sRequest, bool bHead)
		{
			int iRet = -1;
			FileStream fstream = null;
			System.Text.Encoding encoding = System.Text.Encoding.UTF8;
			byte[] ByStr;
			String PathName, Str, Content_Length;
			String sver;
			String Server;
			String Date;
			String sLastmodified;
			DateTime lastmodified;
			HTTPMessage data = new HTTPMessage();
			HTTPMessage sendData = new HTTPMessage();
			
			data.SetAlldata(sRequest);
			sver = data.Version;
			PathName = data.GetUri();

			// Matched case-insensitively as a substring, so a URI with a prefix or a query string
			// still counts as the description request.
			if(PathName.ToLower().IndexOf(@"/Mcrew/MediaServer/ContentDirectory.xml".ToLower()) >= 0)
			{
				// From here on, PathName is the local file path read from RegEdit, not the request
				// URI.
				PathName = RegEdit.GetPath(PathId.CDSDesc);
			}
			else
			{
				HTTPMessage data404 = new HTTPMessage();
				String Str404;

				// The 404 reply is headers only, with CONTENT-LENGTH 0, and the method ends
				// without opening any file.
				Str404 = @"HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_404_NOT_FOUND);
				data404.SetHTTPStatus(Str404);
				data404.SetHeaderValue("CONTENT-LENGTH", "0");
				data404.SetHeaderValue("CONNECTION", "close");
				data404.SetEndHeader();
				ByStr = encoding.GetBytes(data404.Header);
				ExceptionSocket.Send(TcpSocket, ByStr, 0, ByStr.GetLength(0), SocketFlags.None);
				ExceptionSocket.Close(TcpSocket);
				return -1;
			}
			
			try
			{
				// FileShare.Read lets other readers open the description file while it is being
				// sent.
				fstream = File.Open(PathName, FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch (Exception /*e*/)
			{
				HTTPMessage data500 = new HTTPMessage();
				String Str500;

				Str500 = @"HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_500_INTERNAL_SERVER_ERROR);
				data500.SetHTTPStatus(Str500);
				data500.SetHeaderValue("CONTENT-LENGTH", "0");
				data500.SetHeaderValue("CONNECTION", "close");
				data500.SetEndHeader();
				ByStr = encoding.GetBytes(data500.Header);
				ExceptionSocket.Send(TcpSocket, ByStr, 0, ByStr.GetLength(0), SocketFlags.None);
				ExceptionSocket.Close(TcpSocket);
				TcpSocket = null;
				return -1;
			}

			// CONTENT-LENGTH is the file length in bytes, taken before any body bytes are read.
			Content_Length = fstream.Length.ToString();
			// The last write time is converted to UTC before formatting, which matches the GMT
			// suffix added to the header.
			lastmodified = File.GetLastWriteTime(RegEdit.GetPath(PathId.CDSDesc));
			sLastmodified = LocalTime.GetLocalTimeString(lastmodified.ToUniversalTime());

			//Create header
			Str = @"HTTP/1.1 200 0K";
			sendData.SetHTTPStatus(Str);
			sendData.SetHeaderValue("CONTENT-TYPE", "text/xml; charset=\"utf-8\"");
			sendData.SetHeaderValue("CONTENT-LENGTH", Content_Length);
			sendData.SetHeaderValue("LAST-MODIFIED", sLastmodified + " GMT");

			Date = LocalTime.GetLocalTimeString() + " GMT";
			sendData.SetHeaderValue("Date", Date);
			Server = SystemInfo.GetOSVersionName() + " UPnP/1.0 Mcrew-Webradio-Server/1.0";
			sendData.SetHeaderValue("SERVER", Server);
			sendData.SetHeaderValue("CONNECTION", "close");
			sendData.SetEndHeader();
			Str = sendData.Header;
			ByStr = encoding.GetBytes(Str);
			iRet = ExceptionSocket.Send(TcpSocket, ByStr, 0, ByStr.GetLength(0), SocketFlags.None);
			// If the header send fails, the method returns that result at once and sends no body.
			if ( iRet <= 0 )
				return (iRet);

			if (!bHead)
			{
				int readLen;
				
				// Copies the file 256 bytes at a time. The loop ends at end of file or as soon as
				// a send returns zero or less.
				do
				{
					ByStr = new byte[256];
					readLen = fstream.Read(ByStr, 0, 256);
					if( readLen <= 0 )
					{
						break;
					}
					iRet = ExceptionSocket.Send(TcpSocket, ByStr, 0, readLen, SocketFlags.None);

				} while( iRet > 0 );

				ByStr = encoding.GetBytes("\r\n");
				iRet = ExceptionSocket.Send(TcpSocket, ByStr, 0, ByStr.GetLength(0), SocketFlags.None);
			}

			if (fstream != null)
				fstream.Close();

			// The socket is closed and TcpSocket cleared whether or not the whole body was sent,
			// since every reply says CONNECTION close.
			ExceptionSocket.Close(TcpSocket);
			TcpSocket = null;
			return (iRet);

		}

		#endregion


		#region - SOAP Request Response Process methods -


		/// <summary>
		/// Clear unused Wmf instance
		/// </summary>
		private void ClearWmf()
		{
			// Removes entries that are null, whose Get_openedURL returns null, or that throw when
			// asked. After RemoveAt the index steps back so the entry shifted into slot i is
			// checked; with [dead, live], the dead entry goes and the live one is tested next.
			WmfWrapper wmfPlayer = null;
			string url = "";

			// the opened URL is null after wmfPlayer.Close().

			for (int i = 0; i < WmfArray.Count; i++)
			{
				wmfPlayer = (WmfWrapper)WmfArray[i];
				if (wmfPlayer != null)
				{
					try
					{	
						url = wmfPlayer.Get_openedURL();
						if (url == null)
						{
							WmfArray.RemoveAt(i);
							i--;
						}
					}
					catch(Exception)
					{
						WmfArray.RemoveAt(i);
						i--;
					}
				}
				else
				{
					WmfArray.RemoveAt(i);
					i--;
				}
			}
		}

		/// <summary>
		/// Clear unused AsxReader instance
		/// </summary>
		private void ClearAsx()
		{
			// Keeps only readers that are still open, so TerminateAsx later visits only readers
			// that may need cancelling. Uses the same index step-back as ClearWmf.
			McAsxReader asxReader = null;

			for (int i = 0; i < AsxArray.Count; i++)
			{
				asxReader = (McAsxReader)AsxArray[i];
				if (asxReader != null)
				{
					if (!asxReader.IsOpened)
					{
						AsxArray.RemoveAt(i);
						i--;
					}
				}
				else
				{
					AsxArray.RemoveAt(i);
					i--;
				}
			}
		}

		/// <summary>
		/// Procedure to respons SOAP reqest
		/// </summary>
		/// <param name="sRequest"></param>
		/// <returns></returns>
		protected override int SendSOAPResponse(string sRequest)
		{
			// Pruning here, once per request, keeps WmfArray and AsxArray from growing with every
			// Browse. The method returns 0 before any reply is sent; the real result stays on the
			// worker thread.
			ClearWmf();
			ClearAsx();

			RequestInfo info = new RequestInfo(TcpSocket, (IPEndPoint)TcpSocket.RemoteEndPoint, sRequest);
			SOAPRequestInfoQueue.Enqueue(info);

			//Start SOAP Send Thread
			Thread newThread = new Thread(new ThreadStart(SendSOAPResponseProc));
			newThread.Name = "LocalSOAPスレッド";
			newThread.Start();

			return 0;
		}

		/// <summary>
		/// Procurement to respons SOAP reqest Thread
		/// </summary>
		private void SendSOAPResponseProc()
		{
			// Takes the oldest queued request, which need not be the one queued by the call that
			// started this thread. Each thread handles at most one request and then ends.
			if (SOAPRequestInfoQueue.Count > 0)
			{
				RequestInfo reqInfo = (RequestInfo)SOAPRequestInfoQueue.Dequeue();
				if (!TerminateSOAPSendThread)
				{
					RealSendSOAPResponse(reqInfo.socket, reqInfo.requestData);
				}
				else
				{
					ExceptionSocket.Close(reqInfo.socket);
				}
			}
		}

		/// <summary>
		///  RealProcedure to respons SOAP reqest
		/// </summary>
		/// <param name="tcpSocket"></param>
		/// <param name="sRequest"></param>
		/// <returns></returns>
		private int RealSendSOAPResponse(Socket tcpSocket, string sRequest)
		{
			// Parses the request and dispatches on the SOAP action name. Then sends either a
			// success envelope or a UPnP fault, header first and body second, and closes the
			// socket. Returns the last send result.
			SOAPRequest request = new SOAPRequest();
			SOAPResponse response = new SOAPResponse();
			string sAction,buff,ContentType,Date,Server,EncodingStyle,EnvelopeNameSpaceUri,NameSpaceUri;
			int iRet;
			int iRetVal = -1;
			eErrorCode errorCode;

			// keep end point info 
			LocalEndPoint = (IPEndPoint)tcpSocket.LocalEndPoint;

			// LocalEndPoint, saved just above, is a shared field that GetProgramProperty reads to
			// put this host's address into res and eventing URLs. A request that cannot be parsed
			// goes straight to the fault path with 401.
			if(!request.SetAlldata(sRequest))
			{
				errorCode = eErrorCode.eERR_401_INVALID_ACTION;
			}
			else
			{
				bool bOK = true;
				String RequestString;
				
				RequestString = request.XML;
				int ContentLength = request.GetContentLength();
				ContentType = request.GetContentType();
				sAction = request.GetSOAPAction(ServiceType.ContentDirectory);
				EncodingStyle = request.EncodingStyle;
				EnvelopeNameSpaceUri = request.EnvelopeNameSpaceUri;
				NameSpaceUri = request.ActionNameSpaceUri;

				// The envelope repeats the request's namespace and encodingStyle. Its closing tags
				// are written only on the success path below, because the fault path builds a
				// fresh envelope.
				response.SetStartEnvelope(EnvelopeNameSpaceUri);
				response.SetEncodingStyle(EncodingStyle);
				response.SetStartBody();
				response.SetStartSOAPAction(sAction, "urn:schemas-upnp-org:service:ContentDirectory:1");

				// Action names must match exactly. An unknown action, or a request whose tags fail
				// CheckSoapTag, gives 401.
				if (sAction.CompareTo("GetSearchCapabilities") == 0)
				{
					bOK = request.CheckSoapTag(SOAPActions.GetSearchCapabilities);
					
					if (bOK)
					{
						// Only upnp:class is advertised, which is the only property
						// SetSearchCriteriaResult searches on.
						response.SetArgument("SearchCaps", CDS_CLASSID);
						errorCode = eErrorCode.eERR_200_OK;
					}
					else
					{
						errorCode = eErrorCode.eERR_401_INVALID_ACTION;
					}
				}
				else if (sAction.CompareTo("GetSortCapabilities") == 0)
				{
					bOK = request.CheckSoapTag(SOAPActions.GetSortCapabilities);

					if (bOK)
					{
						response.SetArgument("SortCaps", "");
						errorCode = eErrorCode.eERR_200_OK;
					}
					else
					{
						errorCode = eErrorCode.eERR_401_INVALID_ACTION;
					}
				}
				else if (sAction.CompareTo("Browse") == 0)
				{
					// Browse and Search return an eErrorCode as int and add their output arguments
					// to the response only when they return 200.
					errorCode = (eErrorCode)SetBrowseResponse(request, ref response);
				}
				else if (sAction.CompareTo("Search") == 0)
				{
					errorCode = (eErrorCode)SetSearchResponse(request, ref response);
				}
				else if (sAction.CompareTo("GetSystemUpdateID") == 0)
				{
					bOK = request.CheckSoapTag(SOAPActions.GetSystemUpdateID);

					if (bOK)
					{
						response.SetArgument("Id", SystemUpdateID.ToString());
						errorCode = eErrorCode.eERR_200_OK;
					}
					else
					{
						errorCode = eErrorCode.eERR_401_INVALID_ACTION;
					}
				}
				else
				{
					errorCode = eErrorCode.eERR_401_INVALID_ACTION;
				}
			}

			if (errorCode == eErrorCode.eERR_200_OK)
			{
				string sOK = @"HTTP/1.1 200 OK";
				string ssOK;
				byte []ByStr;
				System.Text.Encoding encoding = System.Text.Encoding.UTF8;
				
				response.SetEndSOAPAction();
				response.SetEndBody();
				response.SetEndEnvelope();
				// The body is encoded first so that CONTENT-LENGTH is its UTF-8 byte count, not
				// its character count; a title with one 'é' adds two bytes.
				buff = response.XML;

				ByStr = encoding.GetBytes(buff);
				ssOK = encoding.GetString(ByStr);

				iRetVal = ByStr.GetLength(0);
				
				// HTTP Header
				response.SetHTTPStatus(sOK);
				response.SetHeaderValue("CONTENT-TYPE", "text/xml; charset=\"utf-8\"");
				response.SetHeaderValue("CONTENT-LENGTH",iRetVal.ToString()); // the length of Boby
				response.SetHeaderValue("CONNECTION", "close");
				Date = LocalTime.GetLocalTimeString() + " GMT";
				response.SetHeaderValue("Date", Date);

				Server = SystemInfo.GetOSVersionName() + " UPnP/1.0 Mcrew-Webradio-Server/1.0";
				response.SetHeaderValue("SERVER",Server);

				response.SetHeaderValue("EXT","");
				response.SetEndHeader();
				buff = response.Header;
				byte []ByStr2 = encoding.GetBytes(buff);
			
				// Send Header
				iRet = ExceptionSocket.Send(tcpSocket, ByStr2, 0, ByStr2.GetLength(0), SocketFlags.None);
				// The header goes out before the body; if that send fails, the method returns at
				// once.
				if ( iRet <= 0 )
					return (iRet);

				// Send entity Boby
				iRet = ExceptionSocket.Send(tcpSocket, ByStr, 0, ByStr.GetLength(0), SocketFlags.None);

			}
			else
			{
				// The fault always uses the standard SOAP envelope and encoding URIs with
				// faultcode s:Client. It takes the HTTP status, the numeric error code and the
				// description from UPnPError for the same eErrorCode.
				SOAPErrorResponse response1 = new SOAPErrorResponse();
				System.Text.Encoding encoding = System.Text.Encoding.UTF8;

				string sErrOk = @"HTTP/1.1 " + UPnPError.GetErrorStatus(errorCode);

				response1.SetStartEnvelope("http://schemas.xmlsoap.org/soap/envelope/");
				response1.SetEncodingStyle("http://schemas.xmlsoap.org/soap/encoding/");
				response1.SetStartBody();

				response1.SetStartFault();
				response1.SetArgument("faultcode", "s:Client");
				response1.SetArgument("faultstring", "UPnPError");

				response1.SetStartDetail();
				response1.SetStartUPnPError();

				response1.SetArgument("errorCode", UPnPError.GetErrorCode(errorCode).ToString());
				response1.SetArgument("errorDescription", UPnPError.GetErrorDescription(errorCode));			

				response1.SetEndUPnPError();
				response1.SetEndDetail();
				response1.SetEndFault();

				response1.SetEndBody();
				response1.SetEndEnvelope();
				buff = response1.XML;

				byte []ByStr = encoding.GetBytes(buff);
				string ssErr = encoding.GetString(ByStr);

				iRetVal = ByStr.GetLength(0);

				response1.SetHTTPStatus(sErrOk);
				response1.SetHeaderValue("EXT","");
				response1.SetHeaderValue("CONTENT-TYPE","text/xml; charset=\"utf-8\"");
				response1.SetHeaderValue("CONTENT-LENGTH", iRetVal.ToString());
				Date = LocalTime.GetLocalTimeString() + " GMT";
				response1.SetHeaderValue("Date", Date);
				Server = SystemInfo.GetOSVersionName() + " UPnP/1.0 Mcrew-Webradio-Server/1.0";
				response1.SetHeaderValue("SERVER",Server);

				response1.SetHeaderValue("CONNECTION", "close");
				response1.SetEndHeader();
				buff = response1.Header;

				byte[] ByStr2 = encoding.GetBytes(buff);
				iRet = ExceptionSocket.Send(tcpSocket, ByStr2, 0, ByStr2.GetLength(0), SocketFlags.None);
				if (iRet <= 0)
					return(iRet);
				iRet = ExceptionSocket.Send(tcpSocket, ByStr, 0, ByStr.GetLength(0), SocketFlags.None);
			}

			// Every completed reply closes the connection, as its CONNECTION close header
			// announces.
			ExceptionSocket.Close(tcpSocket);
			tcpSocket = null;
			return(iRet);
		}



		#endregion
		
		
		#region - GENA implimentation methods -

		/// <summary>
		/// The base class answers the subscription. Only when it reports a new SID does this
		/// service send that subscriber an initial event with SystemUpdateID.
		/// </summary>
		protected override int SendGENAResponse(string argRequest)
		{
			bool isNewId;
			string sid;
			
			int ret = SendGENAResponseBase(argRequest, out sid, out isNewId);

			if (isNewId == true)
			{
				this.SetSystemUpdateIDInitialize(sid);
			}
		
			return ret;
		}

		/// <summary>
		/// Sends one initial event to subscriber sSID, carrying the single variable SystemUpdateID
		/// and its current value. Returns 0 when the send reports more than zero, otherwise -1.
		/// </summary>
		private int SetSystemUpdateIDInitialize(string sSID)
		{
			int iRetVal = 0;
			int iRet;

			string[] argv1 = new string[1];
			string[] argv2 = new string[1];
			argv1[0] = "SystemUpdateID";
			argv2[0] = SystemUpdateID.ToString();
			
			iRet = SendGENAInitializeNotify(sSID, argv1, argv2);

			if (iRet <= 0)
			{
				iRetVal = -1;
			}

			return iRetVal;
		}

		/// <summary>
		/// Returns -1 without sending anything when Id equals the stored value. Otherwise it stores
		/// Id and sends a SystemUpdateID event, returning -1 if that send reports zero or less.
		/// </summary>
		private int SetSystemUpdateID(int Id)
		{
			int iRetVal = 0;
			int iRet;

			if (SystemUpdateID != Id)
			{
				string[] argv1 = new string[1];
				string[] argv2 = new string[1];
				argv1[0] = "SystemUpdateID";
				argv2[0] = SystemUpdateID.ToString();
				SystemUpdateID = Id;

				iRet = SendGENANotify(argv1, argv2);

				if (iRet <= 0)
				{
					iRetVal = -1;
				}
			}
			else
			{
				iRetVal = -1;
			}

			return iRetVal;
		}

		#endregion

		#region - Browse/Search Response procedure -
		
		/// <summary>
		/// Get Response of the Browse Method
		/// </summary>
		/// <param name="soapReuest"></param>
		/// <param name="soapResponse"></param>
		/// <returns></returns>
		private int SetBrowseResponse(SOAPRequest soapReuest, ref SOAPResponse soapResponse)
		{
			// Handles Browse. It reads the arguments by name, validates them, filters the
			// stations, resolves ObjectID and parses Filter. It then builds DIDL-Lite text for one
			// object (BrowseMetadata) or for its children (BrowseDirectChildren). Output arguments
			// are added only on success.
			string browseFlag = null;
			string sObjectId = null;
			string sFilter = "";
			string sStartIndex = null;
			string sReqCount = null;
			string sSortCriteria = "";

			int startIdx;
			int reqCount;
			int ObjectId;
			int internalId;
			bool resExist = false;
			
			// temp values
			int idx;
			string argName = "";
			string argValue = "";

			// response
			string Result = "";
			string NumberReturned = "";
			string TotalMatches = "";
			string UpdateID = "";

			ArrayList properties = new ArrayList();

			int iArgCount;

			bool bOK = true;

			bOK = soapReuest.CheckSoapTag(SOAPActions.Browse);

			if(bOK)
			{
				for(iArgCount = soapReuest.GetArgumentCount(), idx = 0; idx < iArgCount; idx++)
				{
					soapReuest.GetArgument(idx, ref argName, ref argValue);
					switch(argName)
					{
						case "BrowseFlag":
							browseFlag = argValue;
							break;
						case "Filter":
							sFilter = argValue;
							break;
						case "StartingIndex":
							sStartIndex = argValue;
							break;
						case "ObjectID":
							sObjectId = argValue;
							break;
						case "RequestedCount":
							sReqCount = argValue;
							break;
						case "SortCriteria":
							sSortCriteria = argValue;
							break;
						default:
							break;
					}
				}

				// BrowseFlag, StartingIndex, ObjectID and RequestedCount must be present, though
				// an empty value still counts as present. Filter and SortCriteria default to
				// empty.
				if ((browseFlag == null) || (sStartIndex == null) || (sObjectId == null) || (sReqCount == null))
				{
					return (int)eErrorCode.eERR_401_INVALID_ACTION;
				}
			}
			else
			{
				return (int)eErrorCode.eERR_401_INVALID_ACTION;
			}

			// Any flag other than the two Browse modes gives 402.
			if ((browseFlag.Equals("")) || 
				((!browseFlag.Equals("BrowseMetadata")) && (!browseFlag.Equals("BrowseDirectChildren"))))
			{
				return (int)eErrorCode.eERR_402_INVALID_ARGS;
			}

			// An empty StartingIndex means 0. Non-numeric or negative values give 402.
			if (sStartIndex.Equals(""))
			{
				startIdx = 0;
			}
			else
			{
				try
				{
					startIdx = Convert.ToInt32(sStartIndex);
				}
				catch
				{
					return (int)eErrorCode.eERR_402_INVALID_ARGS;
				}

				if (startIdx < 0)
				{
					return (int)eErrorCode.eERR_402_INVALID_ARGS;
				}
			}

			// An empty RequestedCount becomes 0, which the child builders treat as all remaining
			// entries.
			if (sReqCount.Equals(""))
			{
				reqCount = 0;
			}
			else
			{
				try
				{
					 reqCount = Convert.ToInt32(sReqCount);
				}
				catch
				{
					return (int)eErrorCode.eERR_402_INVALID_ARGS;
				}
			}

			Filter filter = new Filter("Not IsNull( URL )");
			filter &= new Filter(PropertyID.URL, FilterOp.Like, "http://") | new Filter(PropertyID.URL, FilterOp.Like, "https://");

			DataItemCollection dataCollection = ItemSet.WebRadio.GetConditionalCollection(filter, "");

			// ObjectId is invalid format
			if (!ParseObjectId(dataCollection, sObjectId, out internalId, out idx))
			{
				// An ObjectID that is not the root, WebRadio, a listed station or a well-formed
				// program id gives 701.
				return (int)eErrorCode.eERR_701_NO_SUCH_OBJ;
			}

			// ParseObjectId sets idx to a program's order within its station, or -1 for a
			// container, so a program id makes resExist true.
			if (idx != -1)
			{
				resExist = true;
			}
			
			bool propertyFilter = false;
			// properties receives the element and attribute names to write, in output order.
			// propertyFilter becomes true when the filter is "*" or names something starting with
			// "res", and it decides whether streams are probed.
			ParseCSVToVector(sFilter, ref properties, ref propertyFilter);

			eErrorCode errorCode = eErrorCode.eERR_200_OK;

			#region Result initialize
			
			// DIDL-Lite is sent as text inside a SOAP argument, so its markup is written
			// pre-escaped as &lt; and &gt;.
			Result += "&lt;DIDL-Lite\n";
			Result += "  xmlns:dc=\"http://purl.org/dc/elements/1.1/\"\n";
			Result += "  xmlns:upnp=\"urn:schemas-upnp-org:metadata-1-0/upnp/\"\n";
			Result += "  xmlns=\"urn:schemas-upnp-org:metadata-1-0/DIDL-Lite/\"\n";
			
			string sParse = "";
			if (browseFlag.CompareTo("BrowseMetadata") == 0)
			{
				if (!resExist)
				{
					// Root, WebRadio and stations are containers whose values come from the
					// database alone.
					errorCode = (eErrorCode)SetBrowseMeataDataResult(dataCollection, internalId, properties,
						ref sParse, ref NumberReturned, ref TotalMatches, ref UpdateID);
				}
				else
				{
					// A program is read again from its station's playlist on every request; no
					// program data is kept between requests.
					RenmeVex.WmfWrapper wmfPlayer = null;
					string sRes1 = "";
					string sRes2 = "";
					bool retry = false;
					bool warning = true;
					bool itemSkip = false;
					bool accessRetry = true;
					McAsxReader reader = new McAsxReader();

					// OpenASX returns the program count, or -1 on failure.
					int maxReader = OpenASX(dataCollection, reader, internalId);

					// The order must be below the program count. With 3 programs, orders 0 to 2
					// are valid and order 3 gives 701.
					if ((idx < maxReader) && (maxReader != -1))
					{
						if (!TerminateResponse)
						{
							sRes1 = reader.GetASXref(idx);
							sRes2 = reader.GetASXref2(idx);

							// With both references null, the item is still returned, but built
							// without resource data by the else branch below. The same happens
							// once shutdown has begun.
							if ((sRes1 == null) && (sRes2 == null))
							{
								itemSkip = true;
							}
						}
						else
						{
							itemSkip = true;
						}

						// Streams are opened only when the filter asks for resource data;
						// otherwise the reduced item is built without any network access.
						if (!itemSkip && propertyFilter != false)
						{
							try
							{
								wmfPlayer = new WmfWrapperClass();

								lock (WmfArray)
								{
									// The player is tracked only when WmfControl allows exit
									// handling, so that TerminateWmf can reach it at shutdown.
									if (WmfControl.GetExitControl() != WmfExitControl.NotExit)
									{
										WmfArray.Add(wmfPlayer);
									}
								}

								wmfPlayer.Init(RegEdit.GetProxyHostIE(), RegEdit.GetProxyPortIE(), false);
								// Success breaks out with retry false. COMException,
								// FileNotFoundException and any other general exception try again.
								// ApplicationException, thrown when CheckRes rejects the URL,
								// stops at once. An UnauthorizedAccessException on the second try
								// resets i to 0 once: a COMException at i 0 followed by
								// UnauthorizedAccess at i 1 gives a third try.
								for (int i = 0; i < CDS_WMF_OPEN_RETRY_COUNT; ++i)
								{
									retry = false;
									warning = true;

									try
									{
										if (!CheckRes(sRes1))
										{
											throw new ApplicationException("Server cannot play.");
										}

										wmfPlayer.Open2(sRes1, Define.WMF_TIMEOUT);
										
										// Only L16 streams get the overload that reads format,
										// size and duration from the player; other streams get the
										// reduced item.
										if (HTTPMediaServer.IsAudioL16(wmfPlayer))
										{
											errorCode = (eErrorCode)SetBrowseMeataDataResult(reader, wmfPlayer, internalId, idx,
												properties, ref sParse, ref NumberReturned, ref TotalMatches, ref UpdateID);
										}
										else
										{
											errorCode = (eErrorCode)SetBrowseMeataDataResult(reader, internalId, idx,
												properties, ref sParse, ref NumberReturned, ref TotalMatches, ref UpdateID);
										}

										// Closed only after the item is written, because
										// GetProgramProperty reads the title, format and URL from
										// the open player.
										wmfPlayer.Close();
										break;
									}
									catch (COMException)
									{
										retry = true;
										continue;
									}
									catch (FileNotFoundException)
									{
										retry = true;
										warning = false;
										continue;
									}
									catch (ApplicationException)
									{
										retry = true;
										break;
									}
									catch (UnauthorizedAccessException)
									{
										retry = true;
										
										if (accessRetry)
										{
											if (i == 1)
											{
												i = 0;
											}
											
											accessRetry = false;
										}

										continue;
									}
									catch (Exception /*e*/)
									{
										retry = true;
										warning = false;
										continue;
									}
								}

								// retry is still true when no attempt succeeded. The second URL
								// then gets one try, and if that also fails, or there is no second
								// URL, the reduced item is written instead.
								if (retry)
								{
									if (sRes2 != null)
									{
										retry = false;
										warning = true;

										try
										{
											if (!CheckRes(sRes2))
											{
												// Thrown as COMException so that the catch below
												// marks the attempt failed; on the first URL, the
												// same rejection ended the retry loop instead.
												throw new COMException("Server cannot play.");
											}

											wmfPlayer.Open2(sRes2, Define.WMF_TIMEOUT);
											
											if (HTTPMediaServer.IsAudioL16(wmfPlayer))
											{
												errorCode = (eErrorCode)SetBrowseMeataDataResult(reader, wmfPlayer, internalId, idx,
													properties, ref sParse, ref NumberReturned, ref TotalMatches, ref UpdateID);
											}
											else
											{
												errorCode = (eErrorCode)SetBrowseMeataDataResult(reader, internalId, idx,
													properties, ref sParse, ref NumberReturned, ref TotalMatches, ref UpdateID);
											}

											wmfPlayer.Close();
										}
										catch (COMException)
										{
											retry = true;
										}
										catch (FileNotFoundException)
										{
											retry = true;
											warning = false;
										}
										catch (Exception /*e*/)
										{
											retry = true;
											warning = false;
										}
	
										if (retry)
										{
											errorCode = (eErrorCode)SetBrowseMeataDataResult(reader, internalId, idx, 
												properties, ref sParse, ref NumberReturned, ref TotalMatches, ref UpdateID);
										}
									}
									else
									{
										errorCode = (eErrorCode)SetBrowseMeataDataResult(reader, internalId, idx, 
											properties, ref sParse, ref NumberReturned, ref TotalMatches, ref UpdateID);
									}
								}
							}
							catch (Exception /*e*/)
							{
							}

							// warning stays true unless the last failure was a
							// FileNotFoundException or another general exception. WmfControl.Exit
							// is called only when it is true, while Release is always called.
							if (warning)
							{
								WmfControl.Exit(wmfPlayer);
							}

							WmfControl.Release(wmfPlayer);
						}
						else
						{
							errorCode = (eErrorCode)SetBrowseMeataDataResult(reader, internalId, idx,
								properties, ref sParse, ref NumberReturned, ref TotalMatches, ref UpdateID);
						}
					}
					else
					{
						errorCode = eErrorCode.eERR_701_NO_SUCH_OBJ;
					}

					// The reader opened for this program is closed here once the item is written.
					if (reader != null)
						reader.Close();
				}
			}
			else if (browseFlag.CompareTo("BrowseDirectChildren") == 0)
			{
				// Sort criteria apply only to the root and WebRadio lists. For a station's
				// programs, any non-empty SortCriteria gives 709.
				if (internalId == ROOT_CONTAINER_ID || internalId == WEBRADIO_CONTAINER_ID)
				{
					if (sSortCriteria.Equals("+dc:title"))
					{
						SortCondition condition = new SortCondition(PropertyID.Title1, true);
						// The sorted collection replaces dataCollection, so both the listing and
						// the index-to-station mapping in SetBrowseDirectChildrenResult follow
						// title order.
						dataCollection = dataCollection.GetConditionalCollection("", condition);
					}
						// "-title"
					else if (sSortCriteria.Equals("-dc:title"))
					{
						SortCondition condition = new SortCondition(PropertyID.Title1, false);
						dataCollection = dataCollection.GetConditionalCollection("", condition);
					}
					else if (!sSortCriteria.Equals(""))
					{
						return (int)eErrorCode.eERR_709_INVALID_SORT_CRITERIA;
					}
				}
				else if (!sSortCriteria.Equals(""))
				{
					return (int)eErrorCode.eERR_709_INVALID_SORT_CRITERIA;
				}

				// A program has no children, so BrowseDirectChildren on a program id gives 600.
				if (!resExist)
				{
					errorCode = (eErrorCode)SetBrowseDirectChildrenResult(dataCollection, internalId, startIdx, reqCount,
						sSortCriteria, properties, propertyFilter, ref sParse, ref NumberReturned, ref TotalMatches, ref UpdateID);
				}
				else
				{
					errorCode = eErrorCode.eERR_600_ARGUMENT_VALUE_INVALID;
				}
			}
			else
			{
				errorCode = eErrorCode.eERR_401_INVALID_ACTION;
			}
			#endregion

			//
			// edit response
			//
			if (errorCode == eErrorCode.eERR_200_OK)
			{
				// The av namespace is declared only if some written item carries av:cxEventingURI,
				// which only the fully probed program item can contain.
				if (sParse.IndexOf(CDS_CXEVENTINGURL) >= 0)
				{
					Result += "  xmlns:av=\"urn:schemas-sony-com:av\"\n";
				}

				Result += "&gt;\n";

				Result += sParse;

				Result += "&lt;/DIDL-Lite&gt;\n";

				soapResponse.SetArgument("Result", Result);
				soapResponse.SetArgument("NumberReturned", NumberReturned);
				soapResponse.SetArgument("TotalMatches", TotalMatches);
				soapResponse.SetArgument("UpdateID", UpdateID);
			}

			return (int)errorCode;
		}

		/// <summary>
		/// Sub process for "BROWSE_METADATA" SOAP message
		/// </summary>
		/// <param name="dataCollection"></param>
		/// <param name="objectId"></param>
		/// <param name="filterArray"></param>
		/// <param name="sResult"></param>
		/// <param name="sNumberReturned"></param>
		/// <param name="sTotalMatches"></param>
		/// <param name="sUpdateID"></param>
		/// <returns></returns>
		private int SetBrowseMeataDataResult(DataItemCollection dataCollection, int objectId, ArrayList filterArray, 
				ref string sResult, ref string sNumberReturned, ref string sTotalMatches, ref string sUpdateID)
		{
			// Writes one container element for the root (0), WebRadio (-1) or a station by walking
			// filterArray, which ParseCSVToVector has ordered so each element is followed by its
			// "name@attr" entries. The pass with an empty strFilter stands for the container tag
			// itself and collects the '@' entries as its attributes; later passes write one child
			// element each. NumberReturned and TotalMatches are set to 1, and
			// SetBrowseDirectChildrenResult overwrites them.
			string strParent = "";
			string strChild = "";
			int numberReturned = 0; //the number of return
			int idx = -1; //Index of reqired Array 
			int valueCount = 0; // the number of elemnt to get value
			int valueCount2 = 0; //the number of element with same header but different attribute
	
			string strFilter = "";	// required 
			string strProperty = "";
		
			strParent = "";
			sResult += "  &lt;container";
			while (idx < filterArray.Count)
			{
				strFilter = strParent;
				string strFilter2 = strFilter + "@";
				
				
				if (!strFilter.Equals("")) //TreatObject that have child object in reqired element
				{

					// Elements with a count of 0 for this object are left out together with their
					// attributes, such as upnp:searchClass for a station.
					valueCount = GetPropertyCount(objectId, strFilter);
					if (valueCount != 0)
					{
						strProperty = GetProperty(dataCollection, objectId, strFilter, numberReturned);
						sResult += "   &lt;" + strFilter;
					}
				}
			
				else
				{
					valueCount = 1;
				}
				
				idx++;	// increment index 
				
				
				if (idx < filterArray.Count)
				{
					strParent = (string)filterArray[idx];
				}
				else
				{
					strParent = "";
				}
				
				int idxIndex2 = idx;
				// Collects every following entry that starts with "strFilter@" as an attribute,
				// skipping any with an empty value. For the container tag, strFilter2 is "@", so
				// "@id" becomes id="...".
				while (strParent.IndexOf(strFilter2, 0) == 0)
				{
					if ( (strFilter.Equals("")) || (valueCount != 0) )
					{
						strChild = strParent.Substring(strFilter.Length+1, strParent.Length-(strFilter.Length+1));
						valueCount2 = GetPropertyCount(objectId, strParent);
						if (valueCount2 != 0)
						{
							string strAttr = GetProperty(dataCollection, objectId, strParent, numberReturned);
							if (strAttr.CompareTo("") != 0)
							{
								sResult += " " + strChild + "=\"" + strAttr + "\"";
							}
						}		
					}
					
					idxIndex2++;

					if(idxIndex2 >= filterArray.Count)
					{
						break;
					}

					strParent = (string)filterArray[idxIndex2];
				}
				
				// Repeats multi-valued elements: idx steps back to the same entry, and
				// numberReturned, passed as propIndex, counts up. upnp:searchClass has count 4 at
				// the root and WebRadio, so it is written four times with indexes 0 to 3, each
				// with its includeDerived attribute. Then idx jumps past the attributes and
				// numberReturned resets.
				if ( (valueCount != 0) && (valueCount != (numberReturned + 1)) )
				{
					strParent = strFilter;
					numberReturned++;
					idx--;
				}
				else
				{
					idx = idxIndex2;
					numberReturned = 0;
				}
				
				if (!strFilter.Equals(""))
				{
					if (valueCount != 0)
					{
						sResult += "&gt;" + strProperty + "&lt;/" + strFilter + "&gt;\n";
					}
				}
				else
				{
					sResult += "&gt;\n";
				}
			}
			
			sResult += "  &lt;/container&gt;\n";
						
			sNumberReturned = "1";
			sTotalMatches = "1";
			sUpdateID = SystemUpdateID.ToString();

			return 0;
		}

		/// <summary>
		/// Sub process for "BROWSE_METADATA" SOAP message (ASX error revised)
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="wmfPlayer"></param>
		/// <param name="parentObjectId"></param>
		/// <param name="order"></param>
		/// <param name="filterArray"></param>
		/// <param name="sResult"></param>
		/// <param name="sNumberReturned"></param>
		/// <param name="sTotalMatches"></param>
		/// <param name="sUpdateID"></param>
		/// <returns></returns>
		private int SetBrowseMeataDataResult(McAsxReader reader, WmfWrapper wmfPlayer,
			int parentObjectId, int order, ArrayList filterArray,
			ref string sResult, ref string sNumberReturned, ref string sTotalMatches, ref string sUpdateID)
		{
			// Same walk as the container overload, writing an item for program "order" of station
			// parentObjectId. Counts come from GetProgramPropertyCount and values from
			// GetProgramProperty reading the open player, so res and its format attributes are
			// included.
			string strParent = "";
			string strChild = "";
			int numberReturned = 0;
			int idx = -1;
			int valueCount = 0;
			int valueCount2 = 0;
	
			string strFilter = "";
			string strProperty = "";
		
			strParent = "";
			sResult += "  &lt;item";
			while (idx < filterArray.Count)
			{
				strFilter = strParent;
				string strFilter2 = strFilter + "@";
				
				
				if (!strFilter.Equals(""))
				{

					valueCount = GetProgramPropertyCount(parentObjectId, order, strFilter);
					if (valueCount != 0)
					{
						strProperty = GetProgramProperty(reader, wmfPlayer, parentObjectId, order, strFilter, 
							numberReturned);
						sResult += "   &lt;" + strFilter;
					}
				}
				
				else
				{
					valueCount = 1;
				}
				idx++;	
				if (idx < filterArray.Count)
				{
					strParent = (string)filterArray[idx];
				}
				else
				{
					strParent = "";
				}
				
				int idxIndex2 = idx;
				while (strParent.IndexOf(strFilter2, 0) == 0)
				{
					if ( (strFilter.Equals("")) || (valueCount != 0) )
					{
						strChild = strParent.Substring(strFilter.Length+1, strParent.Length-(strFilter.Length+1));
						valueCount2 = GetProgramPropertyCount(parentObjectId, order, strParent);
						if (valueCount2 != 0)
						{
							string strAttr = GetProgramProperty(reader, wmfPlayer, parentObjectId, order, strParent, 
								numberReturned);
							if (strAttr.CompareTo("") != 0)
							{
								sResult += " " + strChild + "=\"" + strAttr + "\"";
							}
						}		
					}
					
					idxIndex2++;

					if(idxIndex2 >= filterArray.Count)
					{
						break;
					}

					strParent = (string)filterArray[idxIndex2];
				}
				
				if ( (valueCount != 0) && (valueCount != (numberReturned + 1)) )
				{
					strParent = strFilter;
					numberReturned++;
					idx--;
				}
				else
				{
					idx = idxIndex2;
					numberReturned = 0;
				}
				
				if (!strFilter.Equals(""))
				{
					if (valueCount != 0)
					{
						sResult += "&gt;" + strProperty + "&lt;/" + strFilter + "&gt;\n";
					}
				}
				else
				{
					sResult += "&gt;\n";
				}
			}
			
			sResult += "  &lt;/item&gt;\n";
						
			sNumberReturned = "1";
			sTotalMatches = "1";
			sUpdateID = SystemUpdateID.ToString();

			return 0;
		}

		/// <summary>
		/// Sub process for "BROWSE_METADATA" SOAP message (ASX error)
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="parentObjectId"></param>
		/// <param name="order"></param>
		/// <param name="filterArray"></param>
		/// <param name="sResult"></param>
		/// <param name="sNumberReturned"></param>
		/// <param name="sTotalMatches"></param>
		/// <param name="sUpdateID"></param>
		/// <returns></returns>
		private int SetBrowseMeataDataResult(McAsxReader reader, int parentObjectId,
								int order, ArrayList filterArray,
								ref string sResult, ref string sNumberReturned, ref string sTotalMatches, ref string sUpdateID)
		{
			// Same walk again for a program whose stream was not read. The openError count
			// overload gives 0 for res, its attributes and av:cxEventingURI, so the item carries
			// only playlist and fixed values.
			string strParent = "";
			string strChild = "";
			int numberReturned = 0;
			int idx = -1;
			int valueCount = 0;
			int valueCount2 = 0;
	
			string strFilter = "";
			string strProperty = "";
		
			strParent = "";
			sResult += "  &lt;item";
			while (idx < filterArray.Count)
			{
				strFilter = strParent;
				string strFilter2 = strFilter + "@";
				
				
				if (!strFilter.Equals(""))
				{

					valueCount = GetProgramPropertyCount(parentObjectId, order, strFilter, true);
					if (valueCount != 0)
					{
						strProperty = GetProgramProperty(reader, parentObjectId, order, strFilter, numberReturned);
						sResult += "   &lt;" + strFilter;
					}
				}
				
				else
				{
					valueCount = 1;
				}
				idx++;	
				if (idx < filterArray.Count)
				{
					strParent = (string)filterArray[idx];
				}
				else
				{
					strParent = "";
				}
				
				int idxIndex2 = idx;
				while (strParent.IndexOf(strFilter2, 0) == 0)
				{
					if ( (strFilter.Equals("")) || (valueCount != 0) )
					{
						strChild = strParent.Substring(strFilter.Length+1, strParent.Length-(strFilter.Length+1));
						valueCount2 = GetProgramPropertyCount(parentObjectId, order, strParent, true);
						if (valueCount2 != 0)
						{
							string strAttr = GetProgramProperty(reader, parentObjectId, order, strParent, numberReturned);
							if (strAttr.CompareTo("") != 0)
							{
								sResult += " " + strChild + "=\"" + strAttr + "\"";
							}
						}		
					}
					
					idxIndex2++;
				
					if(idxIndex2 >= filterArray.Count)
					{
						break;
					}
					strParent = (string)filterArray[idxIndex2];
				}
				
				if ( (valueCount != 0) && (valueCount != (numberReturned + 1)) )
				{
					strParent = strFilter;
					numberReturned++;
					idx--;
				}
				else
				{
					idx = idxIndex2;
					numberReturned = 0;
				}
				
				if (!strFilter.Equals(""))
				{
					if (valueCount != 0)
					{
						sResult += "&gt;" + strProperty + "&lt;/" + strFilter + "&gt;\n";
					}
				}
				else
				{
					sResult += "&gt;\n";
				}
			}
			
			sResult += "  &lt;/item&gt;\n";
						
			sNumberReturned = "1";
			sTotalMatches = "1";
			sUpdateID = SystemUpdateID.ToString();

			return 0;
		}

		/// <summary>
		/// Sub process for "BROWSE_DIRECT_CHILDREN" SOAP message
		/// </summary>
		/// <param name="dataCollection"></param>
		/// <param name="ObjectId"></param>
		/// <param name="startIndex"></param>
		/// <param name="requestCount"></param>
		/// <param name="SortCriteria"></param>
		/// <param name="filterArray"></param>
		/// <param name="resExist"></param>
		/// <param name="sResult"></param>
		/// <param name="sNumberReturned"></param>
		/// <param name="sTotalMatches"></param>
		/// <param name="sUpdateID"></param>
		/// <returns></returns>
		private int SetBrowseDirectChildrenResult(DataItemCollection dataCollection, int ObjectId, int startIndex, int requestCount,
												string SortCriteria, ArrayList filterArray, bool resExist,
												ref string sResult, ref string sNumberReturned, ref string sTotalMatches, ref string sUpdateID)
		{
			// Lists the children of the root, WebRadio or a station, writing items from startIndex
			// up to numberRecord. numberRecord is the total when requestCount is 0 or the window
			// runs past the end, and otherwise startIndex plus requestCount. With a total of 5,
			// start 2 and count 2 write items 2 and 3, and start 6 writes none. TotalMatches
			// reports the full total.
			int numberTotalMatch = 0;
			int numberRecord = 0;
			int i;
			int numberReturned = 0;
			string sProgramUrl = "";
			string sProgramUrl2 = "";
			bool itemSkip = false;

			// The root has exactly one child, the WebRadio container.
			if (ObjectId == ROOT_CONTAINER_ID)
			{
				numberTotalMatch = 1;

				if ((requestCount == 0) || ((startIndex + requestCount) > numberTotalMatch))
				{
					numberRecord = numberTotalMatch;
				}
				else
				{
					numberRecord = startIndex + requestCount;
				}

				if (numberTotalMatch > 0)
				{
					for (i = startIndex; i < numberRecord; i++)
					{
						SetBrowseMeataDataResult(dataCollection, WEBRADIO_CONTAINER_ID, filterArray,
							ref sResult, ref sNumberReturned, ref sTotalMatches, ref sUpdateID);

						numberReturned += 1;
					}
				}
			}
			else if (ObjectId == WEBRADIO_CONTAINER_ID)
			{
				// The children of WebRadio are the stations in collection order, which is title
				// order when a sort was applied.
				numberTotalMatch = dataCollection.Count;

				if ((requestCount == 0) || ((startIndex + requestCount) > numberTotalMatch))
				{
					numberRecord = numberTotalMatch;
				}
				else
				{
					numberRecord = startIndex + requestCount;
				}

				if (numberTotalMatch > 0)
				{
					for (i = startIndex; i < numberRecord; i++)
					{
						int externId = dataCollection[i].ObjectID;

						SetBrowseMeataDataResult(dataCollection, externId, filterArray,
							ref sResult, ref sNumberReturned, ref sTotalMatches, ref sUpdateID);

						numberReturned += 1;
					}
				}
			}
			else
			{
				// The children of a station are the programs in its playlist. Here resExist is the
				// caller's filter flag and decides whether each program's stream is probed.
				McAsxReader reader = new McAsxReader();
				RenmeVex.WmfWrapper wmfPlayer = null;

				numberTotalMatch = OpenASX(dataCollection, reader, ObjectId);

				if ((requestCount == 0) || ((startIndex + requestCount) > numberTotalMatch))
				{
					numberRecord = numberTotalMatch;
				}
				else
				{
					numberRecord = startIndex + requestCount;
				}

				if (numberTotalMatch > 0)
				{
					bool retry = true;
					bool warning = false;
					bool warning2 = true;

					for (i = startIndex; i < numberRecord; i++)
					{
						itemSkip = false;
						retry = true;
						warning = false;
						warning2 = true;

						if (!TerminateResponse)
						{
							sProgramUrl = reader.GetASXref(i);
							sProgramUrl2 = reader.GetASXref2(i);

							if ((sProgramUrl == null) && (sProgramUrl2 == null))
							{
								itemSkip = true;
							}
						}
						else
						{
							itemSkip = true;
						}
						
						// A program without references, or any program once shutdown has begun, is
						// written without resource data.
						if (!itemSkip && resExist != false)
						{
							// One player is reused across programs until WmfControl.Exit returns
							// NotExit, after which a new one is created for the next program.
							if (wmfPlayer == null)
							{
								wmfPlayer = new WmfWrapperClass();

								lock (WmfArray)
								{
									if (WmfControl.GetExitControl() != WmfExitControl.NotExit)
									{
										WmfArray.Add(wmfPlayer);
									}
								}
							}

							wmfPlayer.Init(RegEdit.GetProxyHostIE(), RegEdit.GetProxyPortIE(), false);
							// Same retry pattern as in SetBrowseResponse, with the flags reversed:
							// warning true marks a failed attempt, and retry false records a
							// FileNotFoundException or another general exception.
							for (int j = 0; j < CDS_WMF_OPEN_RETRY_COUNT; ++j)
							{
								warning = false;
								retry = true;

								try
								{
									if (!CheckRes(sProgramUrl))
									{
										throw new ApplicationException("Server cannot play.");
									}

									wmfPlayer.Open2(sProgramUrl, Define.WMF_TIMEOUT);
									
									if (HTTPMediaServer.IsAudioL16(wmfPlayer))
									{
										SetBrowseMeataDataResult(reader, wmfPlayer, ObjectId, i, filterArray,
											ref sResult, ref sNumberReturned, ref sTotalMatches, ref sUpdateID);
									}
									else
									{
										SetBrowseMeataDataResult(reader, ObjectId, i, filterArray,
											ref sResult, ref sNumberReturned, ref sTotalMatches, ref sUpdateID);
									}

									wmfPlayer.Close();
									break;
								}
								catch (COMException)
								{
									warning = true;
									continue;
								}
								catch(FileNotFoundException)
								{
									retry = false;
									warning = true;
									continue;
								}
								catch(ApplicationException)
								{
									warning = true;
									break;
								}
								catch(UnauthorizedAccessException)
								{
									warning = true;

									if (warning2)
									{
										if (j == 1)
										{
											j = 0;
										}
										
										warning2 = false;
									}

									continue;
								}
								catch (Exception /*e*/)
								{
									retry = false;
									warning = true;
									continue;
								}
							}

							// After all attempts fail, the second reference gets one try. If that
							// fails too, or there is no second reference, the reduced item is
							// written.
							if (warning)
							{
								if (sProgramUrl2 != null)
								{
									warning = false;
									retry = true;
								
									try
									{
										if (!CheckRes(sProgramUrl2))
										{
											throw new COMException("Server cannot play.");
										}

										wmfPlayer.Open2(sProgramUrl2, Define.WMF_TIMEOUT);
										
										if (HTTPMediaServer.IsAudioL16(wmfPlayer))
										{
											SetBrowseMeataDataResult(reader, wmfPlayer, ObjectId, i, filterArray,
												ref sResult, ref sNumberReturned, ref sTotalMatches, ref sUpdateID);
										}
										else
										{
											SetBrowseMeataDataResult(reader, ObjectId, i, filterArray,
												ref sResult, ref sNumberReturned, ref sTotalMatches, ref sUpdateID);
										}

										wmfPlayer.Close();
									}
									catch (COMException)
									{
										warning = true;
									}
									catch (FileNotFoundException)
									{
										retry = false;
										warning = true;
									}
									catch (Exception /*e*/)
									{
										warning = true;
										retry = false;
									}
							
									if (warning)
									{
										SetBrowseMeataDataResult(reader, ObjectId, i, filterArray,
											ref sResult, ref sNumberReturned, ref sTotalMatches, ref sUpdateID);
									}
								}
								else
								{
									SetBrowseMeataDataResult(reader, ObjectId, i, filterArray,
										ref sResult, ref sNumberReturned, ref sTotalMatches, ref sUpdateID);
								}
							}

							// retry is still true unless the last failure was a
							// FileNotFoundException or another general exception. In that case
							// Exit is called, and a NotExit result drops the player.
							if (retry)
							{
							    if (WmfControl.Exit(wmfPlayer) == WmfExitControl.NotExit)
							    {
								    wmfPlayer = null;
							    }
							}
						}
						else
						{
							SetBrowseMeataDataResult(reader, ObjectId, i, filterArray,
								ref sResult, ref sNumberReturned, ref sTotalMatches, ref sUpdateID);
						}

						numberReturned += 1;
					}

					// Releases the player left over after the last program, if there is one.
					if (wmfPlayer != null)
					{
						WmfControl.Release(wmfPlayer);
					}
				}
				else if (numberTotalMatch == -1)
				{
					//File open error
					return (int)eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;
				}

				// A playlist with no programs writes nothing and still reports success with
				// TotalMatches 0.
				if (reader != null)
					reader.Close();
			}

			// These overwrite the "1" values that the per-item builders wrote.
			sNumberReturned = numberReturned.ToString();
			sTotalMatches = numberTotalMatch.ToString();
			sUpdateID = SystemUpdateID.ToString();

			return 0;
		}

		/// <summary>
		/// Get Response of the Search Method
		/// </summary>
		/// <param name="soapReuest"></param>
		/// <param name="soapResponse"></param>
		/// <returns></returns>
		private int SetSearchResponse(SOAPRequest soapReuest, ref SOAPResponse soapResponse)
		{
			// temp values
			string sSearchCriteria = "";
			// Handles Search much like Browse. StartingIndex, ContainerID and RequestedCount must
			// be present, while SearchCriteria, Filter and SortCriteria default to empty. The sort
			// is applied to the whole station list before SetSearchCriteriaResult runs.
			string sContainerId = null;
			string sFilter = "";
			string sStartIndex = null;
			string sReqCount = null;
			string sSortCriteria = "";

			int idx;
			int startIdx;
			int reqCount;
			int ObjectId;
			int internalId;
			string argName = "";
			string argValue = "";

			// response
			string Result;
			string NumberReturned = "";
			string TotalMatches = "";
			string UpdateID = "";

			eErrorCode errorCode = eErrorCode.eERR_200_OK;

			SortCondition sortCondition;

			ArrayList properties = new ArrayList();

			int iArgCount;

			bool bOK = true;

			bOK = soapReuest.CheckSoapTag(SOAPActions.Search);

			if(bOK)
			{
				for(iArgCount = soapReuest.GetArgumentCount(), idx = 0; idx < iArgCount; idx++)
				{
					soapReuest.GetArgument(idx, ref argName, ref argValue);
					switch(argName)
					{
						case "SearchCriteria":
							sSearchCriteria = argValue;
							break;
						case "Filter":
							sFilter = argValue;
							break;
						case "StartingIndex":
							sStartIndex = argValue;
							break;
						case "ContainerID":
							sContainerId = argValue;
							break;
						case "RequestedCount":
							sReqCount = argValue;
							break;
						case "SortCriteria":
							sSortCriteria = argValue;
							break;
						default:
							break;
					}
				}

				if ((sStartIndex == null) || (sContainerId == null) || (sReqCount == null))
				{
					return (int)eErrorCode.eERR_401_INVALID_ACTION;
				}
			}
			else
			{
				return (int)eErrorCode.eERR_401_INVALID_ACTION;
			}

			if (!sStartIndex.Equals(""))
			{
				try
				{
					startIdx = Convert.ToInt32(sStartIndex);
				}
				catch
				{
					return (int)eErrorCode.eERR_402_INVALID_ARGS;
				}

				if (startIdx < 0)
				{
					return (int)eErrorCode.eERR_402_INVALID_ARGS;
				}
			}
			else
			{
				startIdx = 0;
			}

			if (!sReqCount.Equals(""))
			{
				try
				{
					 reqCount = Convert.ToInt32(sReqCount);
				}
				catch
				{
					return (int)eErrorCode.eERR_402_INVALID_ARGS;
				}
			}
			else
			{
				reqCount = 0;
			}

			Filter filter = new Filter("Not IsNull( URL )");
			filter &= new Filter(PropertyID.URL, FilterOp.Like, "http://") | new Filter(PropertyID.URL, FilterOp.Like, "https://");

			DataItemCollection dataCollection = ItemSet.WebRadio.GetConditionalCollection(filter, "");
			
			// A station or program id also parses here, but SetSearchCriteriaResult then rejects
			// it with 600 because only the root and WebRadio are searchable.
			if (!ParseObjectId(dataCollection, sContainerId, out internalId, out idx))
			{
				return (int)eErrorCode.eERR_710_NO_SUCH_CONTAINER;
			}

			// sortCriteria == "+title"
			if (sSortCriteria.Equals("+dc:title"))
			{
				sortCondition = new SortCondition(PropertyID.Title1, true);
				dataCollection = dataCollection.GetConditionalCollection("", sortCondition);
			}
				// sortCriteria == "-title"
			else if (sSortCriteria.Equals("-dc:title"))
			{
				sortCondition = new SortCondition(PropertyID.Title1, false);
				dataCollection = dataCollection.GetConditionalCollection("", sortCondition);
			}
			else if (!sSortCriteria.Equals(""))	//sortCriteria != ""
			{
				return (int)eErrorCode.eERR_709_INVALID_SORT_CRITERIA;
			}
			
			bool propertyFilter = false;
			ParseCSVToVector(sFilter, ref properties, ref propertyFilter);

			#region Result initialize
			
			// The opening tag is closed right away and no av namespace is declared, since Search
			// only ever writes containers.
			Result = "&lt;DIDL-Lite\n";
			Result += "  xmlns:dc=\"http://purl.org/dc/elements/1.1/\"\n";
			Result += "  xmlns:upnp=\"urn:schemas-upnp-org:metadata-1-0/upnp/\"\n";
			Result += "  xmlns=\"urn:schemas-upnp-org:metadata-1-0/DIDL-Lite/\"\n";
			Result += "&gt;\n";
			#endregion

			errorCode = (eErrorCode)SetSearchCriteriaResult(dataCollection, internalId, startIdx, reqCount, 
				sSearchCriteria, sSortCriteria, properties, propertyFilter,
				ref Result, ref NumberReturned, ref TotalMatches, ref UpdateID);

			if (errorCode == eErrorCode.eERR_200_OK)
			{
				Result += "&lt;/DIDL-Lite&gt;\n";

				soapResponse.SetArgument("Result", Result);
				soapResponse.SetArgument("NumberReturned", NumberReturned);
				soapResponse.SetArgument("TotalMatches", TotalMatches);
				soapResponse.SetArgument("UpdateID", UpdateID);
			}

			return (int)errorCode;
		}

		/// <summary>
		/// Sub process for "Search" SOAP message
		/// </summary>
		/// <param name="dataCollection"></param>
		/// <param name="containerId"></param>
		/// <param name="startIndex"></param>
		/// <param name="requestCount"></param>
		/// <param name="sSearchCriteria"></param>
		/// <param name="sSortCriteria"></param>
		/// <param name="filterArray"></param>
		/// <param name="resExist"></param>
		/// <param name="sResult"></param>
		/// <param name="sNumberReturned"></param>
		/// <param name="sTotalMatches"></param>
		/// <param name="sUpdateID"></param>
		/// <returns></returns>
		private int SetSearchCriteriaResult(DataItemCollection dataCollection, int containerId, int startIndex, int requestCount,
											string sSearchCriteria, string sSortCriteria, ArrayList filterArray, bool resExist,
											ref string sResult, ref string sNumberReturned, ref string sTotalMatches, ref string sUpdateID)
		{
			// this Driver don't support the searchCreteria( Other Class, "contains", "CpatalizedWord",
			// and "StartWith")
			// and don't support "RelSearchCriteria : true"
			ArrayList array = new ArrayList();
			// Accepts only the root or WebRadio as container, and only one of four exact criteria
			// once spaces are removed, such as upnp:class derivedfrom "object.container". The
			// album and station classes list WebRadio's stations. object.container lists the same
			// stations under WebRadio, and under the root it lists the WebRadio container merged
			// among the stations.
			string searchCriteria;
			eErrorCode errorCode = eErrorCode.eERR_200_OK;

			if ((containerId != ROOT_CONTAINER_ID) && (containerId != WEBRADIO_CONTAINER_ID))
			{
				return (int)eErrorCode.eERR_600_ARGUMENT_VALUE_INVALID;
			}

			// Delete spaces
			searchCriteria = sSearchCriteria.Replace(" ", "");
			
			if(!searchCriteria.Equals("upnp:classderivedfrom\"object.container\"") &&
				!searchCriteria.Equals("upnp:classderivedfrom\"object.container.album\"") &&
				!searchCriteria.Equals("upnp:classderivedfrom\"object.container.album.musicAlbum\"") &&
				!searchCriteria.Equals("upnp:classderivedfrom\"object.container.album.musicAlbum.cxMusicStation\""))
			{
				errorCode = eErrorCode.eERR_708_INVALID_SEARCH_CRITERIA;
			}
			else
			{
				int startIndx;
				string objectId;

				startIndx = searchCriteria.IndexOf("\"", 0);
				// Takes the text between the first quote and the last character. For
				// upnp:classderivedfrom"object.container" the quote is at index 21, so the 16
				// characters from index 22 give object.container.
				objectId = searchCriteria.Substring(startIndx + 1, 
					searchCriteria.Length - 1 - (startIndx + 1));

				if (objectId.Equals(ALBUM_CLASSID) || objectId.Equals(MUSICALBUM_CLASSID) || objectId.Equals(CX_MUSICTSTATION_CLASSID))
				{
					errorCode = (eErrorCode)SetBrowseDirectChildrenResult(dataCollection, WEBRADIO_CONTAINER_ID, startIndex, requestCount, 
						sSortCriteria, filterArray, resExist, ref sResult, ref sNumberReturned, ref sTotalMatches, ref sUpdateID);
				}
				else if (containerId == WEBRADIO_CONTAINER_ID)
				{
					errorCode = (eErrorCode)SetBrowseDirectChildrenResult(dataCollection, WEBRADIO_CONTAINER_ID, startIndex, requestCount, 
						sSortCriteria, filterArray, resExist, ref sResult, ref sNumberReturned, ref sTotalMatches, ref sUpdateID);
				}
				else	// containerId == 0
				{
					// id: WEBRADIO
					int numberSearched = 0;
					// Under the root, a search for object.container matches the WebRadio container
					// plus every station, so the total is one more than the station count.
					int numberTotalMatch = 1 + dataCollection.Count;
					int numberRecord;
					int externId;
					int internId = -1;	//WEBRADIO
					int i;

					if ((requestCount == 0) || ((startIndex + requestCount) > numberTotalMatch))
					{
						numberRecord = numberTotalMatch;
					}
					else
					{
						numberRecord = startIndex + requestCount;
					}

					if (numberTotalMatch > 0)
					{
						// internId is where the WebRadio container falls in the station order.
						// Indexes before it map to the same station index, and indexes after it
						// are shifted by one.
						internId = FindInsertIndex(dataCollection, WEBRADIO_CONTAINER_NAME, 
							sSortCriteria, numberTotalMatch - 1);

						for (i = startIndex; i < numberRecord; i++)
						{
							if (i == internId)
							{
								SetBrowseMeataDataResult(dataCollection, WEBRADIO_CONTAINER_ID, filterArray,
									ref sResult, ref sNumberReturned, ref sTotalMatches, ref sUpdateID);
							}
							else
							{
								// With stations [A, B, C] and internId 2, indexes 0 to 3 give A,
								// B, WebRadio, C.
								if (i < internId)
								{
									externId = i;
								}
								else
								{
									externId = i - 1;
								}

								externId = dataCollection[externId].ObjectID;
								SetBrowseMeataDataResult(dataCollection, externId, filterArray,
									ref sResult, ref sNumberReturned, ref sTotalMatches, ref sUpdateID);
							}

							numberSearched++;
						}
					}

					sNumberReturned = numberSearched.ToString();
					sTotalMatches = numberTotalMatch.ToString();
					sUpdateID = SystemUpdateID.ToString();
				}
			}

			return (int)errorCode;
		}

		/// <summary>
		/// Find the position of a key among the sorted titles
		/// </summary>
		/// <param name="dataCollection"></param>
		/// <param name="sKey"></param>
		/// <param name="sSortCriteria"></param>
		/// <param name="dbrecordNum"></param>
		/// <returns></returns>
		private int FindInsertIndex(DataItemCollection dataCollection, string sKey, string sSortCriteria, int dbrecordNum)
		{
			// Binary search over Title1 for where the key, the WebRadio container name, falls
			// among stations already sorted by SortCriteria; dbrecordNum is the station count.
			// Empty criteria place the key first. Comparison uses String.CompareTo, which follows
			// the current culture.
			int insertIndx = 0;
			int top = 0;
			int bottom = dbrecordNum - 1;
			int mid = 0;

			if (sSortCriteria.Equals(""))
			{
				insertIndx = 0;
			}
				// sortCriteria == "+title"	[dc:title]
			else if (sSortCriteria.Equals("+dc:title"))
			{
				// Ascending: insertIndx keeps the last mid whose title sorts after the key. With
				// titles [Alpha, Jazz, Zulu] and key WebRadio, mid 1 (Jazz) moves top to 2, and
				// mid 2 (Zulu) sets insertIndx to 2, so WebRadio lands between Jazz and Zulu.
				string wTitle;

				while (top <= bottom)
				{
					mid = (top + bottom) / 2;

					wTitle = dataCollection[mid].Title1;
					if (sKey.CompareTo(wTitle) > 0)
					{
						top = mid + 1;
					}
					else if (sKey.CompareTo(wTitle) < 0)
					{
						insertIndx = mid;
						bottom = mid - 1;
					}
					else
					{
						insertIndx = mid;
						
						break;
					}
				}

				if (insertIndx == -1)
				{
					insertIndx = mid + 1;
				}
			}
				// sortCriteria == "-title"
			else
			{
				// Descending: insertIndx becomes one past the last mid whose title sorts after the
				// key. With [Zulu, Jazz, Alpha], mid 1 (Jazz) moves bottom to 0, and mid 0 (Zulu)
				// sets insertIndx to 1, so WebRadio follows Zulu.
				string wTitle;

				while (top <= bottom)
				{
					mid = (top + bottom) / 2;
					
					wTitle = dataCollection[mid].Title1;
					if (sKey.CompareTo(wTitle) < 0)
					{
						insertIndx = mid + 1;
						top = mid + 1;
					}
					else if (sKey.CompareTo(wTitle) > 0)
					{
						bottom = mid - 1;
					}
					else
					{
						insertIndx = mid;

						break;
					}
				}

				if (insertIndx == -1)
				{
					insertIndx = mid;
				}
			}

			return insertIndx;
		}

		/// <summary>
		/// Get properties from CSV type string
		/// </summary>
		/// <param name="sCSV"></param>
		/// <param name="array"></param>
		/// <param name="resExist"></param>
		private void ParseCSVToVector(string sCSV, ref ArrayList array, ref bool resExist)
		{
			// Turns the Filter string into the ordered name list the metadata builders walk, and
			// sets resExist when resource data is wanted. "*" gives all 24 PropertyArray names.
			// Otherwise each comma-separated name, with spaces removed, is added after the ten
			// defaults, skipping empty, default and duplicate names; any name starting with "res"
			// sets resExist.
			int start = 0;
			int end = 0;
			string str;
			ArrayList vector = new ArrayList();

			resExist = false;

			if (sCSV.CompareTo("*") == 0)
			{
				resExist = true;
				array.AddRange(PropertyArray);
				return;
			}
			int length;
			string[] def = new string[DEFAULT_PROPERTY_COUNT];
			Array.Copy(PropertyArray, 0, def, 0, DEFAULT_PROPERTY_COUNT);
			vector.AddRange(def);

			if (sCSV.Equals(""))
			{
				// An empty filter replaces the caller's list with the ten defaults, and the length
				// check further down does the same for a filter that adds nothing.
				array = vector;
				return;
			}
			
			while (true)
			{
				end = sCSV.IndexOf(",", start);

				// end > 0 means another comma follows. The else branch handles the last segment,
				// and every path through it ends the loop.
				if (end > 0)
				{
					str = sCSV.Substring(start, end - start);

					if (!str.Equals(""))
					{
						// delete spaces
						str = str.Replace(" ", "");

						if (!IsDefaltProperty(str))
						{
							if (str.IndexOf(CDS_RESOURCEURI) == 0)
							{
								resExist = true;
							}

							if (vector.IndexOf(str) == -1)
							{
								vector.Add(str);
							}
						}
					}
				}
				else
				{
					str = sCSV.Substring(start, sCSV.Length - start);

					if (str.Equals(""))
					{
						break;
					}

					// delete spaces
					str = str.Replace(" ", "");
		
					if (IsDefaltProperty(str))
					{
						break;
					}

					if (str.IndexOf(CDS_RESOURCEURI) == 0)
					{
						resExist = true;
					}

					if (vector.IndexOf(str) != -1)
					{
						break;
					}
					
					vector.Add(str);	//not CDS_RESOURCEPROTOCOLINFO
					break;
				}

				start = end + 1;
			}

			str = "";
			length = vector.Count;
			if (length == DEFAULT_PROPERTY_COUNT)
			{
				array = vector;
				return;
			}

			string sParent = "";
			string sChild2;
			int i;
			bool parentFind;
			int parPosition;

			// Regroups the names. Each pass first moves every "parent@x" entry of the current
			// parent, starting with the empty parent whose "@x" entries belong to the object
			// itself. It then moves the next plain element name as the new parent. If only
			// attributes are left, their element name is added and length grows by one. For the
			// defaults plus "res@size,upnp:genre", the tail becomes upnp:genre, res, res@size.
			while (length != array.Count)
			{
				parentFind = false;
				sChild2 = sParent;
				sChild2 += "@";
				
				for (i = 0; i < vector.Count; i++)
				{
					str = (string)vector[i];
		
					if (str.IndexOf(sChild2, 0) == 0)
					{
						array.Add(str);
						vector.RemoveAt(i);
						i--;
					}
				}
				   
				for (i = 0; i < vector.Count; i++)
				{
					str = (string)vector[i];
			
					if (str.IndexOf("@", 0) < 0)
					{
						array.Add(str);
						vector.RemoveAt(i);
						sParent = str;
						parentFind = true;
						
						break;
					}
				}
				
				if ((parentFind == false) && (vector.Count != 0))
				{
					parPosition = str.IndexOf("@", 0);
					sParent = str.Substring(0, parPosition);
					array.Add(sParent);
					length++;
				}
			}

			int index;

			// res@protocolInfo is inserted right after res when res is listed without it, so the
			// example above ends with res, res@protocolInfo, res@size.
			if (((index = array.IndexOf(CDS_RESOURCEURI)) != -1) &&
				(array.IndexOf(CDS_RESOURCEPROTOCOLINFO) == -1))
			{
				array.Insert(index + 1, CDS_RESOURCEPROTOCOLINFO);
				length++;
			}
		}


		/// <summary>
		/// Getter of the Property Count 
		/// </summary>
		/// <param name="ObjectId"></param>
		/// <param name="sPropName"></param>
		/// <returns></returns>
		private int GetPropertyCount(int ObjectId, string sPropName)
		{
			// How many times each name is written for the root, WebRadio or a station; 0 leaves it
			// out. upnp:searchClass is 4 to match the four class ids GetProperty returns for
			// propIndex 0 to 3, and includeDerived only needs to be non-zero. Names not listed,
			// such as @refID or upnp:genre, are never written for containers.
			int iRetVal = 0;

			switch(sPropName)
			{
				case CDS_CONTENTID:
				case CDS_PARENTID:
				case CDS_RESTRICTED:
				case CDS_TITLE:
				case CDS_CLASSID:
				case CDS_CHILDCOUNT:
				case CDS_DATE:
				case CDS_SEARCHABLE:
					iRetVal = 1;
					break;
				case CDS_SEARCHCLASS:
					if ((ObjectId == ROOT_CONTAINER_ID) || (ObjectId == WEBRADIO_CONTAINER_ID))
					{
						iRetVal = 4;
					}
					break;
				case CDS_SEARCHCLASS_INCLUDEDERIVED:
					if ((ObjectId == ROOT_CONTAINER_ID) || (ObjectId == WEBRADIO_CONTAINER_ID))
					{
						iRetVal = 3;
					}
					break;
				default:
					break;
			}
			
			return iRetVal;
		}

		/// <summary>
		/// Getter of the Property
		/// </summary>
		/// <param name="dataCollection"></param>
		/// <param name="ObjectId"></param>
		/// <param name="sPropName"></param>
		/// <param name="propIndex"></param>
		/// <returns></returns>
		private string GetProperty(DataItemCollection dataCollection, int ObjectId, string sPropName, int propIndex)
		{
			// Values for containers, chosen by object: the root, WebRadio, or a station looked up
			// by ObjectID in dataCollection. A station's @id is its decimal ObjectID and its
			// parent is webradio_all, while the root's parent is "-1". A station with no title
			// shows as "New Station". Dates are the year, zero-padded month and day joined by
			// hyphens, taken from the record or else from the database file's creation time.
			string sRetVal = "";
			DataItem dataItem;
			DateTime current;

			switch(sPropName)
			{
				case CDS_CONTENTID:
					if (ObjectId == WEBRADIO_CONTAINER_ID)
					{
						sRetVal = WEBRADIO_CONTAINER_CDS_ID;
					}
					else
					{
						sRetVal = ObjectId.ToString();
					}
					break;
				case CDS_PARENTID:
					if (ObjectId == ROOT_CONTAINER_ID)
					{
						sRetVal = "-1";
					}
					else if (ObjectId == WEBRADIO_CONTAINER_ID)
					{
						sRetVal = "0";
					}
					else
					{
						sRetVal = WEBRADIO_CONTAINER_CDS_ID;
					}
					break;
				case CDS_RESTRICTED:
					sRetVal = "1";
					break;
				case CDS_TITLE:
					if (ObjectId == ROOT_CONTAINER_ID)
					{
						sRetVal = "Root";
					}
					else if (ObjectId == WEBRADIO_CONTAINER_ID)
					{
						sRetVal = WEBRADIO_CONTAINER_NAME;
					}
					else
					{
						dataItem = dataCollection.GetItemFromObjectID(ObjectId);
						
						if ((dataItem != null) && !dataItem.IsNull(PropertyID.Title1))
						{
							sRetVal = dataItem.Title1;
						}
						else
						{
							sRetVal = "New Station";
						}
					}
					break;
				case CDS_CLASSID:
					if (ObjectId == ROOT_CONTAINER_ID)
					{
						sRetVal = CONTAINER_CLASSID;
					}
					else if (ObjectId == WEBRADIO_CONTAINER_ID)
					{
						sRetVal = CONTAINER_CLASSID;
					}
					else
					{
						sRetVal = CX_MUSICTSTATION_CLASSID;
					}
					break;
				case CDS_CHILDCOUNT:
					if (ObjectId == ROOT_CONTAINER_ID)
					{
						sRetVal = "1";
					}
					else if (ObjectId == WEBRADIO_CONTAINER_ID)
					{
						int tmp = dataCollection.Count;
						
						sRetVal = tmp.ToString();
					}
					else
					{
						sRetVal = "0";
					}
					break;
				case CDS_DATE:
					if (ObjectId == ROOT_CONTAINER_ID)
					{
						current = File.GetCreationTime(RegEdit.GetPath(PathId.Database));
					}
					else if (ObjectId == WEBRADIO_CONTAINER_ID)
					{
						current = File.GetCreationTime(RegEdit.GetPath(PathId.Database));
					}
					else
					{
						dataItem = dataCollection.GetItemFromObjectID(ObjectId);

						if ((dataItem != null) && !dataItem.IsNull(PropertyID.CreateDate))
						{
							current = dataItem.CreateDate;
						}
						else
						{
							current = File.GetCreationTime(RegEdit.GetPath(PathId.Database));
						}
					}

					sRetVal = current.Year + "-" + string.Format("{0:00}", current.Month) + "-" + string.Format("{0:00}", current.Day);
					break;
				case CDS_SEARCHCLASS:
					if ((ObjectId == ROOT_CONTAINER_ID) || (ObjectId == WEBRADIO_CONTAINER_ID))
					{
						if(propIndex == 0)
						{
							sRetVal = CONTAINER_CLASSID;
						}
						else if(propIndex == 1)
						{
							sRetVal = ALBUM_CLASSID;
						}
						else if(propIndex == 2)
						{
							sRetVal = MUSICALBUM_CLASSID;
						}
						else if(propIndex == 3)
						{
							sRetVal = CX_MUSICTSTATION_CLASSID;
						}
					}
					break;
				case CDS_SEARCHCLASS_INCLUDEDERIVED:
					if ((ObjectId == ROOT_CONTAINER_ID) || (ObjectId == WEBRADIO_CONTAINER_ID))
					{
						sRetVal = "1";
					}
					break;
				case CDS_SEARCHABLE:
					if ((ObjectId == ROOT_CONTAINER_ID) || (ObjectId == WEBRADIO_CONTAINER_ID))
					{
						sRetVal = "1";
					}
					else
					{
						sRetVal = "0";
					}
					break;
				default:
					break;
			}
	
			// Every value passes through ConvertEscapeCode before it goes into the DIDL text.
			sRetVal = ConvertEscapeCode(sRetVal);

			return sRetVal;
		}

		/// <summary>
		/// Getter of the Program Property Count (ASX error revised)
		/// </summary>
		/// <param name="parentObjectId"></param>
		/// <param name="order"></param>
		/// <param name="sPropName"></param>
		/// <returns></returns>
		private int GetProgramPropertyCount(int parentObjectId, int order, string sPropName)
		{
			// Names a fully probed program item may contain, each written once. order and
			// parentObjectId do not change the result.
			int iRetVal = 0;

			switch (sPropName)
			{
				case CDS_CONTENTID:
				case CDS_PARENTID:
				case CDS_RESTRICTED:
				case CDS_TITLE:
				case CDS_CLASSID:
				case CDS_RESOURCEURI:
				case CDS_RESOURCEPROTOCOLINFO:
				case CDS_GENRE:
				case CDS_RES_BITRATE:
				case CDS_RES_SIZE:
				case CDS_RES_DURATION:
				case CDS_RES_SAMPLEFREQUENCY:
				case CDS_RES_BITSPERSAMPLE:
				case CDS_RES_NRAUDIOCHANNELS:
				case CDS_CREATOR:
				case CDS_DATE:
				case CDS_ORIGINALTRACKNUMBER:
				case CDS_CXEVENTINGURL:
					iRetVal = 1;
					break;
				default:
					break;
			}

			return iRetVal;
		}

		/// <summary>
		/// Getter of the Program Property Count
		/// </summary>
		/// <param name="parentObjectId"></param>
		/// <param name="order"></param>
		/// <param name="sPropName"></param>
		/// <param name="openError"></param>
		/// <returns></returns>
		private int GetProgramPropertyCount(int parentObjectId, int order, string sPropName, bool openError)
		{
			// With openError set, only names that need no open player are allowed, so res, its
			// attributes and av:cxEventingURI drop to 0.
			if (!openError)
			{
				return GetProgramPropertyCount(parentObjectId, order, sPropName);
			}

			int iRetVal = 0;

			switch (sPropName)
			{
				case CDS_CONTENTID:
				case CDS_PARENTID:
				case CDS_RESTRICTED:
				case CDS_TITLE:
				case CDS_CLASSID:
				case CDS_GENRE:
				case CDS_CREATOR:
				case CDS_DATE:
				case CDS_ORIGINALTRACKNUMBER:
					iRetVal = 1;
					break;
				default:
					break;
			}

			return iRetVal;
		}

		/// <summary>
		/// Getter of the Program Property.(ASX error revised)
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="wmfPlayer"></param>
		/// <param name="parentObjectId"></param>
		/// <param name="order"></param>
		/// <param name="sPropName"></param>
		/// <param name="propIndex"></param>
		/// <returns></returns>
		private string GetProgramProperty(McAsxReader reader, WmfWrapper wmfPlayer,
							int parentObjectId, int order, string sPropName, int propIndex)
		{
			// Values for a program whose stream is open in wmfPlayer. The local host is cut from
			// LocalEndPoint's host:port text at the first colon and used in the res and eventing
			// URLs.
			string sRetVal = "";
			int channels;
			long samplingrate;
			int samplingbits;
			string sEndPoint = this.LocalEndPoint.ToString();
			int startPoint = sEndPoint.IndexOf(":");

			sEndPoint = sEndPoint.Substring(0, startPoint);

			switch(sPropName)
			{
				case CDS_CONTENTID:
					// The compound id P="station":Order="n" is the form ParseObjectId parses back.
					// Its quotes are escaped by ConvertEscapeCode below.
					sRetVal = "P=\"" + parentObjectId.ToString() + "\":" + "Order=\"" + order.ToString() + "\"";
					break;
				case CDS_PARENTID:
					sRetVal = parentObjectId.ToString();
					break;
				case CDS_RESTRICTED:
					sRetVal = "0";
					break;
				case CDS_TITLE:
					try
					{
						// The title falls back from the stream to the playlist entry to "Program"
						// plus order+1, so order 0 with no titles becomes Program1.
						sRetVal = wmfPlayer.Get_title();
					}
					catch (COMException)
					{
					}

					if ((sRetVal == null) || (sRetVal.CompareTo("") == 0))
					{
						sRetVal = reader.GetASXtitle(order);

						if ((sRetVal == null) || (sRetVal.CompareTo("") == 0))
						{
							sRetVal = "Program" + (order + 1).ToString();
						}
					}
					break;
				case CDS_CLASSID:
					sRetVal = CX_MUSICTPROGRAM_CLASSID;
					break;
				case CDS_RESOURCEURI:
					string url = wmfPlayer.Get_openedURL();
					// The res URL points at this server's media port, with the whole stream URL,
					// escaped by TrueToEscapeURL, as its last path segment.
					sRetVal = "http://" + sEndPoint + ":" + this.MediaPort.ToString() + @"/Mcrew/" + 
						TrueToEscapeURL(url);
					break;
				case CDS_RESOURCEPROTOCOLINFO:
					// protocolInfo reads http-get:*:audio/L16;rate=R;channels=C:* with the
					// player's sampling rate and channel count.
					sRetVal = "http-get:*:audio/L16;";
					channels = wmfPlayer.Get_channnels();
					samplingrate = wmfPlayer.Get_samplingrate();
					samplingbits = wmfPlayer.Get_samplingbits();
					sRetVal += "rate=" + samplingrate.ToString() + ";";
					sRetVal += "channels=" + channels.ToString() + ":*";
					break;
				case CDS_GENRE:
					sRetVal = "None";
					break;
				case CDS_RES_BITRATE:
					channels = wmfPlayer.Get_channnels();
					samplingrate = wmfPlayer.Get_samplingrate();
					samplingbits = wmfPlayer.Get_samplingbits();
					long longRetVal;
					// Bytes per second: 44100 Hz, 2 channels and 16 bits give 44100*2*16/8 =
					// 176400.
					longRetVal = samplingrate * channels * samplingbits;
					longRetVal = longRetVal / 8;	// byte per sec
					sRetVal = longRetVal.ToString();
					break;
				case CDS_RES_SIZE:
					sRetVal = "";
					try
					{
						// A size of 0, or an error, leaves the value empty, and empty attributes
						// are not written.
						ulong size = wmfPlayer.Get_pcmsize();
						if(size > 0)
						{
							sRetVal = size.ToString();
						}
					}
					catch{}
					break;
				case CDS_RES_DURATION:
					sRetVal = "";
					long duration = 0;
					try
					{
						duration = wmfPlayer.Get_duration();
						// Converts milliseconds to whole seconds, then formats as HH:MM:SS.000, so
						// 3725 seconds gives 01:02:05.000. Zero or an error leaves the value
						// empty.
						duration /= 1000;	// msec to seconds
					}
					catch{}
					long hh, mm, ss;
					if(duration > 0)
					{
						hh = duration / 3600;
						mm = (duration % 3600) / 60;
						ss = duration % 60;
						sRetVal = String.Format("{0:00}:{1:00}:{2:00}.000", hh, mm, ss);
					}
					break;
				case CDS_RES_SAMPLEFREQUENCY:
					samplingrate = wmfPlayer.Get_samplingrate();
					sRetVal = samplingrate.ToString();
					break;
				case CDS_RES_BITSPERSAMPLE:
					samplingbits = wmfPlayer.Get_samplingbits();
					sRetVal = samplingbits.ToString();
					break;
				case CDS_RES_NRAUDIOCHANNELS:
					channels = wmfPlayer.Get_channnels();
					sRetVal = channels.ToString();
					break;
				case CDS_CREATOR:
					sRetVal = "Unknown";
					break;
				case CDS_DATE:
					// Programs carry today's local date, not a stored one.
					DateTime current = System.TimeZone.CurrentTimeZone.ToLocalTime(DateTime.UtcNow);
					sRetVal = current.Year + "-" + String.Format("{0:00}", current.Month) + "-" + String.Format("{0:00}", current.Day);
					break;
				case CDS_ORIGINALTRACKNUMBER:
					int tmpOrder = order + 1;
					sRetVal = tmpOrder.ToString();
					break;
				case CDS_CXEVENTINGURL:
					// The eventing URL uses the same host with SENAPort.
					sRetVal = "http://" + sEndPoint + ":" + this.SENAPort.ToString() + @"/Mcrew/SENA";
					break;
				default:
					break;
			}

			sRetVal = ConvertEscapeCode(sRetVal);
			return sRetVal;
		}

		/// <summary>
		/// Getter of the Program Property.
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="parentObjectId"></param>
		/// <param name="order"></param>
		/// <param name="sPropName"></param>
		/// <param name="propIndex"></param>
		/// <returns></returns>
		private string GetProgramProperty(McAsxReader reader, int parentObjectId,
							int order, string sPropName, int propIndex)
		{
			// Values for a program built without a player. The title comes from the playlist, or
			// else "Program" plus order+1. Entries that need the stream return empty, and the
			// openError counts keep them out of the item.
			string sRetVal = "";
			int ord;

			switch(sPropName)
			{
				case CDS_CONTENTID:
					sRetVal = "P=\"" + parentObjectId.ToString() + "\":" + "Order=\"" + order.ToString() + "\"";
					break;
				case CDS_PARENTID:
					sRetVal = parentObjectId.ToString();
					break;
				case CDS_RESTRICTED:
					sRetVal = "0";
					break;
				case CDS_TITLE:
					sRetVal = reader.GetASXtitle(order);
					// null or empty
					if ((sRetVal == null) || (sRetVal.CompareTo("") == 0))
					{
						sRetVal = "Program" + (order + 1).ToString();
					}
					break;
				case CDS_CLASSID:
					sRetVal = CX_MUSICTPROGRAM_CLASSID;
					break;
				case CDS_RESOURCEURI:
				case CDS_RESOURCEPROTOCOLINFO:
				case CDS_RES_BITRATE:
				case CDS_RES_SIZE:
				case CDS_RES_DURATION:
				case CDS_RES_SAMPLEFREQUENCY:
				case CDS_RES_BITSPERSAMPLE:
				case CDS_RES_NRAUDIOCHANNELS:
				case CDS_CXEVENTINGURL:
					sRetVal = "";
					break;
				case CDS_GENRE:
					sRetVal = "None";
					break;
				case CDS_CREATOR:
					sRetVal = "Unknown";
					break;
				case CDS_DATE:
					DateTime current = System.TimeZone.CurrentTimeZone.ToLocalTime(DateTime.UtcNow);
					sRetVal = current.Year + "-" + String.Format("{0:00}", current.Month) + "-" + String.Format("{0:00}", current.Day);
					break;
				case CDS_ORIGINALTRACKNUMBER:
					ord = order + 1;
					sRetVal = ord.ToString();
					break;
				default:
					break;
			}
	
			sRetVal = ConvertEscapeCode(sRetVal);

			return sRetVal;
		}

		/// <summary>
		/// Open Asx File
		/// </summary>
		/// <param name="dataCollection"></param>
		/// <param name="reader"></param>
		/// <param name="ObjectId"></param>
		/// <returns></returns>
		private int OpenASX(DataItemCollection dataCollection, McAsxReader reader, int ObjectId)
		{
			// Opens the station's playlist from its URL and text encoding, through the configured
			// proxy when one is set. Returns the program count, or -1 when the station is missing
			// or the open fails or throws. The reader goes into AsxArray before the open so
			// TerminateAsx can cancel an open that is still blocking.
			int retVal;
			DataItem item;
			string url;
			string codepage;
			bool bRet;

			lock (AsxArray)
			{
				AsxArray.Add(reader);
			}

			retVal = -1;
			item = null;

			try
			{
				item = dataCollection.GetItemFromObjectID(ObjectId);

				if (item != null)
				{
					url = item.URL;
					codepage = item.TextEncode;

					try
					{
						if ((RegEdit.GetProxyHostIE() != null) && !RegEdit.GetProxyHostIE().Equals(""))
						{
							bRet = reader.ASX_open(url, Define.ASX_TIMEOUT, codepage, 
								RegEdit.GetProxyHostIE(), RegEdit.GetProxyPortIE());
						}
						else
						{
							bRet = reader.ASX_open(url, Define.ASX_TIMEOUT, codepage);
						}
						
						if (bRet)
						{
							retVal = reader.GetASXMaxProgram();
						}
					}
					catch (Exception /*e*/)
					{
					}
				}
			}
			catch (Exception /*e*/)
			{
			}
					
			return retVal;
		}
		#endregion
		
		#region - Terminate procedure -

		/// <summary>
		/// this method parse ObjetId
		/// </summary>
		/// <param name="dataCollection"></param>
		/// <param name="sObjectId"></param>
		/// <param name="ObjectId"></param>
		/// <param name="order"></param>
		/// <returns></returns>
		private bool ParseObjectId(DataItemCollection dataCollection, string sObjectId, out int ObjectId, out int order)
		{
			// Maps a client object id to an internal id and a program order. "webradio_all" gives
			// -1, "0" gives the root, a number gives a station present in dataCollection, and a
			// compound program id gives its station and order. ObjectId starts at -1000 and order
			// at -1, the values left when parsing fails; returns true only when the object was
			// found.
			bool retVal = false;
			DataItem dataItem = null;

			order = -1;
			ObjectId = -1000;

			if (!sObjectId.Equals(""))
			{
				if (sObjectId.Equals(WEBRADIO_CONTAINER_CDS_ID))
				{
					ObjectId = WEBRADIO_CONTAINER_ID;
					retVal = true;
				}
				else
				{
					int startindex;
					int endindex;

					try
					{
						ObjectId = Convert.ToInt32(sObjectId);

						if (ObjectId == ROOT_CONTAINER_ID)
						{
							retVal = true;
						}
						else
						{
							try
							{
								dataItem = dataCollection.GetItemFromObjectID(ObjectId);

								if (dataItem != null)
								{
									return true;
								}
							}
							catch (Exception /*e*/)
							{
							}
						}
					}
					catch (Exception /*e*/)
					{
						// A compound id is not a number, so Convert.ToInt32 throws and the program
						// forms are parsed in this catch.
						try
						{
							// In the entity form, each value ends at the next "&quot", so
							// P=&quot;12&quot;:Order=&quot;3&quot; gives station 12 and order 3.
							if ((startindex = sObjectId.IndexOf("P=&quot;")) >= 0)
							{
								startindex += "P=&quot;".Length;
								endindex = sObjectId.IndexOf("&quot", startindex);
								ObjectId = Convert.ToInt32(sObjectId.Substring(startindex, endindex - startindex));

								startindex = sObjectId.IndexOf("Order=&quot;");
								startindex += "Order=&quot;".Length;
								endindex = sObjectId.IndexOf("&quot", startindex);
								order = Convert.ToInt32(sObjectId.Substring(startindex, endindex - startindex));
							}
							else if ((startindex = sObjectId.IndexOf("P=\"")) >= 0)
							{
								startindex += "P=\"".Length;
								endindex = sObjectId.IndexOf("\"", startindex);
								ObjectId = Convert.ToInt32(sObjectId.Substring(startindex, endindex - startindex));

								if ((startindex = sObjectId.IndexOf("Order=\"")) >= 0)
								{
									startindex += "Order=\"".Length;
									// Programs carry the compound id
									// "P=\"<station>\":Order=\"<n>\"". It arrives here either with
									// &quot; entities or with literal quotes, so both spellings
									// are parsed. For example, P="12":Order="3" gives station 12
									// and order 3.
									endindex = sObjectId.IndexOf("\"", startindex);
									order = Convert.ToInt32(sObjectId.Substring(startindex, endindex - startindex));
								}
							}
						}
						catch (Exception /*e*/)
						{
						}

						//Program
						if ((ObjectId > 0) && (order >= 0))
						{
							// A program needs a positive station id, an order of at least 0, and
							// the station still present in dataCollection. The caller checks the
							// order against the playlist later.
							dataItem = dataCollection.GetItemFromObjectID(ObjectId);
							if (dataItem != null)
							{
								retVal = true;
							}
						}
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Procedure to end Wmf instances
		/// </summary>
		private void TerminateWmf()
		{
			// Prunes dead players and waits once on WmfControl when any remain. It then calls Exit
			// on each player whose Get_status returns 27, ignoring exceptions from a player so one
			// failure does not stop the rest.
			ClearWmf();
			
			if (WmfArray.Count > 0)
			{
				WmfControl.Wait();
			}

			WmfWrapper wmfPlayer = null;

			for (int i = 0; i < WmfArray.Count; i++)
			{
				wmfPlayer = (WmfWrapper)WmfArray[i];
				if (wmfPlayer != null)
				{
					try
					{
						if(wmfPlayer.Get_status() == 27)
						{
							WmfControl.Exit(wmfPlayer);
						}
					}
					catch (Exception /*e*/)
					{
					}
				}
			}
		}

		/// <summary>
		/// Procedure to end Asx reader
		/// </summary>
		private void TerminateAsx()
		{
			// Prunes closed readers, then cancels any open still in progress, ignoring exceptions
			// per reader.
			ClearAsx();
			
			McAsxReader reader = null;

			for (int i = 0; i < AsxArray.Count; i++)
			{
				reader = (McAsxReader)AsxArray[i];
				if (reader != null)
				{
					try
					{
						if (reader.IsOpened)
						{
							reader.CancelASX_open();
						}
					}
					catch (Exception /*e*/)
					{
					}
				}
			}
		}
		#endregion

		#region - Method for Internal Use -
		
		/// <summary>
		/// Test for the default attribute
		/// </summary>
		/// <param name="sProperty"></param>
		/// <returns></returns>
		private bool IsDefaltProperty(string sProperty)
		{
			// Names that ParseCSVToVector skips when a client lists them in Filter.
			switch(sProperty)
			{
				case CDS_CONTENTID:
				case CDS_PARENTID:
				case CDS_CHILDCOUNT:
				case CDS_RESTRICTED:
				case CDS_REFERENCEID:
				case CDS_SEARCHABLE:
				case CDS_TITLE:
				case CDS_CLASSID:
				case CDS_DATE:
				case CDS_SEARCHCLASS:
				case CDS_SEARCHCLASS_INCLUDEDERIVED:
					return true;	//Default property 
				default:
					return false;	//not Default
			}   
		}

		/// <summary>
		/// convert Escape code
		/// </summary>
		/// <param name="sorceString"></param>
		/// <returns></returns>
		private static string ConvertEscapeCode(string sorceString)
		{
			string retVal = sorceString;

			if (retVal.IndexOf("&") >= 0)
			{
				// Values land inside the pre-escaped DIDL text, so they are escaped twice. For
				// example, "A&B" becomes "A&amp;amp;B", which reads as "A&amp;B" once the SOAP
				// layer is decoded. '&' must be replaced first, or the later replacements would be
				// escaped again.
				retVal = retVal.Replace("&", "&amp;amp;");
			}

			if (retVal.IndexOf("\"") >= 0)
			{
				retVal = retVal.Replace("\"", "&amp;quot;");
			}
			
			if (retVal.IndexOf("<") >= 0)
			{
				retVal = retVal.Replace("<", "&amp;lt;");
			}

			if (retVal.IndexOf(">") >= 0)
			{
				retVal = retVal.Replace(">", "&amp;gt;");
			}
			
			return retVal;
		}

		private string TrueToEscapeURL(string url)
		{
			string retVal;
			retVal = url.Replace(":", "%3A");
			retVal = retVal.Replace("/", "%2F");
			retVal = retVal.Replace("~", "%7E");
			retVal = retVal.Replace("+", "%2B");
			retVal = retVal.Replace("?", "%3F");
			retVal = retVal.Replace("=", "%3D");
			
			return retVal;
		}

		private bool CheckRes(string res)
		{
			// Decides whether a program URL is worth opening. mms:, mmst: and rtsp: URLs pass
			// unchecked. Other URLs get an HTTP request with a 3-second timeout, through the
			// configured proxy or none. They pass only when the first "Supported" response header
			// contains the token tested below; a missing header or a timeout fails. Other
			// WebExceptions leave the result true.
			bool retVal = true;

			if ((!res.ToLower().StartsWith("mms:")) && 
				(!res.ToLower().StartsWith("mmst:")) &&
				(!res.ToLower().StartsWith("rtsp:")))
			{
				string proxyHost;
				
				System.Net.WebRequest webRequest = System.Net.WebRequest.Create(res);
				webRequest.Timeout = 3000;

				if ((RegEdit.GetProxyHostIE() != null) && !RegEdit.GetProxyHostIE().Equals(""))
				{
					proxyHost = RegEdit.GetProxyHostIE() + ":" + RegEdit.GetProxyPortIE().ToString();
					webRequest.Proxy = new System.Net.WebProxy(proxyHost);
				}
				else
				{
					// An empty WebProxy means a direct connection, not the system default proxy.
					webRequest.Proxy = new System.Net.WebProxy();
				}

				System.Net.WebResponse webResponse = null;
				System.Net.WebHeaderCollection webHeaderCollection;
				string[] supports;

				try
				{
					webResponse = webRequest.GetResponse();

					webHeaderCollection = webResponse.Headers;

					webResponse.Close();

					if (webHeaderCollection != null)
					{
						supports = webHeaderCollection.GetValues("Supported");
                        
                        if ((supports != null) && (supports.Length > 0))
						{
							if (supports[0].ToLower().IndexOf("com.microsoft") == -1)
							{
								retVal = false;
							}
						}
						else
						{
							retVal = false;
						}
					}
				}
				catch (System.Net.WebException webE)
				{
					if (webE.Status == System.Net.WebExceptionStatus.Timeout)
					{
						retVal = false;
					}
				}
			}
			
			return retVal;
		}

		#endregion
		
		#region - Properties -
		/// <summary>
		/// Must be set before any Browse or Search, since both read ItemSet.WebRadio first.
		/// </summary>
		public DataItemSet ItemSet
		{
			get { return this.PItemSet; }
			set { this.PItemSet = value; }
		}

		public int SENAPort
		{
			get { return this.PSENAPort; }
			set { this.PSENAPort = value; }
		}

		public int MediaPort
		{
			get { return this.PMediaPort; }
			set { this.PMediaPort = value; }
		}

		#endregion
		
	}
}
