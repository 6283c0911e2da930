/*
 * Bridges a WMF player wrapper to an HTTP client socket. The player's sample callback writes
 * decoded audio into a ring buffer, and a send thread drains it, swaps each byte pair and writes
 * it to the socket, optionally as chunked transfer encoding. Open creates the player and the send
 * thread, and Stream starts playback. AsyncStreamObserve then polls SendStatus every 500 ms until
 * the stream ends, stops or is terminated, and it reopens the player when a retry is requested.
 * Player callbacks, the send thread, a play-start watchdog thread and the observer all drive the
 * stream by writing the shared SendStatus. Progress and state text go to the client through the
 * SENA session given to SetSENASession.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Text;
using System.Runtime.InteropServices;

using RenmeVex;
using System.Diagnostics;

/**
 *
 * HTTPストリーミングによって音声の再生/停止を行うクラスです。
 *
 * @version 1.0
 *
 */
namespace NordaLio.MusicServer.Service.MimeLia
{
	public partial class HTTPAudioStreamer
	{
        /// <summary>
        /// StatusRetry asks the observer to reopen the player. StatusRetryProc makes the observer
        /// idle while that reopen is in progress.
        /// </summary>
        private enum SendState {
            StatePlay,
            StatePause,
            StateStop,
            StatusEnd,
            StatusTerminate,
            StatusRetry,
            StatusRetryProc,
        }
		private const int RECONNECT_TIMEOUT = 5000;		// 再接続時 Playstart待ちのタイムアウトmSec
		private const int CONNECT_TIMEOUT = 60000;		// 接続時 Playstart待ちのタイムアウトmSec
		private const int STREAMING_WMF_OPEN_RETRY_COUNT = 2;		// 接続失敗時に再試行するリトライ回数
		private const int STREAMING_WMF_ERROR_RETRY_COUNT = 10;		// 切断時に再試行するリトライ回数
		/// <summary>
		/// After this many 0% buffering reports, OnBuffering requests a retry. The count is reset
		/// when the player reports opened.
		/// </summary>
		private const int WMF_BUFFERING_ZERO_RETRY_START_COUNT = 10;	// バッファリング0%計測回数

		private string FilePath;
		private Socket TcpSocket;
		private bool ChunkedTE;
		
		// --- DMR-DLNA ---
		// wmfplayer
		private WmfWrapper WmfPlayer = null;
		private _IWmfWrapperEvents_SendStatusEventHandler AsyncStatusEvent;
		private _IWmfWrapperEvents_SendBufferingEventHandler AsyncBufferEvent;
		private _IWmfWrapperEvents_SendSampleEventHandler AsyncSampleEvent;
		
		/// <summary>
		/// Ring buffer filled by SetData from the sample callback and drained by GetData on the
		/// send thread. SetPos and GetPos are its write and read indexes.
		/// </summary>
		private byte[] SendData;
		private uint BufferSize;
		private uint SetPos;
		private uint GetPos;
		private uint SendCount;
		private SendState SendStatus;
		private Thread SendThread;
		private AutoResetEvent StartEvent;
		private AutoResetEvent EndEvent;
		/// <summary>
		/// RecvDataSize counts bytes written by SetData and SendDataSize counts bytes the socket
		/// accepted. Their difference is what the send thread may still read.
		/// </summary>
		private ulong RecvDataSize;
		private ulong SendDataSize;
		/// <summary>
		/// Upper bound on bytes per send. It is set to the sample rate as a byte count, so 44100
		/// for 44.1 kHz.
		/// </summary>
		private uint SendDataLen;
		private string SenaSessionID = "";
		private McWMT_STATUS WmtStatus = McWMT_STATUS.McWMT_CLOSED;

		private SENAConnection SENA;

