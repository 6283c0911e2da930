/*
 * Wraps a native list of URLs through COM interop. A CddbURL is read by index, the list is
 * enumerated with foreach, and CreateURLTree returns a CddbURLTree object from the native side.
 */
namespace VelroRix
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("3F223E8C-0A0B-4A2E-AE83-65876996ACA3")]
    public interface ICddbURLList : IEnumerable
    {
        /// <summary>
        /// URLIndex is passed to the native side as an int, and the element comes back as a CddbURL
        /// interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbURL GetURL([In] int URLIndex);
        /// <summary>
        /// Takes no arguments; the native list produces the returned tree.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbURLTree CreateURLTree();
        /// <summary>
        /// Maps foreach onto the native enumerator through the new-enum DispId.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
