/*
 * Presents a native track collection through COM interop, with access by index and by foreach.
 */
namespace VelroRix
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("06DFF878-D50E-44B1-8E5F-DC5A2F359E7C")]
    public interface ICddbTracks : IEnumerable
    {
        /// <summary>
        /// Returns ICddbTrack; casting the result to ICddbTrack2 makes the runtime query the COM
        /// object for that interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        ICddbTrack GetTrack([In] int TrackIndex);
        /// <summary>
        /// The enumerator marshaler adapts the native IEnumVARIANT for foreach.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