		/// <summary>
		/// True from the player's started status until it reports playing. During that span, buffer
		/// percentages are shifted down by 10 and "Played" is not sent.
		/// </summary>
		private bool StartBuffering = false;
		private bool StartConnecting = false;
		private Thread PlayStartThread = null;
		private AutoResetEvent PlayStartEvent = null;
        /// <summary>
        /// When true, Close and RetryClose skip the player's Close call or the WmfControl.Exit call
        /// respectively.
        /// </summary>
        private bool NotClose = false;
        private bool NotExit = false;
        private int BeffringZeroCount = 0;
		public HTTPAudioStreamer()
		{
			SendStatus = SendState.StateStop;
		}
		public void SetSendParam(Socket tcpsocket, bool chunkedTE)
		{
			// The previously held socket is handed to ExceptionSocket.Close before it is replaced.
			ExceptionSocket.Close(TcpSocket);
			TcpSocket = tcpsocket;
			ChunkedTE = chunkedTE;
		}

		/// <summary>
		/// Creates the player with its event handlers, opens the stream and starts the send thread.
		/// </summary>
		public bool Open(string path)
		{
			FilePath = path;
			// Makes OnStatus send START and Connecting and start the watchdog only on the first
			// connecting status after this open. Reconnects go through RECONNECT_START instead.
			StartConnecting = true;
			WmfPlayer = new WmfWrapperClass();
			AsyncStatusEvent = new _IWmfWrapperEvents_SendStatusEventHandler(OnStatus);
			AsyncBufferEvent = new _IWmfWrapperEvents_SendBufferingEventHandler(OnBuffering);
			AsyncSampleEvent = new _IWmfWrapperEvents_SendSampleEventHandler(OnSample);
			WmfPlayer.SendStatus += AsyncStatusEvent;
			WmfPlayer.SendBuffering += AsyncBufferEvent;
			WmfPlayer.SendSample += AsyncSampleEvent;
			// Handlers are attached before Init and Open2, so status events raised while
			// connecting reach them.
			try{
				WmfPlayer.Init(RegEdit.GetProxyHostIE(), RegEdit.GetProxyPortIE(), false);
				WmfPlayer.Open2(path, CONNECT_TIMEOUT);
			}catch(Exception){
				// A failure returns false without starting the send thread. The player and its
				// handlers stay in place for Close or RetryClose to release.
				return false;
			}
			// StartThread reads channel count, rate and bit depth from the opened player, so it
			// must follow Open2.
			StartThread();
			return true;
		}

		/**
		 *
		 *	音声の再生を開始します。
		 *
		 *	@return 再生を正しく開始した場合は<code>true</code>を、
		 *			失敗した場合は<code>false</code>を返します。
		 *
		 */
		public bool Stream(long startpos, double scaleRate) {
			// The playing state is set before Start and reverted to stopped if Start throws a COM
			// error.
			SendStatus = SendState.StatePlay;
			bool bResult = StreamAsyncRead(startpos, scaleRate);
			if(bResult == false) {
				SendStatus = SendState.StateStop;
			}
			return bResult;
		}

		/**
		 *
		 *	音声データ取得を開始します。
		 *
		 *	@return 監視を正しく開始した場合は<code>true</code>を、
		 *			失敗した場合は<code>false</code>を返します。
		 *
		 */
		private bool StreamAsyncRead(long startpos, double scaleRate)
		{
			bool bResult = true;
			try{
				WmfPlayer.Start(startpos);
			}catch(System.Runtime.InteropServices.COMException){
				bResult = false;
			}
			return bResult;
		}

