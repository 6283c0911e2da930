namespace NordaLio.MusicServer.Appli.MCIcfSetting.Common
{
	/// <summary>
	/// 色の取得と設定
	/// </summary>
	/// 
	public enum ColItem
	{
		/// <summary>
		/// Explicit values 0 to 4 keep each slot's number fixed if members are reordered or added.
		/// </summary>
		BACKCOL			= 0,	///< 背景色 */
		TEXT_FORE		= 1,	///< アイテム名色 */
		TEXT_BACK		= 2,	///< カーソルHIT時のアイテム名背景 */
		ATTRI_FORE		= 3,	///< アトリビュート表示色 */
		ATTRI_BACK		= 4,	///< カーソルHIT時のアトリビュート背景色 */
	}

}  // end of namespace
