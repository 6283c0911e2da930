/*
 * Presents a COM tree of URL lists, read by position through GetURLList, by category name through
 * CategoryList, or with foreach through the enumerator member.
 */
namespace VelroRix
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("04D03962-1C4F-4E7E-B4C5-B50C74494E1D"), TypeLibType(2)]
    public class CddbURLTreeClass : ICddbURLTree, CddbURLTree, IEnumerable
    {
        /// <summary>
        /// DispId -4 marks the enumerator; the custom marshaler wraps its IEnumVARIANT as an
        /// IEnumerator.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
        /// <summary>
        /// Category is marshaled in as a BSTR, and the list returns as a COM interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(3)]
        public virtual extern CddbURLList CategoryList([In, MarshalAs(UnmanagedType.BStr)] string Category);
        /// <summary>
        /// ListIndex passes in by value, and the list returns as a COM interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(4)]
        public virtual extern CddbURLList GetURLList([In] int ListIndex);
    }
}
