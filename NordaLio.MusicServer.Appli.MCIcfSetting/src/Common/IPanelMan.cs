namespace NordaLio.MusicServer.Appli.MCIcfSetting.Common
{
	/// <summary>
	/// 表示非表示を制御するAPI
	/// </summary>
	/// 
	public interface IPanelMan
	{
		/// <summary>
		/// 描画を許可する
		/// </summary>
		/// 
		void  Show   ();
		
		/// <summary>
		/// 描画を禁止する
		/// </summary>
		/// 
		void  Hide   ();
	}
}
