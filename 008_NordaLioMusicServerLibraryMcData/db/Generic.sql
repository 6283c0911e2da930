-- Generic database (registry DB\ConnectString): the tables and columns 017 AssistService and
-- 019 SimpleTrackCollection read; the media-server stand-in stores its objects here.
CREATE TABLE objectInfo_table (
  [@id] LONG PRIMARY KEY, [@parentID] LONG, [dbsp:objectType] LONG
);
CREATE TABLE audioInfo_table (
  [@id] LONG PRIMARY KEY, [upnp:class] TEXT COLLATE NOCASE, [dc:title] TEXT COLLATE NOCASE,
  [upnp:album] TEXT COLLATE NOCASE, [upnp:artist] TEXT COLLATE NOCASE, [upnp:genre] TEXT COLLATE NOCASE,
  [upnp:originalTrackNumber] LONG, [av:registeredDateTime] DATETIME, [av:playingCount] LONG,
  [av:lastPlayDateTime] DATETIME, [dbsp:fileLocation] TEXT COLLATE NOCASE,
  [res@bitrate] LONG, [res@duration] LONG, [res@size] LONG
);
