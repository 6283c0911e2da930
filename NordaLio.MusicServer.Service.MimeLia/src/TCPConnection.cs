using System;
using System.Threading;
using System.Net.Sockets;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// ＴＣＰのソケットとスレッド生成クラス
	/// </summary>
	public abstract class TCPConnection :
		BaseSocketThread
	{
		/// <summary>
		/// コネクションソケット
		/// </summary>
		protected Socket TcpSocket;

		/// <summary>
		/// ソケット生成が完了した
		/// </summary>
		protected AutoResetEvent CreateSocketEvent;

		/// <summary>
		/// アクセプト待ちを終了
		/// </summary>
		protected AutoResetEvent EndProcEvent;

		/// <summary>
		/// ポート番号　あらかじめ０を入れておく
		/// </summary>
		protected int PPort = 0;

		#region アクセスメソッド
		protected abstract bool CreateSocket();
		#endregion

		// プロパティ
	#region プロパティメソッド
		public int Port
		{
			get{ return PPort; }
		}
	#endregion
 
		public TCPConnection( String ipAddr ) : base( ipAddr )
		{
			// イベント生成
			CreateSocketEvent = new AutoResetEvent( false );
			EndProcEvent = new AutoResetEvent( false );

			CreateSocketEvent.Reset();
			EndProcEvent.Reset();
		}

		/// <summary>
		/// Socket生成
		/// </summary>
		/// <returns></returns>
		public virtual bool Create()
		{
			// Socket生成
			if( !CreateSocket() ){
				return false;
			}
			return true;
		}

		/// <summary>
		/// クローズ
		/// </summary>
		/// <returns></returns>
		public override bool Close()
		{
			// アクセプト待ちを終了させる
			EndProcEvent.Set();

			ExceptionSocket.Close( TcpSocket );
			TcpSocket = null;
			
			// Base Close joins the receive thread, so that thread must already be released by the
			// closed socket and the set event, or this call blocks.
			return base.Close();
		}
	}
}
