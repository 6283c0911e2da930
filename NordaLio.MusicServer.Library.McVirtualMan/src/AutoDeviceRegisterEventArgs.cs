using System;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
    /// <summary>
    /// 自動device registerサーバーが送る状態通知を受信するイベントのパラメータを格納するクラスです。
    /// </summary>
    /// <remarks>
    ///  自動device register中、CDが挿入されて、マッチしたCDDBがひとつの場合は、device registerが完了し、
    ///  マッチしたCDDBが複数個ある場合は該当するCDの表示通知が送られてきます。
    /// </remarks>
    public class AutoDeviceRegisterEventArgs : EventArgs
    {
        /// <summary>
        /// 自動device registerのサーバーが送る状態通知に対する情報を格納します。
        /// </summary>
        public AutoDeviceRegisterStatus Status;
        
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="status">自動device registerをしているサーバーが返すステータス情報</param>
        public AutoDeviceRegisterEventArgs(AutoDeviceRegisterStatus status)
        {
            // The status as received from the server. A single CDDB match completes registration,
            // while several matches ask for a display.
            Status = status;
        }
    }
}
