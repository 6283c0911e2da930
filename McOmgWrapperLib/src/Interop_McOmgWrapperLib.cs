#pragma warning disable 1591

namespace McOmgWrapperLib {
    
    
    /// <summary>
    /// Receives the _IOmwPCFileEvents callbacks. It has an internal constructor, so only code in
    /// this assembly can create one, but its delegate fields are public and can be set from
    /// anywhere.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _IOmwPCFileEvents_SinkHelper : _IOmwPCFileEvents {
        
        /// <summary>
        /// Only one delegate is held per event. Assigning a combined multicast delegate lets
        /// several handlers get the same StateChange call.
        /// </summary>
        public _IOmwPCFileEvents_StateChangeEventHandler m_StateChangeDelegate;
        
        public _IOmwPCFileEvents_ConvertStateEventHandler m_ConvertStateDelegate;
        
        public _IOmwPCFileEvents_PlayTimerEventHandler m_PlayTimerDelegate;
        
        /// <summary>
        /// Set to 0 by the constructor and never read by this class, so any meaning it has comes
        /// from the code that sets it.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Passes both arguments through unchanged. If no delegate is set, the call returns and the
        /// event is dropped without an error.
        /// </summary>
        public void StateChange(short a, int b) {
            if ((this.m_StateChangeDelegate != null)) {
                this.m_StateChangeDelegate(a, b);
                return;
            }
        }
        
        /// <summary>
        /// Same pattern as StateChange: all five arguments, including the string, go to the
        /// delegate unchanged, or are ignored when the field is null.
        /// </summary>
        public void ConvertState(int a, int b, int c, int d, string e) {
            if ((this.m_ConvertStateDelegate != null)) {
                this.m_ConvertStateDelegate(a, b, c, d, e);
                return;
            }
        }
        
        /// <summary>
        /// Passes the three ints through when a handler is set. With no handler, timer ticks are
        /// dropped.
        /// </summary>
        public void PlayTimer(int a, int b, int c) {
            if ((this.m_PlayTimerDelegate != null)) {
                this.m_PlayTimerDelegate(a, b, c);
                return;
            }
        }
        
