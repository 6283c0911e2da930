/*
 * Wraps a native role list as a COM-imported dual interface. A role name is read by string id, a
 * CddbRole is read by index or id, and foreach walks the roles through the COM enumerator.
 */
namespace VelroRix
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [ComImport, Guid("07D7CE8F-BCA3-4BDD-857E-0253D85434FE"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICddbRoleList : IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetRoleName([MarshalAs(UnmanagedType.BStr), In] string RoleId);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbRole GetRole([In] int RoleIndex);
        /// <summary>
        /// This member has DispId 6, not the 4 used by the language and region lists; late-bound
        /// callers dispatch by this number, so it has to stay as declared.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbRole GetRoleInfo([MarshalAs(UnmanagedType.BStr), In] string RoleId);
        /// <summary>
        /// The enumerator marshaler turns the native IEnumVARIANT into an IEnumerator for foreach.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