		/**
		 *
		 *	音声データ取得の監視を行います。
		 *
		 *	@return 音声データが取得完了した場合は<code>0</code>を、
		 *			取得処理を異常終了した場合は<code>-1</code>を返します。
		 *
		 */
		public int AsyncStreamObserve()
		{
			// nResult is 0 only on end of stream. nTerminate is sent in the final LAST event: it
			// is 200, or 500 if the loop left through terminate.
			int nResult = -1;
			AUDIOSTATUS mcStatus;
			int nTerminate = 200;
			int retryCount = 0;
			while(true){
				if(SendStatus == SendState.StatusEnd) {
					// The send thread may still be waiting for enough buffered data. Setting
					// StartEvent lets it drain the rest and exit once SendDataSize reaches
					// RecvDataSize, so Join returns.
					StartEvent.Set();
					if(SendThread != null){
						SendThread.Join();
						SendThread = null;
					}
					if (WmfPlayer != null){
						try{
							WmfPlayer.Stop();
						}catch (Exception){
                        }
                    }
                    SendSENAEvent("Stopped\r\n", false);
					nResult = 0;
				    break;
				}else if(SendStatus == SendState.StateStop) {
					if (WmfPlayer != null){
						try{
							WmfPlayer.Stop();
						}catch (Exception){
						}
					}
                    SendSENAEvent("Stopped\r\n", false);
					nResult = -1;
				    break;
				}else if(SendStatus == SendState.StatePause){
					mcStatus = (AUDIOSTATUS)WmfPlayer.Get_status();
				}else if(SendStatus == SendState.StatusTerminate) {
					if (WmfPlayer != null){
						// Terminate releases the player directly, without Stop or Close and
						// without joining the send thread.
						WmfControl.Release(WmfPlayer);
						WmfPlayer = null;
					}
                    SendSENAEvent("Stopped\r\n", false);
					nResult = -1;
					nTerminate = 500;
				    break;
				}else if(SendStatus == SendState.StatusRetry){
					// retryCount runs from 0 through 10 here, so up to 11 reopen attempts are
					// made. The next retry request after that terminates.
					if(retryCount <= STREAMING_WMF_ERROR_RETRY_COUNT){
						// Setting the event makes the watchdog's wait succeed, so it exits without
						// sending Disconnect or calling Terminate on a player about to be
						// replaced.
						if (PlayStartThread != null){
							if (PlayStartEvent != null){
								PlayStartEvent.Set();
							}
							PlayStartThread.Join();
							PlayStartThread = null;
						}
						if (WmfPlayer != null){
							try{
								WmfPlayer.Stop();
								WmfPlayer.Close();
							}catch (Exception){
							}
						}
						// RetryClose tears down the player, the watchdog and the send thread but
						// keeps the client socket and SENA session, so the reopened stream
						// continues on the same connection.
						RetryClose();
						// This state is set before Open so the loop idles meanwhile. Stream then
						// sets playing. A failed Open leads to terminate, and a failed Start leads
						// to stop, on the next pass.
						SendStatus = SendState.StatusRetryProc;
						if (Open(FilePath) == true) {
							Stream(0, 1);
						}else{
							Terminate();
						}
						retryCount++;
					}else{
						Terminate();
					}
				}else if (SendStatus == SendState.StatusRetryProc) {
				}else{
					mcStatus = (AUDIOSTATUS)WmfPlayer.Get_status();
				}
				// This sleep is the polling interval for every state change made by callbacks and
				// other threads.
				System.Threading.Thread.Sleep(500);
			}
			if(nResult == 0){
				// 最後の終端データを送出しない機器が存在するので
				// Chuncked用終端データを再送
				if (ChunkedTE) {
					// SendChunkSize(0) writes the header "0\r\n" after the send thread has
					// finished.
					SendChunkSize(0);
				}
			}
				
				// last=true makes SendSENAEvent append another CRLF and clear the session ID once
				// the event is sent.
				SendSENAEvent("LAST=" + nTerminate.ToString() + "\r\n", true);
			return nResult;
		}

