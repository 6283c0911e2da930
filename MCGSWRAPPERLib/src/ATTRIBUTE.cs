/*
 * Defines a set of attribute identifiers as an int-backed enumeration whose numeric values come
 * only from the order the members are declared in.
 */
namespace MCGSWRAPPERLib
{

    /// <summary>
    /// No member sets an explicit value, so each member's value is its position counting from zero:
    /// Actor is 0, Album 1, AlbumArtURI 2, Artist 3.
    /// </summary>
    public enum ATTRIBUTE : int
    {
        Actor,
        Album, AlbumArtURI,
        Artist, Author,
        ContentIndexURI, ConverImageURI,
        DC_Date, Description, LongDescription,
        Filelocation, FilmrollURI, Genre,
        LyricsURI,
        ProtocolInfo,
        DateTime, Rating, Restricted,
        Title,
        Keyword, Relation,
        TrackNumber, Creator,
        Orientation, ColorDepth, Resolution,
        Protection,
        Id, ParentId,
        Searchable,
        RefId, NCUID, RefNCUID, ParentNCUID,
        ContainerChildcount,
        MediaType, ObjectType, RefType,
        ClassId, SearchClass, CreateClass,
        CreateClass_include, CreateRefClass, CreateRefClass_inc,
        TotalSize, TotalDuration,
        RegisterdDateTime, ModifiedDateTime,
        Playlist, PlaylistOrder, OrderOfPlaylist,
        TracnsportEncryption, OriginalFileFormat,
        EventingURI,
        Res, Duration, Res_Size, Res_Orientation, Res_Codec,
        BitsPerSample, AuthenticationUri, Bitrate,
        Transformed, Samplefrequency, NrAudioChannels,
        AllowedOperation, Codec,
        AlbumArtURI_protocol, AlbumArtURI_resolution, AlbumArtURI_BGColor,
        Res_resolution, Res_pixelAspectRatio, Res_imageConvertBGColor, Res_imageConvertMode,
        PlayCount, LastPlayDateTime, SourceFileFormat,
        /// <summary>
        /// Adding members after this one keeps every existing value; inserting or reordering
        /// anywhere above shifts the number of each later member.
        /// </summary>
        PlaylistType, PlaylistSearchText
    }



}
