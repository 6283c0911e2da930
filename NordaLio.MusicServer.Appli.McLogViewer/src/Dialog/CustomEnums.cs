/*
 * Defines two result-code enumerations. OMGErrors divides its integer range into blocks, mostly
 * 256 wide. Each block is bracketed by a FromXStart and a FromXEnd marker, and its real codes take
 * consecutive values just after the start marker. OpcResults instead packs a severity and a group
 * into bit flags above a small running number, so a value can be classified by masking.
 */
namespace NordaLio.MusicServer.Appli.McLogViewer.Dialog
{
  /// <summary>
  /// A member with no explicit value is one more than the member before it, so a code's number
  /// follows from the nearest explicit value above it: Start is 1 and Fatal is 2.
  /// </summary>
  public enum OMGErrors
  {
    NotSpecified = -1,
    NoError = 0,
    Start,
    Fatal,
    /// <summary>
    /// FromSystemStart is 3, so NotEnoughMemory is 4, and the system codes run on to DivideByZero
    /// at 37.
    /// </summary>
    FromSystemStart = 3, NotEnoughMemory, InvalidSystem, InvalidData, InvalidDrive, InvalidDevice, InvalidFile, InvalidHandle, InvalidPassword, InvalidParameter, InvalidStatus,
    InvalidFormat, DriveNotFound, DeviceNotFound, PathNotFound, FileNotFound, CannotRead, CannotWrite, CannotSeek, CannotOpen, CannotClose, PermissionDenied, CannotMove, CannotCreateDirectory, CannotDelete, UnexpectedEndOfFile, CannotConvertWideChar, OperationCancelled, NeedReboot, AccessViolation,
    /// <summary>
    /// PrivInstruction would already be 36 by counting on from FromSystemStart, so the explicit
    /// value only restates it.
    /// </summary>
    DatatypeMisalignment, StackOverflow, IllegalInstruction, PrivInstruction=36, DivideByZero,
    /// <summary>
    /// Each FromXEnd marker is followed by the next block's start marker one higher, here 256 then
    /// 257.
    /// </summary>
    FromSystemEnd = 256, FromProcessFileStart,
    InvalidProcessFile, ProcessFileAlreadyInUse, ProcessFileAlreadyExists, ProcessFileCreateFailed, ProcessFileOpenFailed, ProcessFileQueryFailed, CannotCheckOut, CannotCheckIn, ProcessFileNoMoreAlive, CannotMoveOut, ProcessFilePermissionDenied, TentativeProcessFile,
    /// <summary>
    /// ConvertError jumps to 500 inside the process-file block, so its twelve codes end with
    /// HighSpeedDecode at 511, one below FromProcessFileEnd.
    /// </summary>
    ConvertError = 500, MismatchCID, VerifyMAC, NoMorePlay, ExpiredData, WMKeyError, InvalidParam, OutOfMemory, Unknown, IllegalFilter, OpenProcessFile, HighSpeedDecode,
    FromProcessFileEnd = 512, FromAuthenticationStart,
    AuthenticationFailed, CannotAuthenticate, CannotKeyExchange, FoundRevokedID, InvalidResponse, NewKeyRequired,
    FromAuthenticationEnd = 768, FromIntegrityStart,
    BadICV, BadProcessFileMAC, CorruptMemoryStick, CorruptTrack, CorruptRevokeList, CorruptOpenMG,
    FromIntegrityEnd = 1024, FromCNVStart,
    InvalidFormatID, InvalidCodecID, NoSupportWAVFormat, UnmatchOMGVersion, InvalidWAVHeader, InvalidMP3Header, InvalidAT3Header, BufferFull, FailAT3Convert, CannotDivideCombine, UnmatchModeDivideCombine, UnmatchStereoTypeDivideCombine, UnmatchEmphasisTypeDivideCombine, UnmatchContentTypeDivideCombine, TooManyDivideCombine, UnmatchMAC, InvalidContentID, NoSupportMultiPartMSA, CNVAborted, CannotConvert,
    FromCNVEnd = 1280, FromOthersStart,
    WatermarkCopyProhibited, WatermarkPhase2Required, ACMDriverNotFound, MemoryStickFull, MemoryStickHiddenAreaFull, ContentsExpired, CannotPlayAnyMore, OpenMGModuleUpdateRequired, OpenMGIcvRestoreRequired, OpenMGRestartRequired, InvalidEKBFormat,
    FromOthersEnd = 1536, FromOpcStart,
    /// <summary>
    /// FromOpcStart is 1537, and NoRights and OpcNoRights both equal 1538. Either name parses to
    /// the same value, and converting 1538 back to text may give either name. OpcItemListNotOpen
    /// continues at 1539.
    /// </summary>
    NoRights = 1538, OpcNoRights = 1538, OpcItemListNotOpen, OpcPropertyNotFound, OpcNotSupported, OpcInvalidItem, OpcInvalidOperation, OpcDiskFull, OpcPropertyReadOnly, OpcNotSupportFormat,
    FromOpcEnd = 1792, FromOpdStart,
    OpdRepositoryNotFound, OpdTimeOut, OpdFileNotFound, OpdBusy, OpdPdClassBusy, OpdFormatIncompatible, OpdCidNotFound, OpdXferAborted, OpdDeleteFile, OpdInvalidOperation,OpdProhibitedCharChanged,
    FromOpdEnd = 2048, FromCodecStart,
    CodecCannotInstall, CodecCannotDelete,
    FromCodecEnd = 2304, FromPdStart,
    PdNotFound, PdNotSelected, PdNotOpen, PdCannotOpen, PdAlreadyOpen, PdNotSupported, PdNoId, PdInvalid, PdBusy, PdLocking, PdNeedSuperTrans,
    FromPdEnd = 2560, FromPmStart,
    PmNotFound, PmNotSelected, PmNotOpen, PmCannotOpen, PmAlreadyOpen, PmNotSupported, PmNoId, PmInvalid, PmBusy, PmFull, PmTrackFull, PmNotInserted, PmWriteProtected, PmFormatFailed, PmRestored, PmRestoredOnMemory,
    FromPmEnd = 2816, FromOmgbkupStart,
    OmgbkupErrorUnknown, OmgbkupFailedReEntry, OmgbkupFailedOpenFile, OmgbkupFailedReadFile, OmgbkupFailedWriteFile, OmgbkupFailedReadReg, OmgbkupInvalidFileFormat, OmgbkupUserCanceled, OmgbkupFailedZlibInit, OmgbkupFailedZlibDeFleat, OmgbkupFailedZlibInFleat, OmgbkupFailedExecOmgInit, OmgbkupFailedFileDelete, OmgbkupFailedFileCopy, OmgbkupFailedServerConfirm, OmgbkupFailedTimeConversion, OmgbkupNoCompatibility,
    FromOmgbkupEnd = 3072, FromOmgDecStart,
    OmgDecUnexpectedSeek,
    FromOmgDecEnd = 3328, FromLightV3StatusCodeStart,
    /// <summary>
    /// The base value 3329 equals the block's start marker, FromOmgDecEnd plus one; the HTTP and
    /// extended blocks below follow the same pattern with 3585 and 4609.
    /// </summary>
    LightV3StatusCodeBase = 3329,
    FromLightV3StatusCodeEnd = 3584, FromHttpStatusCodeStart,
    HttpStatusCodeBase = 3585,
    /// <summary>
    /// The HTTP block runs up to 4352, three times the usual 256-wide span.
    /// </summary>
    FromHttpStatusCodeEnd = 4352, FromOmgSeamlessManagerStart,
    /// <summary>
    /// StateError is set to 4354, one above the seamless-manager start marker at 4353.
    /// </summary>
    StateError = 4354,
    FromOmgSeamlessManagerEnd = 4608, FromLightV3ExtendedStatusCodeStart,
    LightV3ExtendedStatusCodeBase = 4609,
    /// <summary>
    /// The parser block starts at an explicit 5120, which leaves 4865 to 5119 unassigned, so
    /// ParserGeneralError is 5121.
    /// </summary>
    FromLightV3ExtendedStatusCodeEnd = 4864, FromOmgOmpParserStart = 5120,
    ParserGeneralError, NoGenericIO, ParserInitError, GetVideoProfileError, GetAudioProfileError, InvalidBrandNameSize, InvalidBrandName, GetMovieDurationError, GetMovieTimescaleError, ParserTrackNumError, TrackHndlError, TrackNotFounded, GetVideoDurationError, GetAudioDurationError, ParserSampleCountError, NoSyncSampleFound, NoMetadata, MetadataNotFound, MetadataTypeError, ThumbnailNotFound, CoverArtNotFound, LyricsNotFound, NoCopyright, NoDrmi, MultiDrmeFounded, DrmiNotFound, DrmiTypeError, NoIpmp, InitIpmpFailed, IpmpNotFounded, IpmpOverfill, IpmpTypeError, FreeIpmpError,
    FromOmgOmpParserEnd = 5376, FromLicenseImportStart,
    /// <summary>
    /// The license-import block has no end marker; its two codes are 5378 and 5379.
    /// </summary>
    LicenseImportBadId, LicenseImportBadGeneration, 
  };

