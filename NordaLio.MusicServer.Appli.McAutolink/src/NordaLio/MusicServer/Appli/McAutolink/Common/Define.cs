/*
 * Declares the color slots used for default coloring and a panel contract of show, hide and
 * indicator change.
 */
namespace NordaLio.MusicServer.Appli.McAutolink.Common
{
	/// <summary>
	/// デフォルトの色の設定用。
	/// </summary>
	public enum ColItem{
		BACKCOL,
		TEXT_FORE,
		TEXT_BACK,
		ATTRI_FORE,
		ATTRI_BACK
	}

	/// <summary>
	/// Panelインターフェース用。
	/// </summary>
	public interface IPanelMan{
		void Show();
		void Hide();
		void IndicatorChange();
	}



}
