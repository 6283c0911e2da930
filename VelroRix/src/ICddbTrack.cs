/*
 * Declares the native track interface used through COM interop for track credits and property
 * certification. It uses the same credit calls as the segment interface but with its own DispIds.
 */
namespace VelroRix
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [ComImport, Guid("F2616B06-72A9-48CB-A32B-EF127F021747"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICddbTrack
    {
        /// <summary>
        /// Role id and name go in as BSTRs; the returned CddbCredit is a live native object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbCredit AddCredit([MarshalAs(UnmanagedType.BStr), In] string RoleId, [In, MarshalAs(UnmanagedType.BStr)] string Name);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
        void RemoveCredit([MarshalAs(UnmanagedType.Interface), In] CddbCredit Credit);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(17)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbCredit GetCredit([In] int CreditIndex);
        /// <summary>
        /// Returns the raw int from the native call for the chosen property.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(19)]
        int IsPropertyCertified([In] CDDBProperty Property);
    }
}
