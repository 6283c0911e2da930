/*
 * Presents a COM collection of tracks, read either by index through GetTrack or with foreach
 * through the enumerator member.
 */
namespace VelroRix
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    [TypeLibType(2), Guid("31EFC4DB-2DB9-4AEB-B075-369A2D739869"), ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    public class CddbTracksClass : ICddbTracks, CddbTracks, IEnumerable
    {
        /// <summary>
        /// Returns the track typed as the ICddbTrack interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(2)]
        public virtual extern ICddbTrack GetTrack([In] int TrackIndex);
        /// <summary>
        /// DispId -4 is the enumerator slot; the marshaler turns its IEnumVARIANT into an
        /// IEnumerator.
        /// </summary>
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4)]
        public virtual extern IEnumerator GetEnumerator();
    }
}
