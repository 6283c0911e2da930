namespace NordaLio.MusicServer.Appli.NorvoLio.Common
{
	/// <summary>
	/// Each panel handles show, hide and unit-information change notices.
	/// </summary>
	public interface IPanelMan
	{
		/// <summary>
		/// 画面表示
		/// </summary>
		void Show();
		/// <summary>
		/// 画面非表示
		/// </summary>
		void Hide();
		
		/// <summary>
		/// 本体情報変更通知
		/// </summary>
		void IndicatorChange();
		

	}
}
