-- Generic database (registry DB\ConnectString): the tables and columns 017 AssistService and
-- 019 SimpleTrackCollection read; the media-server stand-in stores its objects here. An object has a
-- row in objectInfo_table for each container it is placed in; 017 reads the type as a 16-bit integer.
CREATE TABLE objectInfo_table (
  [@id] LONG, [@parentID] LONG, [dbsp:objectType] SMALLINT, PRIMARY KEY ([@id], [@parentID])
);
CREATE TABLE audioInfo_table (
  [@id] LONG PRIMARY KEY, [upnp:class] TEXT COLLATE NOCASE, [dc:title] TEXT COLLATE NOCASE,
  [upnp:album] TEXT COLLATE NOCASE, [upnp:artist] TEXT COLLATE NOCASE, [upnp:genre] TEXT COLLATE NOCASE,
  [upnp:originalTrackNumber] LONG, [av:registeredDateTime] DATETIME, [av:playingCount] LONG,
  [av:lastPlayDateTime] DATETIME, [dbsp:fileLocation] TEXT COLLATE NOCASE,
  [res@bitrate] LONG, [res@duration] LONG, [res@size] LONG
);
