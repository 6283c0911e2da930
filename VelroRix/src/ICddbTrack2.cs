/*
 * Extends the track interface with string property access by CDDBProperty id and name. The base
 * members are declared again with their original DispIds, because a derived COM-imported interface
 * has to list inherited members in their slot order ahead of its own. Members must not be
 * reordered.
 */
namespace VelroRix
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [Guid("EECC7A9A-ED30-479A-B424-E0A04836279A"), ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICddbTrack2 : ICddbTrack
    {
        /// <summary>
        /// Redeclared with new and the same DispId as in ICddbTrack so that the interface layout
        /// keeps the base members first.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new CddbCredit AddCredit([MarshalAs(UnmanagedType.BStr), In] string RoleId, [MarshalAs(UnmanagedType.BStr), In] string Name);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
        new void RemoveCredit([MarshalAs(UnmanagedType.Interface), In] CddbCredit Credit);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(17)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new CddbCredit GetCredit([In] int CreditIndex);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(19)]
        new int IsPropertyCertified([In] CDDBProperty Property);
        /// <summary>
        /// Both a CDDBProperty id and a BSTR name are passed in; the value comes back as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(105)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetProperty([In] CDDBProperty PropId, [MarshalAs(UnmanagedType.BStr), In] string PropName);
        /// <summary>
        /// Writes PropValue for the property chosen by PropId and PropName; all three strings are
        /// marshaled as BSTRs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(106)]
        void SetProperty([In] CDDBProperty PropId, [In, MarshalAs(UnmanagedType.BStr)] string PropName, [In, MarshalAs(UnmanagedType.BStr)] string PropValue);
    }
}
