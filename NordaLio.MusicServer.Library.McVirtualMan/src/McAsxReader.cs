/*
 * Declares a sender-only handler signature for ASX read error notices and six ASX file encoding
 * choices numbered 0 to 5.
 */
namespace NordaLio.MusicServer.Library.McVirtualMan
{
    /// <summary>
    /// ASX読み込みエラー通知のデリゲート
    /// </summary>
    public delegate void ASXReadErrEventHandler(object sender);

    /// <summary>
    /// ASXファイルのエンコーディング
    /// </summary>
    public enum AsxEncoding : int
    {
        Default = 0,
        Unicode = 1,
        UTF7 = 2,
        UTF8 = 3,
        Windows1252 = 4,
        ASCII = 5,
    }
}
