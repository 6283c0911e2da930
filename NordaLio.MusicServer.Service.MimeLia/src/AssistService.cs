/*
 * Answers CX-Assist SOAP requests that arrive on a TCP socket, writing one HTTP reply and then
 * closing the connection. Receive hands the raw request to SendResponse, which goes on to
 * SendSOAPResponse only for a POST with the encryption flag set; any other request gets a
 * header-only HTTP error. SendSOAPResponse parses the envelope and picks a handler by the
 * SOAPAction name. The handler reads its arguments, works on the music database through ItemSet
 * and Generic or through Jet OLE DB queries, and writes output arguments; its result code decides
 * between a normal envelope and a UPnP fault. Every outgoing byte goes through Encryption, which
 * XOR-masks the UTF-8 bytes when the flag is set. SetSocket must be called before Receive, the
 * ItemSet and Generic properties must be assigned before a handler runs, and the query helpers
 * read StrConnection, which only SetGetGenreAlbum and GetSurfinInfo build.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using MWLib = MCGSWRAPPERLib;
using McDatabase = NordaLio.MusicServer.Library.McDatabase;
using System.Data;
using System.Data.OleDb;
using System.Collections;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// CXアシストサービスのSOAPリクエストを処理します。
	/// </summary>
	public class AssistService
	{
		private string IpAddr = null;
		/// <summary>
		/// The connection the current reply is written to. SetSocket replaces it, and
		/// SendSOAPResponse closes it and sets it back to null after sending a body.
		/// </summary>
		private System.Net.Sockets.Socket TcpSocket = null;

		/** Music Database への参照 */
		McDatabase.DataItemSet PItemSet = null;			// 楽曲データベース
		/// <summary>
		/// Database item set that the handlers read through PlaylistItems, ClientItems,
		/// ProfileItems, DiscItems and GetCollectionByFilter. The handlers catch exceptions, so if
		/// this is unset they report 500 instead of failing the connection.
		/// </summary>
		public McDatabase.DataItemSet ItemSet
		{
			get{ return PItemSet; }
			set{ PItemSet = value; }
		}

		GenericControl PGeneric = null;					// データベース操作のプロパティ・メソッド
		/// <summary>
		/// Playlist, track and access-list helper used next to ItemSet. Favorite and profile
		/// changes update both sides, and where one side fails the code removes what it just
		/// created on the other side.
		/// </summary>
		public GenericControl Generic
		{
			get{ return PGeneric; }
			set{ PGeneric = value; }
		}

		/** 文字列定数 */
		private ResourceManager	StringRes = null;			// 文字列情報

        /// <summary>
        /// Number of smart playlists each profile receives, equal to the length of
        /// DefaultSimplePlaylist. Together with the one favorite playlist, each profile takes
        /// DEFAULT_SIMPLEPLAYLIST + 1 = 5 playlist slots, which is the factor used in the album
        /// budget.
        /// </summary>
        private const int DEFAULT_SIMPLEPLAYLIST = 4;        // 標準簡易プレイリスト数(ベストリスンなど) 
        /// <summary>
        /// Profile count used by RegistClient when the ProfileCount argument is empty or does not
        /// parse as an integer.
        /// </summary>
        private const int DEFAULT_PROFILE = 5;               // 標準プロファイル数 S-CA01_Plus専用
        /// <summary>
        /// Upper limit on the total number of profile items when profiles are allocated.
        /// RegistFavoriteItem also uses it as the maximum length of a favorites list.
        /// </summary>
        private const int PROFILE_MAX = 100;                 // プロファイル最大数
        /// <summary>
        /// Mutable album ceiling that CreateDefaultPlaylist checks before adding more smart
        /// playlists. RegistClientToDatabase raises it only while creating the first client's
        /// profiles and resets it to REAL_ALBUM_MAX before it returns.
        /// </summary>
        private int ALBUM_MAX = REAL_ALBUM_MAX;             // 実アルバム + 簡易プレイリスト数*プロファイル数

        private const int TRACK_MAX = 100;                   // トラック最大数
        /// <summary>
        /// Base album limit. It is compared with DiscItems.Count + PlaylistItems.Count after the
        /// playlists a new client will need are subtracted.
        /// </summary>
        private const int REAL_ALBUM_MAX = 3000;		       // 実アルバム数（上限値）	// S-CA01_TOP
        /// <summary>
        /// TitleLimit stored on a newly registered client when the ClientNameLimit argument is
        /// empty or does not parse.
        /// </summary>
        private const int CZ1_NAME_MAX = 14;		   // クライアント名の最大値 // S-CA01_TOP

        /// <summary>
        /// Jet OLE DB connection string, rebuilt from the registry database path at the start of
        /// SetGetGenreAlbum and GetSurfinInfo. The shared helpers (GetChildContainerIDs,
        /// GetContainerChildCount, GetContainerTotalDuration) read it, so they depend on one of
        /// those two entry points having run first.
        /// </summary>
        private string StrConnection = "";              // データベース接続文字列

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AssistService(string ipaddr)
		{
			IpAddr = ipaddr;
			// The base name is resolved against the entry assembly. GetString looks up the
			// profile, favorite and smart playlist titles (USER_PROFILE, FAVORITE_NAME and the
			// SMART_ keys) when profiles are built.
			StringRes = new ResourceManager("NordaLio.MusicServer.Service.MimeLia.Resource.Strings", Assembly.GetEntryAssembly());
        }

		//
		//	ソケットの設定
		//
		public bool SetSocket(System.Net.Sockets.Socket socket, IPEndPoint ipEP)
		{
			// A socket still held from an earlier request is closed through ExceptionSocket before
			// the new one is stored, unless its SocketType reads Unknown; in that case it is
			// simply overwritten. The method returns true in every case.
			if(TcpSocket != null)
			{
                if (TcpSocket.SocketType != System.Net.Sockets.SocketType.Unknown) //ExceptionSocket対応
                {
                    ExceptionSocket.Close(TcpSocket);
                    TcpSocket = null;
                }
			}

			// From here on, every reply, including the error reply from SendResponse, is sent on
			// this socket.
			TcpSocket = socket;

			return true;
		}

		public int Receive(string sRecvData, bool encryption)
		{
			// The return value is -1 when SendResponse rejects the request at the HTTP level.
			// Otherwise it is whatever the last send in SendSOAPResponse returned.
			return SendResponse(sRecvData, encryption);
		}


        //==========================================================================
        //
        //  http処理
        //
        //==========================================================================
        /// <summary>
        /// HTTPを判定して返します
        /// </summary>
        /// <param name="sRequest"></param>
        /// <returns></returns>
        private int SendResponse(string sRequest, bool encryption)
		{
			// Only the method and version from the parsed headers are used here; the full request
			// text is passed on and parsed again as SOAP. Decision table: encryption off gives
			// 400; encryption on with an accepted version and POST goes on to SOAP; M-POST gives
			// 405; any other method gives 400; a rejected version gives 400.
			HTTPMessage sMessage = new HTTPMessage();

            bool EnclosedProcessing;
            String sMethod, sVer, sStatus;

			sMessage.SetAlldata(sRequest);
			sMethod = sMessage.Method;		// GET/POST
			sVer = sMessage.Version;		// HTTPバージョン。１．１固定

            EnclosedProcessing = false;
            sStatus = "";

            // 暗号化:PCサーバからのデータの場合
            if (encryption == false)
            {
                // Requests that arrive without the encryption flag are refused before the method
                // or version is looked at.
                sStatus = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_400_BAD_REQUEST);
            }
            // 暗号化:TOPサーバからのデータの場合
            else
            {
           		// HTTPMessage.IsResponseVersion decides whether the version string is accepted; a
           		// rejected version falls through to the 400 branch below.
           		if(HTTPMessage.IsResponseVersion(sVer))
                {
                    if (sMethod.CompareTo("POST") == 0)
                    {
                        EnclosedProcessing = true;
                    }

                    else if (sMethod.CompareTo("M-POST") == 0)	// 落ち防止
                    {
                        // M-POST is answered with 405 instead of being processed, which keeps it
                        // out of the SOAP path.
                        sStatus = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_405_METHOD_NOT_ALLOWED);
                    }

                    else
                    {
                        sStatus = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_400_BAD_REQUEST);
                    }
                }
                else
                {
                    sStatus = "HTTP/1.1 " + UPnPError.GetErrorStatus(eErrorCode.eERR_400_BAD_REQUEST);
                }
            }

            // EnclosedProcessing is true only for the accepted-POST case. Every other outcome
            // leaves a status line in sStatus for the error reply below.
            if(EnclosedProcessing)
            {
				return SendSOAPResponse(sRequest, encryption);
			}
			else
            {
                //エラーの時
				HTTPMessage msg = new HTTPMessage();
				byte[] head;

				// The error reply has headers only: a status line, CONTENT-LENGTH 0 and CONNECTION
				// close, with no SOAP fault body.
				msg.SetHTTPStatus(sStatus);
				msg.SetHeaderValue("CONTENT-LENGTH", "0");
				msg.SetHeaderValue("CONNECTION", "close");

				msg.SetEndHeader();

                // Error headers are masked in the same way as a normal reply, so a client that
                // unmasks every reply can read this one too.
                head = Encryption(msg.Header, encryption);
                ExceptionSocket.Send(TcpSocket, head, 0, head.GetLength(0), SocketFlags.None);
                ExceptionSocket.Close(TcpSocket);

                // -1 tells Receive's caller that the request was refused before any SOAP handling.
                return -1;
			}
		}

		//
        //==========================================================================
        //
        //	SOAP処理
        //
        //==========================================================================
        private int SendSOAPResponse(string sRequest, bool encryption)
		{
			// The order is fixed: parse, open the envelope and body, let the action handler write
			// its arguments, then on success close body and envelope. The body is serialised and
			// masked before the header block is built, so CONTENT-LENGTH counts the bytes actually
			// sent. The header block and the body go out as two separate sends on TcpSocket.
			SOAPRequest		RequestSOAP = new SOAPRequest();
			SOAPResponse	ResponseSOAP = new SOAPResponse();
			string			act, str, sNameSpaceEnv, sNameSpaceAction, sEncodingStyle;
			string			buf;
			int				nContentLength;
			int				nSend = -1;
            eErrorCode      eError;
            byte[] sendBuf, headBuf;
            // SetAlldata returns false when the request cannot be parsed as SOAP. That is answered
            // with the same 401 fault as an unknown action.
            bool bParse = RequestSOAP.SetAlldata(sRequest);
            string tag = RequestSOAP.XML;

			if(bParse == false)
			{
				//不正な値でエラー
				eError = eErrorCode.eERR_401_INVALID_ACTION;
			}
			else
			{
				RequestSOAP.GetContentLength();
				RequestSOAP.GetContentType();
				// The action name is compared below by exact string equality against each
				// supported operation name.
				act = RequestSOAP.GetSOAPAction(ServiceType.CXAssist);
				sEncodingStyle = RequestSOAP.EncodingStyle;
				sNameSpaceEnv = RequestSOAP.EnvelopeNameSpaceUri;
				sNameSpaceAction = RequestSOAP.ActionNameSpaceUri;
                //
				ResponseSOAP.SetStartEnvelope(sNameSpaceEnv);	//!!! ENV
				ResponseSOAP.SetEncodingStyle(sEncodingStyle);	//!!! ENV
				ResponseSOAP.SetStartBody();		//!!! BODY

				// CompareTo returning 0 requires the whole name to match, including letter case.
				// Actions that return nothing use the NonTag start call with no matching end call;
				// actions that return values put their arguments between SetStartSOAPActionCX and
				// SetEndSOAPActionCX.
				if(act.CompareTo("RegistFavoriteItem") == 0)
				{
					ResponseSOAP.SetStartSOAPActionNonTagCX(act, sNameSpaceAction);
					// The handlers return an eErrorCode value cast to int, which is cast back
					// here.
					eError = (eErrorCode)RegistFavoriteItem(RequestSOAP);
                }
				else if(act.CompareTo("UnregistFavoriteItem") == 0)
				{
					ResponseSOAP.SetStartSOAPActionNonTagCX(act, sNameSpaceAction);
					eError = (eErrorCode)UnregistFavoriteItem(RequestSOAP);
				}
				else if(act.CompareTo("GetClientName") == 0)
				{
    				ResponseSOAP.SetStartSOAPActionCX(act, sNameSpaceAction);
					// The response is passed by ref so the handler can append output arguments
					// inside the action element opened just above.
					eError = (eErrorCode)SetGetClientName(RequestSOAP, ref ResponseSOAP);
					ResponseSOAP.SetEndSOAPActionCX();
				}
				else if(act.CompareTo("GetProfileName") == 0)
				{
    				ResponseSOAP.SetStartSOAPActionCX(act, sNameSpaceAction);
					eError = (eErrorCode)SetGetProfileName(RequestSOAP, ref ResponseSOAP);
					ResponseSOAP.SetEndSOAPActionCX();
				}
				else if(act.CompareTo("SetProfileBackupInfo") == 0)
				{
					ResponseSOAP.SetStartSOAPActionNonTagCX(act, sNameSpaceAction);
					eError = (eErrorCode)SetProfileBackupInfo(RequestSOAP);
				}
				else if(act.CompareTo("GetProfileBackupInfo") == 0)
				{
					ResponseSOAP.SetStartSOAPActionCX(act, sNameSpaceAction);
					eError = (eErrorCode)SetGetProfileBackupInfo(RequestSOAP, ref ResponseSOAP);
					ResponseSOAP.SetEndSOAPActionCX();
				}
				else if(act.CompareTo("RegistClient") == 0)
				{
					ResponseSOAP.SetStartSOAPActionNonTagCX(act, sNameSpaceAction);
					eError = (eErrorCode)RegistClient(RequestSOAP);
				}
				else if(act.CompareTo("GetGenreAlbum") == 0)
				{
    				ResponseSOAP.SetStartSOAPActionCX(act, sNameSpaceAction);
					eError = (eErrorCode)SetGetGenreAlbum(RequestSOAP, ref ResponseSOAP);
					ResponseSOAP.SetEndSOAPActionCX();
				}
				else if(act.CompareTo("GetSurfinInfo") == 0)
				{
    				ResponseSOAP.SetStartSOAPActionCX(act, sNameSpaceAction);
					eError = (eErrorCode)SetGetSurfinInfo(RequestSOAP, ref ResponseSOAP);
					ResponseSOAP.SetEndSOAPActionCX();
				}
                else if(act.CompareTo("UpdateClientName") == 0)
                {
                    ResponseSOAP.SetStartSOAPActionNonTagCX(act, sNameSpaceAction);
                    eError = (eErrorCode)UpdateClientName(RequestSOAP);
                }
                else
				{
					// An unrecognised action gives 401. The half-built ResponseSOAP is discarded,
					// because the fault reply is built in a separate SOAPErrorResponse object.
					eError = eErrorCode.eERR_401_INVALID_ACTION;
				}
			}

			// Only eERR_200_OK produces a normal envelope. Every other code, including 500 from a
			// handler's catch block, becomes a UPnP fault carrying that code.
			if(eError == eErrorCode.eERR_200_OK)
			{
				//正常
				ResponseSOAP.SetEndBody();			//!!! BODY
				ResponseSOAP.SetEndEnvelope();		//!!! ENV

				buf = ResponseSOAP.XML;
                // XOR masking keeps the byte count, so the length taken from sendBuf equals the
                // UTF-8 length of the XML whether or not masking is applied.
                sendBuf = Encryption(buf, encryption);
                nContentLength = sendBuf.GetLength(0);
				ResponseSOAP.SetHTTPStatus("HTTP/1.1 200 OK");
				ResponseSOAP.SetHeaderValue("CONTENT-TYPE", "text/xml; charset=\"utf-8\"");
				ResponseSOAP.SetHeaderValue("CONTENT-LENGTH", nContentLength.ToString());
				ResponseSOAP.SetHeaderValue("CONNECTION", "close");		//!!!
                //
				str = LocalTime.GetLocalTimeString() + " GMT";
				ResponseSOAP.SetHeaderValue("Date", str);

				// The SERVER header combines the OS version name with a fixed UPnP/1.0 product
				// token. The fault reply builds the same header below.
				str = SystemInfo.GetOSVersionName() + " UPnP/1.0 Mcrew-Webradio-Server/1.0";
				ResponseSOAP.SetHeaderValue("SERVER", str);

				// EXT is sent with an empty value, as a UPnP reply header.
				ResponseSOAP.SetHeaderValue("EXT", "");
				ResponseSOAP.SetEndHeader();
                str = ResponseSOAP.Header;

                // The headers are masked separately from the body. When masking is on, the client
                // receives two masked chunks one after the other.
                headBuf = Encryption(str, encryption);
            }
            else
			{
				//エラーの時
				string buf2;
				// The fault nests Envelope, Body, Fault, detail and UPnPError. faultcode is fixed
				// at s:Client, and the numeric code and description come from UPnPError for
				// eError.
				SOAPErrorResponse errResponseSOAP = new SOAPErrorResponse();

				// The status line is derived from the same error code that fills errorCode and
				// errorDescription, so the HTTP status and the SOAP fault agree.
				str = "HTTP/1.1 " + UPnPError.GetErrorStatus(eError);
				
				// Fixed namespaces are used here because this path also handles requests whose
				// envelope failed to parse.
				errResponseSOAP.SetStartEnvelope("http://schemas.xmlsoap.org/soap/envelope/");
				errResponseSOAP.SetEncodingStyle("http://schemas.xmlsoap.org/soap/encoding/");
				errResponseSOAP.SetStartBody();
				errResponseSOAP.SetStartFault();
				errResponseSOAP.SetArgument("faultcode", "s:Client");
				errResponseSOAP.SetArgument("faultstring", "UPnPError");
				errResponseSOAP.SetStartDetail();
				errResponseSOAP.SetStartUPnPError();
				errResponseSOAP.SetArgument("errorCode", UPnPError.GetErrorCode(eError).ToString());
				errResponseSOAP.SetArgument("errorDescription", UPnPError.GetErrorDescription(eError));
				errResponseSOAP.SetEndUPnPError();
				errResponseSOAP.SetEndDetail();
				errResponseSOAP.SetEndFault();
				errResponseSOAP.SetEndBody();
				errResponseSOAP.SetEndEnvelope();
    			buf = errResponseSOAP.XML;

                sendBuf = Encryption(buf, encryption);
                nContentLength = sendBuf.GetLength(0);
				errResponseSOAP.SetHTTPStatus(str);
				errResponseSOAP.SetHeaderValue("EXT", "");
				errResponseSOAP.SetHeaderValue("CONTENT-TYPE", "text/xml; charset=\"utf-8\"");
				errResponseSOAP.SetHeaderValue("CONTENT-LENGTH", nContentLength.ToString());
				str = LocalTime.GetLocalTimeString() + " GMT";
				errResponseSOAP.SetHeaderValue("Date", str);

				buf2 = SystemInfo.GetOSVersionName() + " UPnP/1.0 Mcrew-Webradio-Server/1.0";
				errResponseSOAP.SetHeaderValue("SERVER", buf2);
				errResponseSOAP.SetHeaderValue("CONNECTION", "close");
				errResponseSOAP.SetEndHeader();
                str = errResponseSOAP.Header;

                headBuf = Encryption(str, encryption);
            }

            // The header block goes first. If that send returns zero or less, the value is
            // returned at once and neither the body send nor the close below happens.
            nSend = ExceptionSocket.Send(TcpSocket, headBuf, 0, headBuf.GetLength(0), SocketFlags.None);
            if (nSend <= 0)
            {
                return nSend;
            }

            // The method's return value is the byte count of the body send only, not the total
            // with the header block.
            nSend = ExceptionSocket.Send(TcpSocket, sendBuf, 0, sendBuf.GetLength(0), SocketFlags.None);
            ExceptionSocket.Close(TcpSocket);
            // Clearing the field stops a later SetSocket from closing this already closed socket a
            // second time.
            TcpSocket = null;

			return nSend;
		}



        /// <summary>
        /// CX-Assist:RegistFavoriteItem
        /// 《登録》
        /// TOPのお気に入りに楽曲を登録する
        /// </summary>
        private int RegistFavoriteItem(SOAPRequest soapRequest)
        {
            // Adds the track named by ItemRes to the favorite playlist of the profile named by
            // ProfileID, keeping Generic's playlist and the containment list under the matching
            // database playlist item in step. A new track is appended to the end. A track already
            // in the list is moved to the end. When the list is full, the oldest entry is removed
            // first. The result is 200 or 500.
            eErrorCode ret = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;        
            string sProfileID = soapRequest.GetArgumentValue("ProfileID");
            string sItemID = soapRequest.GetArgumentValue("ItemID");	            // SONYから空文字で来ると思われる
            string sItemRes = soapRequest.GetArgumentValue("ItemRes");

            try
            {
                //楽曲ID取得
                int nFavoritePlaylistID = Generic.GetFavoritePlaylistID(sProfileID);
                // Both lookups must succeed (not -1). Otherwise nothing changes and the result
                // stays 500.
                int nTrackID = Generic.GetTrackID(sItemRes);
                if(nFavoritePlaylistID != -1 && nTrackID != -1)
                {
                    //プロファイルオブジェクトのIDを取得し、その子供のお気に入りオブジェクトを取得する
                    int nLoadedItem = -1;
                    McDatabase.DataItemCollection playlistCollection = ItemSet.PlaylistItems;
                    McDatabase.DataItemCollection conditionalCollection = null;
                    McDatabase.DataItemCollection childCollection = null;
                    // The database playlist item is found by its GenericID, which mirrors
                    // Generic's favorite playlist ID. With no such item the method stops with 500.
                    McDatabase.Filter filter = new McDatabase.Filter(McDatabase.PropertyID.GenericID, McDatabase.FilterOp.Equal, nFavoritePlaylistID);
                    conditionalCollection = playlistCollection.GetConditionalCollection(filter, "");
                    if (conditionalCollection.Count == 0)
                    {
                        return (int)ret;
                    }
                    // The children are the favorite entries, oldest first. nPos is both the
                    // current length and the index where a new entry is appended.
                    childCollection = conditionalCollection[0].ChildItems;
                    int nPos = childCollection.Count;
                    filter = new McDatabase.Filter(McDatabase.PropertyID.GenericID, McDatabase.FilterOp.Equal, nTrackID);
                    // A non-empty selection means the track is already a favorite, and the code
                    // takes the reorder path instead of the add path.
                    McDatabase.DataItemCollection slctColl = childCollection.GetConditionalCollection(filter, "");

                    //既にお気に入り済みの場合、登録日時の調整をする & オブジェクトを調整する
                    if(slctColl.Count > 0)
                    {
                        // nLoadedItem is the track at the end of the list. If it is the requested
                        // track, nothing changes. For example, list [7, 12, 30] with track 30
                        // returns 200 at once.
                        nLoadedItem = childCollection[nPos-1].GenericID;     //末尾位置に登録している楽曲ID
                        if(nLoadedItem == nTrackID)
                        {
                            ret = eErrorCode.eERR_200_OK;
                            return (int)ret;
                        }
                        // Generic is reordered first. If it refuses, the method returns 500 before
                        // the local list is changed.
                        if(Generic.MoveFavorite(nFavoritePlaylistID, nLoadedItem, nTrackID) == false)
                        {
                            return (int)ret;
                        }

                        try
                        {                    
                        //楽曲の移動
                        for(int i=0; i<nPos; i++)
                        {
                            // Finds the track's current index and moves it to position nPos, the
                            // end. For example, [7, 12, 30] with track 12 found at index 1 becomes
                            // [7, 30, 12].
                            if(childCollection[i].GenericID == nTrackID)
                            {
                                if(i==(nPos-1))
                                {               
                                    // 登録されている楽曲が一番新しい場合
                                    break;
                                }
                                //末尾に移動
                                childCollection.MoveContainment(i, nPos);
                                // Update writes the reordered containment list to the database.
                                childCollection.Update();
                                break;
                            }
                        }
                        // 200 is set once the loop completes without an exception, whether or not
                        // a move took place.
                        ret = eErrorCode.eERR_200_OK;   
                        }
                        catch(System.Exception ex)
                        {
                            System.Diagnostics.Debug.WriteLine(ex.ToString());
                        }
                    }
                    //お気に入りに未登録の時
                    else
                    {
                        try
                        {
                            // At PROFILE_MAX (100) entries, the first (oldest) entry is removed
                            // from the local list and from Generic's playlist before the new one
                            // is added.
                            if (nPos >= PROFILE_MAX)
                            {

                                int nRemoveItem = childCollection[0].GenericID;
                                childCollection.DeleteContainment(0);
                                // お気に入りが上限に達したとき、一つ削除し一つ追加する
                                Generic.RemoveTrackOfPlaylist(nRemoveItem, nFavoritePlaylistID);

                            }

                            // nLoadedItem stays -1 for an empty list; otherwise it is the current
                            // last track. It is passed to Generic.RegistFavorite as the entry the
                            // new track follows.
                            if (nPos > 0)
                            {
                                nLoadedItem = childCollection[nPos - 1].GenericID;
                            }

                            if (Generic.RegistFavorite(nFavoritePlaylistID, nLoadedItem, nTrackID) == true)
                            {
                                // Containment lists hold ObjectIDs, not track GenericIDs, so the
                                // database item for the track is fetched to get its ObjectID.
                                filter = new McDatabase.Filter(McDatabase.PropertyID.GenericID, McDatabase.FilterOp.Equal, nTrackID);
                                McDatabase.DataItemCollection coll = ItemSet.GetCollectionByFilter(filter, (McDatabase.SortCondition)null);
                                if (coll.Count != 0)
                                {
                                    int id = coll[0].ObjectID;

                                    // Inserting at index nPos places the new entry after the
                                    // existing ones.
                                    childCollection.AddContainment(nPos, id);
                                    try
                                    {
                                        childCollection.Update();

                                        ret = eErrorCode.eERR_200_OK;
                                        return (int)ret;
                                    }
                                    catch (System.Exception ex)
                                    {
                                        System.Diagnostics.Debug.WriteLine(ex.ToString());

                                        // If saving the local list fails, the track is removed
                                        // from Generic's playlist again so the two stores do not
                                        // disagree.
                                        Generic.RemoveTrackOfPlaylist(nTrackID, nFavoritePlaylistID);
                                    }
                                }
                                else
                                {
                                    // If no database item exists for the track, the Generic
                                    // registration just made is undone in the same way.
                                    Generic.RemoveTrackOfPlaylist(nTrackID, nFavoritePlaylistID);
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            System.Diagnostics.Debug.WriteLine(ex.ToString());
                        }
                    }
                }
            }
            catch(System.Exception ex)
            {
                // Exceptions are written to debug output only, and the result stays 500.
                System.Diagnostics.Debug.WriteLine(ex.ToString());
            }

            // エラー
            return (int)ret;
         }






        /// <summary>
        /// CX-Assist:UnRegistFavoriteItem
        /// 《削除》
        /// TOPのお気に入りから楽曲を削除する
        /// </summary>
        private int UnregistFavoriteItem(SOAPRequest soapRequest)
        {
            // Removes the ItemRes track from a profile's favorites. Generic.UnregistFavorite does
            // the Generic side and returns, through out parameters, the playlist ID, the track ID
            // and a replacement track ID. The local containment entry is removed afterwards. The
            // result is 200 only when that entry was found and saved. Exceptions are swallowed
            // without logging and leave 500.
            eErrorCode ret = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;
            string sProfileID = soapRequest.GetArgumentValue("ProfileID");
            string sItemID = soapRequest.GetArgumentValue("ItemID");                // SONYから空文字で来ると思われる
            string sItemRes = soapRequest.GetArgumentValue("ItemRes");

            int nProfileID;
            int nTrackID;
            bool deleteItem = false;

            try
            {
                int nLoadFavoriteTrackID;
                // Nothing in the local database changes unless the Generic side reports success.
                if (Generic.UnregistFavorite(sProfileID, sItemRes, out nProfileID, out nTrackID, out nLoadFavoriteTrackID))
                {
                    McDatabase.DataItemCollection playlistCollection = ItemSet.PlaylistItems;
                    McDatabase.DataItemCollection conditionalCollection = null;
                    McDatabase.DataItemCollection childCollection = null;
                    // nProfileID is matched against the playlist item's GenericID, so it
                    // identifies the favorite playlist item.
                    McDatabase.Filter filter = new McDatabase.Filter(McDatabase.PropertyID.GenericID, McDatabase.FilterOp.Equal, nProfileID);
                    conditionalCollection = playlistCollection.GetConditionalCollection(filter, "");
                    // When Generic reports a replacement track ID (not -1), it is written to the
                    // first matched playlist item's GenericID and saved.
                    if (nLoadFavoriteTrackID != -1)
                    {
                        conditionalCollection[0].GenericID = nLoadFavoriteTrackID;
                        conditionalCollection.Update();
                    }
                    if (conditionalCollection.Count != 0)
                    {
                        childCollection = conditionalCollection[0].ChildItems;
                        try
                        {
                            //指定楽曲の削除
                            for (int i = 0; i < childCollection.Count; i++)
                            {
                                // Linear scan by track GenericID. Only the first matching entry is
                                // removed, so a duplicated entry keeps its later copies.
                                if (childCollection[i].GenericID == nTrackID)
                                {
                                    childCollection.DeleteContainment(i);
                                    deleteItem = true;
                                    break;
                                }
                            }

                            // The list is saved only when an entry was actually removed. If the
                            // track was not in the local list, the result stays 500.
                            if (deleteItem == true)
                            {
                                childCollection.Update();
                                ret = eErrorCode.eERR_200_OK;
                            }
                        }
                        catch (System.Exception ex)
                        {

                        }
                    }
                }
            }
            catch (System.Exception ex)
            {

            }

            //エラー
            return (int)ret;
        }

        /// <summary>
        /// CX-Assist:GetClientName
        /// クライアント名称取得
        /// </summary>
        private int SetGetClientName(SOAPRequest soapRequest, ref SOAPResponse soapResponse)
		{
			// Returns the Title1 of the client item whose ClientInfo equals the ClientID argument,
			// escaped for XML, as ClientName. With no match, or on an exception, the result is
			// 500.
			eErrorCode ret = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;        
            string sClientID = soapRequest.GetArgumentValue("ClientID");

            try
            {
                McDatabase.DataItemCollection clientCollection = ItemSet.ClientItems;
                McDatabase.DataItemCollection conditionalCollection = null;
                // Equal comparison on ClientInfo: the argument must match the stored ID exactly.
                McDatabase.Filter filter = new McDatabase.Filter(McDatabase.PropertyID.ClientInfo, McDatabase.FilterOp.Equal, sClientID);
                conditionalCollection = clientCollection.GetConditionalCollection(filter, "");
                if (conditionalCollection.Count != 0)
                {
                    // When several clients match, only the first item of the filtered collection
                    // is used.
                    soapResponse.SetArgument("ClientName", ConvertEscapeCode(conditionalCollection[0].Title1));
                    ret = eErrorCode.eERR_200_OK;
                }
            }
            catch(System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
            }
            
            // エラー
			return (int)ret;
		}

        /// <summary>
        /// CX-Assist:GetProfileName
        /// プロファイル名称取得
        /// </summary>
        private int SetGetProfileName(SOAPRequest soapRequest, ref SOAPResponse soapResponse)
        {
			// Returns the first matching profile's Title1, escaped, as ProfileName. With no match
			// the result is 500.
			eErrorCode ret = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;        
            string sProfileID = soapRequest.GetArgumentValue("ProfileID");
            
            try
            {
                McDatabase.DataItemCollection profileCollection = ItemSet.ProfileItems;
                McDatabase.DataItemCollection conditionalCollection = null;
                // The filter uses Like rather than Equal. A profile's ClientInfo can hold several
                // comma-joined owner IDs after LastAdjustProfile, and the first item returned is
                // used.
                McDatabase.Filter filter = new McDatabase.Filter(McDatabase.PropertyID.ClientInfo, McDatabase.FilterOp.Like, sProfileID);
                conditionalCollection = profileCollection.GetConditionalCollection(filter, "");
                if (conditionalCollection.Count != 0)
                {
                    soapResponse.SetArgument("ProfileName", ConvertEscapeCode(conditionalCollection[0].Title1));
                    ret = eErrorCode.eERR_200_OK;
                }
            }
            catch(System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
            }

            // エラー
			return (int)ret;
		}

        /// <summary>
        /// CX-Assist:SetProfileBackupInfo
        /// バックアップ情報保存
        /// </summary>
        private int SetProfileBackupInfo(SOAPRequest soapRequest)
        {
            // Stores the BackupInfo text on the first profile matched by ProfileID. An empty
            // BackupInfo writes nothing but still reports 200. With no matching profile, or when
            // the second save attempt fails, the result is 500.
            eErrorCode ret = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;        
            string sProfileID = soapRequest.GetArgumentValue("ProfileID");
            string sBackupInfo = soapRequest.GetArgumentValue("BackupInfo");

            try
            {
                McDatabase.DataItemCollection profileCollection = ItemSet.ProfileItems;
                McDatabase.DataItemCollection conditionalCollection = null;
                McDatabase.Filter filter = new McDatabase.Filter(McDatabase.PropertyID.ClientInfo, McDatabase.FilterOp.Like, sProfileID);
                conditionalCollection = profileCollection.GetConditionalCollection(filter, "");
                if (conditionalCollection.Count != 0)
                {
                    if (!sBackupInfo.Equals(""))
                    {
                        conditionalCollection[0].BackupInfo = sBackupInfo;

                        try
                        {
                            // If the first save throws, the value is cut to its first 255
                            // characters and saved again. For example, a 300-character value keeps
                            // characters 0 to 254. A failure at that point reaches the outer
                            // catch.
                            conditionalCollection.Update();
                        }
                        catch (System.Exception ex)
                        {

                            if (sBackupInfo.Length > 255)
                            {
                                sBackupInfo = sBackupInfo.Substring(0, 255);
                            }

                            conditionalCollection[0].BackupInfo = sBackupInfo;
                            conditionalCollection.Update();
                        }
                    }
                    // Success is reported whenever a profile matched and no exception escaped,
                    // including when nothing was written.
                    ret = eErrorCode.eERR_200_OK;
                }
            }
            catch(System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
            }

            // エラー
            return (int)ret;
        }

        /// <summary>
        /// CX-Assist:GetProfileBackupInfo
        /// バックアップ情報取得
        /// </summary>
        private int SetGetProfileBackupInfo(SOAPRequest soapRequest, ref SOAPResponse soapResponse)
        {
			// Reads the BackupInfo stored by SetProfileBackupInfo from the first profile matched
			// by ProfileID.
			eErrorCode ret = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;        
            string sProfileID = soapRequest.GetArgumentValue("ProfileID");

            try
            {
                McDatabase.DataItemCollection profileCollection = ItemSet.ProfileItems;
                McDatabase.DataItemCollection conditionalCollection = null;
                McDatabase.Filter filter = new McDatabase.Filter(McDatabase.PropertyID.ClientInfo, McDatabase.FilterOp.Like, sProfileID);
                conditionalCollection = profileCollection.GetConditionalCollection(filter, "");
                if (conditionalCollection.Count != 0)
                {
                    // A null BackupInfo property is returned as an empty argument rather than left
                    // out, so the reply always carries BackupInfo when a profile matched.
                    if (!conditionalCollection[0].IsNull(McDatabase.PropertyID.BackupInfo))
                    {
                        soapResponse.SetArgument("BackupInfo", ConvertEscapeCode(conditionalCollection[0].BackupInfo));
                    }
                    else
                    {
                        soapResponse.SetArgument("BackupInfo", "");
                    }

                    ret = eErrorCode.eERR_200_OK;
                }
            }
            catch(System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
            }

            // エラー
			return (int)ret;
		}

		/// <summary>
        /// CX-Assist:RegistClient
        /// クライアント名称、プロファイルの登録
        /// </summary>
        private int RegistClient(SOAPRequest soapRequest)
        {
			// Registers a client and its profiles. ClientID and ClientNameReadOnly are lowercased
			// before use, so stored IDs and the yes/no check ignore the case of the request. Both
			// ClientID and ClientName must be non-empty; otherwise the result is 500.
			eErrorCode ret = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;        
            string sClientID = soapRequest.GetArgumentValue("ClientID").ToLower();
            string sClientName = soapRequest.GetArgumentValue("ClientName");
            string sProfileCount = soapRequest.GetArgumentValue("ProfileCount");
            string sClientNameLimit = soapRequest.GetArgumentValue("ClientNameLimit");
            string sTitleReadOnly = soapRequest.GetArgumentValue("ClientNameReadOnly").ToLower();
            string sModelName = soapRequest.GetArgumentValue("ModelName");

            // Starts at DEFAULT_PROFILE (5) and is replaced only when ProfileCount parses. For
            // example, "3" gives 3 and "abc" keeps 5.
            int nProfileCount = DEFAULT_PROFILE;

            bool registDB = false;

            try
            {
                if (!sClientID.Equals("") && !sClientName.Equals(""))
                {
                    if (!sProfileCount.Equals(""))
                    {
                        try
                        {
                            nProfileCount = Convert.ToInt32(sProfileCount);
                        }
                        catch(System.Exception ex)
                        {                        
                        }
                    }

                    // In AutoPending mode an unknown MAC address is first added to the access list
                    // and then registered in the database. In any other mode only an address that
                    // is already registered is accepted; an unknown address leaves registDB false,
                    // which reports 500.
                    if (Generic.GetServerAccessMode() == AccessMode.AutoPending)
                    {
                        if (Generic.IsMacAddressRegistered(sClientID) == false)
                        {
                            //アクセス許可リストにMACアドレス・クライアント名を登録する
                            registDB = Generic.AddToAccessList(sClientID, sClientName);
                            if (registDB == true)
                            {
                                registDB = RegistClientToDatabase(sClientID, sClientName, nProfileCount, sClientNameLimit, sTitleReadOnly, sModelName);
                            }
                        }
                        else
                        {
                            registDB = RegistClientToDatabase(sClientID, sClientName, nProfileCount, sClientNameLimit, sTitleReadOnly, sModelName);
                        }
                    }
                    else if (Generic.IsMacAddressRegistered(sClientID) == true)
                    {
                        registDB = RegistClientToDatabase(sClientID, sClientName, nProfileCount, sClientNameLimit, sTitleReadOnly, sModelName);
                    }
                }
            }
            catch(System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
            }

            // The reply reports success only if RegistClientToDatabase returned true. This
            // includes its early true for a client that already exists.
            if (registDB == true) ret = eErrorCode.eERR_200_OK;

            // エラー
            return (int)ret;
        }


        private bool RegistClientToDatabase(string sClientID, string sClientName, int nProfileCount, string sClientNameLimit, string sTitleReadOnly, string sModelName)
        {
            // Creates the client item and its profiles only when no client has this ClientInfo;
            // for an existing client it returns true and changes nothing. There are three
            // allocation paths. Normal: every profile is created new while the profile and album
            // budgets allow. Adjusted: each profile is created new while allowed, then reuses a
            // free profile, then shares the last profile. First-client: all profiles are created
            // with a raised album ceiling.
            bool ret = true;

            McDatabase.DataItemCollection clientCollection = ItemSet.ClientItems;
            McDatabase.DataItemCollection profileCollection;
            McDatabase.DataItemCollection conditionalCollection = null;
            McDatabase.DataItemCollection containmentCollection = null;
            McDatabase.DataItem clientInfo = null;
            int profileNo;
            int lastPosition;
            int clientNameLimit = CZ1_NAME_MAX;			// 設定値に基づいて表示。足りない場合には省略。
            int cxTitleReadOnly = 0;

            // TOP対応 アルバム上限値から(お気に入り + 簡易プレイリスト数)*プロファイル数を差し引いた値で判定する
            ALBUM_MAX = REAL_ALBUM_MAX;
            // Albums the existing library may hold and still leave room for this client's
            // playlists. For example, 5 profiles gives 3000 - 5 * 5 = 2975.
            int nClientMax = ALBUM_MAX - nProfileCount * (DEFAULT_SIMPLEPLAYLIST + 1);

            //クライアントが未登録の時に、新規作成する
            McDatabase.Filter idFilter = new McDatabase.Filter(McDatabase.PropertyID.ClientInfo, McDatabase.FilterOp.Equal, sClientID);
            // Clients are keyed by the lowercased ID in ClientInfo, the same field that
            // SetGetClientName and UpdateClientNameToDatabase filter on.
            conditionalCollection = clientCollection.GetConditionalCollection(idFilter, "");
            if (conditionalCollection.Count == 0)
            {
                try
                {
                    //楽曲・プロファイル数の取得
                    profileCollection = ItemSet.ProfileItems;
                    // Both counts are taken before any new item is added, so later budget checks
                    // see the library as it was before this registration.
                    int myProfileNum = profileCollection.Count;
                    int myAlbumNum = ItemSet.DiscItems.Count + ItemSet.PlaylistItems.Count;

                    //オブジェクトの新規作成、プロパティの追加
                    clientInfo = clientCollection.AddItem();
                    clientInfo.ObjectClassID = (int)McDatabase.ObjectClassID.Client;

                    // "yes" maps to 1, "no" or empty maps to 0, and any other value makes the
                    // method return false before the new client is saved.
                    if (sTitleReadOnly.Equals("yes"))
                    {
                        cxTitleReadOnly = 1;
                    }
                    else if (sTitleReadOnly.Equals("no") || sTitleReadOnly.Equals(""))
                    {
                        cxTitleReadOnly = 0;
                    }
                    else
                    {
                        ret = false;
                        return ret;
                    }

                    // Failures setting TitleReadOnly, ModelName, TitleLimit and ProfileCount are
                    // ignored, so the client is still saved without that value.
                    try
                    {
                        clientInfo.TitleReadOnly = cxTitleReadOnly;
                    }
                    catch
                    {

                    }

                    // Names longer than 255 characters are cut to 255 before the uniqueness check,
                    // so any numeric suffix is added to the shortened name.
                    if (sClientName.Length > 255)
                    {
                        sClientName = sClientName.Substring(0, 255);
                    }
                    // A read-only name is stored exactly as sent. A writable name goes through
                    // DoublePrevention, which may add a " n" suffix to keep it apart from another
                    // writable client with the same name.
                    if (cxTitleReadOnly == (int)eTitleReadOnly.TRUE)
                    {
                        clientInfo.Title1 = sClientName;
                    }
                    else
                    {
                        clientInfo.Title1 = DoublePrevention(clientCollection, sClientName);
                    }              

                    if (!sModelName.Equals(""))
                    {
                        if (sModelName.Length > 255)
                        {
                            sModelName = sModelName.Substring(0, 255);
                        }

                        try
                        {
                            clientInfo.ModelName = sModelName;
                        }
                        catch(System.Exception ex)
                        {
                            
                        }
                    }

                    clientInfo.ClientInfo = sClientID;

                    if (!sClientNameLimit.Equals(""))
                    {
                        try
                        {
                            // ClientNameLimit replaces the default of 14 only when it parses as an
                            // integer.
                            clientNameLimit = Convert.ToInt32(sClientNameLimit);
                        }
                        catch (System.Exception ex)
                        {

                        }
                    }

                    try
                    {
                        clientInfo.TitleLimit = clientNameLimit;
                    }
                    catch (System.Exception ex)
                    {

                    }

                    try
                    {
                        clientInfo.ProfileCount = nProfileCount;
                    }
                    catch(System.Exception ex)
                    {

                    }

                    // The client is saved before its profiles are built, so its ChildItems
                    // collection exists to add profiles to.
                    clientCollection.Update();

                    //管理IDの終端位置
                    lastPosition = profileCollection.Count;

                    //プロファイルオブジェクトの追加
                    containmentCollection = clientInfo.ChildItems;
                    // With no existing profiles, the budget checks are skipped and the ceiling is
                    // raised instead (else branch below).
                    if (myProfileNum > 0)
                    {
                        //--通常処理(プロファイル数100以下 & アルバム数上限以下)
                        if (myProfileNum <= PROFILE_MAX - nProfileCount && myAlbumNum <= nClientMax)
                        {                            
                            for (profileNo = 0; profileNo < nProfileCount; profileNo++)
                            {
                                int number = profileNo + 1;
                                lastPosition++;

                                CreateProfile(containmentCollection, sClientID, lastPosition, number, ref myAlbumNum);
                            }
                        }
                        //--登録調整処理(プロファイル数100 or アルバム数上限) → 空きプロファイルの割り当て
                        else
                        {
                            McDatabase.DataItemCollection freeProfileCollection = null;
                            int nFreeCount = 0;
                            // Free profiles are those whose ClientInfo is "none" or null. They are
                            // collected once and handed out in order through nFreeCount.
                            McDatabase.Filter freeFilter = new McDatabase.Filter(McDatabase.PropertyID.ClientInfo, McDatabase.FilterOp.Equal, "none");
                            freeFilter = freeFilter | new McDatabase.Filter("IsNull( ClientInfo )");
                            freeProfileCollection = profileCollection.GetConditionalCollection(freeFilter, "");
                            int nFreeNum = freeProfileCollection.Count;
                            for (profileNo = 0; profileNo < nProfileCount; profileNo++)
                            {
                                int number = profileNo + 1;
                                lastPosition++;

                                // myProfileNum is not updated inside the loop, so the check uses
                                // profileNo + 1. For example, 98 existing and 5 requested: numbers
                                // 1 and 2 are created (99 and 100 <= 100), and numbers 3 to 5
                                // reuse free profiles or share the last one. myAlbumNum does
                                // change, because CreateProfile updates it by ref.
                                if (myProfileNum + (profileNo + 1) <= PROFILE_MAX && myAlbumNum <= nClientMax)
                                {
                                    CreateProfile(containmentCollection, sClientID, lastPosition, number, ref myAlbumNum);
                                }
                                else if (nFreeCount < nFreeNum)
                                {
                                    // Reuses the nFreeCount-th free profile by setting its
                                    // ClientInfo to this client and slot.
                                    FreeAdjustProfile(containmentCollection, freeProfileCollection, nFreeCount, sClientID, number);
                                    nFreeCount++;
                                }
                                else
                                {
                                    // With no free profile left, the last profile in the whole
                                    // collection is shared; its ClientInfo gains this client's ID
                                    // as an extra comma-joined entry.
                                    LastAdjustProfile(containmentCollection, profileCollection, sClientID, number);
                                    nFreeCount++;
                                }
                            }
                        }
                    }
                    else
                    {
                        // For the first client, the ceiling is raised by 5 per profile, e.g. 3000
                        // + 5 * 5 = 3025, so CreateDefaultPlaylist can create every playlist for
                        // that client.
                        ALBUM_MAX = REAL_ALBUM_MAX + (DEFAULT_SIMPLEPLAYLIST + 1) * nProfileCount;
                        for (profileNo = 0; profileNo < nProfileCount; profileNo++)
                        {
                            int number = profileNo + 1;
                            lastPosition++;

                            CreateProfile(containmentCollection, sClientID, lastPosition, number, ref myAlbumNum);
                        }
                        ALBUM_MAX = REAL_ALBUM_MAX;
                    }
                }
                catch (System.Exception ex)
                {
                    // Any exception during creation makes the registration report false.
                    ret = false;
                }
            }
            // The ceiling is reset on every path, so a raised value never carries over to the next
            // request.
            ALBUM_MAX = REAL_ALBUM_MAX;
            return ret;
        }

        private bool UpdateClientToDatabase(McDatabase.DataItem client, string sClientID, string sClientName, int nProfileCount)
        {
            // Adds the missing profiles, numbers nCount + 1 to nProfileCount, to an existing
            // client, using the same normal, free-reuse and shared allocation as
            // RegistClientToDatabase. ALBUM_MAX is read as it currently is, without a reset. A
            // null client gives false, an exception gives false, and a client that already has
            // enough profiles gives true without changes.
            bool ret = true;

            int albumNum;
            int lastPosition;
            int profileNumber;

            McDatabase.DataItemCollection profileCollection;
            McDatabase.DataItemCollection containmentCollection = null;
            
            int nClientMax = ALBUM_MAX - nProfileCount * (DEFAULT_SIMPLEPLAYLIST + 1);

            if (client == null)
            {
                return false;
            }

            try
            {
                //楽曲・プロファイル数の取得
                albumNum = ItemSet.DiscItems.Count + ItemSet.PlaylistItems.Count;
                containmentCollection = client.ChildItems;
                int nCount = containmentCollection.Count;

                if (nCount < nProfileCount)
                {
                    // For example, a client with 3 profiles asking for 5 gets nDefault = 2, and
                    // the loop adds profile numbers 4 and 5.
                    int nDefault = nProfileCount - nCount;
                    profileCollection = ItemSet.ProfileItems;
                    int myProfileNum = profileCollection.Count;
                    lastPosition = profileCollection.Count;

                    if (myProfileNum <= PROFILE_MAX - nDefault && albumNum <= nClientMax)
                    {
                        for (int num = nProfileCount - nDefault; num < nProfileCount; num++)
                        {
                            profileNumber = num + 1;
                            lastPosition++;
                            CreateProfile(containmentCollection, sClientID, lastPosition, profileNumber, ref albumNum);
                        }
                    }
                    else
                    {
                        McDatabase.DataItemCollection freeProfileCollection = null;
                        int nFreeCount = 0;
                        McDatabase.Filter freeFilter = new McDatabase.Filter(McDatabase.PropertyID.ClientInfo, McDatabase.FilterOp.Equal, "none");
                        freeFilter = freeFilter | new McDatabase.Filter("IsNull( ClientInfo )");
                        freeProfileCollection = profileCollection.GetConditionalCollection(freeFilter, "");
                        int nFreeNum = freeProfileCollection.Count;
                        for (int num = nProfileCount - nDefault; num < nProfileCount; num++)
                        {
                            profileNumber = num + 1;
                            lastPosition++;

                            // The check adds the profile number (num + 1) to the total at the
                            // start, not the count created so far. For example, 97 profiles and
                            // num 3 gives 97 + 4 = 101, so that profile is taken from the free or
                            // shared pool.
                            if (myProfileNum + (num + 1) <= PROFILE_MAX && albumNum <= nClientMax)
                            {
                                CreateProfile(containmentCollection, sClientID, lastPosition, profileNumber, ref albumNum);
                            }
                            else if (nFreeCount < nFreeNum)
                            {
                                FreeAdjustProfile(containmentCollection, freeProfileCollection, nFreeCount, sClientID, profileNumber);
                                nFreeCount++;
                            }
                            else
                            {
                                LastAdjustProfile(containmentCollection, profileCollection, sClientID, profileNumber);
                                nFreeCount++;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ret = false;
            }

            return ret;
        }

        private bool FreeAdjustProfile(McDatabase.DataItemCollection profileCollection, McDatabase.DataItemCollection freeProfileCollection, int freeNum, string sClientID, int number)
        {
            McDatabase.DataItemCollection childCollection = null;
            McDatabase.DataItem listItem = null;
            int childNum;
            string genericInfoStr;
            bool registFlg = true;
            McDatabase.DataItem freeProfileInfo = null;

            // freeNum indexes the collection of free profiles. The caller increments it after each
            // call, so each free profile is handed out once per registration.
            freeProfileInfo = freeProfileCollection[freeNum];
            // The profile now belongs only to this slot, for example "abc_3". Any previous owner
            // ID is replaced, not appended.
            freeProfileInfo.ClientInfo = sClientID + "_" + number.ToString();
            try
            {
                freeProfileCollection.Update();
            }
            catch (System.Exception ex)
            {
                try
                {
                    freeProfileCollection.Update();
                }
                catch (System.Exception exe)
                {
                    registFlg = false;
                }
            }

            if (registFlg == true)
            {
                // Slots are one-based in the ID suffix and zero-based in the containment list;
                // number 3 is inserted at index 2.
                profileCollection.AddContainment((number - 1), freeProfileInfo.ObjectID);
                try
                {
                    profileCollection.Update();
                }
                catch (System.Exception ex)
                {
                    try
                    {
                        profileCollection.Update();
                    }
                    catch (System.Exception exe)
                    {
                        registFlg = false;
                    }
                }
            }


            if (registFlg == true)
            {
                try
                {
                    childCollection = freeProfileInfo.ChildItems;
                }
                catch (System.Exception ex)
                {
                    try
                    {
                        childCollection = freeProfileInfo.ChildItems;
                    }
                    catch (System.Exception exe)
                    {
                        registFlg = false;
                    }
                }
            }

            if (registFlg == true)
            {
                //別IDのクライアントが占有していたプロファイルの場合、設定を初期化し、占有可能にする
                childNum = childCollection.Count;
                // Each child playlist's info string is rebuilt from its class: FAVORITE for the
                // favorite playlist; SIMPLE,NEVERPLAYED for a smart playlist whose condition is
                // "NS"; SIMPLE for other smart playlists; BASIC otherwise.
                for (int i = 0; i < childNum; i++)
                {
                    listItem = childCollection[i];
                    if (listItem.ObjectClassID == (int)McDatabase.ObjectClassID.FavoritePlayList)
                    {
                        genericInfoStr = "FAVORITE," + sClientID + "_" + number.ToString();
                    }
                    else if (listItem.ObjectClassID == (int)McDatabase.ObjectClassID.SmartPlayList)
                    {
                        // A null SearchCondition counts as an ordinary smart playlist; only the
                        // "NS" code maps to NonListenSongs.
                        if (!listItem.IsNull(McDatabase.PropertyID.SearchCondition)
                         && ConvertSearchConditionReverse(listItem.SearchCondition) == SmartCondition.NonListenSongs)
                        {
                            genericInfoStr = "SIMPLE,NEVERPLAYED," + sClientID + "_" + number.ToString();
                        }
                        else
                        {
                            genericInfoStr = "SIMPLE," + sClientID + "_" + number.ToString();
                        }
                    }
                    else
                    {
                        genericInfoStr = "BASIC," + sClientID + "_" + number.ToString();
                    }

                    // Each Generic update gets one retry. A second failure marks the result false,
                    // but the loop still goes on to the remaining playlists.
                    if (Generic.ModifiedPlaylist(listItem.GenericID, genericInfoStr) == false)
                    {
                        if (Generic.ModifiedPlaylist(listItem.GenericID, genericInfoStr) == false)
                        {
                            registFlg = false;
                        }
                    }
                }
            }

            return registFlg;
        }

        private bool LastAdjustProfile(McDatabase.DataItemCollection profileCollection, McDatabase.DataItemCollection allProfileCollection, string sClientID, int number)
        {
            McDatabase.DataItemCollection childCollection = null;
            McDatabase.DataItem listItem = null;
            int childNum;
            string genericInfoStr;
            bool registFlg = true;
            McDatabase.DataItem freeProfileInfo = null;

            freeProfileInfo = allProfileCollection[allProfileCollection.Count - 1];
            // A null ClientInfo receives only this client's entry, with no leading comma.
            if (!freeProfileInfo.IsNull(McDatabase.PropertyID.ClientInfo))
            {
                freeProfileInfo.ClientInfo = freeProfileInfo.ClientInfo + "," + sClientID + "_" + number.ToString();
            }
            else
            {
                freeProfileInfo.ClientInfo = sClientID + "_" + number.ToString();
            }
            try
            {
                allProfileCollection.Update();
            }
            catch (System.Exception ex)
            {
                try
                {
                    allProfileCollection.Update();
                }
                catch (System.Exception exe)
                {
                    registFlg = false;
                }
            }

            if (registFlg == true)
            {
                profileCollection.AddContainment((number - 1), freeProfileInfo.ObjectID);
                try
                {
                    profileCollection.Update();
                }
                catch (System.Exception ex)
                {
                    try
                    {
                        profileCollection.Update();
                    }
                    catch (System.Exception exe)
                    {
                        registFlg = false;
                    }
                }
            }


            if (registFlg == true)
            {
                try
                {
                    childCollection = freeProfileInfo.ChildItems;
                }
                catch (System.Exception ex)
                {
                    try
                    {
                        childCollection = freeProfileInfo.ChildItems;
                    }
                    catch (System.Exception exe)
                    {
                        registFlg = false;
                    }
                }
            }

            if (registFlg == true)
            {
                //別IDのクライアントが占有していたプロファイルの場合、設定を初期化し、占有可能にする
                childNum = childCollection.Count;
                for (int i = 0; i < childNum; i++)
                {
                    listItem = childCollection[i];
                    if (listItem.ObjectClassID == (int)McDatabase.ObjectClassID.FavoritePlayList)
                    {
                        // Unlike FreeAdjustProfile, the info strings use the combined ClientInfo,
                        // so every owner of the shared profile appears, for example
                        // "FAVORITE,abc_1,xyz_4".
                        genericInfoStr = "FAVORITE," + freeProfileInfo.ClientInfo;
                    }
                    else if (listItem.ObjectClassID == (int)McDatabase.ObjectClassID.SmartPlayList)
                    {
                        if (!listItem.IsNull(McDatabase.PropertyID.SearchCondition)
                         && ConvertSearchConditionReverse(listItem.SearchCondition) == SmartCondition.NonListenSongs)
                        {
                            genericInfoStr = "SIMPLE,NEVERPLAYED," + freeProfileInfo.ClientInfo;
                        }
                        else
                        {
                            genericInfoStr = "SIMPLE," + freeProfileInfo.ClientInfo;
                        }
                    }
                    else
                    {
                        genericInfoStr = "BASIC," + freeProfileInfo.ClientInfo;
                    }

                    if (Generic.ModifiedPlaylist(listItem.GenericID, genericInfoStr) == false)
                    {
                        if (Generic.ModifiedPlaylist(listItem.GenericID, genericInfoStr) == false)
                        {
                            registFlg = false;
                        }
                    }
                }
            }

            return registFlg;
        }

        private bool CreateProfile(McDatabase.DataItemCollection profileCollection, string sClientID, int profileNo, int number, ref int albumNum)
        {
            McDatabase.DataItemCollection plSeachCollection = null;
            McDatabase.DataItem profileInfo = null;
            bool boret = true;
            // The album count is changed through this local copy and written back only at the end,
            // so an early return leaves the caller's count unchanged.
            int album = albumNum;

            //プロファイルオブジェクトの新規作成、プロパティの追加
            profileInfo = profileCollection.AddItem();
            profileInfo.ObjectClassID = (int)McDatabase.ObjectClassID.Profile;
            // The resource title plus the running number as at least two digits: profileNo 7 gives
            // a "07" suffix and 123 gives "123". profileNo here is the caller's lastPosition, not
            // the per-client slot.
            profileInfo.Title1 = StringRes.GetString("USER_PROFILE") + profileNo.ToString("00");		//１から順番にNo.を付与
            // Slot ID in the form client ID, underscore, one-based slot, e.g. "abc_2". The info
            // strings of the profile's playlists carry the same suffix.
            profileInfo.ClientInfo = sClientID + "_" + number.ToString();   // このレコードは（PC-SERVER及びiPodDock）互換性を出すためのもの
            try
            {
                // The item must be saved before AddContainment, which takes its ObjectID.
                profileCollection.Update();
            }
            catch (System.Exception ex)
            {
                boret = false;
                return boret;
            }

            // DataItemCollectionへ追加（カウントと新ノードを指定すれば末尾追加となる）
            profileCollection.AddContainment(number - 1, profileInfo.ObjectID);
            try
            {
                profileCollection.Update();
            }
            catch (System.Exception ex)
            {
                try
                {
                    profileCollection.Update();
                }
                catch (System.Exception exe)
                {
                    // 追加に失敗したプロファイルをDBから削除する
                    profileCollection.DeleteContainment(number - 1);
                    // Removal runs in reverse order of creation: containment entry first, then the
                    // item, then a save whose own failure is ignored.
                    profileCollection.DeleteItemFromObjectID(profileInfo.ObjectID);
                    try
                    {
                        profileCollection.Update();
                    }
                    catch (System.Exception exe1)
                    {
                    }
                    boret = false;
                    return boret;
                }
            }
            try
            {
                plSeachCollection = profileInfo.ChildItems;
            }
            catch (System.Exception ex)
            {
                boret = false;
                return boret;
            }
            boret = CreateDefaultPlaylist(plSeachCollection, sClientID, number, ref album);
            if (boret == false)
            {
                // The retry reads ChildItems again. CreateDefaultPlaylist adds only the playlists
                // that are missing by count, so playlists stored by the first attempt are not
                // created twice.
                plSeachCollection = profileInfo.ChildItems;
                boret = CreateDefaultPlaylist(plSeachCollection, sClientID, number, ref album);
            }
            albumNum = album;
            return boret;
        }

        private bool CreateDefaultPlaylist(McDatabase.DataItemCollection playlistCollection, string sClientID, int number, ref int albumNum)
        {
            bool ret = true;
            McDatabase.DataItem profileCollection = null;
            string genericInfoStr;
            int entityID = -1;
            // Existing children are taken to fill the slots in order. For example, contentNum 3
            // means the favorite and the first two smart playlists exist, so only plNum 2 and 3
            // are added.
            int contentNum = playlistCollection.Count;

            // プロファイルの先頭位置にお気に入り用のプレイリストを作成する
            if(contentNum < 1)
            {   // お気に入りが無かった場合：お気に入りを作成する
                // The favorite is created only when the profile has no children at all.
                profileCollection = playlistCollection.AddItem();
                profileCollection.ObjectClassID = (int)McDatabase.ObjectClassID.FavoritePlayList;
                profileCollection.Title1 = StringRes.GetString("FAVORITE_NAME");
				
                genericInfoStr = "FAVORITE," + sClientID + "_" + number.ToString();
	            // The third argument is 1 for the favorite and plNum + 2 for smart playlists, the
	            // one-based slot the item takes in the list. A result of -1 skips the save,
	            // containment and count steps for this playlist.
	            entityID = Generic.CreatePlaylist(profileCollection.Title1, genericInfoStr, 1);
			
                if (entityID != -1)
                {
                    profileCollection.GenericID = entityID;
                    try
                    {
                playlistCollection.Update();
                    }
                    catch (System.Exception ex)
                    {
                        // On save failure the Generic playlist is removed so no playlist is left
                        // in Generic without a database item.
                        Generic.RemovePlaylist(entityID);
                        ret = false;
                        return ret;
                    }

                // The favorite is always placed first in the profile's list.
                playlistCollection.AddContainment(0, profileCollection.ObjectID);
                    try
                    {
                playlistCollection.Update();
                    }
                    catch (System.Exception ex)
                    {
                        Generic.RemovePlaylist(entityID);

                        playlistCollection.DeleteContainment(0);
                        playlistCollection.DeleteItemFromObjectID(profileCollection.ObjectID);
                        try
                        {
                            playlistCollection.Update();
                        }
                        catch (System.Exception exe1)
                        {
                        }
                        ret = false;
                        return ret;
                    }

					// The album count grows only after both saves succeed.
					albumNum++;
                }
            } 

            // TOP-AssSV　デフォルトの簡易プレイリストを不足分だけ追加


            for (int plNum = 0; plNum < DEFAULT_SIMPLEPLAYLIST; plNum++)
            {
                entityID = -1;

                // Smart playlist plNum belongs at index plNum + 1 and is added only when the
                // current count does not reach it. For example, contentNum 0 adds all four at
                // indexes 1 to 4.
                if(contentNum < (plNum + 2))
                {
                    profileCollection = playlistCollection.AddItem();
                    profileCollection.ObjectClassID = (int)McDatabase.ObjectClassID.SmartPlayList;
                    // The title comes from the resource key in DefaultSimplePlaylist, and the
                    // condition is stored as its short code, e.g. WhatsNewSongs as "WS".
                    profileCollection.Title1 = StringRes.GetString(DefaultSimplePlaylist[plNum].Title);
                    profileCollection.SearchCondition = ConvertSearchCondition(DefaultSimplePlaylist[plNum].Condition);

                    // TOP-AssSV修正
                    // AS側PlayListの作成

                    if (DefaultSimplePlaylist[plNum].Condition == SmartCondition.NonListenSongs)
                    {
                        // The not-played playlist is flagged with NEVERPLAYED in its info string.
                        // FreeAdjustProfile and LastAdjustProfile rebuild the same flag from the
                        // stored "NS" code.
                        genericInfoStr = "SIMPLE,NEVERPLAYED," + sClientID + "_" + number.ToString();
                    }
                    else
                    {
                        genericInfoStr = "SIMPLE," + sClientID + "_" + number.ToString();
                    }

                    entityID = Generic.CreatePlaylist(profileCollection.Title1, genericInfoStr, plNum + 2, DefaultSimplePlaylist[plNum].Condition);
                    if (entityID != -1)
                    {
                        profileCollection.GenericID = entityID;
                        try
                        {
                            playlistCollection.Update();
                        }
                        catch (System.Exception ex)
                        {
                            Generic.RemovePlaylist(entityID);
                            ret = false;
                            // A failure stops the loop, leaving the remaining smart playlists for
                            // the caller's retry.
                            break;
                        }
                        playlistCollection.AddContainment(plNum + 1, profileCollection.ObjectID);
                        try
                        {
                            playlistCollection.Update();
                        }
                        catch (System.Exception ex)
                        {
                            Generic.RemovePlaylist(entityID);

                            playlistCollection.DeleteContainment(plNum + 1);
                            playlistCollection.DeleteItemFromObjectID(profileCollection.ObjectID);
                            try
                            {
                                playlistCollection.Update();
                            }
                            catch (System.Exception exe1)
                            {
                            }
                            ret = false;
                            break;
                        }

                        albumNum++;
                    }

                    // The ceiling is checked after each added playlist, so the count can reach
                    // ALBUM_MAX but not pass it through this loop.
                    if (albumNum >= ALBUM_MAX)
                    {
                        break;
                    }
                }
            }

            return ret;
        }


        private string ConvertSearchCondition(SmartCondition condition)
        {
            // Maps a smart condition to the short code stored in SearchCondition.
            // ConvertSearchConditionReverse is its inverse for the seven listed values. A
            // condition not listed gives "".
            string ret = "";

            switch (condition)
            {
                case SmartCondition.Genre:                  //ジャンルランダム
                    ret = "G";
                    break;
                case SmartCondition.Artist:                 //アーティストランダム
                    ret = "A";
                    break;
                case SmartCondition.BestListenSongs:        //ベストリスンランダム
                    ret = "BS";
                    break;
                case SmartCondition.RecentlyListenSongs:    //最近聞いたランダム
                    ret = "RS";
                    break;
                case SmartCondition.WhatsNewSongs:          //ニューミュージックランダム
                    ret = "WS";
                    break;
                case SmartCondition.NonListenSongs:         //聞いていないランダム
                    ret = "NS";
                    break;
                case SmartCondition.Text:                   //文字検索ランダム
                    ret = "T";
                    break;
            }
            return ret;
        }

        private SmartCondition ConvertSearchConditionReverse(string condition)
        {
            // Parses the short code back into a SmartCondition. Null or an unknown code gives
            // SmartCondition.Unknown; for example "NS" gives NonListenSongs.
            SmartCondition ret = SmartCondition.Unknown;

            if (condition == null)
            {
                return ret;
            }

            switch (condition)
            {
                case "G":      //ジャンルランダム
                    ret = SmartCondition.Genre;
                    break;
                case "A":      //アーティストランダム
                    ret = SmartCondition.Artist;
                    break;
                case "BS":     //ベストリスンランダム
                    ret = SmartCondition.BestListenSongs;
                    break;
                case "RS":     //最近聞いたランダム
                    ret = SmartCondition.RecentlyListenSongs;
                    break;
                case "WS":     //ニューミュージックランダム
                    ret = SmartCondition.WhatsNewSongs;
                    break;
                case "NS":     //聞いていないランダム
                    ret = SmartCondition.NonListenSongs;
                    break;
                case "T":      //文字検索ランダム
                    ret = SmartCondition.Text;
                    break;
            }
            return ret;
        }

		/// <summary>
        /// sorceText : 暗号化対象となる文字列
		/// S-CA01_TOP対応：文字列を暗号化してbyte型の配列で返す
		/// </summary>
        private byte[] Encryption(string sorceText, bool encryption)
		{
            // Returns the UTF-8 bytes of the text. When the flag is set, each byte is XORed with
            // one fixed mask byte. The result is the same length as the plain bytes, and applying
            // the same mask again restores them, so one routine serves both directions.
            byte[] strByte = null;

            if (encryption)
            {
                byte[] sorceByte = Encoding.UTF8.GetBytes(sorceText);
                strByte = new byte[sorceByte.GetLength(0)];

                //XORによるマスク処理	CX-XA対応
                for(int p = 0; p < sorceByte.GetLength(0); p++)
                {
                    strByte[p] = (byte) (sorceByte[p] ^ 0x4D);
                }
            }
            else
            {
                strByte = Encoding.UTF8.GetBytes(sorceText);
            }

            return strByte;
        }

        /// <summary>
        /// Title1の二重登録防止です
        /// </summary>
		private string DoublePrevention(McDatabase.DataItemCollection clientCollection, string cxname)
		{
			// Returns a Title1 for a writable client that no other writable client already uses.
			// If no client with TitleReadOnly not TRUE has exactly this name, the name is returned
			// unchanged. Otherwise the numeric suffixes already in use are collected and the
			// lowest free one from 2 is chosen. For example, "Room" with "Room 2" and "Room 3"
			// gives "Room 4", and "Room" with only "Room 5" gives "Room 2".
			string retName;
		    string num, prevCxName;
            int i, cxNum, cxNumber, leftEnd, length;

			McDatabase.DataItemCollection conditionalCollection = null;
			
			McDatabase.Filter filter = new McDatabase.Filter(McDatabase.PropertyID.Title1, McDatabase.FilterOp.Equal, cxname);
			// Read-only clients are left out of the clash check, so a writable name can equal a
			// read-only one without a suffix.
			filter &= new McDatabase.Filter(McDatabase.PropertyID.TitleReadOnly, McDatabase.FilterOp.NotEqual, (int)eTitleReadOnly.TRUE);
			McDatabase.SortCondition sort = new McDatabase.SortCondition(McDatabase.PropertyID.Title1, true);

			//文字列型の降順（逆順）で比較して取得する
			conditionalCollection = clientCollection.GetConditionalCollection(filter, sort);
			if(conditionalCollection.Count != 0)
			{
				//文字列変換
				prevCxName = Regex.Escape(cxname);
				// Regex.Escape makes characters in the name such as "(" or "." literal. The
				// pattern accepts only the exact name, one space and digits, so "Room 2b" or "Room
				// 2" is ignored.
				Regex regex = new Regex("^" + prevCxName + "\\ [0-9]+$");

				//配列に使用している名前を取得
				filter = new McDatabase.Filter(McDatabase.PropertyID.Title1, McDatabase.FilterOp.Like, cxname);
				// The Like query gathers candidate titles. The regex then keeps only those of the
				// form name, space, number.
				conditionalCollection = clientCollection.GetConditionalCollection(filter, sort);
				if(conditionalCollection.Count != 0)
				{
					Match matchCX;
					ArrayList cxlist = new ArrayList();
					cxNumber = 2;
					retName = "";

                    //ソートされた配列の中から末尾に番号の付いた同名を配列に取得
                    for(i=0; i<conditionalCollection.Count; i++)
					{
						matchCX = regex.Match(conditionalCollection[i].Title1);
						if(matchCX.Success)
						{
							prevCxName = conditionalCollection[i].Title1;
							// The number is the text after the last space. A digit run too large
							// for an int makes Convert.ToInt32 throw, which the caller turns into
							// a failed registration.
							leftEnd = prevCxName.LastIndexOf(" ");
							length = prevCxName.Length;
							num = prevCxName.Substring(leftEnd + 1, length - (leftEnd + 1));
							cxNum = Convert.ToInt32(num);
						    cxlist.Add(cxNum);
						}
					}

					if(cxlist.Count != 0)
					{
						// Sorted ascending, the walk below raises the candidate past every used
						// number it meets. For example [2, 3, 7] takes the candidate 2 to 3 and
						// then to 4; 7 > 4 leaves it at 4.
						cxlist.Sort();

						//追加用の数で被っていないものを配列から探して設定
						for(i=0; i<cxlist.Count; i++)
						{
							cxNum = (int)cxlist[i];
							if(cxNumber >= cxNum)
							{
								// A suffix of 1 never raises the candidate, because the chosen
								// number starts at 2.
								if(cxNum != 1)
								{
									cxNumber++;
								}
							}
						}
					}
					
					//もし存在したのが「追加しようとしていたものだけの場合」
					if(prevCxName.Equals(""))
					{
						retName = cxname + " 2";
					}
					else
					{
						// With no numbered titles found, cxNumber is still 2, so the result is the
						// name plus " 2".
						retName = cxname + " " + cxNumber;
					}
				}
				else
				{
					//追加しようとしていたものだけしか存在しない場合
					retName = cxname + " 2";
				}
			}
			else
			{
				//二重登録はされていない
				retName = cxname;
			}

			return retName;
		}

        /// <summary>
        /// Title1の二重登録防止です
        /// </summary>
		private string DoublePrevention(McDatabase.DataItemCollection clientCollection, string cxname, int clientObjectID)
		{
			// Same as the overload above, except the exact-name check leaves out the client with
			// clientObjectID. A client renamed to its own current name therefore keeps it without
			// a suffix.
			string retName;
		    string num, prevCxName;
            int i, cxNum, cxNumber, leftEnd, length;

			McDatabase.DataItemCollection conditionalCollection = null;
			
			McDatabase.Filter filter = new McDatabase.Filter(McDatabase.PropertyID.Title1, McDatabase.FilterOp.Equal, cxname);
			filter &= new McDatabase.Filter(McDatabase.PropertyID.TitleReadOnly, McDatabase.FilterOp.NotEqual, (int)eTitleReadOnly.TRUE);
			// Only the exact-match query leaves out the client being renamed; the Like query below
			// still includes its title when collecting used numbers.
			filter &= new McDatabase.Filter(McDatabase.PropertyID.ObjectID, McDatabase.FilterOp.NotEqual, clientObjectID);
			McDatabase.SortCondition sort = new McDatabase.SortCondition(McDatabase.PropertyID.Title1, true);

			//文字列型の降順（逆順）で比較して取得する
			conditionalCollection = clientCollection.GetConditionalCollection(filter, sort);
			if(conditionalCollection.Count != 0)
			{
				//文字列変換
				prevCxName = Regex.Escape(cxname);
				Regex regex = new Regex("^" + prevCxName + "\\ [0-9]+$");

				//配列に使用している名前を取得
				filter = new McDatabase.Filter(McDatabase.PropertyID.Title1, McDatabase.FilterOp.Like, cxname);
				conditionalCollection = clientCollection.GetConditionalCollection(filter, sort);
				if(conditionalCollection.Count != 0)
				{
					Match matchCX;
					ArrayList cxlist = new ArrayList();
					cxNumber = 2;
					retName = "";

                    //ソートされた配列の中から末尾に番号の付いた同名を配列に取得
                    for(i=0; i<conditionalCollection.Count; i++)
					{
						matchCX = regex.Match(conditionalCollection[i].Title1);
						if(matchCX.Success)
						{
							prevCxName = conditionalCollection[i].Title1;
							leftEnd = prevCxName.LastIndexOf(" ");
							length = prevCxName.Length;
							num = prevCxName.Substring(leftEnd + 1, length - (leftEnd + 1));
							cxNum = Convert.ToInt32(num);
						    cxlist.Add(cxNum);
						}
					}

					if(cxlist.Count != 0)
					{
						cxlist.Sort();

						//追加用の数で被っていないものを配列から探して設定
						for(i=0; i<cxlist.Count; i++)
						{
							cxNum = (int)cxlist[i];
							if(cxNumber >= cxNum)
							{
								if(cxNum != 1)
								{
									cxNumber++;
								}
							}
						}
					}
					
					//もし存在したのが「追加しようとしていたものだけの場合」
					if(prevCxName.Equals(""))
					{
						retName = cxname + " 2";
					}
					else
					{
						retName = cxname + " " + cxNumber;
					}
				}
				else
				{
					//追加しようとしていたものだけしか存在しない場合
					retName = cxname + " 2";
				}
			}
			else
			{
				//二重登録はされていない
				retName = cxname;
			}

			return retName;
		}

        private string ConvertEscapeCode(string sorceString)
        {
            // Escapes the text for XML. The ampersand is replaced first, so the entities added
            // afterwards are not escaped again. For example, A<B & "C" becomes A&lt;B &amp;
            // &quot;C&quot;.
            string retString = sorceString;

            if (retString.IndexOf("&") >= 0)
            {
                retString = retString.Replace("&", "&amp;");
            }
            if (retString.IndexOf("\"") >= 0)
            {
                retString = retString.Replace("\"", "&quot;");
            }
            if (retString.IndexOf("<") >= 0)
            {
                retString = retString.Replace("<", "&lt;");
            }
            if (retString.IndexOf(">") >= 0)
            {
                retString = retString.Replace(">", "&gt;");
            }
            return retString;
        }





 // GetGenreAlbum
 //----------------------------------------------------------------------------------------------------------

        /// <summary>
        /// CX-Assist:GetGenreAlbum
        /// ジャンル配下のアルバム一覧を返す
        /// </summary>
        private int SetGetGenreAlbum(SOAPRequest soapRequest, ref SOAPResponse soapResponse)
        {            
            // Returns one page of the albums under a genre container as DIDL-Lite text in Result,
            // plus NumberReturned and TotalMatches. The paging unit is a distinct album title:
            // same-titled albums from different artists are one entry whose track count and
            // duration cover all of them. Argument errors return 500, and an empty genre returns
            // 701.
            eErrorCode ret = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;
            string sGenreContainerID;
            string sGenreName;
            string sStartingIndex;
            string sRequestedCount;

            string containerStr;
            int genreParentID = -1;

            // Get Arguments
            sGenreContainerID = soapRequest.GetArgumentValue("GenreContainerID");
            // Container IDs are sent as the ID, "ZZ" and the parent ID. Only the part before the
            // first "ZZ" is parsed, so "1234ZZ5" gives 1234. An ID without "ZZ", or a non-numeric
            // prefix, leaves -1 and is refused.
            int preIndex = sGenreContainerID.IndexOf("ZZ");
            if (preIndex != -1)
            {
                sGenreContainerID = sGenreContainerID.Substring(0, preIndex);
                try
                {
                    genreParentID = Convert.ToInt32(sGenreContainerID);
                }
                catch (System.Exception ex)
                {
                }
            }
            if (genreParentID == -1)
            {
                //エラー
                return (int)ret;
            }

            sGenreName = soapRequest.GetArgumentValue("GenreName");

            sStartingIndex = soapRequest.GetArgumentValue("StartingIndex");
            int startingIndex = -1;
            try
            {
                // -1 doubles as the parse-failure marker, so a literal "-1" for StartingIndex or
                // RequestedCount is refused as well.
                startingIndex = Convert.ToInt32(sStartingIndex);
            }
            catch (System.Exception ex)
            {
            }
            if (startingIndex == -1)
            {
                //エラー
                return (int)ret;
            }

            sRequestedCount = soapRequest.GetArgumentValue("RequestedCount");
            int requestedCount = -1;
            try
            {
                requestedCount = Convert.ToInt32(sRequestedCount);
            }
            catch (System.Exception ex)
            {
            }
            if (requestedCount == -1)
            {
                //エラー
                return (int)ret;
            }

            // Result のXMLスキーマを作る
            containerStr = "&lt;DIDL-Lite\n";
            // The DIDL-Lite document is written with &lt; and &gt; entities instead of angle
            // brackets; the album titles are escaped separately through ConvertEscapeCode.
            containerStr += "  xmlns:dc=\"http://purl.org/dc/elements/1.1/\"\n";
            containerStr += "  xmlns:upnp=\"urn:schemas-upnp-org:metadata-1-0/upnp/\"\n";
            containerStr += "  xmlns=\"urn:schemas-upnp-org:metadata-1-0/DIDL-Lite/\"\n";
            containerStr += "&gt;\n";

            DataTable dataTable = new DataTable();
            DataView dataview = null;
            DataView dataviewAlbumAll = null;
            OleDbConnection conn = null;
            OleDbDataAdapter adapter = null;
            string path;

            // The path comes from RegEdit, and the connection string built here is also read by
            // the helpers called below.
            path = RegEdit.GetPath(PathId.GenericDatabase);		//保存先ディレクトリを取得
            StrConnection = "Provider=Microsoft.JET.OLEDB.4.0;" + "data source="+path;
            ArrayList childIDs = new ArrayList();
            // The genre ID plus every descendant container down to album level forms the parent-ID
            // list that both queries search.
            CollectAllChildContainers(genreParentID, ref childIDs);

            // QRY_GET_DIRECT_CHILDの実行
            string qryDirectChildAlbumTtlSort = string.Format(szQrySearchChildren, "DISTINCT mt.[dc:title]",
                                                                            "audioInfo_table",
                                                                            genreParentID,
                                                                            MakeCSV(childIDs),
                                                                            "AND ( mt.[upnp:class] LIKE 'object.container.album.musicAlbum%' )",
                                                                            "ORDER BY mt.[dc:title]");
            // The first query gives distinct titles, which define the page positions and
            // TotalMatches. This second one lists every album row with its ID and parent, ordered
            // by title and then ID.
            string qryDirectChildAlbum = string.Format(szQrySearchChildren, "mt.[@id],mt.[dc:title],ot.[@parentID]",
                                                                            "audioInfo_table",
                                                                            genreParentID,
                                                                            MakeCSV(childIDs),
                                                                            "AND ( mt.[upnp:class] LIKE 'object.container.album.musicAlbum%' )",
                                                                            "ORDER BY mt.[dc:title], mt.[@id]");

            int writeCnt = 0;
            int matchesCnt = 0;

            conn = new OleDbConnection(StrConnection);
            adapter = new OleDbDataAdapter(qryDirectChildAlbumTtlSort, conn);
            // ExecuteSelectCommand swallows query errors, so a failed query shows up here as zero
            // rows and a 701 reply.
            ExecuteSelectCommand(adapter, dataTable);
            dataview = new DataView(dataTable);
            // アルバム数取得
            matchesCnt = dataview.Count;
            if (matchesCnt == 0)
            {
                ret = eErrorCode.eERR_701_NO_SUCH_OBJ;
                return (int)ret;
            }
            // 二重ループのDB検索を避けるため、アルバムの全一覧を先に取得しておき、
            // タイトルが重複しているものはこの一覧から探索する
            dataTable = new DataTable();
            adapter = new OleDbDataAdapter(qryDirectChildAlbum, conn);
            ExecuteSelectCommand(adapter, dataTable);
            dataviewAlbumAll = new DataView(dataTable);
            int albumMatchesCnt = dataviewAlbumAll.Count;

            // 件数が無い場合
            if(requestedCount == 0)
            {
                // A RequestedCount of 0 means every title from StartingIndex to the end.
                requestedCount = matchesCnt;
            }

            // startingIndexの位置から指定されたアルバム数分のアルバム情報を取得
            if ((startingIndex >= 0) && (startingIndex < matchesCnt))
            {
                // For example, 30 titles, StartingIndex 10 and RequestedCount 5 write titles 10 to
                // 14 and return NumberReturned 5. A StartingIndex outside 0 to 29 writes no
                // entries but still returns 200.
                int startingLastNum = startingIndex;
                for (int initIndex = startingIndex; initIndex < matchesCnt; initIndex++)
                {
                    ArrayList albumIds = new ArrayList();
                    if (writeCnt == requestedCount)
                    {    
                        break;
                    }

                    string albumTitle = (string)dataview[initIndex]["dc:title"];
                    string itemID = "";
                    int parentID;

                    // タイトル重複項対策
                    DataView slctDataView = new DataView(dataviewAlbumAll.Table);
                    try
                    {
                        // Apostrophes are doubled to form a valid filter literal. The filter
                        // selects every album row with this title.
                        slctDataView.RowFilter = "[dc:title] = '" + albumTitle.Replace("'", "''") + "'";
                    }
                    catch (System.Exception ex)
                    {
                        // If the filter expression throws, the code falls back to the forward scan
                        // below.
                        slctDataView = null;
                    }
                    if (slctDataView != null && slctDataView.Count > 0)
                    {
                        int setID = (int)slctDataView[0]["@id"];
                        parentID   = (int)slctDataView[0]["@parentID"];
                        // The entry's ID comes from the first row, ordered by ID within the title.
                        // Every matching album ID is collected so the count and duration sum over
                        // all same-titled albums.
                        itemID   = setID.ToString() + "ZZ" + parentID.ToString();
                        for(int ii=0; ii < slctDataView.Count; ii++)
                        {
                            albumIds.Add((int)slctDataView[ii]["@id"]);
                        }
                    }
                    else
                    {
                        // The fallback scans forward from just after the last match. It takes only
                        // the first row with the title and leaves albumIds empty.
                        for (int initIndex2 = startingLastNum; initIndex2 < albumMatchesCnt; initIndex2++)
                        {
                            if (albumTitle.Equals((string)dataviewAlbumAll[initIndex2]["dc:title"]))
                            {
                                int setID = (int)dataviewAlbumAll[initIndex2]["@id"];
                                parentID   = (int)dataviewAlbumAll[initIndex2]["@parentID"];
                                itemID   = setID.ToString() + "ZZ" + parentID.ToString();
                                startingLastNum = initIndex2 + 1;
                                break;
                            }
                        }
                    }

                    int albumCnt;
                    string albumDuration;
                    // With album IDs, the track count and duration are summed over items directly
                    // under those albums. Without them, they come from every track whose genre
                    // name and album title match.
                    if (albumIds.Count > 0)
                    {
                        albumCnt = GetContainerChildCount(albumIds);
                        albumDuration = GetContainerTotalDuration(albumIds);
                    }
                    else
                    {
                        albumCnt = GetContainerChildCount(albumTitle, sGenreName);
                        albumDuration = GetContainerTotalDuration(albumTitle, sGenreName);
                    }

                    // Album
                    containerStr += "  &lt;container";
                    // The entry's id attribute is the album ID, "ZZ" and the parent ID, the same
                    // form the client sends back in later requests.
                    containerStr += " " + szID + "=\"" + itemID.ToString() + "\"";
                    containerStr += " " + szChildCount + "=\"" + albumCnt.ToString() + "\"&gt;\n";
                    containerStr += "   &lt;" + szTitle + "&gt;" + ConvertEscapeCode(albumTitle) + "&lt;/" + szTitle + "&gt;\n";
                    containerStr += "   &lt;" + szTotalDuration + "&gt;" + albumDuration + "&lt;/" + szTotalDuration + "&gt;\n";
                    containerStr += "  &lt;/container&gt;\n";

                    writeCnt++;
                }
            }
            containerStr += "&lt;/DIDL-Lite&gt;\n";

            soapResponse.SetArgument("Result", containerStr);
            soapResponse.SetArgument("NumberReturned", writeCnt.ToString());
            soapResponse.SetArgument("TotalMatches", matchesCnt.ToString());

            ret = eErrorCode.eERR_200_OK;
            return (int)ret;
        }




 // GetSurfinInfo
 //----------------------------------------------------------------------------------------------------------

        /// <summary>
        /// CX-Assist:GetSurfinInfo
        /// 指定トラックの各一覧上での位置を返す
        /// </summary>
        private int SetGetSurfinInfo(SOAPRequest soapRequest, ref SOAPResponse soapResponse)
        {            
            // Tells the client where a track sits in the browse lists for the given SurfinMode.
            // The TrackID argument uses the ID, "ZZ" and parent form, and only the part before
            // "ZZ" is used. The object IDs and indexes come from GetSurfinInfo. An index of -1 is
            // returned as an empty string, and an ID that was not found is returned as the empty
            // string set by Init.
            eErrorCode ret = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;

            int trackID = -1;
            string strTrackID;
            string sSurfinMode;

            NextSurfinInfo info = new NextSurfinInfo();         // Next Trackの情報(Returnに使用する)
            // Init is needed because a new struct has null strings and zero indexes. After Init,
            // "not found" reads as empty strings and -1.
            info.Init();

            // Get Arguments
            strTrackID = soapRequest.GetArgumentValue("TrackID");
            int preIndex = strTrackID.IndexOf("ZZ");
            if (preIndex != -1)
            {
                strTrackID = strTrackID.Substring(0, preIndex);
                try
                {
                    trackID = Convert.ToInt32(strTrackID);
                }
                catch (System.Exception ex)
                {
                }
            }
            if (trackID == -1)
            {
                //エラー
                return (int)ret;
            }

            sSurfinMode = soapRequest.GetArgumentValue("SurfinMode");

            // Nextを探し　Returnにつなげる
            ret = GetSurfinInfo(trackID, sSurfinMode, ref info);

            if (ret == eErrorCode.eERR_200_OK)
            {
                soapResponse.SetArgument("GenreObjectID", info.sGenreID);
                soapResponse.SetArgument("ArtistObjectID", info.sArtistID);
                soapResponse.SetArgument("AlbumObjectID", info.sAlbumID);
                soapResponse.SetArgument("TrackObjectID", info.sTrackID);

                //「再生位置」CX-Assistでは０オリジンを使うらしい
                if (info.nContainerIndex != -1)
                {
                    // Indexes are zero-based positions in the sorted lists built by the mode
                    // handlers.
                    soapResponse.SetArgument("ContainerIndex", info.nContainerIndex.ToString());
                }
                else
                {
                    soapResponse.SetArgument("ContainerIndex", "");
                }
                if (info.nTrackIndex != -1)
                {
                    soapResponse.SetArgument("TrackIndex", info.nTrackIndex.ToString());
                }
                else
                {
                    soapResponse.SetArgument("TrackIndex", "");
                }

                // Only the g,d mode fills sGenreName; in the other modes this argument stays
                // empty.
                soapResponse.SetArgument("GenreName", info.sGenreName);
            }

            return (int)ret;
        }



        /// <summary>
        /// Nextを探し　return 用変数infoへ格納
        /// </summary>
        /// <returns></returns>
        private eErrorCode GetSurfinInfo(int nTrackID, string sSurfinMode, ref NextSurfinInfo info)
        {
            // Sets StrConnection and dispatches on SurfinMode, compared case-insensitively and in
            // full: "at", "d", "a", "g", "a,d", "g,d", "g,a", "g,a,d". A value with spaces, such
            // as "g, a", an unknown mode or a negative track ID returns 500.
            eErrorCode eResult = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;

            DataTable dataTable = new DataTable();
            string path = RegEdit.GetPath(PathId.GenericDatabase);		//保存先ディレクトリを取得

            // Built before dispatch, because each mode handler and CollectAllChildContainers query
            // through it.
            StrConnection = "Provider=Microsoft.JET.OLEDB.4.0;" + "data source="+path;

            // 「引数」の検疫
            if (nTrackID < 0)
            {
                return eResult;
            }
            // 初期化宣言
            info.nTrackIndex = -1;
            // Resetting the indexes here lets each handler use -1 to mean "not found yet".
            info.nContainerIndex = -1;

            // SurfinModeに応じた処理
            if (sSurfinMode.ToLower().Equals("at"))
            {
                eResult = GetSurfinInfo_AT(nTrackID, ref info);
            }
            else if (sSurfinMode.ToLower().Equals("d"))
            {
                eResult = GetSurfinInfo_D(nTrackID, ref info);
            }
            else if (sSurfinMode.ToLower().Equals("a"))
            {
                eResult = GetSurfinInfo_A(nTrackID, ref info);
            }
            else if (sSurfinMode.ToLower().Equals("g"))
            {
                eResult = GetSurfinInfo_G(nTrackID, ref info);
            }
            else if (sSurfinMode.ToLower().Equals("a,d"))
            {
                eResult = GetSurfinInfo_AD(nTrackID, ref info);
            }
            else if (sSurfinMode.ToLower().Equals("g,d"))
            {
                eResult = GetSurfinInfo_GD(nTrackID, ref info);
            }
            else if (sSurfinMode.ToLower().Equals("g,a"))
            {
                eResult = GetSurfinInfo_GA(nTrackID, ref info);
            }
            else if (sSurfinMode.ToLower().Equals("g,a,d"))
            {
                eResult = GetSurfinInfo_GAD(nTrackID, ref info);
            }
            else
            {
                return eResult;
            }
            return eResult;
        }

        /// <summary>
        /// SurfinMode=AT
        /// </summary>
        /// <returns></returns>
        private eErrorCode GetSurfinInfo_AT(int nTrackID, ref NextSurfinInfo info)
        {
            // Finds the track's position among all avMusicTrack items sorted by title, then ID. A
            // binary search on the title lands somewhere in the run of same-titled tracks; the
            // code then scans backwards and then forwards for the exact ID. A title miss falls
            // back to scanning every row. This is the only mode that returns 500 when the track is
            // not found; the parent part of its ID is the fixed value 1.
            eErrorCode eResult = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;
            string      sTitle          = "";
            string      sDisplayContext = "";
            OleDbConnection     connection      = null;
            OleDbDataAdapter    selectAdapter   = null;
            DataTable           dataTable       = new DataTable();
            DataView            dataview        = null;
            int         cntGetListNum   = -1;
            int         nIndex = -1;

            // 用いるDBのサーチ条件をきめる
            sTitle = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.Title);
            // An empty title is treated as a missing track and reported as 701.
            if (sTitle.Equals(""))
            {
                eResult = eErrorCode.eERR_701_NO_SUCH_OBJ;
                return eResult;
            }

            // SQLを決める
            sDisplayContext = string.Format(szQryClassSort, "mt.[@id], mt.[dc:title]",
                                                            "object.item.audioItem.musicTrack.avMusicTrack",
                                                            "mt.[dc:title], mt.[@id]");

            // DataViewに抽出したデータを格納
            connection      = new OleDbConnection(StrConnection);
            selectAdapter   = new OleDbDataAdapter(sDisplayContext, connection);
            // All avMusicTrack items are loaded into memory for the search.
            ExecuteSelectCommand(selectAdapter, dataTable);
            dataview        = new DataView(dataTable);

            // DBの数を格納
            cntGetListNum = dataview.Count;

            // 条件タイトルで二分探索をする
            nIndex = Binarysearch(sTitle, 0, cntGetListNum, dataview, "dc:title");
            // Binarysearch matches case-insensitively, so the row it returns may be a different
            // track with the same title. The ID comparison below settles it.
            if (nIndex != -1)
            {
                // タイトルで見つかった位置のIDが違う場合、同タイトルの前後を比較する
                if((int)dataview[nIndex]["@id"] == nTrackID)
                {
                    info.nTrackIndex = nIndex;
                }
                else
                {
                    // The backward scan runs all the way to row 0, not only through the
                    // same-titled run, before the forward scan starts.
                    for (int ii = nIndex - 1; ii >= 0; ii--)
                    {
                        if ((int)dataview[ii]["@id"] == nTrackID)
                        {
                            info.nTrackIndex = ii;
                            break;
                        }
                    }
                    if (info.nTrackIndex == -1)
                    {
                        for (int ii = nIndex + 1; ii < cntGetListNum; ii++)
                        {
                            if ((int)dataview[ii]["@id"] == nTrackID)
                            {
                                info.nTrackIndex = ii;
                                break;
                            }
                        }
                    }
                }
            }
            // タイトルで見つからなければ、全件を順に探す
            else
            {
                // Because the search can miss even when the title exists, every row is checked by
                // ID.
                for (int ii = 0; ii < cntGetListNum; ii++)
                {
                    if ((int)dataview[ii]["@id"] == nTrackID)
                    {
                        info.nTrackIndex = ii;
                        break;
                    }
                }
            }

            if (info.nTrackIndex != -1)
            {
                info.sTrackID = nTrackID + "ZZ" + (1).ToString();
                eResult = eErrorCode.eERR_200_OK;
            }

            return eResult;
        }


        /// <summary>
        /// SurfinMode=D
        /// </summary>
        /// <returns></returns>
        private eErrorCode GetSurfinInfo_D(int nTrackID, ref NextSurfinInfo info)
        {
            // Reports the album's index in the all-albums list and the track's index within that
            // album. Albums are loaded sorted by title and found by binary search, with a
            // case-insensitive linear scan as fallback. Tracks are loaded sorted by original track
            // number and found by binary search on the number, with an ID scan as fallback. After
            // the album lookup the result is 200, even if nothing is found.
            eErrorCode  eResult = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;
            string      sAlbumTitle = "";
            string      sTrackNo = "";
            string      sDisplayContext = "";
            OleDbConnection     connection      = null;
            OleDbDataAdapter    selectAdapter   = null;
            DataTable           dataTable       = new DataTable();
            DataView            dataview        = null;
            int         cntGetListNum       = -1;
            int         nIndex              = -1;
            int         albumContainerID    = -1;

            // 用いるDBのサーチ条件をきめる
            sAlbumTitle = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.Album);
            // An empty album tag gives 701 before any query runs.
            if (sAlbumTitle.Equals(""))
            {
                eResult = eErrorCode.eERR_701_NO_SUCH_OBJ;
                return eResult;
            }
            sTrackNo = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.TrackNumber);
            int trackNo = 0;
            if(!sTrackNo.Equals(""))
            {
                // An empty track-number tag counts as 0. A non-numeric tag makes Convert.ToInt32
                // throw.
                trackNo = Convert.ToInt32(sTrackNo);
            }

            // 先ずはアルバムを取得する
            // SQLを決める
            sDisplayContext = string.Format(szQryCollectChildrenSort, "mt.[@id], mt.[dc:title]",
                                                                        "audioInfo_table",
                                                                         (int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_ALBUMS, "mt.[dc:title]");

            // DataViewに抽出したデータを格納
            connection = new OleDbConnection(StrConnection);
            selectAdapter = new OleDbDataAdapter(sDisplayContext, connection);
            ExecuteSelectCommand(selectAdapter, dataTable);
            dataview = new DataView(dataTable);

            // DBの数を格納
            cntGetListNum = dataview.Count;

            // 条件タイトルで二分探索をする
            nIndex = Binarysearch(sAlbumTitle, 0, cntGetListNum, dataview, "dc:title");
            if (nIndex == -1)
            {
                // The fallback has no break, so with several case-insensitive matches the last one
                // wins.
                for (int ii = 0; ii < cntGetListNum; ii++)
                {
                    string itemTitle = (string)dataview[ii]["dc:title"];
                    if (itemTitle.ToLower().Equals(sAlbumTitle.ToLower()))
                    {
                        info.nContainerIndex = ii;
                        // AlbumID is the album's ID, "ZZ" and the all-albums root ID, the same ID
                        // form used everywhere in this protocol.
                        info.sAlbumID = dataview[ii]["@id"] + "ZZ" + ((int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_ALBUMS).ToString();
                        albumContainerID = (int)dataview[ii]["@id"];
                    }
                }
            }
            else
            {
                info.nContainerIndex = nIndex;
                info.sAlbumID = dataview[info.nContainerIndex]["@id"] + "ZZ" + ((int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_ALBUMS).ToString();
                albumContainerID = (int)dataview[info.nContainerIndex]["@id"];
            }

            // アルバムが取得できたら、今度は、そのアルバムのトラック群を得る
            // SQLを決める
            sDisplayContext = string.Format(szQryCollectChildrenSort, "mt.[@id], mt.[upnp:originalTrackNumber]",
                                                                        "audioInfo_table",
                                                                        albumContainerID, "mt.[upnp:originalTrackNumber]");

            dataTable = new DataTable();

            // DataViewに抽出したデータを格納
            selectAdapter = new OleDbDataAdapter(sDisplayContext, connection);
            // If no album was found, albumContainerID is still -1 and this query is run for parent
            // -1.
            ExecuteSelectCommand(selectAdapter, dataTable);
            dataview = new DataView(dataTable);

            // DBの数を格納
            cntGetListNum = dataview.Count;

            // トラック番号で二分探索をする
            nIndex = Binarysearch(trackNo, 0, cntGetListNum, dataview, "upnp:originalTrackNumber");

            // The binary search matches on track number alone; the row it returns becomes the
            // track index without comparing IDs.
            if (nIndex != -1)
            {
                info.nTrackIndex = nIndex;
                info.sTrackID = nTrackID + "ZZ" + albumContainerID.ToString();
            }
            else
            {
                for (int ii = 0; ii < cntGetListNum; ii++)
                {
                    if ((int)dataview[ii]["@id"] == nTrackID)
                    {
                        info.nTrackIndex = ii;
                        info.sTrackID = nTrackID + "ZZ" + albumContainerID.ToString();
                        break;
                    }
                }
            }

            eResult = eErrorCode.eERR_200_OK;
            return eResult;
        }


        /// <summary>
        /// SurfinMode=A
        /// </summary>
        /// <returns></returns>
        private eErrorCode GetSurfinInfo_A(int nTrackID, ref NextSurfinInfo info)
        {
            // Reports the artist's index in the all-artists list and the track's index among all
            // tracks under that artist, ordered by album title and then track number. A binary
            // search on the album title lands inside the album's run; the landed row's track
            // number then decides which way to scan for the exact ID. Track IDs take the parent
            // from the row's @parentID. The result is 200 once the artist tag is non-empty.
            eErrorCode eResult = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;
            string      sArtist          = "";
            string      sAlbumTitle      = "";
            string      sTrackNo         = "";
            string      sDisplayContext  = "";
            OleDbConnection     connection      = null;
            OleDbDataAdapter    selectAdapter   = null;
            DataTable           dataTable       = new DataTable();
            DataView            dataview        = null;
            int             cntGetListNum       = -1;
            int             allConatinerID      = -1;
            int             nIndex              = -1;
            ArrayList sendChildIds = new ArrayList();

            // 用いるDBのサーチ条件をきめる
            sArtist = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.Artist);
            if (sArtist.Equals(""))
            {
                eResult = eErrorCode.eERR_701_NO_SUCH_OBJ;
                return eResult;
            }
            // Album title and track number guide the position search; an empty track number counts
            // as 0.
            sAlbumTitle = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.Album);
            sTrackNo = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.TrackNumber);
            int trackNo = 0;
            if(!sTrackNo.Equals(""))
            {
                trackNo = Convert.ToInt32(sTrackNo);
            }

            // 先ずは、アーティスト一覧（すべての子を持つルートコンテナを取得する）
            // SQLを決める
            sDisplayContext = string.Format(szQryCollectChildrenSort, "mt.[@id], mt.[dc:title]",
                                                                        "audioInfo_table",
                                                                         (int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_ARTISTS, "mt.[dc:title]");

            dataTable = new DataTable();
            // DataViewに抽出したデータを格納
            connection = new OleDbConnection(StrConnection);
            selectAdapter = new OleDbDataAdapter(sDisplayContext, connection);
            ExecuteSelectCommand(selectAdapter, dataTable);
            dataview = new DataView(dataTable);

            // DBの数を格納
            cntGetListNum = dataview.Count;

            // 条件タイトルで二分探索をする
            nIndex = Binarysearch(sArtist, 0, cntGetListNum, dataview, "dc:title");

            // 二分探索で見つからなかったら....
            if (nIndex == -1)
            {
                // The linear fallback compares case-insensitively and keeps the last match.
                for (int ii = 0; ii < cntGetListNum; ii++)
                {
                    string itemTitle = (string)dataview[ii]["dc:title"];
                    if (itemTitle.ToLower().Equals(sArtist.ToLower()))
                    {
                        info.nContainerIndex = ii;
                        info.sArtistID = dataview[ii]["@id"] + "ZZ" + ((int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_ARTISTS).ToString();
                        allConatinerID = (int)dataview[ii]["@id"];
                    }
                }
            }
            else
            {
                info.nContainerIndex = nIndex;
                info.sArtistID = dataview[info.nContainerIndex]["@id"] + "ZZ" + ((int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_ARTISTS).ToString();
                allConatinerID = (int)dataview[info.nContainerIndex]["@id"];
            }

            // アーティストが取得できたら、今度は、そのアーティストのトラック群を得る
            // 子アルバムたちの情報を得る
            CollectAllChildContainers(allConatinerID, ref sendChildIds);

            // Placeholders: {0} select list, {1} metadata table, {2} the container itself, {3}
            // comma-separated parent IDs, {4} extra condition, {5} ORDER BY. The result covers
            // tracks directly under the artist and under any collected sub-container.
            sDisplayContext = string.Format(szQrySearchChildren, "ot.[@id], ot.[@parentID], mt.[upnp:originalTrackNumber], mt.[upnp:album]", 
                                                                 "audioInfo_table", allConatinerID, MakeCSV(sendChildIds), 
                                                                 "AND ( mt.[upnp:class] = 'object.item.audioItem.musicTrack.avMusicTrack' )",
                                                                 "ORDER BY mt.[upnp:album], mt.[upnp:originalTrackNumber]" );

            dataTable = new DataTable();

            // DataViewに抽出したデータを格納
            selectAdapter = new OleDbDataAdapter(sDisplayContext, connection);
            ExecuteSelectCommand(selectAdapter, dataTable);
            dataview = new DataView(dataTable);

            // DBの数を格納
            cntGetListNum = dataview.Count;

            // アルバム名で二分探索をする
            nIndex = Binarysearch(sAlbumTitle, 0, cntGetListNum, dataview, "upnp:album");

            if (nIndex != -1)
            {
                // A null track number reads as -1, which is lower than any parsed number, so such
                // a row makes the scan go forward.
                int trackNumb = (dataview[nIndex]["upnp:originalTrackNumber"] != System.DBNull.Value) ? (int)dataview[nIndex]["upnp:originalTrackNumber"] : -1;
                // Equal numbers take the landed row directly. A lower landed number scans forward
                // for the ID, and a higher one scans backward. For example, wanting track 5 and
                // landing on track 2 scans from the next row onwards.
                if (trackNo == trackNumb)
                {
                    info.nTrackIndex = nIndex;
                    info.sTrackID = nTrackID + "ZZ" + ((int)dataview[nIndex]["@parentID"]).ToString();
                }
                else if (trackNumb < trackNo)
                {
                    for (int ii = nIndex + 1; ii < cntGetListNum; ii++)
                    {
                        if ((int)dataview[ii]["@id"] == nTrackID)
                        {
                            info.nTrackIndex = ii;
                            info.sTrackID = nTrackID + "ZZ" + ((int)dataview[ii]["@parentID"]).ToString();
                            break;
                        }
                    }
                }
                else
                {
                    for (int ii = nIndex - 1; ii >= 0; ii--)
                    {
                        if ((int)dataview[ii]["@id"] == nTrackID)
                        {
                            info.nTrackIndex = ii;
                            info.sTrackID = nTrackID + "ZZ" + ((int)dataview[ii]["@parentID"]).ToString();
                            break;
                        }
                    }
                }
            }
            else
            {
                // When the album title was not found, every row is checked by ID.
                for (int ii = 0; ii < cntGetListNum; ii++)
                {
                    if ((int)dataview[ii]["@id"] == nTrackID)
                    {
                        info.nTrackIndex = ii;
                        info.sTrackID = nTrackID + "ZZ" + ((int)dataview[ii]["@parentID"]).ToString();
                        break;
                    }
                }
            }

            eResult = eErrorCode.eERR_200_OK;
            return eResult;
        }

        /// <summary>
        /// SurfinMode=G
        /// </summary>
        /// <returns></returns>
        private eErrorCode GetSurfinInfo_G(int nTrackID, ref NextSurfinInfo info)
        {
            // Reports the genre's index in the all-genres list and the track's index among the
            // genre's tracks, ordered by artist, album and track number. It first finds the artist
            // by binary search, then the album within 200 rows either side, then scans forward and
            // backward for the ID. A final scan over every row covers the rest. The result is 200
            // once the genre tag is non-empty.
            eErrorCode eResult = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;
            string      sGenre        = "";
            string      sAlbumTitle      = "";
            string      sArtist          = "";
            string      sDisplayContext  = "";
            OleDbConnection     connection      = null;
            OleDbDataAdapter    selectAdapter   = null;
            DataTable           dataTable       = new DataTable();
            DataView            dataview        = null;
            int         cntGetListNum       = -1;
            int         nIndex              = -1;
            int         allConatinerID      = -1;
            ArrayList sendChildIds = new ArrayList();

            // 用いるDBのサーチ条件をきめる
            sGenre = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.Genre);
            if (sGenre.Equals(""))
            {
                eResult = eErrorCode.eERR_701_NO_SUCH_OBJ;
                return eResult;
            }
            sArtist     = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.Artist);
            sAlbumTitle = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.Album);

            // ジャンルは随時切り替えがあるので、DB上のジャンルインデックスを取得する
            // SQLを決める
            sDisplayContext = string.Format(szQryCollectChildrenSort, "mt.[@id], mt.[dc:title]",
                                                                        "audioInfo_table",
                                                                         (int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_GENRE, "mt.[dc:title]");

            // DataViewに抽出したデータを格納
            connection = new OleDbConnection(StrConnection);
            selectAdapter = new OleDbDataAdapter(sDisplayContext, connection);
            ExecuteSelectCommand(selectAdapter, dataTable);
            dataview = new DataView(dataTable);

            // DBの数を格納
            cntGetListNum = dataview.Count;

            // 条件タイトルで二分探索をする
            nIndex = Binarysearch(sGenre, 0, cntGetListNum, dataview, "dc:title");

            // 二分探索で見つからなかったら....
            if (nIndex == -1)
            {
                for (int ii = 0; ii < cntGetListNum; ii++)
                {
                    string itemTitle = (string)dataview[ii]["dc:title"];
                    if (itemTitle.ToLower().Equals(sGenre.ToLower()))
                    {
                        info.nContainerIndex = ii;
                        info.sGenreID = dataview[ii]["@id"] + "ZZ" + ((int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_GENRE).ToString();
                        allConatinerID = (int)dataview[ii]["@id"];
                    }
                }
            }
            else
            {
                info.nContainerIndex = nIndex;
                info.sGenreID = dataview[info.nContainerIndex]["@id"] + "ZZ" + ((int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_GENRE).ToString();
                allConatinerID = (int)dataview[info.nContainerIndex]["@id"];
            }

            // ジャンルが取得できたら、今度は、そのジャンルのトラック群を得る
            // 子アルバムたちの情報を得る
            CollectAllChildContainers(allConatinerID, ref sendChildIds);

            // Artist, album and track number are returned in the same order as the sort, so the
            // two-stage search below can narrow by artist and then by album.
            sDisplayContext = string.Format(szQrySearchChildren, "ot.[@id], ot.[@parentID], mt.[upnp:artist], mt.[upnp:album], mt.[upnp:originalTrackNumber]",
                                                                 "audioInfo_table", allConatinerID, MakeCSV(sendChildIds), 
                                                                "AND ( mt.[upnp:class] = 'object.item.audioItem.musicTrack.avMusicTrack' )", 
                                                                "ORDER BY mt.[upnp:artist], mt.[upnp:album], mt.[upnp:originalTrackNumber]" );


            dataTable = new DataTable();

            // DataViewに抽出したデータを格納
            selectAdapter = new OleDbDataAdapter(sDisplayContext, connection);
            ExecuteSelectCommand(selectAdapter, dataTable);
            dataview = new DataView(dataTable);

            // DBの数を格納
            cntGetListNum = dataview.Count;

            // アーティスト名で二分探索をする
            nIndex = Binarysearch(sArtist, 0, cntGetListNum, dataview, "upnp:artist");
            if (nIndex != -1)
            {
                // The album search is limited to a window around the artist hit. For example, an
                // artist found at row 1000 searches rows 800 to 1200, clamped to 0 and the row
                // count.
                int startIndex = nIndex - 200;
                int endIndex   = nIndex + 200;
                if(startIndex < 0)
                {
                    startIndex = 0;
                }
                if(endIndex > cntGetListNum)
                {
                    endIndex = cntGetListNum;
                }
                nIndex = Binarysearch(sAlbumTitle, startIndex, endIndex, dataview, "upnp:album");
                if (nIndex != -1)
                {
                    // The forward scan runs first and the backward scan only if it fails. Both go
                    // to the end of the list, not only the window.
                    for (int ii = nIndex + 1; ii < cntGetListNum; ii++)
                    {
                        if ((int)dataview[ii]["@id"] == nTrackID)
                        {
                            info.nTrackIndex = ii;
                            info.sTrackID = nTrackID + "ZZ" + ((int)dataview[ii]["@parentID"]).ToString();
                            break;
                        }
                    }

                    if(info.nTrackIndex == -1)
                    {
                        for (int ii = nIndex - 1; ii >= 0; ii--)
                        {
                            if ((int)dataview[ii]["@id"] == nTrackID)
                            {
                                info.nTrackIndex = ii;
                                info.sTrackID = nTrackID + "ZZ" + ((int)dataview[ii]["@parentID"]).ToString();
                                break;
                            }
                        }
                    }
                }
            }

            // This also covers an artist miss or an album miss, because nTrackIndex is still -1 in
            // those cases.
            if(info.nTrackIndex == -1)
            {
                for (int ii = 0; ii < cntGetListNum; ii++)
                {
                    if ((int)dataview[ii]["@id"] == nTrackID)
                    {
                        info.nTrackIndex = ii;
                        info.sTrackID = nTrackID + "ZZ" + ((int)dataview[ii]["@parentID"]).ToString();
                        break;
                    }
                }
            }


            sGenre = "";
            eResult = eErrorCode.eERR_200_OK;
            return eResult;
        }


        /// <summary>
        /// SurfinMode=AD
        /// </summary>
        /// <returns></returns>
        private eErrorCode GetSurfinInfo_AD(int nTrackID, ref NextSurfinInfo info)
        {
            // Handles the a,d mode. The artist is found by exact title under the all-artists root
            // (first row), and ContainerIndex is the album's position among that artist's albums
            // sorted by title. The track index is the position among avMusicTrack items with the
            // same artist and album tags, ordered by track number. When no artist row matches, the
            // result stays 500.
            eErrorCode eResult = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;
            string      sArtist          = "";
            string      sAlbumTitle      = "";
            string      sTrackNo         = "";
            OleDbConnection     connection      = null;
            OleDbDataAdapter    selectAdapter   = null;
            DataTable           dataTable       = new DataTable();
            DataView            dataview        = null;
            int         cntGetListNum       = -1;
            int         nIndex              = -1;

            // 用いるDBのサーチ条件をきめる
            sArtist = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.Artist);
            if (sArtist.Equals(""))
            {
                eResult = eErrorCode.eERR_701_NO_SUCH_OBJ;
                return eResult;
            }
            sAlbumTitle = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.Album);
            sTrackNo = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.TrackNumber);
            int numTrackNo = 0;
            if(!sTrackNo.Equals(""))
            {
                numTrackNo = Convert.ToInt32(sTrackNo);
            }

            // アーティストを検索する
            // TOPのアーティストリストから検索を行う。dbsp:objectType = 3
            // Select条件はdc:title
            int artContainerID = -1;
            // szQryCollectChildrenSort2 adds an exact dc:title match. The artist name has its
            // apostrophes doubled because it is placed inside a quoted SQL literal.
            string qryArtist = string.Format(szQryCollectChildrenSort2, "mt.[@id]",
                                                                        "audioInfo_table",
                                                                         (int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_ARTISTS, sArtist.Replace("'", "''"), "mt.[dc:title]");

            // DataViewに抽出したデータを格納
            connection = new OleDbConnection(StrConnection);
            selectAdapter = new OleDbDataAdapter(qryArtist, connection);
            ExecuteSelectCommand(selectAdapter, dataTable);
            dataview = new DataView(dataTable);

            if (dataview.Count > 0)
            {
                artContainerID = (int)dataview[0]["@id"];
                // ArtistID uses the artist container ID, "ZZ" and the all-artists root ID.
                info.sArtistID = artContainerID + "ZZ" + ((int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_ARTISTS).ToString();

                // Artistが見つかったのでアルバム親を検索する
                int albumContainerID = -1;
                string qryAlbum = string.Format(szQryCollectChildrenSort, "mt.[@id], mt.[dc:title]",
                                                                            "audioInfo_table",
                                                                             artContainerID, "mt.[dc:title]");

                // DataViewに抽出したデータを格納
                connection = new OleDbConnection(StrConnection);
                selectAdapter = new OleDbDataAdapter(qryAlbum, connection);
                dataTable = new DataTable();
                ExecuteSelectCommand(selectAdapter, dataTable);
                dataview = new DataView(dataTable);

                // DBの数を格納
                cntGetListNum = dataview.Count;

                // 条件タイトルで二分探索をする
                nIndex = Binarysearch(sAlbumTitle, 0, cntGetListNum, dataview, "dc:title");
                if (nIndex == -1)
                {
                    for (int ii = 0; ii < cntGetListNum; ii++)
                    {
                        string itemTitle = (string)dataview[ii]["dc:title"];
                        if (itemTitle.ToLower().Equals(sAlbumTitle.ToLower()))
                        {
                            info.nContainerIndex = ii;
                            // The album's parent part is the artist container, not the all-albums
                            // root used in the d mode.
                            info.sAlbumID = dataview[ii]["@id"] + "ZZ" + artContainerID.ToString();
                            albumContainerID = (int)dataview[ii]["@id"];
                        }
                    }
                }
                else
                {
                    info.nContainerIndex = nIndex;
                    info.sAlbumID = dataview[info.nContainerIndex]["@id"] + "ZZ" + artContainerID.ToString();
                    albumContainerID = (int)dataview[info.nContainerIndex]["@id"];
                }

                // アルバムが決定したので、アルバム対象曲を取得する
                string qryTrack = string.Format(szQryClassSort2, "mt.[@id], mt.[upnp:originalTrackNumber]",
                                                                            "object.item.audioItem.musicTrack.avMusicTrack",
                                                                            "upnp:artist", sArtist.Replace("'", "''"), 
                                                                            "upnp:album", sAlbumTitle.Replace("'", "''"),
                                                                            "mt.[upnp:originalTrackNumber]");

                // Tracks are selected by artist and album tag values, not by container, so tracks
                // with the same tags under other containers are counted too.
                dataTable = new DataTable();
            
                // DataViewに抽出したデータを格納
                selectAdapter = new OleDbDataAdapter(qryTrack, connection);
                ExecuteSelectCommand(selectAdapter, dataTable);
                dataview = new DataView(dataTable);

                // DBの数を格納
                cntGetListNum = dataview.Count;

                // トラック番号で二分探索をする
                nIndex = Binarysearch(numTrackNo, 0, cntGetListNum, dataview, "upnp:originalTrackNumber");

                //「再生位置」CX-Assistでは０オリジンを使うらしい
                if (nIndex != -1)
                {
                    info.nTrackIndex = nIndex;
                    info.sTrackID = nTrackID + "ZZ" + albumContainerID.ToString();
                }
                else
                {
                    for (int ii = 0; ii < cntGetListNum; ii++)
                    {
                        if ((int)dataview[ii]["@id"] == nTrackID)
                        {
                            info.nTrackIndex = ii;
                            info.sTrackID = nTrackID + "ZZ" + albumContainerID.ToString();
                            break;
                        }
                    }
                }

                eResult = eErrorCode.eERR_200_OK;
            }
            return eResult;
        }


        /// <summary>
        /// SurfinMode=GD
        /// </summary>
        /// <returns></returns>
        private eErrorCode GetSurfinInfo_GD(int nTrackID, ref NextSurfinInfo info)
        {
            // Handles the g,d mode. The genre is found by exact title under the all-genres root,
            // and the artist by exact title under that genre. ContainerIndex is the album title's
            // position in the genre's distinct album titles. AlbumID comes from the first album
            // row with the title; the track's parent ID comes from the album row under the found
            // artist. Track index is the position among tracks with the same genre and album tags,
            // ordered by track number. The result is 200 once the genre is found.
            eErrorCode eResult = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;
            string      sGenre           = "";
            string      sAlbumTitle      = "";
            string      sArtist          = "";
            string      sTrackNo         = "";
            OleDbConnection     connection      = null;
            OleDbDataAdapter    selectAdapter   = null;
            DataTable           dataTable       = new DataTable();
            DataView            dataview        = null;
            int         cntGetListNum       = -1;
            int         nIndex              = -1;
            ArrayList sendChildIds = new ArrayList();

            // 用いるDBのサーチ条件をきめる
            sGenre = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.Genre);
            if (sGenre.Equals(""))
            {
                eResult = eErrorCode.eERR_701_NO_SUCH_OBJ;
                return eResult;
            }
            sArtist     = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.Artist);
            sAlbumTitle = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.Album);
            sTrackNo    = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.TrackNumber);

            int numTrackNo = 0;
            if(!sTrackNo.Equals(""))
            {
                numTrackNo = Convert.ToInt32(sTrackNo);
            }

            // ジャンルを検索する
            // TOPのジャンルリストから検索を行う。dbsp:objectType = 4
            // Select条件はdc:title
            int genreContainerID    = -1;
            // Stays -1 if the artist is not under the genre. The parent ID search below then finds
            // no match, and the track ID's parent part is -1.
            int artistContainerID   = -1;
            int albumContainerID    = -1;
            int artistAlbumID       = -1;
            string qryGenre = string.Format(szQryCollectChildrenSort2, "mt.[@id]",
                                                                        "audioInfo_table",
                                                                         (int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_GENRE, sGenre.Replace("'", "''"), "mt.[dc:title]");

            // DataViewに抽出したデータを格納
            connection = new OleDbConnection(StrConnection);
            selectAdapter = new OleDbDataAdapter(qryGenre, connection);
            ExecuteSelectCommand(selectAdapter, dataTable);
            dataview = new DataView(dataTable);

            if (dataview.Count > 0)
            {
                genreContainerID = (int)dataview[0]["@id"];
                info.sGenreID = genreContainerID + "ZZ" + ((int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_GENRE).ToString();

                // ジャンル配下から対象アーティストを検索する
                string qryArtist = string.Format(szQryCollectChildrenSort2, "mt.[@id]",
                                                                            "audioInfo_table",
                                                                             genreContainerID, sArtist.Replace("'", "''"), "mt.[dc:title]");

                dataTable = new DataTable();

                // DataViewに抽出したデータを格納
                connection = new OleDbConnection(StrConnection);
                selectAdapter = new OleDbDataAdapter(qryArtist, connection);
                ExecuteSelectCommand(selectAdapter, dataTable);
                dataview = new DataView(dataTable);

                if (dataview.Count > 0)
                {
                    artistContainerID = (int)dataview[0]["@id"];
                }

                // ジャンル配下の全アルバムを取得する
                CollectAllChildContainers(genreContainerID, ref sendChildIds);

                // The distinct-title query gives the positions the client sees. The full-row
                // query, ordered by title and ID, is used to pick actual album IDs.
                string qryAlbumTitle = string.Format(szQrySearchChildren, "DISTINCT mt.[dc:title]",
                                                                            "audioInfo_table",
                                                                            genreContainerID,
                                                                            MakeCSV(sendChildIds),
                                                                            "AND ( mt.[upnp:class] LIKE 'object.container.album.musicAlbum%' )",
                                                                            "ORDER BY mt.[dc:title]");
                string qryAlbum = string.Format(szQrySearchChildren, "mt.[@id],mt.[dc:title],ot.[@parentID]",
                                                                            "audioInfo_table",
                                                                            genreContainerID,
                                                                            MakeCSV(sendChildIds),
                                                                            "AND ( mt.[upnp:class] LIKE 'object.container.album.musicAlbum%' )",
                                                                            "ORDER BY mt.[dc:title], mt.[@id]");

                // アルバムタイトルの一覧（重複なし）
                dataTable = new DataTable();
                connection = new OleDbConnection(StrConnection);
                selectAdapter = new OleDbDataAdapter(qryAlbumTitle, connection);
                ExecuteSelectCommand(selectAdapter, dataTable);
                DataView albumTitleView = new DataView(dataTable);
                cntGetListNum = albumTitleView.Count;

                // アルバムの全一覧
                dataTable = new DataTable();
                selectAdapter = new OleDbDataAdapter(qryAlbum, connection);
                ExecuteSelectCommand(selectAdapter, dataTable);
                dataview = new DataView(dataTable);
                int albumAllNum = dataview.Count;

                // 条件タイトルで二分探索をする
                nIndex = Binarysearch(sAlbumTitle, 0, cntGetListNum, albumTitleView, "dc:title");
                if (nIndex == -1)
                {
                    for (int ii = 0; ii < cntGetListNum; ii++)
                    {
                        string itemTitle = (string)albumTitleView[ii]["dc:title"];
                        if (itemTitle.ToLower().Equals(sAlbumTitle.ToLower()))
                        {
                            info.nContainerIndex = ii;
                        }
                    }
                }
                else
                {
                    info.nContainerIndex = nIndex;
                }

                // 同タイトルのアルバムのうち、対象アーティスト配下のものを探す
                if (info.nContainerIndex != -1)
                {
                    // Scanning the full list from the distinct-title index cannot skip the title:
                    // k distinct titles before it mean at least k rows before it. For example,
                    // index 4 starts at row 4 while the title's first row is at row 4 or later.
                    for (int ii = info.nContainerIndex; ii < albumAllNum; ii++)
                    {
                        string itemTitle = (string)dataview[ii]["dc:title"];
                        int parentID = (int)dataview[ii]["@parentID"];
                        // The first same-titled row sets AlbumID, whichever artist it belongs to.
                        // The loop continues until it reaches the row whose parent is the found
                        // artist.
                        if (albumContainerID == -1 && itemTitle.ToLower().Equals(sAlbumTitle.ToLower()))
                        {
                            albumContainerID = (int)dataview[ii]["@id"];
                            info.sAlbumID = albumContainerID.ToString() + "ZZ" + parentID.ToString();
                        }
                        if (itemTitle.ToLower().Equals(sAlbumTitle.ToLower()) && parentID == artistContainerID)
                        {
                            artistAlbumID = (int)dataview[ii]["@id"];
                            break;
                        }
                    }
                }

                // アルバムが決定したので、アルバム対象曲を取得する
                string qryTrack = string.Format(szQryClassSort2, "mt.[@id], mt.[upnp:originalTrackNumber]",
                                                                            "object.item.audioItem.musicTrack.avMusicTrack",
                                                                            "upnp:genre", sGenre.Replace("'", "''"), 
                                                                            "upnp:album", sAlbumTitle.Replace("'", "''"),
                                                                            "mt.[upnp:originalTrackNumber]");

                dataTable = new DataTable();

                // DataViewに抽出したデータを格納
                selectAdapter = new OleDbDataAdapter(qryTrack, connection);
                ExecuteSelectCommand(selectAdapter, dataTable);
                dataview = new DataView(dataTable);

                // DBの数を格納
                cntGetListNum = dataview.Count;

                // トラック番号で二分探索をする
                nIndex = Binarysearch(numTrackNo, 0, cntGetListNum, dataview, "upnp:originalTrackNumber");

                //「再生位置」CX-Assistでは０オリジンを使うらしい
                if (nIndex != -1)
                {
                    info.nTrackIndex = nIndex;
                    info.sTrackID = nTrackID + "ZZ" + artistAlbumID.ToString();
                }
                else
                {
                    for (int ii = 0; ii < cntGetListNum; ii++)
                    {
                        if ((int)dataview[ii]["@id"] == nTrackID)
                        {
                            info.nTrackIndex = ii;
                            info.sTrackID = nTrackID + "ZZ" + artistAlbumID.ToString();
                            break;
                        }
                    }
                }

                // This is the only mode that returns the genre name.
                info.sGenreName = sGenre;
                eResult = eErrorCode.eERR_200_OK;
            }
            return eResult;
        }


        /// <summary>
        /// SurfinMode=GA
        /// </summary>
        /// <returns></returns>
        private eErrorCode GetSurfinInfo_GA(int nTrackID, ref NextSurfinInfo info)
        {
            // Handles the g,a mode. ContainerIndex is the artist's position among the genre's
            // artists sorted by title. The track index is the position among the artist's tracks
            // (including those in sub-containers) whose genre tag matches, ordered by album and
            // track number, using the same album-then-number direction logic as the a mode. The
            // result is 200 once the genre is found.
            eErrorCode eResult = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;
            string      sGenre        = "";
            string      sAlbumTitle      = "";
            string      sArtist          = "";
            string      sTrackNo         = "";
            OleDbConnection     connection      = null;
            OleDbDataAdapter    selectAdapter   = null;
            DataTable           dataTable       = new DataTable();
            DataView            dataview        = null;
            int         cntGetListNum       = -1;
            int         nIndex              = -1;
            ArrayList   sendChildIds = new ArrayList();

            // 用いるDBのサーチ条件をきめる
            sGenre = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.Genre);
            if (sGenre.Equals(""))
            {
                eResult = eErrorCode.eERR_701_NO_SUCH_OBJ;
                return eResult;
            }
            sArtist     = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.Artist);
            sAlbumTitle = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.Album);
            sTrackNo    = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.TrackNumber);

            int numTrackNo = 0;
            if(!sTrackNo.Equals(""))
            {
                numTrackNo = Convert.ToInt32(sTrackNo);
            }

            // ジャンルを検索する
            // TOPのジャンルリストから検索を行う。dbsp:objectType = 4
            // Select条件はdc:title
            int genreContainerID    = -1;
            int artistContainerID   = -1;
            string qryGenre = string.Format(szQryCollectChildrenSort2, "mt.[@id]",
                                                                        "audioInfo_table",
                                                                         (int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_GENRE, sGenre.Replace("'", "''"), "mt.[dc:title]");

            // DataViewに抽出したデータを格納
            connection = new OleDbConnection(StrConnection);
            selectAdapter = new OleDbDataAdapter(qryGenre, connection);
            ExecuteSelectCommand(selectAdapter, dataTable);
            dataview = new DataView(dataTable);

            if (dataview.Count > 0)
            {
                // ジャンルが見つかったのでジャンル配下のアーティストを取得する
                genreContainerID = (int)dataview[0]["@id"];
                info.sGenreID = genreContainerID + "ZZ" + ((int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_GENRE).ToString();

                // Artists are listed as direct children of the genre container, sorted by title,
                // so their order is the one the client browses.
                string qryArtist = string.Format(szQryCollectChildrenSort, "mt.[@id], mt.[dc:title]",
                                                                        "audioInfo_table",
                                                                         genreContainerID, "mt.[dc:title]");
                // 配下から検索してます。
                connection = new OleDbConnection(StrConnection);
                selectAdapter = new OleDbDataAdapter(qryArtist, connection);
                dataTable = new DataTable();
                ExecuteSelectCommand(selectAdapter, dataTable);

                dataview = new DataView(dataTable);

                // DBの数を格納
                cntGetListNum = dataview.Count;

                // 条件タイトルで二分探索をする
                nIndex = Binarysearch(sArtist, 0, cntGetListNum, dataview, "dc:title");
                if (nIndex == -1)
                {
                    for (int ii = 0; ii < cntGetListNum; ii++)
                    {
                        string itemTitle = (string)dataview[ii]["dc:title"];
                        if (itemTitle.ToLower().Equals(sArtist.ToLower()))
                        {
                            info.nContainerIndex = ii;
                            info.sArtistID = dataview[ii]["@id"] + "ZZ" + genreContainerID.ToString();
                            artistContainerID = (int)dataview[ii]["@id"];
                        }
                    }
                }
                else
                {
                    info.nContainerIndex = nIndex;
                    info.sArtistID = dataview[info.nContainerIndex]["@id"] + "ZZ" + genreContainerID.ToString();
                    artistContainerID = (int)dataview[info.nContainerIndex]["@id"];
                }



                // 曲目検索

                // アーティスト配下の対象曲を取得
                CollectAllChildContainers(artistContainerID, ref sendChildIds);

                // The genre condition is added to the track query, so tracks by the same artist
                // with a different genre tag are left out of the positions.
                string qryTrack = string.Format(szQrySearchChildren, "ot.[@id], ot.[@parentID], mt.[upnp:album], mt.[upnp:originalTrackNumber]", 
                                                                     "audioInfo_table", artistContainerID, MakeCSV(sendChildIds), 
                                                                     "AND ( mt.[upnp:class] = 'object.item.audioItem.musicTrack.avMusicTrack' ) AND ( mt.[upnp:genre] = '" + sGenre.Replace("'", "''") + "' )",
                                                                     "ORDER BY mt.[upnp:album], mt.[upnp:originalTrackNumber]" );


                dataTable = new DataTable();

                // DataViewに抽出したデータを格納
                selectAdapter = new OleDbDataAdapter(qryTrack, connection);
                ExecuteSelectCommand(selectAdapter, dataTable);
                dataview = new DataView(dataTable);

                // DBの数を格納
                cntGetListNum = dataview.Count;

                // アルバム名で二分探索をする
                nIndex = Binarysearch(sAlbumTitle, 0, cntGetListNum, dataview, "upnp:album");

                //「再生位置」CX-Assistでは０オリジンを使うらしい
                if (nIndex != -1)
                {
                    // A null track number reads as -1. The three branches cover equal, lower and
                    // higher, so every landed row goes down exactly one path.
                    int trackNumb = (dataview[nIndex]["upnp:originalTrackNumber"] != System.DBNull.Value) ? (int)dataview[nIndex]["upnp:originalTrackNumber"] : -1;
                    if (trackNumb == numTrackNo)
                    {
                        info.nTrackIndex = nIndex;
                        info.sTrackID = nTrackID + "ZZ" + ((int)dataview[nIndex]["@parentID"]).ToString();
                    }
                    else if (trackNumb < numTrackNo)
                    {
                        for (int ii = nIndex + 1; ii < cntGetListNum; ii++)
                        {
                            if ((int)dataview[ii]["@id"] == nTrackID)
                            {
                                info.nTrackIndex = ii;
                                info.sTrackID = nTrackID + "ZZ" + ((int)dataview[ii]["@parentID"]).ToString();
                                break;
                            }
                        }
                    }
                    else if (trackNumb > numTrackNo)
                    {
                        for (int ii = nIndex - 1; ii >= 0; ii--)
                        {
                            if ((int)dataview[ii]["@id"] == nTrackID)
                            {
                                info.nTrackIndex = ii;
                                info.sTrackID = nTrackID + "ZZ" + ((int)dataview[ii]["@parentID"]).ToString();
                                break;
                            }
                        }
                    }
                }
                else if (nIndex == -1)
                {
                    for (int ii = 0; ii < cntGetListNum; ii++)
                    {
                        if ((int)dataview[ii]["@id"] == nTrackID)
                        {
                            info.nTrackIndex = ii;
                            info.sTrackID = nTrackID + "ZZ" + ((int)dataview[ii]["@parentID"]).ToString();
                            break;
                        }
                    }
                }
                eResult = eErrorCode.eERR_200_OK;
            }
            return eResult;
        }



        /// <summary>
        /// SurfinMode=GAD
        /// </summary>
        /// <returns></returns>
        private eErrorCode GetSurfinInfo_GAD(int nTrackID, ref NextSurfinInfo info)
        {
            // Handles the g,a,d mode. The genre is found by exact title under the all-genres root,
            // and the artist by exact title under that genre. ContainerIndex is the album's
            // position among the artist's albums sorted by title. The track index is the position
            // among tracks whose genre, artist and album tags all match, ordered by track number.
            // The result is 500 when either the genre or the artist is not found.
            eErrorCode eResult = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;
            string      sGenre           = "";
            string      sAlbumTitle      = "";
            string      sArtist          = "";
            string      sTrackNo         = "";
            OleDbConnection connection = null;
            OleDbDataAdapter selectAdapter = null;
            DataTable dataTable = new DataTable();
            DataView dataview = null;
            int         cntGetListNum       = -1;
            int         nIndex              = -1;

            // 用いるDBのサーチ条件をきめる
            sGenre = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.Genre);
            if (sGenre.Equals(""))
            {
                eResult = eErrorCode.eERR_701_NO_SUCH_OBJ;
                return eResult;
            }
            sArtist     = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.Artist);
            sAlbumTitle = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.Album);
            sTrackNo    = Generic.GetTrackMetadata(nTrackID, MCGSWRAPPERLib.ATTRIBUTE.TrackNumber);

            int numTrackNo = 0;
            if(!sTrackNo.Equals(""))
            {
                numTrackNo = Convert.ToInt32(sTrackNo);
            }

            // ジャンルを検索する
            // TOPのジャンルリストから検索を行う。dbsp:objectType = 4
            // Select条件はdc:title
            int genreContainerID    = -1;
            int artistContainerID   = -1;
            int albumContainerID    = -1;
            string qryGenre = string.Format(szQryCollectChildrenSort2, "mt.[@id]",
                                                                        "audioInfo_table",
                                                                         (int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_GENRE, sGenre.Replace("'", "''"), "mt.[dc:title]");

            // DataViewに抽出したデータを格納
            connection = new OleDbConnection(StrConnection);
            selectAdapter = new OleDbDataAdapter(qryGenre, connection);
            ExecuteSelectCommand(selectAdapter, dataTable);
            dataview = new DataView(dataTable);

            if (dataview.Count > 0)
            {
                genreContainerID = (int)dataview[0]["@id"];
                info.sGenreID = genreContainerID + "ZZ" + ((int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_GENRE).ToString();

                // ジャンルが見つかったのでジャンル配下の対象アーティストを取得する
                string qryArtist = string.Format(szQryCollectChildrenSort2, "mt.[@id]",
                                                                        "audioInfo_table",
                                                                         genreContainerID, sArtist.Replace("'", "''"), "mt.[dc:title]");

                // DataViewに抽出したデータを格納
                connection = new OleDbConnection(StrConnection);
                selectAdapter = new OleDbDataAdapter(qryArtist, connection);
                dataTable = new DataTable();
                ExecuteSelectCommand(selectAdapter, dataTable);

                dataview = new DataView(dataTable);

                if (dataview.Count > 0)
                {
                    artistContainerID = (int)dataview[0]["@id"];
                    // The artist's parent part is the genre container, matching the level it was
                    // found under.
                    info.sArtistID = artistContainerID + "ZZ" + genreContainerID.ToString();

                    // アーティスト配下のアルバムから対象アルバムを検索する
                    string qryAlbum = string.Format(szQryCollectChildrenSort, "mt.[@id], mt.[dc:title]",
                                                                            "audioInfo_table",
                                                                             artistContainerID, "mt.[dc:title]");
                    connection = new OleDbConnection(StrConnection);
                    selectAdapter = new OleDbDataAdapter(qryAlbum, connection);
                    dataTable = new DataTable();
                    ExecuteSelectCommand(selectAdapter, dataTable);

                    dataview = new DataView(dataTable);

                    // DBの数を格納
                    cntGetListNum = dataview.Count;

                    // 条件タイトルで二分探索をする
                    nIndex = Binarysearch(sAlbumTitle, 0, cntGetListNum, dataview, "dc:title");
                    if (nIndex == -1)
                    {
                        for (int ii = 0; ii < cntGetListNum; ii++)
                        {
                            string itemTitle = (string)dataview[ii]["dc:title"];
                            if (itemTitle.ToLower().Equals(sAlbumTitle.ToLower()))
                            {
                                info.nContainerIndex = ii;
                                info.sAlbumID = dataview[ii]["@id"] + "ZZ" + artistContainerID.ToString();
                                albumContainerID = (int)dataview[ii]["@id"];
                            }
                        }
                    }
                    else
                    {
                        info.nContainerIndex = nIndex;
                        info.sAlbumID = dataview[info.nContainerIndex]["@id"] + "ZZ" + artistContainerID.ToString();
                        albumContainerID = (int)dataview[info.nContainerIndex]["@id"];
                    }

                    // 曲目検索
                    string qryTrack = string.Format(szQryClassSort3, "mt.[@id], mt.[upnp:originalTrackNumber]",
                                                                        "object.item.audioItem.musicTrack.avMusicTrack",
                                                                       "upnp:genre", sGenre.Replace("'", "''"), 
                                                                        "upnp:artist", sArtist.Replace("'", "''"), 
                                                                        "upnp:album", sAlbumTitle.Replace("'", "''"),
                                                                        "mt.[upnp:originalTrackNumber]");

 
                    // szQryClassSort3 takes three column/value pairs; each value has its
                    // apostrophes doubled before it is placed in the query.
                    dataTable = new DataTable();

                    // DataViewに抽出したデータを格納
                    selectAdapter = new OleDbDataAdapter(qryTrack, connection);
                    ExecuteSelectCommand(selectAdapter, dataTable);
                    dataview = new DataView(dataTable);

                    // DBの数を格納
                    cntGetListNum = dataview.Count;

                    // トラック番号で二分探索をする
                    nIndex = Binarysearch(numTrackNo, 0, cntGetListNum, dataview, "upnp:originalTrackNumber");

                    //「再生位置」CX-Assistでは０オリジンを使うらしい
                    if (nIndex != -1)
                    {
                        info.nTrackIndex = nIndex;
                        info.sTrackID = nTrackID + "ZZ" + albumContainerID;
                    }
                    else
                    {
                        for (int ii = 0; ii < cntGetListNum; ii++)
                        {
                            if ((int)dataview[ii]["@id"] == nTrackID)
                            {
                                info.nTrackIndex = ii;
                                info.sTrackID = nTrackID + "ZZ" + albumContainerID;
                                break;
                            }
                        }
                    }

                    eResult = eErrorCode.eERR_200_OK;
                }
            }
            return eResult;
        }



 // 二分探索・コンテナ配下の項目の集計
 //----------------------------------------------------------------------------------------------------------

        /// <summary>
        /// 文字列で二分探索する
        /// </summary>
        private int Binarysearch(string src, int left, int right, DataView dataview, string property)
        {
            // Recursive binary search on a string column, returning the row index or -1. Callers
            // pass the row count as right, so mid can equal Count; the mid < Count guard then ends
            // the search. Equality ignores case through ToLower, but the direction uses
            // String.CompareTo, so a miss here does not prove absence and the callers follow up
            // with linear scans. For example, [A, B, C, D] searching "C" with 0..4 gives mid 2, a
            // match.
            string setStr;
            int nFound = -1;

            // 再帰処理が終わっているか
            if (left <= right)
            {
                // 中央位置
                int mid = (left + right) / 2;

                if (mid < dataview.Count)
                {
                    // Null or DBNull cells compare as an empty string.
                    if (dataview[mid][property] != null && dataview[mid][property] != System.DBNull.Value)
                    {
                        setStr = (string)dataview[mid][property];
                    }
                    else
                    {
                        setStr = "";
                    }

                    if (src.ToLower().Equals(setStr.ToLower()))
                    {
                        nFound = mid;
                    }
                    else if (src.CompareTo(setStr) < 0)
                    {
                        // Each step drops the half that cannot hold the value, so the recursion
                        // depth is about log2 of the row count.
                        right = mid - 1;
                        nFound = Binarysearch(src, left, right, dataview, property);
                    }
                    else if (src.CompareTo(setStr) > 0)
                    {
                        left = mid + 1;
                        nFound = Binarysearch(src, left, right, dataview, property);
                    }
                }
            }
            return nFound;
        }

        /// <summary>
        /// 数値で二分探索する
        /// </summary>
        private int Binarysearch(int src, int left, int right, DataView dataview, string property)
        {
            // Same search on an integer column, with DBNull read as -1. For example, [1, 2, 3, 5,
            // 8] searching 5 with 0..5: mid 2 (3) moves left to 3; mid 4 (8) moves right to 3; mid
            // 3 (5) matches and returns 3.
            int setValue;
            int nFound = -1;

            // 再帰処理が終わっているか
            if (left <= right)
            {
                // 中央位置
                int mid = (left + right) / 2;


                if (mid < dataview.Count)
                {
                    if (dataview[mid][property] != System.DBNull.Value)
                    {
                        setValue = (int)dataview[mid][property];
                    }
                    else
                    {
                        setValue = -1;
                    }

                    // With repeated values, the row returned is whichever one the halving reaches
                    // first, not necessarily the first in the list.
                    if (src == setValue)
                    {
                        nFound = mid;
                    }
                    else if (src < setValue)
                    {
                        right = mid - 1;
                        nFound = Binarysearch(src, left, right, dataview, property);
                    }
                    else if (src > setValue)
                    {
                        left = mid + 1;
                        nFound = Binarysearch(src, left, right, dataview, property);
                    }
                }
            }
            return nFound;
        }

        /// <summary>
        /// 全ての子どもたちのContainerIDsを取得する　つまり、コンテナ状態の子ども達のことです
        /// （配下にあるContainerタイプのみを取得する）
        /// （アルバムの下のアイテムタイプは取得しない。）
        /// </summary>
        /// <returns></returns>
        private void CollectAllChildContainers(int nParentID, ref ArrayList vAllChildIds)
        {
            // Appends the parent and its descendant containers, depth first, in the order found.
            // Recursion stops at album level: if the first child's class contains musicAlbum, all
            // children are added without going deeper. For example, genre 10 with artists 20
            // (albums 30 and 31) and 21 (album 32) gives [10, 20, 30, 31, 21, 32].
            string itemClass = "";
            vAllChildIds.Add(nParentID);
            ArrayList childIDs = new ArrayList();
            ArrayList classStrings = new ArrayList();

            // A failed lookup leaves only the parent in the list.
            if (GetChildContainerIDs(nParentID, ref childIDs, ref classStrings))
            {
                if (childIDs.Count > 0)
                {
                    // 一番最初の子どものクラスを見て、アルバムかどうか判断する
                    itemClass = (string)classStrings[0];
                    // Only the first child's class is checked, so mixed children are treated as
                    // all albums or all non-albums by that one entry.
                    if (itemClass.IndexOf("object.container.album.musicAlbum") != -1)
                    {
                        // アルバム項目だった時は、そのままアルバムの子どもとして取り扱う
                        vAllChildIds.AddRange(childIDs);
                    }
                    else
                    {
                        // アルバム以外なら、自分の子ども（の子ども・・・と続く）を取得する
                        for (int ii = 0; ii < childIDs.Count; ii++)
                        {
                            CollectAllChildContainers((int)childIDs[ii], ref vAllChildIds);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 全ての子コンテナを取得する
        /// </summary>
        private bool GetChildContainerIDs(int nParentID, ref ArrayList vChildIds, ref ArrayList classStrings)
        {
            // Lists the direct children of a container whose dbsp:objectType is container or
            // super-container, with their upnp:class. Because ExecuteSelectCommand swallows query
            // errors, a failed query usually returns true with empty lists; false comes only from
            // other exceptions, such as a failed cast.
            DataTable getData = new DataTable();
            DataView dataview = null;
            OleDbConnection conn = null;
            OleDbDataAdapter adapter = null;
            string szQuery, szTypes;
            int cnt;
            short nType;

            try
            {
                // The enum values give the type list "3,4" for the IN clause.
                szTypes   = ((int)eObjType.OBJ_CONTAINER).ToString() + "," + ((int)eObjType.OBJ_SUPER_CONTAINER).ToString();
                szQuery   = string.Format(szQryCollectChildren, "audioInfo_table", nParentID, szTypes);
                conn      = new OleDbConnection(StrConnection);
                adapter   = new OleDbDataAdapter(szQuery, conn);
                ExecuteSelectCommand(adapter, getData);

                // コンテナ・スーパーコンテナのレコードを得る
                dataview   = new DataView(getData);
                cnt        = dataview.Count;
                for (int ii = 0; ii < cnt; ii++)
                {
                    // Rows are checked against the two container types again while their IDs and
                    // classes are copied.
                    nType = (short)dataview[ii]["dbsp:objectType"];
                    if (nType == (short)eObjType.OBJ_CONTAINER || nType == (short)eObjType.OBJ_SUPER_CONTAINER)
                    {
                        vChildIds.Add((int)dataview[ii]["@id"]);
                        classStrings.Add((string)dataview[ii]["upnp:class"]);
                    }
                }
            }
            catch (System.Exception ex)
            {
                return false;
            }
            return true;
        }



       /// <summary>
        /// ジャンル配下の全アルバムの合計時間を返す
        /// </summary>
        private string GetContainerTotalDuration(string album_title, string genre_title)
        {
            // Sums res@duration over avMusicTrack items with the given genre and album tags and
            // formats the total as hours, minutes, seconds and milliseconds. With no rows, SUM
            // yields null, the cast throws and is caught, and the result is "00:00:00.0".
            string retDuration = "";
            double outDuration = 0;

            DataTable dataTable = new DataTable();
            DataView dataview = null;
            OleDbConnection conn = null;
            OleDbDataAdapter adapter = null;

            string szQuery;
            string colName;
            int hour, min, sec, msec;

            try
            {
                // Apostrophes are doubled so the titles fit inside the quoted SQL literals.
                album_title = album_title.Replace("'", "''");
                genre_title = genre_title.Replace("'", "''");
                szQuery   = string.Format(szQrySumOfPropFromGenreAlbum, szDuration, "object.item.audioItem.musicTrack.avMusicTrack", genre_title, album_title);
                conn      = new OleDbConnection(StrConnection);
                adapter   = new OleDbDataAdapter(szQuery, conn);
                ExecuteSelectCommand(adapter, dataTable);

                dataview = new DataView(dataTable);
                if (dataview.Count > 0)
                {
                    // 集計結果は1件のみ
                    colName = dataTable.Columns[0].ColumnName;
                    outDuration = (double)dataview[0][colName];
                }
            }
            catch
            {
            }

            //時分秒ミリ秒に変形
            hour = (int)(outDuration/3600000);
            // The sum is treated as milliseconds. For example, 3723045 gives hour 1, min 2, sec 3
            // and msec 45, formatted "01:02:03.45"; the millisecond field is not zero-padded.
            min  = (int)(((int)outDuration - hour*60*60*1000)/60000);
            sec  = (int)(((int)outDuration - hour*60*60*1000 - min*60*1000)/1000);
            msec = (int)((int)outDuration - hour*60*60*1000 - min*60*1000 - sec*1000);
            retDuration = string.Format("{0:00}:{1:00}:{2:00}.{3:0}", hour, min, sec, msec);
            return retDuration;
        }

        /// <summary>
        /// parentIDs配下の全アルバムの合計時間を返す
        /// </summary>
        private string GetContainerTotalDuration(ArrayList parentIDs)
        {
            // Sums res@duration over items and reference items directly under any listed parent ID
            // and formats it as above.
            string retDuration = "";
            double outDuration = 0;

            DataTable dataTable = new DataTable();
            DataView dataview = null;
            OleDbConnection conn = null;
            OleDbDataAdapter adapter = null;

            string szQuery;
            string colName;
            int hour, min, sec, msec;
            // The item and reference type values give "1,2", so sub-containers are not counted.
            string szTypes   = ((int)eObjType.OBJ_ITEM).ToString() + "," + ((int)eObjType.OBJ_REFERENCE).ToString();

            try
            {
                szQuery   = string.Format(szQrySumOfPropFromParentIDs, szDuration, MakeCSV(parentIDs), szTypes);
                conn      = new OleDbConnection(StrConnection);
                adapter   = new OleDbDataAdapter(szQuery, conn);
                ExecuteSelectCommand(adapter, dataTable);

                dataview = new DataView(dataTable);
                if (dataview.Count > 0)
                {
                    // 集計結果は1件のみ
                    colName = dataTable.Columns[0].ColumnName;
                    outDuration = (double)dataview[0][colName];
                }
            }
            catch
            {
            }

            //時分秒ミリ秒に変形
            hour = (int)(outDuration/3600000);
            min  = (int)(((int)outDuration - hour*60*60*1000)/60000);
            sec  = (int)(((int)outDuration - hour*60*60*1000 - min*60*1000)/1000);
            msec = (int)((int)outDuration - hour*60*60*1000 - min*60*1000 - sec*1000);
            retDuration = string.Format("{0:00}:{1:00}:{2:00}.{3:0}", hour, min, sec, msec);
            return retDuration;
        }

        /// <summary>
        /// ジャンル配下の全アルバムのトラック数を返す
        /// </summary>
        private int GetContainerChildCount(string album_title, string genre_title)
        {
            // Counts avMusicTrack items with the given genre and album tags. Any failure leaves 0.
            int outCnt = 0;

            DataTable dataTable = new DataTable();
            DataView dataview = null;
            OleDbConnection conn = null;
            OleDbDataAdapter adapter = null;

            try
            {
                album_title = album_title.Replace("'", "''");
                genre_title = genre_title.Replace("'", "''");
                string szQuery = string.Format(szQryCountFromGenreAlbum, "object.item.audioItem.musicTrack.avMusicTrack", genre_title, album_title);
                conn      = new OleDbConnection(StrConnection);
                adapter   = new OleDbDataAdapter(szQuery, conn);
                ExecuteSelectCommand(adapter, dataTable);

                dataview = new DataView(dataTable);
                if (dataview.Count > 0)
                {
                    // 集計結果は1件のみ
                    string szColName = dataTable.Columns[0].ColumnName;
                    // COUNT(*) returns a single row; its only column is read by position because
                    // the generated column name is not fixed.
                    outCnt = (int)dataview[0][szColName];
                }
            }
            catch
            {
            }
            return outCnt;
        }

        /// <summary>
        /// parentIDs配下の全アルバムのトラック数を返す
        /// </summary>
        private int GetContainerChildCount(ArrayList parentIDs)
        {
            // Counts items and reference items directly under any of the listed parent IDs. Any
            // failure leaves 0.
            int outCnt = 0;

            DataTable dataTable = new DataTable();
            DataView dataview = null;
            OleDbConnection conn = null;
            OleDbDataAdapter adapter = null;

            string szQuery;
            string szTypes   = ((int)eObjType.OBJ_ITEM).ToString() + "," + ((int)eObjType.OBJ_REFERENCE).ToString();
            try
            {
                szQuery = string.Format(szQryCountFromParentIDs, MakeCSV(parentIDs), szTypes);
                conn      = new OleDbConnection(StrConnection);
                adapter   = new OleDbDataAdapter(szQuery, conn);
                ExecuteSelectCommand(adapter, dataTable);

                dataview = new DataView(dataTable);
                if (dataview.Count > 0)
                {
                    // 集計結果は1件のみ
                    string szColName = dataTable.Columns[0].ColumnName;
                    outCnt = (int)dataview[0][szColName];
                }
            }
            catch
            {
            }
            return outCnt;
        }

        /// <summary>
        /// 配列内のInt値をcsv形式の文字列に変換する
        /// </summary>
        private static string MakeCSV(ArrayList vChildIds)
        {
            // Joins the IDs with commas and no spaces, e.g. [10, 20, 30] gives "10,20,30" for an
            // SQL IN list.
            string csv = "";
            for (int ii = 0; ii < vChildIds.Count; ii++)
            {
                if (ii > 0)
                {
                    csv += ",";
                }
                csv += ((int)vChildIds[ii]).ToString();
            }
            return (csv);
        }


        /// <summary>
        /// SelectCommandを実行する
        /// </summary>
        private static void ExecuteSelectCommand(OleDbDataAdapter selectAdapter, DataTable dataTable)
        {
            // Locks on the adapter's connection object, so fills that share one connection run one
            // at a time. Fill opens and closes the connection itself. Errors are written to the
            // console and swallowed, so callers see an empty or partly filled table instead of an
            // exception.
            lock (selectAdapter.SelectCommand.Connection)
            {
                try
                {
                    selectAdapter.Fill(dataTable);
                }
                catch (Exception err)
                {
                    System.Console.WriteLine(err.ToString());
                }
            };
        }

        // S-CA01_TOP 対応
		/// <summary>
        /// CX-Assist:UpdateClientName
        /// CXの機種別の名称を変更
        /// </summary>
        private int UpdateClientName(SOAPRequest soapRequest)
        {
            // Renames a registered client. ClientID, ClientName and ClientNameReadOnly must all be
            // non-empty, and the MAC address must already be registered. The ID and the read-only
            // flag are lowercased as in RegistClient. Anything else, or a failed update, reports
            // 500.
            eErrorCode ret = eErrorCode.eERR_500_INTERNAL_SERVER_ERROR;
            string sClientID = "";
            string sClientName = "";
            string sTitleReadOnly = "";

            bool registDB = false;
            sClientID = soapRequest.GetArgumentValue("ClientID").ToLower();
            sTitleReadOnly = soapRequest.GetArgumentValue("ClientNameReadOnly").ToLower();
            sClientName = soapRequest.GetArgumentValue("ClientName");
            try
            {
                if (!sClientID.Equals("") && !sClientName.Equals("") && !sTitleReadOnly.Equals(""))
                {
                    if (Generic.IsMacAddressRegistered(sClientID) == true)
                    {
                        registDB = UpdateClientNameToDatabase(sClientID, sClientName, sTitleReadOnly);
                    }
                }
            }
            catch (System.Exception ex)
            {
            }

            if (registDB == true) ret = eErrorCode.eERR_200_OK;

            // エラー
            return (int)ret;
        }



        private bool UpdateClientNameToDatabase(string sClientID, string sClientName, string sTitleReadOnly)
        {
            // Updates the read-only flag and Title1 of the one client whose ClientInfo equals the
            // ID. No match or more than one match gives false. A read-only value other than yes or
            // no gives false before anything is written.
            bool ret = true;

            McDatabase.DataItemCollection clientCollection = ItemSet.ClientItems;
            McDatabase.DataItemCollection conditionalCollection = null;
            McDatabase.DataItem clientInfo = null;
            int cxTitleReadOnly = 0;

            //クライアントが一件だけ登録されているか確認する
            McDatabase.Filter filter = new McDatabase.Filter(McDatabase.PropertyID.ClientInfo, McDatabase.FilterOp.Equal, sClientID);
            conditionalCollection = clientCollection.GetConditionalCollection(filter, "");
            if (conditionalCollection.Count == 1)
            {
                try
                {
                    // The item is fetched again from the full client collection by ObjectID, so
                    // its changes are saved by clientCollection.Update below.
                    clientInfo = clientCollection.GetItemFromObjectID(conditionalCollection[0].ObjectID);
                    if (clientInfo != null)
                    {
                        if (sTitleReadOnly.Equals("yes"))
                        {
                            cxTitleReadOnly = 1;
                        }
                        else if (sTitleReadOnly.Equals("no") || sTitleReadOnly.Equals(""))
                        {
                            cxTitleReadOnly = 0;
                        }
                        else
                        {
                            return false;
                        }
                        try
                        {
                            // A failure setting the flag is ignored and the rename still goes
                            // ahead.
                            clientInfo.TitleReadOnly = cxTitleReadOnly;
                        }
                        catch
                        {

                        }

                        if (sClientName.Length > 255)
                        {
                            sClientName = sClientName.Substring(0, 255);
                        }
                        // A read-only name is stored as sent. A writable name gets a numeric
                        // suffix only if another writable client already uses it; the client being
                        // renamed is not counted.
                        if(cxTitleReadOnly == (int)eTitleReadOnly.TRUE)
                        {
                            clientInfo.Title1 = sClientName;
                        }
                        else
                        {
                            clientInfo.Title1 = DoublePrevention(clientCollection, sClientName, clientInfo.ObjectID);
                        }         
                        clientInfo.ClientInfo = sClientID;
                        // Only one save is made, covering the flag, the title and the ClientInfo.
                        clientCollection.Update();
                    }
                    else
                    {
                        ret = false;
                    }
                }
                catch (System.Exception ex)
                {
                    ret = false;
                }
            }
            else
            {
                ret = false;
            }

            return ret;
        }



        //==============================================================================
        //
        //    内部クラス
        //
        //==============================================================================

        /// <summary>
        /// 標準で作成する簡易プレイリストの情報
        /// </summary>
        private struct SimplePlaylistInfo
        {
            /// <summary>
            /// Condition is stored through ConvertSearchCondition as the playlist's search code.
            /// Title is a resource key looked up in StringRes, not display text.
            /// </summary>
            public SmartCondition Condition;
            public string Title;

            public SimplePlaylistInfo(SmartCondition condition, string title)
            {
                Condition = condition;
                Title = title;
            }
        }

        /// <summary>
        /// CXアシスト向けに出す　次回再生候補データ、再生履歴一件分のデータ
        /// </summary>
        private struct NextSurfinInfo
        {
            /// <summary>
            /// IDs are filled as the object ID, "ZZ" and the parent container ID, e.g. a track ID
            /// followed by its album ID.
            /// </summary>
            public string sTrackID;
            public string sAlbumID;
            public string sArtistID;
            public string sGenreID;

            /// <summary>
            /// Zero-based positions: ContainerIndex in the mode's container list, TrackIndex in its
            /// track list; -1 means not found.
            /// </summary>
            public int nContainerIndex;
            public int nTrackIndex;
            public string sGenreName;


            /// <summary>
            /// Must be called before use, because the default struct has null strings and zero
            /// indexes, which would read as valid position 0.
            /// </summary>
            public void Init()
            {
                sTrackID            = "";
                sArtistID           = "";
                sAlbumID            = "";
                sGenreID            = "";
                nContainerIndex     = -1;
                nTrackIndex         = -1;
                sGenreName          = "";

            }
        }


//==============================================================================
//	定数
//==============================================================================
        #region 定数

        /// <summary>
        /// 標準で作成する簡易プレイリスト
        /// （ニューミュージック、ベストリスン、最近聞いた、聞いていない）
        /// </summary>
		// S-CA01_TOP対応
        private static readonly SimplePlaylistInfo[] DefaultSimplePlaylist = new SimplePlaylistInfo[]
        {
            new SimplePlaylistInfo(SmartCondition.WhatsNewSongs,             "SMART_WHATNEW"),
            new SimplePlaylistInfo(SmartCondition.BestListenSongs,           "SMART_MYBEST"),
            new SimplePlaylistInfo(SmartCondition.RecentlyListenSongs,       "SMART_RECENTLYPLAYED"),
            new SimplePlaylistInfo(SmartCondition.NonListenSongs,            "SMART_NOTPLAYED"),
		};

        /// <summary>
        /// 指定コンテナとその配下のコンテナに属する項目を検索する
        /// </summary>
        private static readonly string szQrySearchChildren                   = "SELECT {0:0} FROM objectInfo_table AS ot, {1:0} AS mt WHERE [ot].@id = [mt].@id AND (ot.[@id] = {2:D} OR @parentID IN ({3:0})) {4:0} {5:0};";
        /// <summary>
        /// 指定コンテナ直下の、指定した種別の子を取得する
        /// </summary>
        private static readonly string szQryCollectChildren                  = "SELECT ot.[dbsp:objectType], ot.[@id], mt.[upnp:class] FROM objectInfo_table AS ot, {0:0} AS mt WHERE (ot.[@parentID] = {1:D}) AND (ot.[dbsp:objectType] IN ({2:0})) AND (ot.[@id] = mt.[@id]);";

        /// <summary>
        /// 指定コンテナ直下の子を取得してソートする
        /// </summary>
        private static readonly string szQryCollectChildrenSort              = "SELECT {0:0} FROM objectInfo_table AS ot, {1:0} AS mt WHERE ([ot].@id = [mt].@id) AND ([ot].@parentID = {2:D}) ORDER BY {3:0};";
        /// <summary>
        /// 指定コンテナ直下からタイトルが一致する子を取得してソートする
        /// </summary>
        private static readonly string szQryCollectChildrenSort2             = "SELECT {0:0} FROM objectInfo_table AS ot, {1:0} AS mt WHERE ([ot].@id = [mt].@id) AND ([ot].@parentID = {2:D}) AND (mt.[dc:title] = '{3:0}') ORDER BY {4:0};";

        /// <summary>
        /// ジャンル・アルバム名で指定したトラック数を取得する
        /// </summary>
        private static readonly string szQryCountFromGenreAlbum              = "SELECT COUNT(*) FROM audioInfo_table AS mt WHERE mt.[upnp:class] = '{0:0}' AND mt.[upnp:genre] = '{1:0}' AND mt.[upnp:album] = '{2:0}';";
        /// <summary>
        /// 親IDで指定したトラック数を取得する
        /// </summary>
        private static readonly string szQryCountFromParentIDs               = "SELECT COUNT(*) FROM objectInfo_table AS ot, audioInfo_table AS mt WHERE (ot.[@parentID] IN ({0:0})) AND (ot.[dbsp:objectType] IN ({1:0})) AND (mt.[@id] = ot.[@id]);";

        /// <summary>
        /// ジャンル・アルバム名で指定した項目の、指定プロパティの合計値を返す
        /// **** res@duration ****
        /// </summary>
        private static readonly string szQrySumOfPropFromGenreAlbum          = "SELECT SUM (mt.[{0:0}]) FROM audioInfo_table AS mt WHERE mt.[upnp:class] = '{1:0}' AND mt.[upnp:genre] = '{2:0}' AND mt.[upnp:album] = '{3:0}';";
        /// <summary>
        /// 親IDで指定した項目の、指定プロパティの合計値を返す
        /// **** res@duration ****
        /// </summary>
        private static readonly string szQrySumOfPropFromParentIDs           = "SELECT SUM (mt.[{0:0}]) FROM objectInfo_table AS ot, audioInfo_table AS mt WHERE (ot.[@parentID] IN ({1:0})) AND (ot.[dbsp:objectType] IN ({2:0})) AND (mt.[@id] = ot.[@id]);";

        /// <summary>
        /// 指定クラスの項目を検索してソートする
        /// </summary>
        private static readonly string szQryClassSort                        = "SELECT {0:0} FROM audioInfo_table AS mt WHERE mt.[upnp:class] = '{1:0}' ORDER BY {2:0};";
        /// <summary>
        /// 指定クラスの項目を2つの条件で検索してソートする
        /// </summary>
        private static readonly string szQryClassSort2                       = "SELECT {0:0} FROM audioInfo_table AS mt WHERE (mt.[upnp:class] = '{1:0}') AND (mt.[{2:0}] = '{3:0}') AND (mt.[{4:0}] = '{5:0}') ORDER BY {6:0};";
        /// <summary>
        /// 指定クラスの項目を3つの条件で検索してソートする
        /// </summary>
        private static readonly string szQryClassSort3                       = "SELECT {0:0} FROM audioInfo_table AS mt WHERE (mt.[upnp:class] = '{1:0}') AND (mt.[{2:0}] = '{3:0}') AND (mt.[{4:0}] = '{5:0}') AND (mt.[{6:0}] = '{7:0}') ORDER BY {8:0};";


        // [2009.03.30:VersionUp] AssistSRV
        private static readonly string szID                                  = "id";
        /// <summary>
        /// Attribute and element names written into each container entry of the GetGenreAlbum
        /// DIDL-Lite output.
        /// </summary>
        private static readonly string szChildCount                          = "childCount";
        private static readonly string szTitle                               = "dc:title";
        private static readonly string szTotalDuration                       = "av:totalDuration";
        /// <summary>
        /// Duration column in audioInfo_table that the total-duration queries sum.
        /// </summary>
        private static readonly string szDuration                            = "res@duration";

        /// <summary>
        /// dbsp:objectType の項目の定数
        /// </summary>
        private enum eObjType
        {
            /// <summary>
            /// Values match dbsp:objectType in objectInfo_table. Counting from 0, items are 1,
            /// references 2, containers 3, super-containers 4 and reference containers 5.
            /// </summary>
            OBJ_UNDEFINED = 0,          // 未定義
            OBJ_ITEM,               // アイテム
            OBJ_REFERENCE,              // 参照アイテム
            OBJ_CONTAINER,              // コンテナ
            OBJ_SUPER_CONTAINER,        // スーパーコンテナ
            OBJ_CONTAINER_REFERENCE,    // 参照コンテナ
        }
        
        /// <summary>
        /// TitleReadOnlyの項目の定数
        /// </summary>
        private enum eTitleReadOnly : int
        {
            /// <summary>
            /// Stored in a client's TitleReadOnly. "yes" in a request maps to TRUE, and only
            /// clients not marked TRUE take part in duplicate-name numbering.
            /// </summary>
            FALSE = 0,		        // 書き込み可能
            TRUE = 1		        // 書き込み不可
        }
        #endregion
    }
}
