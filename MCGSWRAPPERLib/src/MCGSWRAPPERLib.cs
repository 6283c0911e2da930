namespace MCGSWRAPPERLib
{
    
    
    /// <summary>
    /// MACNAME_ATTRIBUTE
    /// </summary>
    public enum MACNAME_ATTRIBUTE
    {
        
        ASCII_NAME = 0,

        LOCAL_NAME = 1,
    }
    
    /// <summary>
    /// MEDIA_TYPE
    /// </summary>
    public enum MEDIA_TYPE
    {
        
        /// <summary>
        /// Values act as bit flags: 1 pictures, 2 audio, 4 video; combinations are their sums, so 3
        /// = 1|2 and 7 = all three.
        /// </summary>
        _TYPE_NONE = 0,

        _PICS_ONLY = 1,

        _AUDIO_ONLY = 2,

        _VIDEO_ONLY = 4,

        _PICS_AUDIO = 3,

        _PICS_VIDEO = 5,

        _AUDIO_VIDEO = 6,

        _AUDIO_VIDEO_PICS = 7,

        /// <summary>
        /// Shares the value 1 with _PICS_ONLY, so the two compare equal and cannot be told apart
        /// once stored.
        /// </summary>
        _AUDIO_ALL_TRACKS = 1,
    }

    /// <summary>Search start (the callers pass it as the starting index): from the first direct child.</summary>
    public enum SearchOption { SO_DIRECT_CHILDREN = 0 }

    /// <summary>Sort priority the callers pass with SetSortAttribute.</summary>
    public enum SortOption { SO_ASCENDING = 0 }

    /// <summary>No attribute: SetSortAttribute with it clears the sort keys.</summary>
    public enum MediaObjectAttribute { MOA_NONE = -1 }
}