		/**
		 *
		 *	音声データ到着コールバックメソッドです。
		 *	音声データのバイナリ配列は16bitのリトルエンディアンで配置されています。
		 *
		 *	@param sample バイナリ配列(WAVフォーマット)
		 *
		 */
		private void OnSample(ref System.Array array)
		{
			int size = array.GetLength(0);
			byte[] data;
			if (WmfPlayer.Get_channnels() == 1){
				//WAV(モノラル)
				data = (byte[])array;
			}else{
				//WAV(ステレオ)
				data = (byte[])array;
			}
			// Each decoded buffer is appended to the ring buffer as is. Bytes reach the socket
			// only when the send thread reads them.
			SetData(data, (uint)data.GetLength(0));
		}
		/**
		 *
		 *	ステータスコールバックメソッドです。
		 *
		*/
		private void OnStatus(int status)
		{
			// Every status is recorded, and TerminateOpenProc checks this value for the connecting
			// state.
			WmtStatus = (McWMT_STATUS)status;
			switch((McWMT_STATUS)status){
			case McWMT_STATUS.McWMT_STARTED:
				StartBuffering = true;
				break;
			case McWMT_STATUS.McWMT_BUFFERING_STOP:
				// Buffering stop and reconnect end both signal the watchdog, so its wait succeeds.
				if (PlayStartEvent != null){
					PlayStartEvent.Set();
				}
				break;
			case McWMT_STATUS.McWMT_EOF:
				SendStatus = SendState.StatusEnd;
				break;
			case McWMT_STATUS.McWMT_ERROR:
			case McWMT_STATUS.McWMT_MISSING_CODEC:
				// The event is copied locally because the watchdog may clear the field
				// concurrently. WaitOne(0) consumes a pending auto-reset signal. The error
				// terminates only if the event is signaled at that moment; otherwise, including
				// when no event exists, a retry is requested.
				AutoResetEvent startEvent = PlayStartEvent;
				if (startEvent != null && startEvent.WaitOne(0, false)){
					Terminate();
				}else{
					SendStatus = SendState.StatusRetry;
				}
				break;
			case McWMT_STATUS.McWMT_OPENED:
				BeffringZeroCount = 0;
				break;
			case McWMT_STATUS.McWMT_PLAYING:
				// "Played" goes out only when playing follows a status other than started. The
				// first play after started only clears the flag.
				if (StartBuffering == false) {
					SendSENAEvent("Played\r\n", false);
				}
				StartBuffering = false;
				break;
			case McWMT_STATUS.McWMT_CONNECTING:
				if (StartConnecting == true) {
					SendSENAEvent("START\r\n", false);
					SendSENAEvent("Connecting\r\n", false);
					// A fresh event and watchdog thread are created. When the watchdog finishes,
					// it clears PlayStartEvent only if the field still holds this instance.
					PlayStartEvent = new AutoResetEvent(false);
					PlayStartEvent.Reset();
					PlayStartThread = new Thread(PlayStartThreadProc); 
					PlayStartThread.Name = "Webradio Playstart監視スレッド"; 
					PlayStartThread.Start();
					StartConnecting = false;
				}
				break;
			case McWMT_STATUS.McWMT_RECONNECT_START:
                SendSENAEvent("Reconnecting\r\n", false);
                // Each reconnect starts its own watchdog. It waits the shorter RECONNECT_TIMEOUT
                // if the player is in WaitPlaying.
                PlayStartEvent = new AutoResetEvent(false);
                PlayStartEvent.Reset();
                PlayStartThread = new Thread(PlayStartThreadProc);
                PlayStartThread.Name = "Webradio Playstart監視スレッド";
                PlayStartThread.Start();
                break;
            case McWMT_STATUS.McWMT_RECONNECT_END:
				if (PlayStartEvent != null){
					PlayStartEvent.Set();
				}
				break;
			default:
				break;
			}
		}

