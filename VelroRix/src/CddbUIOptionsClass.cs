namespace VelroRix
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Display options coclass; GetCurrent hands the current flags back through its parameter.
    /// </summary>
    [TypeLibType(2), ClassInterface(ClassInterfaceType.None), Guid("ECE96696-3A16-4DD6-9BE8-AE87F13B8FFE")]
    [ComImport]
    public class CddbUIOptionsClass : ICddbUIOptions, CddbUIOptions
    {
        /// <summary>
        /// Flags go in and out by reference, so the current flags come back to the caller.
        /// </summary>
        [DispId(1)]
        public virtual extern void GetCurrent([In, Out] ref CDDBUIFlags Flags);
        [DispId(2)]
        public virtual extern void SetCurrent(CDDBUIFlags Flags);
    }
}
