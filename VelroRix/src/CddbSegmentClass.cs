/*
 * Wraps a COM segment object. Credits are added by role id and name, removed by passing the credit
 * object back, and read by index; each extern call is forwarded through its DispId.
 */
namespace VelroRix
{
    using System;
    using System.Runtime.InteropServices;

    [TypeLibType(2), ClassInterface(ClassInterfaceType.None), Guid("0B28C3AF-3DB4-4912-857A-09A2A03C8B5D")]
    [ComImport]
    public class CddbSegmentClass : ICddbSegment, CddbSegment
    {
        /// <summary>
        /// Both strings are marshaled in as BSTRs, and the new credit comes back as a COM
        /// interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(8)]
        public virtual extern CddbCredit AddCredit([In, MarshalAs(UnmanagedType.BStr)] string RoleId, [In, MarshalAs(UnmanagedType.BStr)] string Name);
        [DispId(9)]
        public virtual extern void RemoveCredit([In, MarshalAs(UnmanagedType.Interface)] CddbCredit Credit);
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(10)]
        public virtual extern CddbCredit GetCredit([In] int CreditIndex);
        /// <summary>
        /// Checks certification for one property and reports the result as an int rather than a
        /// bool.
        /// </summary>
        [DispId(12)]
        public virtual extern int IsPropertyCertified([In] CDDBProperty Property);
    }
}
