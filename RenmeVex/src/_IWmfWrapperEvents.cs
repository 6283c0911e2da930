/*
 * Declares the dispatch-only event interface that WmfWrapperClass names as its COM source, so the
 * component calls back through these four methods.
 */
namespace RenmeVex {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("510B4652-A1D2-4D60-8139-F1A92DB6A4F4")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IWmfWrapperEvents {
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void SendStatus([In()] int Status);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void SendBuffering([In()] int percent);


        /// <summary>
        /// The sample SAFEARRAY arrives by reference as an untyped System.Array.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        void SendSample([In()] ref System.Array pData);


        /// <summary>
        /// Play time is an int here, while Get_playedtime returns long.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        void SendPlayTime([In()] int nowPlayTime);
    }
}
