namespace VelroRix
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), ComImport, Guid("29ED01EC-EB2F-40F4-9185-4BE1BC303CAD")]
    public interface ICddbUIOptions
    {
        /// <summary>
        /// Flags are passed by reference, so GetCurrent hands the current flags back through
        /// this parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void GetCurrent([In, Out] ref CDDBUIFlags Flags);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void SetCurrent(CDDBUIFlags Flags);
    }
}
