/*
 * Delegate matching SendPlayTime's int argument; ComVisible(false) keeps it hidden from COM.
 */
namespace RenmeVex {
    using System.Runtime.InteropServices;


    [ComVisible(false)]
    public delegate void _IWmfWrapperEvents_SendPlayTimeEventHandler([In()] int nowPlayTime);
}
