/*
 * Runs a receive thread and a send thread around a shared request queue. The derived class's
 * RecieveThreadProc fills RequestInfoQueue, and SendThreadProc polls it every 10 ms, passing each
 * request's text to ParseProc. Open starts the send thread and then the receive thread, waiting on
 * StartEvent until each has entered its entry point. Close joins the receive thread first, so the
 * derived class must make RecieveThreadProc return; it then stops and joins the send thread and
 * clears the queue.
 */
using System.Collections;
using System.Net.Sockets;
using System.Threading;



namespace NordaLio.MusicServer.Service.MimeLia
{
	public abstract class BaseSocketThread
	{
		protected	Queue			RequestInfoQueue;	//Request情報
		protected	string			IPAddr;				//IPアドレス
		protected bool				SendThreadTerminate;		//SendThreadの停止要求

		protected	Thread			SendThread;		//送信用スレッド
		protected	Thread			RecieveThread;		//受信用スレッド

		private AutoResetEvent 		StartEvent;

		protected	abstract	void RecieveThreadProc();
		protected	abstract	int	 ParseProc(string sRequest);

		public BaseSocketThread(string ipAddr)
		{
			IPAddr	= ipAddr;

			RequestInfoQueue	= new Queue();
		}

		public bool Open()
		{
			SendThreadTerminate	= false;
            // Start Event を作る
			StartEvent = new AutoResetEvent( false );
			StartEvent.Reset();

			//送信用スレッドを起動
			SendThread = new Thread(new ThreadStart(this.SendThreadStart) );
			if( SendThread == null)
			{
				return false;
			}
			SendThread.Name = "Socket送信用スレッド";
			SendThread.Start();

            // Send Event
			StartEvent.WaitOne();
			StartEvent.Reset();

			//受け取り用スレッドを起動
			RecieveThread = new Thread(new ThreadStart(this.RecieveThreadStart) );
			if( RecieveThread == null)
			{
				return false;
			}
			RecieveThread.Name = "Socket受信用スレッド";
			RecieveThread.Start();
            // Send Event
			StartEvent.WaitOne(); 

			return	true;//スレッドスタートシグナル
		}

		//-----ソケットの受け取りスレッドのエントリポイント。(スレッド)
		private void RecieveThreadStart(){
			StartEvent.Set();
			RecieveThreadProc();
		}

		//-----送信用スレッドのエントリポイント。(スレッド)
		private void SendThreadStart() {
			StartEvent.Set();
			SendThreadProc();
		}

		//-----送信用スレッドの処理部分。(スレッド)
		protected virtual void SendThreadProc(){
		    // The terminate flag is checked before each dequeue, so requests still queued when
		    // Close sets it are dropped by the Clear that follows.
		    while(true){
			    if( SendThreadTerminate ){
				    break;
			    }
			    if( RequestInfoQueue.Count != 0 ){
				    RequestInfo oneRequestInfo = (RequestInfo)RequestInfoQueue.Dequeue();
				    ParseProc(oneRequestInfo.requestData);
			    }else{
				    Thread.Sleep( 10 );
			    }
            }
		}

		//-----ソケット通信を閉じるための関数。
		public virtual bool Close() {
			// Join blocks until RecieveThreadProc returns, and only then is the send thread told
			// to stop.
			if( RecieveThread != null){
				RecieveThread.Join();
			}

			if( SendThread != null){
				SendThreadTerminate	= true;
				SendThread.Join();
			}

			RequestInfoQueue.Clear();

			return	true;
		}
	};
}
