namespace NordaLio.MusicServer.Appli.NorvoLio.Common
{
	/// <summary>
	/// Declaration order fixes the values, with BACKCOL at zero.
	/// </summary>
	public enum ColItem{
		BACKCOL , //背景
		TEXT_FORE , //曲名フォアカラー
		TEXT_BACK ,	//曲名バッククカラー
		ATTRI_FORE , //アーティストフォアカラー
		ATTRI_BACK	//アーティストバックカラー
	};
}
