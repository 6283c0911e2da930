/*
 * Declares a native manager, called through COM interop, that takes start and stop marks and
 * returns URL content. A start is marked either for a track number on an ICddbDisc or for a tag id
 * and file name, and each form returns a BSTR. MarkStop and GetURLContent both take a BSTR Id.
 */
namespace VelroRix
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("5E86C3B6-E43B-4358-A950-19AEF781EA93")]
    public interface ICddbTrackManager
    {
        /// <summary>
        /// The disc is passed as an interface pointer and TrackNum as a plain int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string MarkStartTrack([In, MarshalAs(UnmanagedType.Interface)] ICddbDisc Disc, [In] int TrackNum);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string MarkStartFile([MarshalAs(UnmanagedType.BStr), In] string TagId, [In, MarshalAs(UnmanagedType.BStr)] string Filename);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        void MarkStop([In, MarshalAs(UnmanagedType.BStr)] string Id);
        /// <summary>
        /// Returns a CddbURLList for the given Id, marshaled as an interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        CddbURLList GetURLContent([In, MarshalAs(UnmanagedType.BStr)] string Id);
    }
}
