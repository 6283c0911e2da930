/*
 * Groups native role lists into a tree reached through COM interop. Each entry is a CddbRoleList,
 * found by a category role id or by position, and the tree itself can be enumerated.
 */
namespace VelroRix
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [Guid("F297CE94-DFE0-4671-97D1-6DD61709D436"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport]
    public interface ICddbRoleTree : IEnumerable
    {
        /// <summary>
        /// RoleId selects the category, and the result is a whole CddbRoleList rather than a single
        /// role.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbRoleList GetCategoryRoleList([MarshalAs(UnmanagedType.BStr), In] string RoleId);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbRoleList GetRoleList([In] int ListIndex);
        /// <summary>
        /// foreach over the tree goes through this new-enum member.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
