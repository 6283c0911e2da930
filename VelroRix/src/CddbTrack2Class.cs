/*
 * Wraps a COM track object that implements both ICddbTrack2 and ICddbTrack. The credit and
 * certification members appear twice: once as public methods with DispIds and once as explicit
 * ICddbTrack implementations, so a call through either interface reaches an extern slot.
 * GetProperty and SetProperty add string access to properties keyed by a CDDBProperty id plus a
 * name.
 */
namespace VelroRix
{
    using System;
    using System.Runtime.InteropServices;

    [TypeLibType(2), ClassInterface(ClassInterfaceType.None), Guid("E8AAE25F-982C-44CC-A551-783985CB4654")]
    [ComImport]
    public class CddbTrack2Class : ICddbTrack2, CddbTrack2, ICddbTrack
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(14)]
        public virtual extern CddbCredit AddCredit([In, MarshalAs(UnmanagedType.BStr)] string RoleId, [In, MarshalAs(UnmanagedType.BStr)] string Name);
        [DispId(15)]
        public virtual extern void RemoveCredit([In, MarshalAs(UnmanagedType.Interface)] CddbCredit Credit);
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(17)]
        public virtual extern CddbCredit GetCredit([In] int CreditIndex);
        [DispId(19)]
        public virtual extern int IsPropertyCertified([In] CDDBProperty Property);
        /// <summary>
        /// The id and the name are both passed in; the value returns as a BSTR, converted to a
        /// managed string.
        /// </summary>
        [DispId(105)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetProperty([In] CDDBProperty PropId, [In, MarshalAs(UnmanagedType.BStr)] string PropName);
        /// <summary>
        /// All three arguments are marshaled in only, and nothing is returned.
        /// </summary>
        [DispId(106)]
        public virtual extern void SetProperty([In] CDDBProperty PropId, [In, MarshalAs(UnmanagedType.BStr)] string PropName, [In, MarshalAs(UnmanagedType.BStr)] string PropValue);
        /// <summary>
        /// These explicit interface implementations carry no DispId; calls made through an
        /// ICddbTrack reference land here rather than on the public methods above.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        extern CddbCredit ICddbTrack.AddCredit([In, MarshalAs(UnmanagedType.BStr)] string RoleId, [In, MarshalAs(UnmanagedType.BStr)] string Name);
        extern void ICddbTrack.RemoveCredit([In, MarshalAs(UnmanagedType.Interface)] CddbCredit Credit);
        [return: MarshalAs(UnmanagedType.Interface)]
        extern CddbCredit ICddbTrack.GetCredit([In] int CreditIndex);
        extern int ICddbTrack.IsPropertyCertified([In] CDDBProperty Property);
    }
}
