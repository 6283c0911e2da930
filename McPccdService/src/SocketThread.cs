/*
 * Serves a text protocol on a loopback TCP port and answers drive requests through PccdCtrlWrapp.
 * Start binds the listener and launches two threads: the receive thread accepts one connection at
 * a time, reads until a blank line and queues the socket with its text; the send thread dequeues,
 * parses with TextParser, dispatches on the COMMAND value, builds the reply with TextCreater,
 * sends it and closes the socket. The queue and ReceiveEvent are the hand-off between the threads,
 * and ThreadTerminate tells both loops to exit.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;
using Microsoft.Win32;

namespace McPccdService
{
	/// <summary>
	/// SocketThread の概要の説明です。
	/// </summary>
	internal class SocketThread
	{
		#region TCPのI/F定義

		//common 送受
		private const string STATUS_HEADER		= "STATUS";
		private const string OK_STRING			= "OK"; 
		private const string ERROR_STRING		= "ERROR"; 
		private const string TRUE_STRING		= "TRUE"; 
		private const string FALSE_STRING		= "FALSE"; 

		//PCCD=>MCPS
		private const string COMMAND_HEADER		= "COMMAND";
		private const string GET_DRIVE_COMMAND	= "GetDrive";
		private const string INSERT_CHECK_COMMAND= "InsertCheck";
		private const string GET_TOC_COMMAND	= "GetToc";
		private const string GET_CDTEXT_COMMAND	= "GetCDText";
		private const string EJECT_COMMAND		= "Eject";
		private const string EJECT_LOCK_COMMAND = "EjectLock";
		private const string SELECT_DRIVE_COMMAND= "SelectDrive";

		//PCCD<=MCPS
		private const string EXCUTE_HEADER		= "EXCUTE";

		private const string INSERT_HEADER		= "INSERT";
		private const string STRING_HEADER		= "STRING";

		private const string ADDRESS_HEADER		= "ADDRESS";

		private const string TRACK_HEADER		= "TRACK";

		private const string LOCK_HEADER		= "LOCK";

		private const string CODE_HEADER		= "CODE";
		private const string ASCII_CODE			= "ascii";
		private const string SJIS_CODE			= "sjis";

		private const string EXIST_HEADER		= "EXIST";
		private const string PROPERTY_HEADER	= "PROPERTY";
		private const string TITLE_PROPERTY		= "Title";
		private const string ARTIST_PROPERTY	= "Artist";
		private const string GENRE_PROPERTY		= "Genre";
		private const string GENRE_ID_HEADER	= "GENREID";

		private const string SELECT_HEADER		= "SELECT";
		private const string DRIVE_HEADER		= "DRIVE";
		#endregion
		private const string RegKeyName = "SOFTWARE\\Sony Corporation\\Mcrew Music Server";
		/// <summary>
		/// Registry value that receives the port actually bound, which may differ from PCCD_PORT.
		/// </summary>
		private const string Port		= "$port-pccd";

		private const int	PCCD_PORT	= 54000;
		private const string LOCAL_HOST	= "127.0.0.1";
		private const int	RECEIVE_MAX_LENGTH	= 2048;
		/// <summary>
		/// Milliseconds, used as both the receive and the send timeout on each accepted socket.
		/// </summary>
		private const int	TIME_OUT    = 2000;

		//スレッド管理
		private bool	ThreadTerminate = true;
		private Socket	TcpSocket;

		//パケットキュー
		private	Queue	PacketQueue;

		//スレッドが参照しているオブジェクトのプロパティ
		private	Thread		ReceiveThread;
		private Thread		SendThread;
		private	AutoResetEvent	ReceiveEvent;

		//PCCD
		private PccdCtrlWrapp	Pccd;
	
		#region 受信パケット構造体
		private struct PacketInfo
		{
			/// <summary>
			/// The accepted client socket; after queuing, the send thread owns it and closes it
			/// once the reply is sent.
			/// </summary>
			public Socket	TcoSokcet;
			public	string	Data;

			public PacketInfo(Socket socket, string	data)
			{
				TcoSokcet	= socket;
				Data		= data;
			}
		}
		#endregion
	
		#region 公開メソッド
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SocketThread()
		{
		}

		/// <summary>
		/// スレッドを開始する
		/// </summary>
		public bool Start()
		{
			bool ret = true;

			// Synchronized because the receive thread enqueues and the send thread dequeues at the
			// same time.
			PacketQueue = Queue.Synchronized(new Queue());

			Pccd = new PccdCtrlWrapp();
			
			if(CreateSocket()){
				StartThread(true);
			}else{
				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// スレッドを終了する
		/// </summary>
		public void	Stop()
		{
			StartThread(false);
		}

		/// <summary>
		/// ソケットを生成する
		/// </summary>
		private bool CreateSocket()
		{
			bool ret = true;
			int retryPort	= PCCD_PORT;
			// Tries ports 54000 through 54009; a bind or listen failure moves on to the next port.
			const	int portCount	= 10;

			try{

				// ソケットがあれば止める
				if(TcpSocket != null && TcpSocket.SocketType != System.Net.Sockets.SocketType.Unknown){
					TcpSocket.Close();
				}

				// ソケットを作成
				TcpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

				if(TcpSocket == null){
					return false;
				}

				int i; 
				
				for (i = 0; i < portCount; i++){

					IPEndPoint	ipep	= new IPEndPoint(IPAddress.Parse(LOCAL_HOST), retryPort);

					try{
						TcpSocket.Bind(ipep);
						// Backlog of one pending connection; the receive thread handles each
						// connection fully before calling Accept again.
						TcpSocket.Listen(1);

						WritePort(((IPEndPoint)TcpSocket.LocalEndPoint).Port);

						break;

					}catch{
						retryPort++;	
					}
				}

				// The loop runs out only when all ten ports failed; a successful break leaves i
				// below portCount.
				if(i == portCount){
					ret = false;
					TcpSocket.Close();
				}

			}catch{

				ret = false;

				try{

					TcpSocket.Close();

				}catch{}
			}

			return ret;
		}

		private void WritePort(int port)
		{
			RegistryKey rkUSER = Registry.LocalMachine.OpenSubKey(RegKeyName, true);

			if(rkUSER != null){
				try{
					rkUSER.SetValue(Port,port);
				}catch(System.Exception){
					// nothing
				}
				rkUSER.Close();
			}
		}

		/// <summary>
		/// スレッドを開始する
		/// </summary>
		/// <param name="start">開始=true</param>
		private void StartThread(bool start)
		{
			if(start){

				ThreadTerminate = false;

				// WokerEventを初期化(待機状態、自動的にリセットされる)
				ReceiveEvent   = new AutoResetEvent (false);	

				// 送信スレッド(受信成功を返した後で送信する)
				SendThread			= new Thread(new ThreadStart(Send));
				// The send thread starts first and waits on ReceiveEvent until the receive thread
				// queues a packet.
				SendThread.Start();

				// 受信スレッド(受信したらソケットとパケットをキューに保存する)
				ReceiveThread			= new Thread(new ThreadStart(Recieve));
				ReceiveThread.Start();

			}else{

				ThreadTerminate = true;

				// Wakes the send thread out of WaitOne so it can see ThreadTerminate; it is then
				// aborted if still running.
				ReceiveEvent.Set();	// 送信を抜けるために待機を解除する

				if(SendThread != null && SendThread.ThreadState != ThreadState.Stopped){
					SendThread.Abort();
				}

				// 受信を抜けるためにソケットをクローズ
				TcpSocket.Close();

				// The listener is closed by now, so Accept throws and the receive loop exits on
				// ThreadTerminate; Abort covers a thread still inside a request.
				if(ReceiveThread != null && ReceiveThread.ThreadState != ThreadState.Stopped){
					ReceiveThread.Abort();
				}
			}
		}

		/// <summary>
		/// 受信する
		/// </summary>
		private void Recieve()
		{
			Socket	socket = null;

			while(true){

				try{
					//ソケットを取得
					socket = TcpSocket.Accept();

					if(socket != null){

						//テキスト電文受信
						RecieveRequest(socket);
					}

				}catch{

					// While the service runs, an error such as a failed Accept is ignored and the
					// loop accepts again; only after Stop does an exception end the thread.
					if(ThreadTerminate){

						break;
					}
				}
			}
		}

		/// <summary>
		/// 受信したソケットからリクエストを受信する
		/// </summary>
		/// <param name="socket">ソケット</param>
		private void RecieveRequest(Socket socket)
		{

			int receiveSize;
			int endIndex;

			string	receiveData="";
			byte[] receiveBuffer = new byte[RECEIVE_MAX_LENGTH];

			try{

				// Each Receive below throws after 2000 ms without data, which lands in the catch
				// and closes the socket.
				socket.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket,System.Net.Sockets.SocketOptionName.ReceiveTimeout,TIME_OUT);

				// テキスト電文を受信
				receiveSize = socket.Receive(receiveBuffer, 0, RECEIVE_MAX_LENGTH, SocketFlags.None);

				while(receiveSize > 0){

					// Request bytes are decoded with Encoding.Default, while replies are encoded
					// as UTF-8.
					receiveData = receiveData + Encoding.Default.GetString(receiveBuffer, 0, receiveSize);

					// \r\n\r\nが来たら終了
					endIndex = receiveData.IndexOf("\r\n\r\n");

					// The whole accumulated text is queued, terminator included; TextParser
					// ignores anything after the last CRLF.
					if(endIndex != -1){

						PacketInfo	packet = new PacketInfo(socket,receiveData);

						// From here the socket belongs to the send thread; this thread goes back
						// to Accept.
						PacketQueue.Enqueue(packet);

						ReceiveEvent.Set();

						break;
					}

					// Example: a 3000-byte request might arrive as 2048 bytes and then 952 more;
					// the terminator is searched in the joined text after each read.
					receiveBuffer = new byte[RECEIVE_MAX_LENGTH];

					receiveSize = socket.Receive(receiveBuffer, 0, RECEIVE_MAX_LENGTH, SocketFlags.None);
				}

			// 予期せずエラーした場合はクローズする
			}catch{
				try{
					socket.Close();
				}catch{}
			}
		}

		/// <summary>
		/// 送信する
		/// </summary>
		private	void Send()
		{
			while(true){

				// 終了したら送信待ちを抜ける
				if(ThreadTerminate){
					// Checked on every pass, so a stop takes effect as soon as the event wakes
					// this thread.
					return;
				}

				// パケットが溜まってれば送信
				if(PacketQueue.Count > 0){

					PacketInfo	packet = (PacketInfo)PacketQueue.Dequeue();

					SendResponse(packet.TcoSokcet, packet.Data);

				// なければ待機
				}else{
					// AutoResetEvent holds at most one pending signal, yet several packets queued
					// before a wake-up are all served because the count is checked before waiting
					// again.
					ReceiveEvent.WaitOne();
				}
			}
		}

		/// <summary>
		/// リクエストへのレスポンスを送信する
		/// </summary>
		/// <param name="socket">ソケット</param>
		/// <param name="data">クライアントからのデータ</param>
		private void SendResponse(Socket socket,string data)
		{

			TextParser	parser	= new TextParser(data);
			TextCreater	response = new TextCreater();

			// The COMMAND header is matched case-insensitively, but its value must equal a command
			// name exactly, case included; an unknown or missing command gets STATUS: ERROR.
			string command	=   parser.GetValue(COMMAND_HEADER);

			DebugMessage("Recv:\r\n" + data);

			switch(command){

				case GET_DRIVE_COMMAND:
					
					 GetDrive(ref response);
					
					break;
				
				case INSERT_CHECK_COMMAND:
				
					InsertCheck(ref response);
				
					break;

				case GET_TOC_COMMAND:
				
					GetToc(parser,ref response);
				
					break;

				case GET_CDTEXT_COMMAND:

					GetCDText(parser,ref response);

					break;

				case EJECT_COMMAND:

					Eject(ref response);

					break;

				case EJECT_LOCK_COMMAND:

					EjectLock(parser,ref response);

					break;

				case SELECT_DRIVE_COMMAND:

					SelectDrive(parser,ref response);

					break;

				default:

					response.SetValue(STATUS_HEADER,ERROR_STRING);
					response.SetEnd();
					
					break;
			}

			//レスポンスを送信
			try{
				// 無限待ちしないようにタイムアウト設定
				socket.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket,System.Net.Sockets.SocketOptionName.SendTimeout,TIME_OUT);

				byte[]	data2Send;

				data2Send =  Encoding.UTF8.GetBytes(response.Text);

				DebugMessage("Send:\r\n" + response.Text);

				socket.Send(data2Send,0,data2Send.Length,SocketFlags.None);
				// The connection is closed after every reply, so each request needs a new
				// connection.
				socket.Close();

			// 予期せずエラーした場合は閉じる
			}catch {
				try{
					socket.Close();
				}catch{}
			}
		}
		#endregion
	
		#region I/F
		private void GetDrive(ref TextCreater response)
		{
			short driveNo = Pccd.GetDriveNo();
	
		
			response.SetValue(STATUS_HEADER,OK_STRING);
			// Example reply: "STATUS: OK", "DRIVE: 2", then a blank line; DRIVE is -1 when the
			// control could not answer, yet STATUS stays OK.
			response.SetValue(DRIVE_HEADER, driveNo.ToString());
			response.SetEnd();
		}

		private void InsertCheck(ref TextCreater response)
		{
			response.SetValue(STATUS_HEADER, OK_STRING);

			if(Pccd.IsMediaIn()){
				response.SetValue(INSERT_HEADER,TRUE_STRING);
			}else{
				response.SetValue(INSERT_HEADER,FALSE_STRING);
			}

			response.SetEnd();
		}

		private void GetToc(TextParser parser, ref TextCreater response)
		{
			string trackStr = "";
			trackStr = parser.GetValue(TRACK_HEADER);

			byte track;
			try{
				// A missing TRACK gives an empty string, which Convert.ToByte rejects, as it does
				// anything outside 0 to 255; both give STATUS: ERROR.
				track  = Convert.ToByte(trackStr);
			}catch{
				response.SetValue(STATUS_HEADER,ERROR_STRING);	
				response.SetEnd();
				return;
			}

			
			int address;

			address = Pccd.GetTrackStart(track);

			response.SetValue(STATUS_HEADER,OK_STRING);
			response.SetValue(ADDRESS_HEADER, address.ToString());
			response.SetEnd();
		}

		private void GetCDText(TextParser parser,ref TextCreater response)
		{
			string trackStr = "";
			string propertyStr = "";
			string codeStr = "";
			string name;
			byte langId = 0;
			byte genreId = 0;
			bool ret = false;

			// track
			trackStr = parser.GetValue(TRACK_HEADER);

			byte track;
			try{
				track  = Convert.ToByte(trackStr);
			}catch{
				response.SetValue(STATUS_HEADER,ERROR_STRING);	
				response.SetEnd();
				return;
			}
			
			
			// code
			codeStr = parser.GetValue(CODE_HEADER);
			// CODE selects the language passed to the control: ascii gives 0, sjis gives 2, and
			// anything else ends with STATUS: ERROR before any drive call.
			if(codeStr.ToLower().Equals(ASCII_CODE.ToLower())){
				langId = 0;
			}else if(codeStr.ToLower().Equals(SJIS_CODE.ToLower())){
				langId = 2;
			}else{
				response.SetValue(STATUS_HEADER,ERROR_STRING);	
				response.SetEnd();
				return;
			}

			// property
			propertyStr = parser.GetValue(PROPERTY_HEADER);

			if(propertyStr.ToLower().Equals(TITLE_PROPERTY.ToLower())){
				// Track 0 asks for the disc title and any other track for that track's title;
				// artist and genre pass the track through unchanged, 0 included.
				if(track == 0){
					ret = Pccd.GetDiscName(out name, langId);
				}else{
					ret = Pccd.GetTrackName(out name, langId, track);
				}
			}else if(propertyStr.ToLower().Equals(ARTIST_PROPERTY.ToLower())){
				ret = Pccd.GetArtistName(out name, langId, track);
			}else if(propertyStr.ToLower().Equals(GENRE_PROPERTY.ToLower())){
				ret = Pccd.GetGenre(out genreId, out name, langId, track);
			}else{
				response.SetValue(STATUS_HEADER,ERROR_STRING);	
				response.SetEnd();
				return;
			}

			// STATUS is OK whenever the request parsed; EXIST carries whether the control call
			// succeeded, and STRING is empty when it did not.
			response.SetValue(STATUS_HEADER,OK_STRING);
			if(ret){
				response.SetValue(EXIST_HEADER,TRUE_STRING);
			}else{
				response.SetValue(EXIST_HEADER,FALSE_STRING);
			}
			response.SetValue(STRING_HEADER,name);
			if(propertyStr.ToLower().Equals(GENRE_PROPERTY.ToLower())){
				// Only genre replies add GENREID, which is 0 if the call failed.
				response.SetValue(GENRE_ID_HEADER,genreId.ToString());
			}

			response.SetEnd();
		}

		private void Eject(ref TextCreater response)
		{
			response.SetValue(STATUS_HEADER,OK_STRING);	
			if(Pccd.Eject()){
				response.SetValue(EXCUTE_HEADER,TRUE_STRING);
			}else{
				response.SetValue(EXCUTE_HEADER,FALSE_STRING);
			}
			response.SetEnd();
		}

		private void EjectLock(TextParser parser,ref TextCreater response)
		{
			string lockStr = parser.GetValue(LOCK_HEADER);

			bool bLock;
			// Only "true" in any case locks; any other value, or a missing LOCK header, unlocks.
			if(lockStr.ToLower().Equals(TRUE_STRING.ToLower())){
				bLock = true;
			}else{
				bLock = false;
			}
			
			response.SetValue(STATUS_HEADER,OK_STRING);
			if(Pccd.SetEjectLock(bLock)){
				response.SetValue(EXCUTE_HEADER,TRUE_STRING);
			}else{
				response.SetValue(EXCUTE_HEADER,FALSE_STRING);
			}

			response.SetEnd();
		}

		private void SelectDrive(TextParser parser,ref TextCreater response)
		{
			string driveStr;
			driveStr = parser.GetValue(DRIVE_HEADER);

			// driverNoが負の値ならIDをクリア
			short driveNo;
			try{
				driveNo = Convert.ToInt16(driveStr);
			}catch{
				response.SetValue(STATUS_HEADER,ERROR_STRING);	
				response.SetEnd();
				return;
			}

			// Zero and above select a drive, and a negative value such as -1 clears the id
			// instead; EXCUTE is always TRUE because neither wrapper call reports a result.
			if(driveNo >= 0){
				Pccd.SetDriveNo(driveNo);
			}else{
				Pccd.ClearID();
			}

			response.SetValue(STATUS_HEADER,OK_STRING);
			response.SetValue(EXCUTE_HEADER,TRUE_STRING);
			response.SetEnd();

		}
		#endregion

		/// <summary>
		/// Empty, so the Recv and Send messages built in SendResponse go nowhere.
		/// </summary>
		private void DebugMessage(string str)
		{
		}
	}
}
