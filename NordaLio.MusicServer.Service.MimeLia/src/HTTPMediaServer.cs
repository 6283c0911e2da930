/*
 * Serves one HTTP request for audio on a socket handed over by a listener, streaming the requested
 * media source as L16 PCM. SetReceiveData stores the socket and raw request text, starts a worker
 * thread and blocks until that thread signals it has begun. The worker parses the request and
 * sends either a zero-length error header or a 200 header, and on success has an HTTPAudioStreamer
 * push the audio and waits for it to finish. The request data, the streamer and the seek and scale
 * values live in instance fields shared by the parsing and streaming steps, so an instance handles
 * one request at a time. The SENA connection is read when the streamer is created, so it only
 * takes effect if set before the request is handed in; EndProc stops the streamer and joins the
 * worker.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.IO;
using System.Diagnostics;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// HTTPMediaServer の概要の説明です。
	/// </summary>
	public class HTTPMediaServer
	{
        /// <summary>
        /// Version text of the last parsed request; it chooses between the HTTP/1.0 and HTTP/1.1
        /// header builders.
        /// </summary>
        private string              HttpVersion;
        /// <summary>
        /// Target URL taken from the request URI; empty means no usable target, and SendAudioData
        /// resets it to empty after streaming.
        /// </summary>
        private string              StrFilePath = "";
        /// <summary>
        /// Byte offset subtracted from the PCM size in the HTTP/1.0 Content-Length; SendGetResponse
        /// sets it to 0 before building headers.
        /// </summary>
        private long                SeekByte;
        /// <summary>
        /// Start position in 100-nanosecond units (seconds × 10,000,000) passed to Stream.
        /// </summary>
        private long                SeekTime;
        /// <summary>
        /// Playback rate passed to Stream; 1.0 is normal speed.
        /// </summary>
        private double              ScaleRate;
        /// <summary>
        /// Created anew for each request in SendGetResponse and stays null until the first one.
        /// </summary>
        private HTTPAudioStreamer   AudioStreamer;
        private	SENAConnection		PSENA;								// SENA

		private Socket				TcpSocket;							// 受信したListenソケット
		private Thread				SendThread;							// 送信用スレッド
		/// <summary>
		/// Lets OpenThread wait until ThreadProc has actually started running.
		/// </summary>
		private AutoResetEvent		StartEvent;							// スレッドの起動状態を管理
		private string				IPAddr;								// IPアドレス
		/// <summary>
		/// Overwritten on every request and cleared when the header is absent, so one request's ID
		/// is never carried into the next.
		/// </summary>
		private string				SenaSessionID = "";					// SENA CDSから通知されるSenaSessionID
		private string				ReceiveData = "";					// データ受信

        /// <summary>
        /// Only records the address and a normal rate; no socket, thread or streamer exists until
        /// SetReceiveData is called.
        /// </summary>
        public HTTPMediaServer(string ipAddr)
		{
            ScaleRate = 1.0;
            IPAddr = ipAddr;
		}
		/// <summary>
		/// Httpリスナーが受信した内容をセットする
		/// </summary>
		/// <param name="socket">Listenソケット</param>
		/// <param name="ipEP">送信先IP Endpoint</param>
		/// <param name="sReceiveData">受信データ</param>
		/// <returns></returns>
		public bool SetReceiveData(Socket socket, System.Net.IPEndPoint ipEP, string sReceiveData)
		{
			// Both fields must be set before OpenThread, because the worker thread reads them as
			// soon as it starts.
			TcpSocket = socket;
			ReceiveData = sReceiveData;
			return OpenThread();
		}
		/// <summary>
		/// スレッドを起動する
		/// </summary>
		/// <returns></returns>
		private bool OpenThread()
		{
			//起動したことを通知する
			this.StartEvent = new AutoResetEvent(false);
			this.StartEvent.Reset();
			// スレッドを起動
			SendThread = new Thread(new ThreadStart(this.ThreadProc));
			if (SendThread == null) return false;
			SendThread.Name = "AudioData送信用スレッド";
			SendThread.Start();

			//　スレッドが起動したことを確認する
			this.StartEvent.WaitOne();
			// True only means the worker started; the outcome of the request is not reported back
			// to the caller.
			return true;
		}
		/// <summary>
		/// <para>ファイル再生処理を終了する。</para>
		/// <para>ユーザに再生停止が要求されたときや、ファイル再生処理スレッドが終了を</para>
		/// <para>検出したときにコールされる。</para>
		/// </summary>
		public bool EndProc()
		{
			// Stops the streamer's open phase first and then its streaming, before Join blocks
			// until ThreadProc has returned.
			if (AudioStreamer != null)
			{
				AudioStreamer.TerminateOpenProc();
				AudioStreamer.Terminate();
			}

			//スレッド終了まで待ちます。
			if (this.SendThread != null) SendThread.Join();
			return true;
		}
		/// <summary>
		/// True from thread creation until the worker reaches Stopped, so an Unstarted thread also
		/// counts as running.
		/// </summary>
		public bool IsRunning()
		{
			bool ret=false;

			// スレッドが動いているかどうか
			if (SendThread != null && SendThread.ThreadState != System.Threading.ThreadState.Stopped)
			{
				ret=true;
			}
			return ret;
		}

		/// <summary>
		/// Worker body: signals start, answers the request, streams on success and closes the
		/// socket when the connection is to be closed.
		/// </summary>
		private void ThreadProc()
		{
			int ret = 0;
			string sConnection="";
			//　起動したことを通知
			this.StartEvent.Set();

			// With an empty request nothing is sent, and since sConnection stays empty the socket
			// is not closed here.
			if (ReceiveData.Equals("") == false)
			{
				ret = SendGetResponse(ReceiveData, out sConnection);
				// A positive value is the number of header bytes sent for a GET; HEAD requests and
				// every error return -1, so streaming is skipped.
				if (ret > 0)
				{
					SendAudioData(sConnection);
				}
				else
				{
					// When the failure comes after a streamer exists, it is closed and the SENA
					// session receives the not-found text followed by a LAST=500 event.
					if (AudioStreamer != null)
					{
						AudioStreamer.Close();
						AudioStreamer.SendSENAEvent("Not Found" + "\r\n", false);
						AudioStreamer.SendSENAEvent("LAST=500\r\n", true);
					}
				}
			}

            // sConnection is the lowercased request header, or "close" forced for HTTP/1.0; any
            // other value leaves the socket open for keep-alive.
            if (sConnection.Equals("close"))
            {
                ExceptionSocket.Close(TcpSocket);
            }
		}
		/// <summary>
		/// sRequest(GET)を解析し、応答データを作成し、送信
		/// </summary>
		/// <param name="sRequest"></param>
		/// <param name="sConnection"></param>
		/// <returns></returns>
		private int  SendGetResponse(string sRequest, 
			out string sConnection)
		{
			// Returns the bytes sent on success, or -1 for HEAD, for every error reply, and when
			// the send itself fails; each error reply is a zero-length header with Connection
			// close, after which the socket is closed.
			HTTPMessage cHttpMsg = new HTTPMessage();
			byte [] ByteData = null;
            string ErrorResponse;

            bool keepAlive = false;

            // HEAD要求判定
            bool methodHead = false;

            // Get要求解析 
            cHttpMsg.SetAlldata(sRequest);

            string reqMethod = cHttpMsg.Method;

            // Lowercased so the later "close" comparisons match whatever case the client used.
            sConnection = cHttpMsg.GetHeaderValue("Connection").ToLower();

            HttpVersion = cHttpMsg.Version;

            // && binds tighter than ||, so the request is rejected when the version is not
            // accepted or when the method is neither GET nor HEAD.
            if (!HTTPMessage.IsResponseVersion(HttpVersion) || !reqMethod.Equals("GET") && !reqMethod.Equals("HEAD"))
            {
                cHttpMsg = new HTTPMessage();
                ErrorResponse = "HTTP/1.1" + " " + UPnPError.GetErrorStatus(eErrorCode.eERR_400_BAD_REQUEST);
                cHttpMsg.SetHTTPStatus(ErrorResponse);
                cHttpMsg.SetHeaderValue("CONTENT-LENGTH", "0");
                cHttpMsg.SetHeaderValue("CONNECTION", "close");
                cHttpMsg.SetEndHeader();

                ByteData = Encoding.UTF8.GetBytes(cHttpMsg.Header);

                ExceptionSocket.Send(TcpSocket, ByteData, 0, ByteData.GetLength(0), SocketFlags.None);
                ExceptionSocket.Close(TcpSocket);
                return (-1);
            }

            // HEAD判定
            if (reqMethod.Equals("HEAD"))
            {
                methodHead = true;
            }

            // Only HTTP/1.1 requests enable keep-alive on the streamer.
            if (HttpVersion.ToLower().Equals("HTTP/1.1".ToLower()))
            {
                keepAlive = true;
            }

            // 要求したファイルパスを取得
            string uri = cHttpMsg.GetUri();

            // A URI that yields no target URL gets 404 before any streamer is created.
            if (SetFilePath(uri) == false)
            {
                cHttpMsg = new HTTPMessage();
                ErrorResponse = "HTTP/1.1" + " " + UPnPError.GetErrorStatus(eErrorCode.eERR_404_NOT_FOUND);
                cHttpMsg.SetHTTPStatus(ErrorResponse);
                cHttpMsg.SetHeaderValue("CONTENT-LENGTH", "0");
                cHttpMsg.SetHeaderValue("CONNECTION", "close");
                cHttpMsg.SetEndHeader();

                ByteData = Encoding.UTF8.GetBytes(cHttpMsg.Header);

                ExceptionSocket.Send(TcpSocket, ByteData, 0, ByteData.GetLength(0), SocketFlags.None);
                ExceptionSocket.Close(TcpSocket);
                return (-1);

            }

            // range処理
            string sRange = cHttpMsg.GetHeaderValue("Range");
            // Byte ranges are not served; any Range header is answered with 406.
            if (sRange.Equals("") != true)
            {
                cHttpMsg = new HTTPMessage();
                ErrorResponse = "HTTP/1.1" + " " + UPnPError.GetErrorStatus(eErrorCode.eERR_406_NOT_ACCEPTABLE);
                cHttpMsg.SetHTTPStatus(ErrorResponse);
                cHttpMsg.SetHeaderValue("CONTENT-LENGTH", "0");
                cHttpMsg.SetHeaderValue("CONNECTION", "close");
                cHttpMsg.SetEndHeader();

                ByteData = Encoding.UTF8.GetBytes(cHttpMsg.Header);

                ExceptionSocket.Send(TcpSocket, ByteData, 0, ByteData.GetLength(0), SocketFlags.None);
                ExceptionSocket.Close(TcpSocket);
                return (-1);
            }

			// SENAセッションIDを取得
			string	sX_SenaSessionID=cHttpMsg.GetHeaderValue("X-Sena-SessionID");
			if(sX_SenaSessionID.CompareTo("")!=0)
			{
				SenaSessionID = sX_SenaSessionID;
			}
			else
			{
				SenaSessionID = "";
			}

            // Read here and passed to both header builders.
            string sSeek_range=cHttpMsg.GetHeaderValue("X-Seek-Range");

            /////////////////////////////////////////
            //  create Audio data request
            //　オーディオストリーマを作る
            /////////////////////////////////////////
            AudioStreamer = new HTTPAudioStreamer();
            // SENAにAudioStreamerを登録（NotifyEventを取得するため）
			AudioStreamer.SetSENASession(PSENA,SenaSessionID);
            // ソケット遷移やkeepAlive時のパラメータ押し出し
            AudioStreamer.SetSendParam(TcpSocket, keepAlive);

            
            // Opening the extracted URL; failure to open is answered with 404.
            if (AudioStreamer.Open(this.StrFilePath))
            {
                // Only 16-bit sources at one of the listed sample rates are served; other formats
                // get 503.
                if (IsAudioL16(AudioStreamer.MainPlayer) == true)
                {
                    string sScale = cHttpMsg.GetHeaderValue("X-Scale");
                    // Streaming always starts at time 0 and normal speed, whatever X-Scale says.
                    ScaleRate = 1.0;
                    SeekByte = 0;
                    SeekTime = 0;
                    if (HttpVersion.ToLower() == "HTTP/1.0".ToLower())
                    {
                        ByteData = Encoding.UTF8.GetBytes(createGETResponse10(sSeek_range, sScale));
                        // HTTP/1.0 has no chunking or keep-alive, so the connection is forced to
                        // close and ThreadProc closes the socket after streaming.
                        sConnection = "close";
                    }
                    else if (HttpVersion.ToLower() == "HTTP/1.1".ToLower())
                    {
                        ByteData = Encoding.UTF8.GetBytes(createGETResponse11(sSeek_range, sScale, sConnection));
                    }
                    else
                    {
                        // Any version other than 1.0 or 1.1 is answered with 400.
                        cHttpMsg = new HTTPMessage();
                        ErrorResponse = "HTTP/1.1" + " " + UPnPError.GetErrorStatus(eErrorCode.eERR_400_BAD_REQUEST);
                        cHttpMsg.SetHTTPStatus(ErrorResponse);
                        cHttpMsg.SetHeaderValue("CONTENT-LENGTH", "0");
                        cHttpMsg.SetHeaderValue("CONNECTION", "close");
                        cHttpMsg.SetEndHeader();

                        ByteData = Encoding.UTF8.GetBytes(cHttpMsg.Header);
                        ExceptionSocket.Send(TcpSocket, ByteData, 0, ByteData.GetLength(0), SocketFlags.None);
                        ExceptionSocket.Close(TcpSocket);
                        return (-1);
                    }

                    /////////////////////////////////////////
                    //  data response
                    /////////////////////////////////////////
                    int iCount = ExceptionSocket.Send(TcpSocket, ByteData, 0, ByteData.GetLength(0), SocketFlags.None);
                    // For HEAD only the header is sent and -1 is returned, so ThreadProc does not
                    // stream.
                    if (iCount != -1) 
                    {
                        if (methodHead) return -1;
                        else return (iCount);
                    }
                    else 
                    {
                        return (iCount);
                    }
                }
                else
                {
                    cHttpMsg = new HTTPMessage();
                    ErrorResponse = "HTTP/1.1" + " " + UPnPError.GetErrorStatus(eErrorCode.eERR_503_SERVICE_UNAVAILABLE);
                    cHttpMsg.SetHTTPStatus(ErrorResponse);
                    cHttpMsg.SetHeaderValue("CONTENT-LENGTH", "0");
                    cHttpMsg.SetHeaderValue("CONNECTION", "close");
                    cHttpMsg.SetEndHeader();

                    ByteData = Encoding.UTF8.GetBytes(cHttpMsg.Header);
                    ExceptionSocket.Send(TcpSocket, ByteData, 0, ByteData.GetLength(0), SocketFlags.None);
                    ExceptionSocket.Close(TcpSocket);
                    return (-1);
                }
            }
            else
            {
                cHttpMsg = new HTTPMessage();
                ErrorResponse = "HTTP/1.1" + " " + UPnPError.GetErrorStatus(eErrorCode.eERR_404_NOT_FOUND);
                cHttpMsg.SetHTTPStatus(ErrorResponse);
                cHttpMsg.SetHeaderValue("CONTENT-LENGTH", "0");
                cHttpMsg.SetHeaderValue("CONNECTION", "close");
                cHttpMsg.SetEndHeader();

                ByteData = Encoding.UTF8.GetBytes(cHttpMsg.Header);
                ExceptionSocket.Send(TcpSocket, ByteData, 0, ByteData.GetLength(0), SocketFlags.None);
                ExceptionSocket.Close(TcpSocket);
                return (-1);
            }
        }

		// 音声フォーマットがL16に準拠するか
        public static bool IsAudioL16(RenmeVex.WmfWrapper player)
		{
			// Null player gives false; the channel count is not checked, only bit depth and sample
			// rate.
			bool ret = false;

            if (player != null)
			{
                long bitrate = player.Get_samplingrate();
                int bits = player.Get_samplingbits();
				
				if (bits == 16)
				{
                    if (bitrate == 8000 || bitrate == 11025 || bitrate == 16000 || bitrate == 22050 || 
                        bitrate == 24000 || bitrate == 32000 || bitrate == 44100 || bitrate == 48000)
					{
						ret = true;
					}
				}
			}
			return ret;
		}
		/// <summary>
		/// Turns "npt=H:MM:SS-..." or "bytes=-N" into a byte offset and sets SeekTime. Example:
		/// npt=0:01:30- on a 44100 Hz stereo 16-bit source gives 90 × 44100 × 2 × 2 = 15,876,000
		/// bytes and SeekTime 900,000,000. Parse errors are swallowed, leaving the offset and
		/// SeekTime at 0.
		/// </summary>
		private long ConvertSeekByte(string sSeek_range)
		{
			int				iNptStart = 0;
			int				iNptEnd = 0;
			int				iReqHour  = 0;
			int				iReqMinute = 0;
			int				iReqSecond = 0;
			int				iReqMSecond = 0;
			long			lReqSencond = 0;

			string			sNpt;
			string			sSeek;
			long			lSeekByte = 0;

			long			lSamplesPerSec=0;
			int				wBitsPerSample =0;
			int				nChannels =0;

            this.SeekTime = 0;

            if (sSeek_range.CompareTo("") != 0)
            {
                if ((iNptStart = sSeek_range.IndexOf("npt=", 0)) >= 0)
                {
                    // IndexOf searches from the start of the string, so the first hyphen anywhere
                    // ends the npt value.
                    if ((iNptEnd = sSeek_range.IndexOf("-", 0)) >= 0)
                    {
                        sNpt = sSeek_range.Substring(iNptStart + 4, iNptEnd - (iNptStart + 4));

                        try
                        {
                            System.TimeSpan clsTimeSpan = System.TimeSpan.Parse(sNpt);
                            iReqHour = clsTimeSpan.Hours;
                            iReqMinute = clsTimeSpan.Minutes;
                            iReqSecond = clsTimeSpan.Seconds;
                            iReqMSecond = clsTimeSpan.Milliseconds;

                            // Folds hours and minutes into whole seconds; milliseconds and days
                            // are dropped.
                            iReqMinute += (iReqHour * 60);
                            iReqSecond += (iReqMinute * 60);
                            lReqSencond = iReqSecond;
                            RenmeVex.WmfWrapper player = null;
                            if (this.AudioStreamer != null)
                            {
                                player = this.AudioStreamer.MainPlayer;
                                if (player != null)
                                {
                                    nChannels = player.Get_channnels();
                                    lSamplesPerSec = player.Get_samplingrate();
                                    wBitsPerSample = player.Get_samplingbits();
                                    lSeekByte = lReqSencond * lSamplesPerSec * nChannels * (wBitsPerSample / 8);
                                    this.SeekTime = lReqSencond * 10000000;
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
                else if ((iNptStart = sSeek_range.IndexOf("bytes=-", 0)) >= 0)
                {
                    // Everything after "bytes=-" is taken as a byte offset.
                    sSeek = sSeek_range.Substring(iNptStart + 7, sSeek_range.Length - (iNptStart + 7));
                    try
                    {
                        lSeekByte = Convert.ToInt64(sSeek);
                        RenmeVex.WmfWrapper player = null;
                        if (this.AudioStreamer != null)
                        {
                            player = this.AudioStreamer.MainPlayer;
                            if (player != null)
                            {
                                nChannels = player.Get_channnels();
                                lSamplesPerSec = player.Get_samplingrate();
                                wBitsPerSample = player.Get_samplingbits();
                                // Integer division truncates: bytes=-200000 at 44100 Hz stereo
                                // 16-bit (176,400 bytes per second) gives 1 second, so SeekTime is
                                // 10,000,000.
                                lReqSencond =  lSeekByte / (lSamplesPerSec * nChannels * (wBitsPerSample / 8));
                                this.SeekTime = lReqSencond * 10000000;
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
			return lSeekByte;
		}
		/// <summary>
		/// Builds the 200 header for an HTTP/1.0 client; the body length is known up front, and
		/// without it the end of the body is marked by closing the connection.
		/// </summary>
		private string createGETResponse10(string sSeek_range, 
			string sScale)
		{
			HTTPMessage cHttpMsg = new HTTPMessage();
			long		lSamplesPerSec=0;
			int			wBitsPerSample=0;
			int			nChannels=0;

			RenmeVex.WmfWrapper player = null;

			player = this.AudioStreamer.MainPlayer;

			cHttpMsg.SetHTTPStatus("HTTP/1.1 200 OK");

			// date
			string sDate = LocalTime.GetLocalTimeString() + " GMT";
			// The Date value is the LocalTime string with " GMT" appended.
			cHttpMsg.SetHeaderValue("Date", sDate);
			// cache-control
			cHttpMsg.SetHeaderValue("Cache-Control", "no-cache");
			// Content-Type
			nChannels = player.Get_channnels();
			// Content-Type ends up as, for example, "audio/L16;rate=44100;channels=2".
			lSamplesPerSec = player.Get_samplingrate();
			wBitsPerSample = player.Get_samplingbits();
			cHttpMsg.SetHeaderValue("Content-Type", "audio/L16" + ";rate=" + lSamplesPerSec.ToString()
				                     + ";channels=" + nChannels.ToString());
			// Content-Length
			long lPcmsize;
			if(player != null)
			{
				lPcmsize = (long)player.Get_pcmsize();
				// A non-positive PCM size means unknown, so no Content-Length is sent.
				if(lPcmsize <= 0)
				{
					lPcmsize = -1;
				}
				else
				{
					lPcmsize = (lPcmsize - this.SeekByte);
				}
			}
			else
			{
				lPcmsize =-1;
			}

			if(lPcmsize != -1)
			{
				string sPcmsize = lPcmsize.ToString();
				cHttpMsg.SetHeaderValue("Content-Length", sPcmsize);
			}

			cHttpMsg.SetHeaderValue("Connection", "close");

			cHttpMsg.SetEndHeader();

			return (cHttpMsg.Header);
		}
		/// <summary>
		/// Builds the 200 header for an HTTP/1.1 client: chunked transfer with no Content-Length,
		/// and a Connection value that echoes the client's close or otherwise Keep-Alive.
		/// </summary>
		private string createGETResponse11(string sSeek_range,
			string sScale,
			string sConnection)
		{
			HTTPMessage cHttpMsg = new HTTPMessage();
			long		lSamplesPerSec=0;
			int			wBitsPerSample=0;
			int			nChannels=0;

			RenmeVex.WmfWrapper player = null;

			player = this.AudioStreamer.MainPlayer;

			cHttpMsg.SetHTTPStatus("HTTP/1.1 200 OK");

			// date
			string sDate = LocalTime.GetLocalTimeString() + " GMT";
			cHttpMsg.SetHeaderValue("Date", sDate);
			// cache-control
			cHttpMsg.SetHeaderValue("Cache-Control", "no-cache");
			// Content-Type
			nChannels = player.Get_channnels();
			lSamplesPerSec = player.Get_samplingrate();
			wBitsPerSample = player.Get_samplingbits();
			cHttpMsg.SetHeaderValue("Content-Type", "audio/L16" + ";rate=" + lSamplesPerSec.ToString()
				+ ";channels=" + nChannels.ToString());
			// Transfar-Encoding
			cHttpMsg.SetHeaderValue("Transfer-Encoding", "chunked");
			if(sConnection.Equals("close"))
			{
				cHttpMsg.SetHeaderValue("Connection", "close");
			}
			else
			{
                cHttpMsg.SetHeaderValue("Connection", "Keep-Alive");
			}

			cHttpMsg.SetEndHeader();

			return (cHttpMsg.Header);
		}

		private bool SetFilePath(string uri)
		{
			// Returns false when GetFilePath finds no target, which SendGetResponse answers with
			// 404.
			this.StrFilePath = GetFilePath(uri);
			if(this.StrFilePath == "")
			{
				return false;
			}
			return true;
		}

		private string GetFilePath(string uri)
		{
			string	sectionfMcrew="";
			int index;

			// True URLを取り出す
			if(uri.IndexOf(@"http%3A") >= 0
				||uri.IndexOf(@"mms%3A") >= 0
                || uri.IndexOf(@"mmst%3A") >= 0)
			{
				index = uri.IndexOf(@"/Mcrew/",0);
				if(index != -1)
				{
					index += @"/Mcrew/".Length;
					sectionfMcrew = EscapeToTrueUrl(uri.Substring(index, uri.Length - index));
				}
			}

			return sectionfMcrew;

		}
		/// <summary>
		/// Escape文字列をTrueUrlに変換する。
		/// </summary>
		private string EscapeToTrueUrl(string url)
		{
			// Only these six uppercase escapes are decoded; lowercase forms and any others, such
			// as %20, are left as they are.
			string temp = url.Replace("%3A", ":");
			temp = temp.Replace("%2F", "/");
			temp = temp.Replace("%7E", "~");
			temp = temp.Replace("%2B", "+");
			temp = temp.Replace("%3F", "?");
			temp = temp.Replace("%3D", "=");
			return temp;
		}

		/// <summary>
		/// Starts streaming at SeekTime and ScaleRate, and if it starts, waits on
		/// AsyncStreamObserve before closing the streamer; returns whether streaming started, and
		/// clears the target path in either case.
		/// </summary>
		private bool SendAudioData(string sConnection)
		{
			bool bRet = false;
			int iRet = -1;

            if (AudioStreamer != null && AudioStreamer.Stream(this.SeekTime, this.ScaleRate))
			{
				bRet = true;
                iRet = AudioStreamer.AsyncStreamObserve();

                AudioStreamer.Close();
			}
			this.StrFilePath = "";

			return(bRet);
		}
		/// <summary>
		/// Write-only; the value is handed to each new streamer in SendGetResponse.
		/// </summary>
		public SENAConnection SENA
		{
			set{ PSENA = value; }
		}
	} 
}
