/*
 * Registers the service with the installer tooling. RunInstaller(true) lets install utilities find
 * this class, and InitializeComponent sets the process to run as LocalSystem and registers the
 * service under the same ServiceName that PccdService sets, with automatic start.
 */
using System.ComponentModel;
using System.Configuration.Install;

using System.ServiceProcess;

namespace McPccdService
{
	/// <summary>
	/// Summary description for ProjectInstaller.
	/// </summary>
	[RunInstaller(true)] 
	public class ProjectInstaller : Installer
	{
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;


		private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller;
		private System.ServiceProcess.ServiceInstaller serviceInstaller;
		private System.ServiceProcess.ServiceInstaller debugServiceInstaller;

		public ProjectInstaller()
		{
			// この呼び出しはデザイナで必要です。
			InitializeComponent();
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
			this.serviceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
			this.serviceInstaller = new System.ServiceProcess.ServiceInstaller();
			this.debugServiceInstaller = new System.ServiceProcess.ServiceInstaller();
			// 
			// serviceProcessInstaller
			// 
			this.serviceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
			this.serviceProcessInstaller.Password = null;
			this.serviceProcessInstaller.Username = null;
			// 
// serviceInstaller
// Mcrew PCCD Service
// 
			this.serviceInstaller.ServiceName= "McrewPccdService";
			this.serviceInstaller.DisplayName= "Mcrew Pccd Service";
			this.serviceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
			// 
			// ProjectInstaller
			// 
			this.Installers.AddRange(new System.Configuration.Install.Installer[] {
																					  this.serviceProcessInstaller,
																					  this.serviceInstaller});
		}
		#endregion
	}
}
