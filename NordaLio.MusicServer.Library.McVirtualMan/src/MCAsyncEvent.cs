using NordaLio.MusicServer.Library.McDatabase;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
    /// <summary>
    /// VMM
    /// 非同期プロシージャーに対する応答コード
    /// </summary>
    public enum AsyncProcCode : int
    {
        // 0x1000 - 0x1fff MusicServer return codes
        Begin       = 0x00001001,
        /// <summary>
        /// Codes lie in the 0x1000 to 0x1fff range set aside for MusicServer; the gaps between
        /// values are deliberate, so new codes must not reuse them.
        /// </summary>
        Succeeded   = 0x00001003,
        Failed      = 0x00001004,
        Aborted     = 0x00001007,
        Finished    = 0x00001008,
    }

    /// <summary>
    /// VMM
    ///処理の終了を通知するためのデリゲート
    /// </summary>
    public delegate void AsyncProcEventHandler(object sender, AsyncProcEventArgs args);
    
    /// <summary>
    /// Delegate for buffering progress notifications, carrying a BuffringEventArgs.
    /// </summary>
    public delegate void BuffringEventHandler(object sender,BuffringEventArgs args);
}
