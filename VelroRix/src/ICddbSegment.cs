/*
 * Binds a native segment object through COM interop, covering its credits and a per-property
 * certification query.
 */
namespace VelroRix
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [Guid("A69AA13B-AA75-430F-A82D-E1898415EC03"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface ICddbSegment
    {
        /// <summary>
        /// Takes the role id and name as BSTRs and returns the CddbCredit object created on the
        /// native side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbCredit AddCredit([In, MarshalAs(UnmanagedType.BStr)] string RoleId, [In, MarshalAs(UnmanagedType.BStr)] string Name);
        /// <summary>
        /// Takes the CddbCredit object itself, such as one from AddCredit or GetCredit, instead of
        /// an index.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        void RemoveCredit([In, MarshalAs(UnmanagedType.Interface)] CddbCredit Credit);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbCredit GetCredit([In] int CreditIndex);
        /// <summary>
        /// Returns the native int result for the given CDDBProperty value as it stands, with no
        /// conversion to bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        int IsPropertyCertified([In] CDDBProperty Property);
    }
}
