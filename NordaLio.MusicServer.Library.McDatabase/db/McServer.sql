-- Library database <InstallPath>\DB\McServer.mdb: the tables and columns 008 McDatabase reads and writes.
-- Jet types: LONG (Int32), TEXT (compared without case, as Jet does), DATETIME; ObjectID and ContainmentID are counters.
CREATE TABLE t_object (
  ObjectID INTEGER PRIMARY KEY AUTOINCREMENT,
  ObjectClassID LONG, Title1 TEXT COLLATE NOCASE, Title2 TEXT COLLATE NOCASE, Artist1 TEXT COLLATE NOCASE,
  Artist2 TEXT COLLATE NOCASE, Genre TEXT COLLATE NOCASE, Composer TEXT COLLATE NOCASE, Copyright TEXT COLLATE NOCASE,
  URL TEXT COLLATE NOCASE, DiscName TEXT COLLATE NOCASE, FilePath TEXT COLLATE NOCASE, SerialID TEXT COLLATE NOCASE,
  SearchCondition TEXT COLLATE NOCASE, TextEncode TEXT COLLATE NOCASE, BackupInfo TEXT COLLATE NOCASE,
  ClientInfo TEXT COLLATE NOCASE, CDtext TEXT COLLATE NOCASE, TagID TEXT COLLATE NOCASE, ModelName TEXT COLLATE NOCASE,
  Codec LONG, Format LONG, Bitrate LONG, Duration LONG, SamplingRate LONG, SamplingBit LONG, PCMSize LONG,
  OriginalTrackNo LONG, Existance LONG, PlayCount LONG, StartTrackNo LONG, EndTrackNo LONG, RippingState LONG,
  RegistMeans LONG, FileSize LONG, GenericID LONG, TitleLimit LONG, ProfileCount LONG, TitleReadOnly LONG,
  ReleaseDate DATETIME, CreateDate DATETIME, GarbageDate DATETIME, LastPlayDate DATETIME, ModifiedDate DATETIME
);
CREATE TABLE t_containment (
  ContainmentID INTEGER PRIMARY KEY AUTOINCREMENT,
  ParentID LONG, ChildID LONG, Orders LONG, ContainmentDate DATETIME,
  UNIQUE (ParentID, ChildID)
);