        /// <summary>
        /// Starts with no handlers and a cookie of 0, so events that arrive before any delegate is
        /// assigned do nothing.
        /// </summary>
        internal _IOmwPCFileEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_StateChangeDelegate = null;
            this.m_ConvertStateDelegate = null;
            this.m_PlayTimerDelegate = null;
        }
    }
    
    /// <summary>
    /// Receives the _IOmwPCCDEvents callbacks. It works like the file sink but adds a fourth event,
    /// DeviceChange. Its StateChange and PlayTimer have the same parameters as the file sink's but
    /// use their own delegate types.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _IOmwPCCDEvents_SinkHelper : _IOmwPCCDEvents {
        
        /// <summary>
        /// The int passed to this handler can be compared with the DEVICE_CHANGE values, which are
        /// 0 and 1.
        /// </summary>
        public _IOmwPCCDEvents_DeviceChangeEventHandler m_DeviceChangeDelegate;
        
        public _IOmwPCCDEvents_StateChangeEventHandler m_StateChangeDelegate;
        
        public _IOmwPCCDEvents_RippingStateEventHandler m_RippingStateDelegate;
        
        public _IOmwPCCDEvents_PlayTimerEventHandler m_PlayTimerDelegate;
        
        /// <summary>
        /// Set to 0 by the constructor and not read by any member of this class.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Forwards the single int when a handler is set. Otherwise the notification is discarded.
        /// </summary>
        public void DeviceChange(int a) {
            if ((this.m_DeviceChangeDelegate != null)) {
                this.m_DeviceChangeDelegate(a);
                return;
            }
        }
        
        public void StateChange(short a, int b) {
            if ((this.m_StateChangeDelegate != null)) {
                this.m_StateChangeDelegate(a, b);
                return;
            }
        }
        
        /// <summary>
        /// Has the same shape as the file sink's ConvertState: four ints and a string, passed
        /// through only when the delegate is not null.
        /// </summary>
        public void RippingState(int a, int b, int c, int d, string e) {
            if ((this.m_RippingStateDelegate != null)) {
                this.m_RippingStateDelegate(a, b, c, d, e);
                return;
            }
        }
        
        public void PlayTimer(int a, int b, int c) {
            if ((this.m_PlayTimerDelegate != null)) {
                this.m_PlayTimerDelegate(a, b, c);
                return;
            }
        }
        
        /// <summary>
        /// All four delegates start as null, so no event reaches managed code until one is
        /// assigned.
        /// </summary>
        internal _IOmwPCCDEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_DeviceChangeDelegate = null;
            this.m_StateChangeDelegate = null;
            this.m_RippingStateDelegate = null;
            this.m_PlayTimerDelegate = null;
        }
    }
    
    /// <summary>
    /// A COM interface imported by GUID. Its methods have no managed bodies: InternalCall means the
    /// runtime sends each call to the underlying COM object.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("01BCEA86-FF44-472B-80C7-04B566DF877A")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4288)))]
    public interface IOmwManager {
        
        /// <summary>
        /// DispId 1. The appId is marshaled into the call only.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void InitOmg([System.Runtime.InteropServices.In()] int appId);
        
        /// <summary>
        /// DispId 2. The result is marshaled as an IDispatch and returned as a plain object, so
        /// callers must cast it to the interface they expect. INTERFACE_ID values can be passed
        /// here after a cast to int.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        System.Object GetPcObject([System.Runtime.InteropServices.In()] int interfaceId);
    }
    
    /// <summary>
    /// INTERFACE_ID
    /// </summary>
    public enum INTERFACE_ID {
        
        /// <summary>
        /// The two ids are consecutive: 128 and 129.
        /// </summary>
        ID_PCFILE = 128,
        
        ID_PCCD = 129,
    }
    
    /// <summary>
    /// ERR_RESULT
    /// </summary>
    public enum ERR_RESULT {
        
        /// <summary>
        /// The two error codes are consecutive negative ints. They differ by one, so
        /// E_ERR_NOTSUPPORT is E_ERR_OMGFUNCTION + 1.
        /// </summary>
        E_ERR_OMGFUNCTION = -2147220992,
        
        E_ERR_NOTSUPPORT = -2147220991,
    }
    
    /// <summary>
    /// FILE_PROPERTYID
    /// </summary>
    public enum FILE_PROPERTYID {
        
        /// <summary>
        /// Basic numeric properties start at 4352. Gaps in the numbering, such as the missing 4371
        /// and 4372, have no members.
        /// </summary>
        Prop_duration = 4352,
        
        Prop_formatId = 4353,
        
        Prop_codecId = 4354,
        
        Prop_bitRate = 4355,
        
        Prop_fileSize = 4356,
        
        Prop_cdTrackNumber = 4357,
        
        Prop_indexPosition = 4358,
        
        Prop_indexDuration = 4359,
        
        Prop_playRestriction = 4360,
        
        Prop_checkOutRemain = 4361,
        
        Prop_playCountRemain = 4362,
        
        Prop_capability = 4363,
        
        Prop_channel = 4364,
        
        Prop_pcmSize = 4365,
        
        Prop_copyCountRemain = 4366,
        
        Prop_TrackNumber = 4367,
        
        Prop_samplingRate = 4368,
        
        Prop_maxAbsLevel = 4369,
        
        Prop_quantizedBit = 4370,
        
        Prop_cumPlayCount = 4373,
        
        Prop_preGap = 4375,
        
        Prop_readOnly = 4376,
        
        Prop_divideMinimumSize = 4377,
        
        Prop_exactDuration = 4378,
        
        Prop_RightsImported = 4379,
        
        Prop_catalogNumber = 4608,
        
        Prop_productCode = 4609,
        
        Prop_isrc = 4610,
        
        Prop_upcean = 4611,
        
        Prop_srcName = 4612,
        
        Prop_srcPackageId = 4613,
        
        Prop_srcContentId = 4614,
        
        Prop_title = 4615,
        
        Prop_genre = 4616,
        
        Prop_copyright = 4617,
        
        Prop_label = 4618,
        
        Prop_comment = 4619,
        
        Prop_album = 4620,
        
        Prop_clearingHouseURL = 4621,
        
        Prop_checkOutName = 4622,
        
        /// <summary>
        /// Each _start member has the same value as the first real member of its group.
        /// Enum.ToString on 4624 may therefore return either name, so code should compare values
        /// rather than names.
        /// </summary>
        Prop_artist_start = 4624,
        
        Prop_artist_principal = 4624,
        
        Prop_artist_singer = 4625,
        
        Prop_artist_songwriter = 4626,
        
        Prop_artist_composer = 4627,
        
        Prop_artist_arranger = 4628,
        
        Prop_artist_mixer = 4629,
        
        Prop_artist_producer = 4630,
        
        Prop_artist_starring = 4631,
        
        Prop_artist_director = 4632,
        
        Prop_artist_performer = 4633,
        
        Prop_artist_conductor = 4634,
        
        Prop_artist_orchestra = 4635,
        
        /// <summary>
        /// The artist range runs from 4624 to 4639, but only 4624 to 4635 are named. Code that
        /// loops from _start to _end meets four values with no name.
        /// </summary>
        Prop_artist_end = 4639,
        
        /// <summary>
        /// The fringe range is 4640 to 4655, and named members end at 4649. As with artists, the
        /// first member shares its value with Prop_fringe_start.
        /// </summary>
        Prop_fringe_start = 4640,
        
        Prop_fringe_coverArt = 4640,
        
        Prop_fringe_img = 4641,
        
        Prop_fringe_video = 4642,
        
        Prop_fringe_notes = 4643,
        
        Prop_fringe_lyrics = 4644,
        
        Prop_fringe_credits = 4645,
        
        Prop_fringe_info = 4646,
        
        Prop_fringe_thumbnail = 4647,
        
        Prop_fringe_thumbnailFile = 4648,
        
        Prop_fringe_path = 4649,
        
        Prop_fringe_end = 4655,
        
        Prop_subTitle = 4656,
        
        Prop_subAlbum = 4657,
        
        Prop_manufacturer = 4658,
        
        Prop_title1 = 4660,
        
        Prop_title2 = 4661,
        
        Prop_albumFringeFile = 4672,
        
        Prop_TrackFringeFile = 4673,
        
        Prop_srcFileName = 4674,
        
        Prop_fileName = 4675,
        
        Prop_ext = 4676,
        
        Prop_fileFullPath = 4677,
        
        Prop_shopUrl = 4678,
        
        Prop_recordCompanyId = 4679,
        
        Prop_securityInfo = 4680,
        
        Prop_unknownItemInfo = 4681,
        
        /// <summary>
        /// The date-related properties start a separate block at 5120.
        /// </summary>
        Prop_releasedDateTime = 5120,
        
        Prop_playBeginDate = 5121,
        
        Prop_playEndDate = 5122,
        
        Prop_checkOutDate = 5123,
        
        /// <summary>
        /// Each url_ id is the plain id plus 768. For example, Prop_title 4615 + 768 = 5383, and
        /// Prop_artist_start 4624 + 768 = 5392.
        /// </summary>
        Prop_url_title = 5383,
        
        Prop_url_genre = 5384,
        
        Prop_url_copyright = 5385,
        
        Prop_url_label = 5386,
        
        Prop_url_comment = 5387,
        
        Prop_url_album = 5388,
        
        Prop_url_clearingHouseURL = 5389,
        
        Prop_url_checkOutName = 5390,
        
        Prop_url_artist_start = 5392,
        
        Prop_url_artist_principal = 5392,
        
        Prop_url_artist_singer = 5393,
        
        Prop_url_artist_songwriter = 5394,
        
        Prop_url_artist_composer = 5395,
        
        Prop_url_artist_arranger = 5396,
        
        Prop_url_artist_mixer = 5397,
        
        Prop_url_artist_producer = 5398,
        
        Prop_url_artist_starring = 5399,
        
        Prop_url_artist_director = 5400,
        
        Prop_url_artist_performer = 5401,
        
        Prop_url_artist_conductor = 5402,
        
        Prop_url_artist_orchestra = 5403,
        
        Prop_url_artist_end = 5407,
        
        Prop_url_subTitle = 5424,
        
        Prop_url_subAlbum = 5425,
        
        Prop_url_manufacturer = 5426,
        
        /// <summary>
        /// Each sort_ id is the plain id plus 1024. For example, Prop_title 4615 + 1024 = 5639, and
        /// Prop_manufacturer 4658 + 1024 = 5682.
        /// </summary>
        Prop_sort_title = 5639,
        
        Prop_sort_genre = 5640,
        
        Prop_sort_copyright = 5641,
        
        Prop_sort_label = 5642,
        
        Prop_sort_comment = 5643,
        
        Prop_sort_album = 5644,
        
        Prop_sort_artist_start = 5648,
        
        Prop_sort_artist_principal = 5648,
        
        Prop_sort_artist_singer = 5649,
        
        Prop_sort_artist_songwriter = 5650,
        
        Prop_sort_artist_composer = 5651,
        
        Prop_sort_artist_arranger = 5652,
        
        Prop_sort_artist_mixer = 5653,
        
        Prop_sort_artist_producer = 5654,
        
        Prop_sort_artist_starring = 5655,
        
        Prop_sort_artist_director = 5656,
        
        Prop_sort_artist_performer = 5657,
        
        Prop_sort_artist_conductor = 5658,
        
        Prop_sort_artist_orchestra = 5659,
        
        Prop_sort_artist_end = 5663,
        
        Prop_sort_subTitle = 5680,
        
        Prop_sort_subAlbum = 5681,
        
        Prop_sort_manufacturer = 5682,
        
        /// <summary>
        /// Prop_End is 0, far below every other property id, which all start at 4352 or higher.
        /// </summary>
        Prop_End = 0,
    }
    
    /// <summary>
    /// FORMAT
    /// </summary>
    public enum FORMAT {
        
        /// <summary>
        /// The values fall into three blocks: 0 to 9, from 4097 up, and from 8193 up.
        /// </summary>
        Format_Raw = 0,
        
        Format_OpenMG = 1,
        
        Format_MemoryStickAudio = 2,
        
        Format_MemoryStickVoice = 3,
        
        Format_ATP = 4,
        
        Format_MQT = 5,
        
        /// <summary>
        /// Format_EA3 and Format_OMA share the value 6, so converting 6 to a name may give either
        /// one.
        /// </summary>
        Format_EA3 = 6,
        
        Format_OMA = 6,
        
        Format_DSF = 7,
        
        Format_OMAplus = 8,
        
        Format_OMB = 9,
        
        /// <summary>
        /// Starts the second block at 4097. Format_Raw is 0, which is also the default value of an
        /// uninitialized FORMAT.
        /// </summary>
        Format_MP3 = 4097,
        
        Format_WAV = 4098,
        
        Format_CDDA = 4099,
        
        Format_MP4 = 4100,
        
        Format_WindowsMedia = 8193,
        
        Format_MediaDirect = 8194,
        
        Format_LiquidAudio = 8195,
        
        Format_Real = 8196,
        
        Format_WindowsMedia9 = 8197,
    }
    
    /// <summary>
    /// CODEC
    /// </summary>
    public enum CODEC {
        
        /// <summary>
        /// Codec_None is 0 and is what a default CODEC value holds. The other codecs count up from
        /// 1 to 23 with no gaps.
        /// </summary>
        Codec_None = 0,
        
        Codec_PCM = 1,
        
        Codec_AACLC = 2,
        
        Codec_AAC = 3,
        
        Codec_AACSSR = 4,
        
        Codec_AACMP4 = 5,
        
        Codec_AC3 = 6,
        
        Codec_MPEG1L12 = 7,
        
        Codec_MPEG1L3 = 8,
        
        Codec_MPEG2L12HR = 9,
        
        Codec_MPEG2L3HR = 10,
        
        Codec_TwinVQ = 11,
        
        Codec_RealG2 = 12,
        
        Codec_ATRAC = 13,
        
        Codec_WMF = 14,
        
        Codec_Installable = 15,
        
        Codec_ATRAC3 = 16,
        
        Codec_ADPCM_G726 = 17,
        
        Codec_ATRAC3plus = 18,
        
        Codec_WMALossless = 19,
        
        Codec_DSD_Raw = 20,
        
        Codec_AdvancedLossless = 21,
        
        Codec_AdvancedLosslessAT3 = 22,
        
        Codec_AdvancedLosslessAT3plus = 23,
    }
    
    /// <summary>
    /// FILE_OPENMODE       エンコード時のオープンモード
    /// </summary>
    public enum FILE_OPENMODE {
        
        /// <summary>
        /// Selects the open mode used when encoding. BothOpen is 0 and is the default.
        /// </summary>
        BothOpen = 0,
        
        FringeOpen = 1,
        
        PlayOpen = 2,
    }
    
    /// <summary>
    /// CD_PROPERTYID
    /// </summary>
    public enum CD_PROPERTYID {
        
        /// <summary>
        /// Several CD ids reuse FILE_PROPERTYID values: duration 4352, title 4615, genre 4616 and
        /// artist 4624 are the same numbers as the file properties of the same kind.
        /// </summary>
        Prop_cd_duration = 4352,
        
        Prop_cd_genre = 4616,
        
        Prop_title_ascii = 4615,
        
        /// <summary>
        /// The sjis variants of title and artist use ids from a separate block, 8200 and 8450, and
        /// not the ascii values.
        /// </summary>
        Prop_title_sjis = 8200,
        
        Prop_artist_ascii = 4624,
        
        Prop_artist_sjis = 8450,
        
        Prop_startaddr = 5685,
        
        Prop_endaddr = 5686,
        
        Prop_tracknum = 5687,
        
        Prop_firsttrack = 8706,
        
        Prop_endtrack = 8707,
    }
    
    /// <summary>
    /// CDSLOT_STATE        CDスロットの状態
    /// </summary>
    public enum CDSLOT_STATE {
        
        /// <summary>
        /// States of a CD slot, numbered 0 to 5. NODISCSLOT is 0, which is the default value.
        /// </summary>
        NODISCSLOT = 0,
        
        NOTOCSLOT = 1,
        
        HAVETOCSLOT = 2,
        
        TRYOPENSLOT = 3,
        
        UNLOADSLOT = 4,
        
        BLANKSLOT = 5,
    }
    
    /// <summary>
    /// DEVICE_CHANGE
    /// </summary>
    public enum DEVICE_CHANGE {
        
        /// <summary>
        /// Media_Insert is 0 and Media_Ejected is 1.
        /// </summary>
        Media_Insert = 0,
        
        Media_Ejected = 1,
    }
}
#pragma warning restore 1591
