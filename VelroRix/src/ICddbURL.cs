/*
 * Gives COM interop access to a native URL object's per-property certification query, which
 * returns an int.
 */
namespace VelroRix
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [ComImport, Guid("30D404DD-2F20-417C-ADC6-999E98F4CCDC"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface ICddbURL
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        int IsPropertyCertified([In] CDDBProperty Property);
    }
}
