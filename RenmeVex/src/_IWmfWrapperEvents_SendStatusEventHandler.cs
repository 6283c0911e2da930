/*
 * Delegate matching SendStatus's int status; ComVisible(false) keeps it hidden from COM.
 */
namespace RenmeVex {
    using System.Runtime.InteropServices;


    [ComVisible(false)]
    public delegate void _IWmfWrapperEvents_SendStatusEventHandler([In()] int Status);
}