		/**
		 *
		 *	バッファーコールバックメソッドです。
		 *
		 */
		private void OnBuffering(int percent)
		{
System.Diagnostics.Trace.WriteLine("Buffering =" + percent.ToString());

			if(percent == 0){
				// Zero reports accumulate; the tenth and every later one request a retry. Only the
				// opened status resets the count.
				BeffringZeroCount++;
				if (BeffringZeroCount >= WMF_BUFFERING_ZERO_RETRY_START_COUNT){
					SendStatus = SendState.StatusRetry;
				}
			}
			// During initial buffering, values are reported 10 lower and values below 10 are
			// dropped: 40 becomes 30/100, and 5 is not sent. Later buffering is reported
			// unchanged.
			if (StartBuffering)
			{
                if( (percent-10) >= 0){
				    percent = percent - 10;
				    SendSENAEvent("BufferInfo=" + percent.ToString() + "/100\r\n", false);
                }
			}else{
				SendSENAEvent("BufferInfo=" + percent.ToString() + "/100\r\n", false);
			}
				
		}

		/**
		 *
		 *	送信スレッドを開始します。
		 *
		 */
		private void StartThread()
		{
			SetPos = 0;
			GetPos = 0;
			SendCount = 0;
			RecvDataSize = 0;
			SendDataSize = 0;
			int nCh = WmfPlayer.Get_channnels();
			long nSampleRate = WmfPlayer.Get_samplingrate();
			int nBitsPers = WmfPlayer.Get_samplingbits();
			// バッファサイズを10秒分
			BufferSize = (uint)(nCh * nSampleRate * (nBitsPers/8) *10);
			SendData = new byte[BufferSize];
			// For 16-bit stereo at 44.1 kHz, 44100 bytes is a quarter second per send.
			SendDataLen = (uint)nSampleRate;
			// SetData sets StartEvent once enough data is buffered. Close and RetryClose set
			// EndEvent to stop the thread.
			StartEvent = new AutoResetEvent(false);
			EndEvent = new AutoResetEvent(false);
			
			SendThread = new Thread(SendThreadProc); 
			SendThread.Name = "WebRadio Streamingスレッド";
			SendThread.Start();
		}

		/**
		 *
		 *	送信スレッドのメイン処理です。
		 *
		 */
		private void SendThreadProc()
		{
			int result;
			WaitHandle[] handles = new WaitHandle[2];
			handles[0] = EndEvent;
			handles[1] = StartEvent;
			byte[] databuf = null;
			byte[] buf1 = null;
			int sendCount;
			while(true){
				// In the first phase the thread waits in 100 ms steps for EndEvent (index 0, exit)
				// or StartEvent (index 1, begin sending). On each timeout it checks the SENA
				// connection and polls the socket, and a closed socket stops the stream.
				// Exceptions in this phase are ignored.
				result = WaitHandle.WaitAny(handles, new System.TimeSpan(0, 0, 0, 0, 100));
				if(result == 0) {
					return;
				}else if(result == WaitHandle.WaitTimeout) {
					try{
						SENA.CheckConnection(SenaSessionID);
						//[2.50] ソケットが閉じている場合はClose処理を行う
						bool bRead = ExceptionSocket.PollSpec(TcpSocket);
						if (bRead == false){
							ExceptionSocket.Close(TcpSocket);
							SENA.ClearSessionID(SenaSessionID);
							SendStatus = SendState.StateStop;
							return;
						}
					}catch (Exception){
					}
				}else{
					break;
				}
			}
			while(true){
				// In the second phase each pass checks EndEvent without blocking, rechecks the
				// connection and socket, then sends up to SendDataLen buffered bytes. Exceptions
				// here are not caught.
				if(EndEvent.WaitOne(0, false)){
					return;
				}
				SENA.CheckConnection(SenaSessionID);
				//[2.50] ソケットが閉じている場合はClose処理を行う
				bool bRead = ExceptionSocket.PollSpec(TcpSocket);
				if (bRead == false){
					ExceptionSocket.Close(TcpSocket);
					SENA.ClearSessionID(SenaSessionID);
					SendStatus = SendState.StateStop;
					return;
				}
				// Before the first send, the client is told that buffering is complete and
				// playback has started.
				if (SendCount == 0){
					SendSENAEvent("BufferInfo=100/100\r\n", false);
					SendSENAEvent("Played\r\n", false);
				}
				uint dataLen;
				// dataLen is the smaller of SendDataLen and the unsent byte count. With 30000
				// unsent and SendDataLen 44100, 30000 bytes are sent.
				if(SendDataLen <= (uint)(RecvDataSize - SendDataSize)){
					dataLen = SendDataLen;
				}else{
					dataLen = (uint)(RecvDataSize - SendDataSize);
				}

				if(dataLen > 0){
					// An odd length is cut by one byte so each 16-bit sample is swapped whole. The
					// odd byte stays buffered for the next pass.
					if ((dataLen % 2) == 1){
						dataLen -= 1;
					}
						databuf = new byte[dataLen];
							buf1 = new byte[dataLen];
						GetData(ref databuf, dataLen);
						// Swaps each byte pair, turning the 16-bit little-endian samples into
						// big-endian order.
						for (int i = 0; i < dataLen; i+=2){
							buf1[i + 0] = databuf[i + 1];
							buf1[i + 1] = databuf[i + 0];
						}
						bool bWrite = SendAsyncAudioData(buf1, (int)dataLen, out sendCount);
						if(bWrite == false){
							SendStatus = SendState.StateStop;
							return;
						}
						SendDataSize += (ulong)sendCount;
						SendCount++;
				}

				// The thread ends on its own only after end of stream is flagged and every
				// received byte has been sent.
				if ((SendStatus == SendState.StatusEnd) && ( SendDataSize >= RecvDataSize)) {
					return;
				}
				System.Threading.Thread.Sleep(10);
			}
		}

