namespace VelroRix
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Display options coclass; flags are passed by value in both directions.
    /// </summary>
    [TypeLibType(2), ClassInterface(ClassInterfaceType.None), Guid("ECE96696-3A16-4DD6-9BE8-AE87F13B8FFE")]
    [ComImport]
    public class CddbUIOptionsClass : ICddbUIOptions, CddbUIOptions
    {
        /// <summary>
        /// Flags go in by value, so nothing comes back to the caller through this parameter.
        /// </summary>
        [DispId(1)]
        public virtual extern void GetCurrent(CDDBUIFlags Flags);
        [DispId(2)]
        public virtual extern void SetCurrent(CDDBUIFlags Flags);
    }
}
