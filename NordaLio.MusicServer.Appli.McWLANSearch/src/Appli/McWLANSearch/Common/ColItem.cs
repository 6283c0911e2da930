using System;

namespace NordaLio.MusicServer.Appli.McWLANSearch.Common
{
    #region Enums
    /// <summary>
    /// ステータスバーの表示色項目
    /// </summary>
    public enum ColItem
    {
        #region Enum Members
        /// <summary>
        /// パネルの背景色
        /// </summary>
        BACKCOL = 0,

        /// <summary>
        /// テキスト(文言)_前景色
        /// </summary>
        TEXT_FORE,

        /// <summary>
        /// テキスト(文言)_背景色
        /// </summary>
        TEXT_BACK,

        /// <summary>
        /// テキスト(属性値)_前景色
        /// </summary>
        ATTRI_FORE,

        /// <summary>
        /// テキスト(属性値)_背景色
        /// </summary>
        ATTRI_BACK,

        #endregion
    }
    #endregion  
}