		/**
		 *
		 *	送信バッファにデータをセットします
		 *
		 */
		private void SetData(byte[] buff, uint len)
		{
			// Writes len bytes at SetPos and wraps to the start at the end. With BufferSize 1000,
			// SetPos 900 and len 300, bytes go to 900–999 and 0–199, and SetPos becomes 200.
			if(BufferSize - SetPos >= len){
				Array.Copy(buff, 0, SendData, SetPos, len);
				SetPos += len;
			}else{
				if(SetPos == BufferSize){
					Array.Copy(buff, 0, SendData, 0, len);
				}else{
					Array.Copy(buff, 0, SendData, SetPos, BufferSize - SetPos);
					Array.Copy(buff, BufferSize - SetPos,SendData, 0, len - (BufferSize - SetPos));
				}
				SetPos = len - (BufferSize - SetPos);
			}
			RecvDataSize += len;
			// Sending starts once a sixth of the buffer has been received, about 1.67 s of audio.
			// Every later call sets StartEvent again.
			if (RecvDataSize >= BufferSize/6){
				StartEvent.Set();
				return;
			}
			// Before that point, progress maps onto 90–99 and only 95 is reported. With a
			// threshold of 294000 bytes, 147000 gives 147000×10/294000+90 = 95, and each call
			// between 147000 and 176399 bytes sends it.
			ulong percent = RecvDataSize*10/(BufferSize/6) + 90;
			if ( percent == 95) {
					SendSENAEvent("BufferInfo=" + percent.ToString() + "/100\r\n", false);
			}
		}

		/**
		 *
		 *	送信バッファからデータを取得します
		 *
		 */
		private uint GetData(ref byte[] buff, uint len)
		{
			// Mirrors SetData for reading at GetPos. The send thread keeps len within the unsent
			// count, and the method returns len.
			if(BufferSize - GetPos >= len){
				Array.Copy(SendData, GetPos, buff, 0, len);
				GetPos += len;
			}else{
				if(GetPos == BufferSize){
					Array.Copy(SendData, 0, buff, 0, len);
				}else{
					Array.Copy(SendData, GetPos, buff, 0, BufferSize - GetPos);
					Array.Copy(SendData, 0, buff, BufferSize - GetPos, len - (BufferSize - GetPos));
				}
				GetPos = len - (BufferSize - GetPos);
			}
			return len;
		}

