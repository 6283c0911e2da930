/*
 * Declares the handler signature for automatic device registration notices and an Add/Delete
 * status, numbered 0 and 1.
 */
namespace NordaLio.MusicServer.Library.McVirtualMan
{
    /// <summary>
    /// デバイス自動登録通知のデリゲート
    /// </summary>
    public delegate void AutoDeviceRegisterEventHandler(object sender, AutoDeviceRegisterEventArgs args);

    /// <summary>
    /// デバイス自動登録の状態
    /// </summary>
    public enum AutoDeviceRegisterStatus : int
    {
        Add = 0,
        Delete = 1,
    }
}