  //OPC結果コード
  public enum OpcResults
  {
    Unknown = 0,

    /// <summary>
    /// Bit 15 is set in every Err and Fatal member, and bit 14 also in the Fatal members only, so
    /// ErrGeneral is 32768 and FatalGeneral 49152; Unknown and the Ok codes set neither bit.
    /// </summary>
    ErrGeneral = 1 << 15,
    FatalGeneral = (1 << 15) + (1 << 14),

    /// <summary>
    /// Success codes are small running numbers, from OkGeneral at 1 to OkNonDRM at 5.
    /// </summary>
    OkGeneral = 1,
    OkNonSDMI,
    OkSDMI,
    OkPlaybackOnly,
    OkNonDRM,

    /// <summary>
    /// Error groups add a group bit and start their running number at 1: ErrCodec is 32768 + 4096 +
    /// 1 = 36865.
    /// </summary>
    ErrCodec = (1 << 15) + (1 << 12) + 1,
    ErrEncode,
    ErrFileFormat,
    ErrNotAudioOnly,

    /// <summary>
    /// FatalCodec is 49153, FatalGeneral plus one, and does not carry the bit 12 that ErrCodec has.
    /// </summary>
    FatalCodec = (1 << 15) + (1 << 14) + 1,
    FatalEncode,
    FatalFileFormat,
    FatalNotAudioOnly,
    FatalNotSupportFormat,

    /// <summary>
    /// Bit 13 marks this group: ErrDuplicate is 32768 + 8192 + 1 = 40961, and FatalDuplicate below
    /// adds bit 14 to give 57345.
    /// </summary>
    ErrDuplicate = (1 << 15) + (1 << 13) + 1,
    ErrNonDRM,
    ErrNonSDMI,
    ErrPlaybackOnly,
    ErrRights,

    FatalDuplicate = (1 << 15) + (1 << 14) + (1 << 13) + 1,
    FatalNonDRM,
    FatalNonSDMI,
    FatalPlaybackOnly,
    FatalRights,
    FatalFileAccess,
    FatalTimeout,
  };
}
