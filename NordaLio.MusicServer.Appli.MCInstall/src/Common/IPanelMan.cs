namespace NordaLio.MusicServer.Appli.MCInstall.Common
{
	/// <summary>
	/// IPanelMan の概要の説明です。
	/// </summary>
	public interface IPanelMan
	{
		/// <summary>
		/// Implementers show or hide the whole panel; the contract carries no arguments or result.
		/// </summary>
		void Show();
		void Hide();
	}
}
