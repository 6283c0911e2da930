using System;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
    /// <summary>
    /// サーバーの起動／終了通知イベントのパラメータを格納するクラスです。
    /// </summary>
    /// <remarks>
    /// サーバーが起動／終了している場合に、ユーザアプリケーションに
    /// イベント通知を行います。
    /// </remarks>
    public class ServerStatusEventArgs : EventArgs
    {
        /// <summary>
        /// サーバーが起動／終了しているのかがこの要素に格納され、通知されます。
        /// </summary>
        public bool IsRunning;
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="isRunning">サーバーが起動しているのかを指定します。</param>
        public ServerStatusEventArgs(bool isRunning)
        {
            // True when the server has started, false when it has stopped.
            IsRunning = isRunning;
        }
    }
}
