/*
 * Presents a COM list of URLs that can be read by index, walked with foreach, or turned into a URL
 * tree.
 */
namespace VelroRix
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    [TypeLibType(2), Guid("DBFF61E1-5402-4173-9488-BF25E978D973"), ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class CddbURLListClass : ICddbURLList, CddbURLList, IEnumerable
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(3)]
        public virtual extern CddbURL GetURL([In] int URLIndex);
        /// <summary>
        /// Takes no arguments, and the tree it builds comes back as a COM interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(4)]
        public virtual extern CddbURLTree CreateURLTree();
        /// <summary>
        /// The custom marshaler wraps the IEnumVARIANT from DispId -4 as an IEnumerator.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
    }
}
