/*
 * Wraps a COM track manager that marks a start either for a track of a disc or for a file with a
 * tag id. Both MarkStart calls return a string, and MarkStop and GetURLContent each take a string
 * id.
 */
namespace VelroRix
{
    using System;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None), Guid("A0F3E0F6-5CD6-4F16-AEE9-A700688E4920"), TypeLibType(2)]
    [ComImport]
    public class CddbTrackManagerClass : ICddbTrackManager, CddbTrackManager
    {
        /// <summary>
        /// The disc goes in as a COM interface pointer, TrackNum goes in by value, and the result
        /// comes back as a BSTR.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(1)]
        public virtual extern string MarkStartTrack([In, MarshalAs(UnmanagedType.Interface)] ICddbDisc Disc, [In] int TrackNum);
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(2)]
        public virtual extern string MarkStartFile([In, MarshalAs(UnmanagedType.BStr)] string TagId, [In, MarshalAs(UnmanagedType.BStr)] string Filename);
        [DispId(3)]
        public virtual extern void MarkStop([In, MarshalAs(UnmanagedType.BStr)] string Id);
        /// <summary>
        /// The URL list for the given id returns as a COM interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(4)]
        public virtual extern CddbURLList GetURLContent([In, MarshalAs(UnmanagedType.BStr)] string Id);
    }
}
