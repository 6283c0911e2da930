/*
 * Declares color-item selectors for color lookups and a show/hide contract for panel controllers.
 */
namespace NordaLio.MusicServer.Appli.MCIcfSetting2.Common
{
	/// beckyからカラー情報を得るときに指定するもの
	public enum ColItem
	{
		BACKCOL,
		TEXT_FORE,
		TEXT_BACK,
		ATTRI_FORE,
		ATTRI_BACK,
	}


	/// /// パネルコントローラーのインターフェース
	public interface IPanelMan
	{
		void Show();
		void Hide();
	}
}
