namespace NordaLio.MusicServer.Appli.McWLANSearch.Common
{
    #region Interface
    /// <summary>
    /// コントロール管理クラスインターフェース
    /// </summary>
    public interface IPanelMan
    {
        #region Interface Members
        /// <summary>
        /// パネルの表示
        /// </summary>
        void Show();

        /// <summary>
        /// パネルを非表示
        /// </summary>
        void Hide();

        /// <summary>
        /// ステータスバー項目が変更された通知
        /// </summary>
        void IndicatorChange();

        #endregion
    }
    #endregion


}
