/*
 * Declares the native URL manager, called through COM interop. Most methods take an ICddbDisc and
 * return a CddbURLList: fixed categories through the GetCover, Info, Ad, Menu, Skin and Plugin
 * calls, and caller-chosen sets through a type string and property/value strings. The remaining
 * members resolve, submit, delete or go to individual URLs. Strings cross as BSTRs and objects as
 * interface pointers, and the DispIds run from 1 to 13 in declaration order.
 */
namespace VelroRix
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("C2E8992F-503A-4C1C-A7E3-C1CDA0AC464C"), ComImport]
    public interface ICddbURLManager
    {
        /// <summary>
        /// The six category getters all share this shape: one disc in and one CddbURLList out, each
        /// with its own DispId.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbURLList GetCoverURLs([MarshalAs(UnmanagedType.Interface), In] ICddbDisc Disc);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbURLList GetInfoURLs([MarshalAs(UnmanagedType.Interface), In] ICddbDisc Disc);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbURLList GetAdURLs([MarshalAs(UnmanagedType.Interface), In] ICddbDisc Disc);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbURLList GetMenuURLs([MarshalAs(UnmanagedType.Interface), In] ICddbDisc Disc);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbURLList GetSkinURLs([MarshalAs(UnmanagedType.Interface), In] ICddbDisc Disc);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbURLList GetPluginURLs([MarshalAs(UnmanagedType.Interface), In] ICddbDisc Disc);
        /// <summary>
        /// Type is a caller-supplied BSTR, so the set of URLs returned is not fixed by the method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbURLList GetTypedURLs([In, MarshalAs(UnmanagedType.Interface)] ICddbDisc Disc, [In, MarshalAs(UnmanagedType.BStr)] string Type);
        /// <summary>
        /// Takes the disc plus three BSTRs (Type, Property and Value) that the native side receives
        /// together in one call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbURLList GetAssociatedURLs([MarshalAs(UnmanagedType.Interface), In] ICddbDisc Disc, [MarshalAs(UnmanagedType.BStr), In] string Type, [MarshalAs(UnmanagedType.BStr), In] string Property, [MarshalAs(UnmanagedType.BStr), In] string Value);
        /// <summary>
        /// Takes no disc and returns a CddbURLList.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbURLList GetURLAssociations();
        /// <summary>
        /// Takes a disc and a URL string and returns a BSTR; no CddbURL object is involved.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCurrentURL([In, MarshalAs(UnmanagedType.Interface)] ICddbDisc Disc, [In, MarshalAs(UnmanagedType.BStr)] string URL);
        /// <summary>
        /// Passes both the disc and a CddbURL object to the native side; nothing is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
        void SubmitURL([In, MarshalAs(UnmanagedType.Interface)] ICddbDisc Disc, [In, MarshalAs(UnmanagedType.Interface)] CddbURL URL);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        void DeleteURL([In, MarshalAs(UnmanagedType.Interface)] CddbURL URL);
        /// <summary>
        /// Takes a CddbURL object together with a separate RawURL string; both are handed to the
        /// native side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
        void GotoURL([In, MarshalAs(UnmanagedType.Interface)] CddbURL URL, [In, MarshalAs(UnmanagedType.BStr)] string RawURL);
    }
}
