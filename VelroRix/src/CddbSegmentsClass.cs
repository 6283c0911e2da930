/*
 * Presents a COM collection of segments to managed code, read either by index through GetSegment
 * or with foreach through the enumerator member.
 */
namespace VelroRix
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    [TypeLibType(2), Guid("9F881BB9-3069-4203-B421-8AF40AA0464E"), ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class CddbSegmentsClass : ICddbSegments, CddbSegments, IEnumerable
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(2)]
        public virtual extern CddbSegment GetSegment([In] int SegmentIndex);
        /// <summary>
        /// The custom marshaler converts the COM IEnumVARIANT behind DispId -4 into an IEnumerator.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
    }
}
