/*
 * Exposes a COM role tree to managed code as an enumerable collection. Each extern member forwards
 * its call to the COM object created from the Guid. ClassInterfaceType.None means no class
 * interface is generated, so callers go through the listed interfaces.
 */
namespace VelroRix
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    [TypeLibType(2), ClassInterface(ClassInterfaceType.None), Guid("8E47F52E-B64E-4703-A3F6-8A1CA2CDF794")]
    [ComImport]
    public class CddbRoleTreeClass : ICddbRoleTree, CddbRoleTree, IEnumerable
    {
        /// <summary>
        /// Sends the role id in as a BSTR and returns a role list for it as a COM interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(2)]
        public virtual extern CddbRoleList GetCategoryRoleList([In, MarshalAs(UnmanagedType.BStr)] string RoleId);
        /// <summary>
        /// ListIndex passes in by value, and the role list comes back as a COM interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(3)]
        public virtual extern CddbRoleList GetRoleList([In] int ListIndex);
        /// <summary>
        /// DispId -4 is the standard enumerator slot; the custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator, so foreach can walk the tree.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
    }
}
