/*
 * Runs the drive-control socket server as a Windows service and publishes its state as a registry
 * value. Start, stop, shutdown and power events all go through OnStart and OnStop, which create or
 * stop one SocketThread and write a status code before and after. A suspend query stops the server
 * and sets StoppedForSuspend, so a later normal resume restarts only what the suspend stopped.
 */
using System;
using System.ServiceProcess;
using Microsoft.Win32;

namespace McPccdService
{
	/// <summary>
	/// Summary description for PccdService.
	/// </summary>
	public class PccdService : ServiceBase
	{
		private const string RegKeyName  = "SOFTWARE\\Sony Corporation\\Mcrew Music Server";
		private const string Startup     = "startup-status(PCCD)";

		private enum ServiceStatus{
			StartProccesing	= 1,
			Started			= 2,
			StartFail		= 3
		};

		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private SocketThread MainThread;

		/// <summary>
		/// True while the socket is closed because of a suspend and not yet opened again.
		/// </summary>
		private bool StoppedForSuspend = false;

		public PccdService()
		{
			// この呼び出しはデザイナで必要です。
			InitializeComponent();
		}

		/// <summary>
		/// Log-on され場合に指定したデータを実行をします。
		/// </summary>
		/// <param name="args"></param>
		protected override void OnStart(string[] args)
		{
			WriteStaus(ServiceStatus.StartProccesing);

			MainThread = new SocketThread();
			if(MainThread.Start() == false){
				WriteStaus(ServiceStatus.StartFail);
				// Throwing makes the service controller treat the start as failed; status 3 has
				// already been written.
				throw new System.ApplicationException("socket error");
			}

			WriteStaus(ServiceStatus.Started);
		}

		/// <summary>
		/// 停止する場合にデータ実行を処理してください。
		/// </summary>
		/// <remarks>
		/// 停止するメカニズムを実装しない場合は、
		/// メソッド全体はコメントアウト可能性があります。
		/// </remarks>
		protected override void OnStop()
		{
			WriteStaus(ServiceStatus.StartProccesing);

			if(MainThread != null){
				MainThread.Stop();
			}

			// After a stop the registry value is 3, the same number a failed start leaves.
			WriteStaus(ServiceStatus.StartFail);
		}

		/// <summary>
		/// PCシャットダウンされた場合に指定したデータを実行をします。
		/// </summary>
		/// <remarks>
		/// PCシャットダウンに通知するメカニズムを実装しない場合は、
		/// メソッド全体はコメントアウト可能性があります。
		/// </remarks>
		protected override void OnShutdown()
		{
			OnStop();
		}

		/// <summary>
		/// 電源状態が変化した場合に処理を実行します。
		/// </summary>
		protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
		{
			switch(powerStatus){
				case PowerBroadcastStatus.PowerStatusChange :
					// nothing
					break;
				case PowerBroadcastStatus.QuerySuspend :
					// The server is stopped before the suspend is granted; returning true below
					// lets the suspend go ahead.
					OnStop();
					StoppedForSuspend = true;
					break;

				case PowerBroadcastStatus.QuerySuspendFailed :
				case PowerBroadcastStatus.ResumeCritical :
					// These two cases restart without checking StoppedForSuspend; each OnStart
					// builds a new SocketThread and replaces MainThread.
					OnStart(null);
					StoppedForSuspend = false;
					break;
				case PowerBroadcastStatus.ResumeSuspend :
				case PowerBroadcastStatus.ResumeAutomatic :
					if(StoppedForSuspend){
						OnStart(null);
						StoppedForSuspend = false;
					}
					break;
				default :
					// not support
					break;
			}

			// The result answers QuerySuspend; this method returns true for every status.
			return true;
		}

		private void WriteStaus(ServiceStatus status)
		{
			// Opened writable under HKLM; if the key does not exist nothing is written, and
			// SetValue errors are swallowed so a status write never stops the service.
			RegistryKey rkUSER = Registry.LocalMachine.OpenSubKey(RegKeyName, true);

			if(rkUSER != null){
				try{
					switch(status){
						case ServiceStatus.Started :
						case ServiceStatus.StartProccesing :
						case ServiceStatus.StartFail :
							rkUSER.SetValue(Startup,(int)status);
							break;
					}
				}catch(Exception){
					// nothing
				}
				rkUSER.Close();
			}
		}

		/// <summary> 
		/// 使用されているリソースに、後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナで生成されたコード
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoLog			= true;
			this.CanPauseAndContinue= false;
			this.CanShutdown		= true;
			this.CanStop			= true;
			this.CanHandlePowerEvent= true;
			this.ServiceName		= "McrewPccdService";
		}
		#endregion
	}
}
