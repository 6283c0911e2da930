using System;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
    /// <summary>
    /// 手動device register の状況を通知するイベントのパラメータを格納するクラスです。
    /// </summary>
    /// <remarks>
    /// 手動device registerにて、device registerを促す操作要求に対して、
    /// device register完了、要求に対してのcancel等のエラーの発生、また、
    /// device registerが失敗した場合の結果を本クラスに格納しイベント通知を行います。
    /// </remarks>
    public class ManualDeviceRegisterEventArgs : EventArgs
    {
        /// <summary>
        /// 手動device registerのサーバーが返すエラー、結果通知のコードが格納されます。
        /// </summary>
        public ServerErrorCode Code;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="code">手動device registerのサーバーが返すエラーコード、結果通知のコード</param>
        public ManualDeviceRegisterEventArgs(ServerErrorCode code)
        {
            // Holds the code the server returned for a manual registration, whether success,
            // cancel or failure.
            Code = code;
        }
    }
}
