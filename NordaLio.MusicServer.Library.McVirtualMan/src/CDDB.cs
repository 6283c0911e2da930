/*
 * Declares the handler signature for a single CDDB lookup callback, taking a sender and
 * CDDBGetEventArgs, and the five lookup modes numbered 0 through 4.
 */
using System.IO.Ports;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
    /// <summary>
    /// VMM
    /// <br>    １回CDDB検索コールバックのデリゲート定義</br>
    /// </summary>
    public delegate void CDDBGetEventHandler(object sender, CDDBGetEventArgs args);  

    /// <summary>
    /// CDDB取得モード
    /// </summary>
    public enum CDDBGetMode : int
    {
        Finish = 0,
        SelectDisc = 1,
        SubmitFinish = 2,
        SubmitCancel = 3,
        PreSubmit = 4,
    }

}
