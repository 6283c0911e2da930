/*
 * Delegate matching SendBuffering's int percent; ComVisible(false) keeps it hidden from COM.
 */
namespace RenmeVex {
    using System.Runtime.InteropServices;


    [ComVisible(false)]
    public delegate void _IWmfWrapperEvents_SendBufferingEventHandler([In()] int percent);
}
