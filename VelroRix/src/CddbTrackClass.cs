/*
 * Wraps a COM track object through ICddbTrack. Credits are added by role id and name, removed by
 * handing back the credit object, and fetched by index; a per-property certification check is also
 * provided, and each call is forwarded by DispId.
 */
namespace VelroRix
{
    using System;
    using System.Runtime.InteropServices;

    [TypeLibType(2), ClassInterface(ClassInterfaceType.None), Guid("E0C1BFFE-574F-4F44-ADE7-4C06ABFF47B3")]
    [ComImport]
    public class CddbTrackClass : ICddbTrack, CddbTrack
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(14)]
        public virtual extern CddbCredit AddCredit([In, MarshalAs(UnmanagedType.BStr)] string RoleId, [In, MarshalAs(UnmanagedType.BStr)] string Name);
        [DispId(15)]
        public virtual extern void RemoveCredit([In, MarshalAs(UnmanagedType.Interface)] CddbCredit Credit);
        /// <summary>
        /// CreditIndex is passed in by value, and the credit returns as a COM interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(17)]
        public virtual extern CddbCredit GetCredit([In] int CreditIndex);
        [DispId(19)]
        public virtual extern int IsPropertyCertified([In] CDDBProperty Property);
    }
}