		/**
		 *
		 *	ソケットにデータを非同期的に送信します。
		 *
		 *	@return 成功した場合は<code>true</code>を、失敗した場合は
		 *			<code>false</code>を返します。
		 *
		 */
		private bool SendAsyncAudioData(byte[] sendBuffer, int count, out int sendAudioData)
		{
			// With chunked encoding, each block is framed as hex length and CRLF, then the data,
			// then CRLF, so 44100 bytes go out under "ac44\r\n". A send count of zero or below, or
			// any exception, returns false, and the send thread then stops.
			int sendChunkSize = -1;
			sendAudioData = 0;
			try {
				if(SendStatus == SendState.StateStop) {
					return false;
				}
				if (ChunkedTE)
				{
					sendChunkSize = SendChunkSize(count);
					if (sendChunkSize <= 0)
					{
						return false;
					}
				}
				sendAudioData = Send(sendBuffer, count);
				if (sendAudioData <= 0)
				{
					return false;
				}
				if (ChunkedTE)
				{
					sendChunkSize = Send((System.Text.Encoding.ASCII.GetBytes("\r\n")), ("\r\n").Length);
					if (sendChunkSize <= 0)
					{
						return false;
					}
				}
			} catch (Exception) {
				return false;
			}
			return true;
		}
		/**
		 *
		 *	保持している音声プレーヤーを解放します。
		 *
		 */
		public void Close()
		{
			// WmfPlayer
			if (WmfPlayer != null){
				// The player is closed, exited, detached from its handlers and released before the
				// watchdog and send thread are stopped.
				if (NotClose == false){
					try{
						WmfPlayer.Close();
					}catch (Exception){
					}
				}
				if (NotExit == false){
					try{
						WmfControl.Exit(WmfPlayer);
					}catch (Exception){
					}
				}
				WmfPlayer.SendStatus -= AsyncStatusEvent;
				WmfPlayer.SendBuffering -= AsyncBufferEvent;
				WmfPlayer.SendSample -= AsyncSampleEvent;
				WmfControl.Release(WmfPlayer);
				WmfPlayer = null;
			}
			
			if (PlayStartThread != null){
				if (PlayStartEvent != null){
					// Setting the event makes the watchdog's wait succeed, so it exits without
					// sending Disconnect or terminating.
					PlayStartEvent.Set();
				}
				PlayStartThread.Join();
				PlayStartThread = null;
			}
			if(SendThread != null){
				// EndEvent is set and the socket is closed before Join.
				EndEvent.Set();
				if(TcpSocket != null){
					ExceptionSocket.Close(TcpSocket);
				}
				SendThread.Join();
				SendThread = null;
			}
			// Unlike RetryClose, Close also drops the socket and SENA session and resets
			// ChunkedTE. SetSendParam and SetSENASession are therefore needed again before reuse.
			SENA.ClearSessionID(SenaSessionID);
			if (SendData != null){
				GC.Collect(GC.GetGeneration(SendData));
			}
			SendData = null;
			TcpSocket = null;
			ChunkedTE = false;
		}
		/// <summary>
		/// Same teardown as Close, except the socket, session ID and ChunkedTE are kept for the
		/// reopened stream.
		/// </summary>
		private void RetryClose()
		{
			// WmfPlayer
			if (WmfPlayer != null){
				if (NotClose == false){
					try{
						WmfPlayer.Close();
					}catch (Exception){
					}
				}
				if (NotExit == false){
					try{
						WmfControl.Exit(WmfPlayer);
					}catch (Exception){
					}
				}
				WmfPlayer.SendStatus -= AsyncStatusEvent;
				WmfPlayer.SendBuffering -= AsyncBufferEvent;
				WmfPlayer.SendSample -= AsyncSampleEvent;
				WmfControl.Release(WmfPlayer);
				WmfPlayer = null;
			}
			if (PlayStartThread != null){
				if (PlayStartEvent != null){
					PlayStartEvent.Set();
				}
				PlayStartThread.Join();
				PlayStartThread = null;
			}
			if(SendThread != null){
				EndEvent.Set();
				SendThread.Join();
				SendThread = null;
			}
			if (SendData != null){
				GC.Collect(GC.GetGeneration(SendData));
			}
			SendData = null;
		}

