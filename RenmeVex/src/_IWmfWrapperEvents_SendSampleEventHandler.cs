/*
 * Delegate matching SendSample, taking the sample array by reference; hidden from COM.
 */
namespace RenmeVex {
    using System.Runtime.InteropServices;


    [ComVisible(false)]
    public delegate void _IWmfWrapperEvents_SendSampleEventHandler([In()] ref System.Array pData);
}
