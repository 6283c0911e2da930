/*
 * Exposes a native region list to .NET through COM interop, with the same shape as the language
 * list. A region name is looked up by string id, a CddbRegion object is fetched by index or by id,
 * and the list can be enumerated.
 */
namespace VelroRix
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [ComImport, Guid("356D6C1E-62FF-475D-AC13-B6127D222893"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICddbRegionList : IEnumerable
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetRegionName([MarshalAs(UnmanagedType.BStr), In] string RegionId);
        /// <summary>
        /// The index is passed straight to the native side as a 32-bit int; the native list sets
        /// the valid range and decides what happens outside it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbRegion GetRegion([In] int RegionIndex);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbRegion GetRegionInfo([MarshalAs(UnmanagedType.BStr), In] string RegionId);
        /// <summary>
        /// Bound to the COM new-enum DispId so that foreach over this interface yields the native
        /// entries through the enumerator marshaler.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