		/**
		 *
		 *	保持している音声プレーヤーを解放します。
		 *
		 */
		public void Terminate()
		{
			// Only sets the state. The observer loop releases the player on its next poll.
			SendStatus = SendState.StatusTerminate;
		}
		public void TerminateOpenProc()
		{
			// Acts only while the player is still connecting and no send thread exists, that is,
			// before Open has reached StartThread.
			if ((this.SendThread == null) && (WmfPlayer != null) && (this.WmtStatus == McWMT_STATUS.McWMT_CONNECTING)){
				try{
					WmfControl.Exit(WmfPlayer);
					WmfControl.Release(WmfPlayer);
				}catch (Exception){
				}
				WmfPlayer = null;
			}
		}


		private int SendChunkSize(int size)
		{
			string szChunkSize;
			// Lowercase hex length plus CRLF: 255 gives "ff\r\n" and 0 gives "0\r\n". The return
			// value is the byte count from Send.
			szChunkSize = size.ToString("x") + "\r\n";
			byte[] chunksize = System.Text.Encoding.ASCII.GetBytes(szChunkSize);
			return Send(chunksize, chunksize.GetLength(0));
		}

		private int Send(byte[] sendBuffer, int count)
		{
			return ExceptionSocket.Send(TcpSocket, sendBuffer, 0, count, SocketFlags.None, false);
		}

		public void SetSENASession(SENAConnection sena, string sSessionID) {
			 SENA = sena;
			 SenaSessionID = sSessionID;
		}
		public void SendSENAEvent(string sValue, bool last)
		{
			if (SENA != null) {
				if(last == true){
					int len = SENA.SendSENAEvent(SenaSessionID, sValue + "\r\n");
					if(len > 0)
					{
						SENA.ClearSessionID(SenaSessionID);
					}
				}else{
					SENA.SendSENAEvent(SenaSessionID, sValue);
				}
			}
		}
		private void PlayStartThreadProc()
		{
			bool bResult;
			// The event is captured once, so a RECONNECT_START that replaces the field doesn't
			// change which event this thread waits on. A player already Playing skips both waits.
			AutoResetEvent startEvent = PlayStartEvent;
			if(WmfPlayer.Get_status() == (int)AUDIOSTATUS.WaitPlaying) {
				//WaitPlayingステータス時(接続中、バッファリング中)はRECONNECT_TIMEOUTの時間待つ
				//WaitPlayingステータスに対してStop等の操作は実行できないため
				bResult = startEvent.WaitOne(RECONNECT_TIMEOUT, false);
				if (bResult == false){
					SendSENAEvent("Disconnect", false);
					Terminate();
				}
			}else if(WmfPlayer.Get_status() != (int)AUDIOSTATUS.Playing) {
				//WaitPlaying以外のステータス時(接続開始前、停止中、一時停止中)はCONNECT_TIMEOUTの時間待つ
				bResult = startEvent.WaitOne(CONNECT_TIMEOUT, false);
				if (bResult == false){
					SendSENAEvent("Disconnect", false);
					Terminate();
				}
			}
			// Clears PlayStartEvent only if it still holds this thread's event, so a newer
			// reconnect event is kept.
			Interlocked.CompareExchange(ref PlayStartEvent, null, startEvent);
		}
		/// <summary>
		/// The current player, which is null after Close, RetryClose or terminate.
		/// </summary>
		public WmfWrapper MainPlayer{get{return WmfPlayer;}}
	}
}
