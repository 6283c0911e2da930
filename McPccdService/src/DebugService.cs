using System.ServiceProcess;

namespace McPccdService
{
	/// <summary>
	/// Summary description for DebugService.
	/// </summary>
	public class DebugService : ServiceBase
	{
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public DebugService()
		{
			// この呼び出しはデザイナで必要です。
			InitializeComponent();
		}

		/// <summary>
		/// Start and stop do nothing, because this service opens no socket and touches neither the
		/// drive nor the registry.
		/// </summary>
		protected override void OnStart(string[] args)
		{
		}
 
		protected override void OnStop()
		{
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
			this.ServiceName = "McrewPccdDebugService";
		}
		#endregion
	}
}
