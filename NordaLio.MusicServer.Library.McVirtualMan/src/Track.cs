/*
 * Wraps one library database record as a track that can be described, played and mirrored into the
 * media manager's generic database. The properties read and write the DataItem held in ItemData,
 * trimming, capping and flagging long strings on the way in. FillProperty and its per-extension
 * helpers fill metadata from the file through PCFile, WmfPlayer or MediaMan, and most of them
 * touch only values that are still null. The transport methods drive the PCFile player, which the
 * track shares with the rest of its library, so Status checks IsCurrent before it trusts the
 * player's state. AcceptToGenricDB is the single entry for pushing adds, edits, deletes,
 * conversions and playlist ordering into MediaMan.
 */
namespace NordaLio.MusicServer.Library.McVirtualMan
{
	using System;
	using System.Collections;
	using System.ServiceProcess;
	using System.IO;
	using System.Runtime.InteropServices;

	using NordaLio.MusicServer.Library.McDatabase;
	using TrackCodec = NordaLio.MusicServer.Library.McVirtualMan.Codec;
	using TrackFormat = NordaLio.MusicServer.Library.McVirtualMan.Format;

	/// <summary>
	/// Most operations reset Error to NoError on entry and report failure through Error and a false
	/// result instead of letting player or database exceptions escape.
	/// </summary>
	public class Track : ObjectItem
	{
		/// <summary>
		/// Parent object ID passed to Set. ParentID returns it only when ItemData.ParentID cannot
		/// be read; -1 means none was given.
		/// </summary>
		protected int PParentObjectID = -1;
		/// <summary>
		/// Class of the container this track was listed under. IsCurrent compares it when no parent
		/// ID is available, and CutStatus skips the library check for Unknown, SmartPlayList and
		/// CDDisc parents.
		/// </summary>
		private ObjectClass ParentClass = ObjectClass.Unknown;

		private McOmgWrapperLib.OmwPCFile PCFile;
		private RenmeVex.WmfWrapper WmfPlayer;
		protected MCGSWRAPPERLib.MediaManager MediaMan;

		/// <summary>
		/// FastForward and Rewind set this from Status just before the player starts the seek. The
		/// Status getter uses it to tell FastForwardPlaying from FastForwardPaused, and the two
		/// rewind states apart. It is not cleared when the seek is released.
		/// </summary>
		private PlayStatus FF_FRBackupStatus; //PlayStatusをここへ一時的に保存
		/// <summary>
		/// Bit set of string properties that were cut to length since FillProperty last reset it:
		/// 0x01 Title1, 0x02 OriginalDiscName, 0x04 Artist1, 0x08 Genre. For example, a long title
		/// and a long genre give 0x09.
		/// </summary>
		private byte StringLimitOverPropertyNum; 

		internal Track(VirtualMusicLibrary ppvMusicLib) : base(ppvMusicLib)
		{
			// Each Track takes the library's own player and manager instances. All tracks of one
			// library therefore drive the same PCFile, WmfPlayer and MediaMan, and they see each
			// other's open files and play state.
			this.PCFile = this.MusicLib.PCFile;
			this.MediaMan = this.MusicLib.MediaMan;
			this.WmfPlayer = this.MusicLib.WmfWrapper;
		}

		/// <summary>
		/// Binds this wrapper to a database record and to the context it was listed in. A null item
		/// keeps the previous ItemData. For a record that has an ObjectID and whose class is not
		/// Track, the children are loaded into ChildCollection. A failure while loading them is
		/// swallowed, so the record is still bound.
		/// </summary>
		internal void Set(int parentObjectID, ObjectClass parentClass, NordaLio.MusicServer.Library.McDatabase.DataItem ppvDBItem)
		{
			this.PParentObjectID = parentObjectID;
			this.ParentClass = parentClass;
			if (ppvDBItem != null)
			{
				this.ItemData = ppvDBItem;
				if (this.ItemData.IsNull(NordaLio.MusicServer.Library.McDatabase.PropertyID.ObjectID) == false && this.ItemData.ObjectClassID != (int)ObjectClass.Track)
				{
					try
					{
						this.ChildCollection = this.ItemData.ChildItems;
					}
					catch (Exception) { }
				}
			}
		}

		protected override ObjectCollection CreateObjectCollection(NordaLio.MusicServer.Library.McDatabase.DataItemCollection collection)
		{
			ObjectCollection retObjs = null;

			return retObjs;
		}

		/// <summary>
		/// LastPlayDate counts as null when its ticks are zero. The LastPlayDate getter returns
		/// that value both for a null record value and for an empty time string from MediaMan.
		/// Every other property uses the base rule.
		/// </summary>
		public override bool IsNull(Property property)
		{
			this.Error = ErrorCode.NoError;
			bool result = false;

			switch (property)
			{
				case Property.LastPlayDate:
					if (this.LastPlayDate.Ticks == 0)
					{
						result = true;
					}
					else
					{
						result = false;
					}
					break;
				default:
					result = base.IsNull(property);
					break;
			}
			return result;
		}

		/// <summary>
		/// Fills missing metadata from the file at FilePath. The lower-cased extension picks the
		/// reader: .wma goes to FillProperty_wma and .wav to FillProperty_wav. .m4a goes to
		/// FillProperty_m4a unless M4AInfo.Metod is Metadata; in that case M4A joins every other
		/// extension on the PCFile path below. The limit-over flags are reset first, so
		/// GetLastStringLimitOver reports only the truncations from this call.
		/// </summary>
		public bool FillProperty()
		{
			this.Error = ErrorCode.NoError;
			this.StringLimitOverPropertyNum = 0;

			if (this.IsNull(Property.FilePath) == true)
			{
				this.Error = ErrorCode.Failed;
			}
			else
			{
				bool result;
				string value;
				System.IO.FileInfo file = new System.IO.FileInfo(this.FilePath);
				if (file.Extension.ToLower().Equals(".wma"))
				{
					this.FillProperty_wma();
				}
				else if (file.Extension.ToLower().Equals(".wav"))
				{
					this.FillProperty_wav();
					return true;
				}
				else if ((M4AInfo.Metod != GetM4AMetaMethod.Metadata) && file.Extension.ToLower().Equals(".m4a"))
				{
					this.FillProperty_m4a();
					return true;
				}
				else
				{
					// Properties are read with the file opened in FringeOpen mode. The same mode
					// is closed after the last property, whether or not the reads succeeded.
					result = this.Open(FileOpenMode.FringeOpen);
					if (result == true)
					{
						try
						{
							// The file opened, so it is marked present before any property read
							// can fail.
							this.Existance = 1;
							try
							{
								// Each property is read inside its own try, so one unreadable
								// value does not stop the rest. Only values still null in the
								// record are replaced, which keeps values already stored through
								// the refill.
								if (this.IsNull(Property.Bitrate) == true)
								{
									this.Bitrate = (int)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_bitRate);
								}
							}
							catch (Exception) 
							{
								this.Bitrate = 0;
							}

							try
							{
								// Codec must be settled before Format. An ALAC codec forces
								// PortableAlacSdk instead of asking PCFile for the format id.
								if (this.IsNull(Property.Codec) == true)
								{
									this.Codec = (int)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_codecId);
								}
							}
							catch (Exception) 
							{
								this.Codec = 0;
							}

							try
							{
								if (this.IsNull(Property.Format) == true)
								{
									if (this.Codec == (int)TrackCodec.ALAC)
									{
										this.Format = (int)TrackFormat.PortableAlacSdk;
									}
									else
									{
										this.Format = (int)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_formatId);
									}
								}
							}
							catch (Exception) 
							{
								this.Format = 0;
							}

							try
							{
								if (this.IsNull(Property.FileSize) == true)
								{
									this.FileSize = (int)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_fileSize);
								}
							}
							catch (Exception) 
							{
								// When PCFile cannot report a size, the length of the file it has
								// open in FringeOpen mode is used instead, narrowed to int.
								// Nothing is set if that path does not exist.
								value = this.PCFile.GetOpenFile((int)FileOpenMode.FringeOpen);
								if (System.IO.File.Exists(value) == true)
								{
									System.IO.FileInfo finfo = new System.IO.FileInfo(value);
									this.FileSize = (int)finfo.Length;
								}
							}

							try 
							{
								if (this.IsNull(Property.DiscName) == true)
								{
									this.OriginalDiscName = (string)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_album);
								}
							}
							catch (Exception) {}

							try
							{
								if ( (this.IsNull(Property.Title1) == true) && (this.IsNull(Property.Title2) == true) )
								{
									// The file name without directory or extension is stored
									// first, so it stays the title if reading the tag title
									// throws. Example: C:\Music\song.mp3 gives CutposS 8 and
									// CutposE 13, so Substring(9, 4) yields song.
									int CutposS = this.FilePath.LastIndexOf("\\");
									int CutposE = this.FilePath.LastIndexOf(".");
									value = this.FilePath.Substring(CutposS+1, CutposE - (CutposS+1));
									this.Title1 = value;
									this.Title1 = (string)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_title);
								}
							}
							catch (Exception) {}

							try
							{
								if ( (this.IsNull(Property.Artist1) == true) && (this.IsNull(Property.Artist2) == true) )
								{
									// A null or empty tag artist is stored as UNKNOWN, and so is a
									// failed read.
									value = (string)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_artist_principal);
									if ( (value != null) && (value.Equals("") == false) )
									{
										this.Artist1 = value;
									}
									else
									{
										this.Artist1 = VirtualPCManager.UNKNOWN;
									}
								}
							}
							catch (Exception) 
							{ 
								this.Artist1 = VirtualPCManager.UNKNOWN;
							}

							try
							{
								if (this.IsNull(Property.Genre) == true)
								{
									value = (string)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_genre);
									if ( (value != null) && (value.Equals("") == false) )
									{
										this.Genre = value;
									}
									else
									{
										this.Genre = VirtualPCManager.UNKNOWN;
									}
								}
							}
							catch (Exception) 
							{ 
								this.Genre = VirtualPCManager.UNKNOWN;
							}

							try
							{
								if (this.IsNull(Property.Copyright) == true)
								{
									this.Copyright = (string)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_copyright);
								}
							}
							catch (Exception) {}
							
							try
							{
								if (this.IsNull(Property.Duration) == true)
								{
									// Duration needs Format, which is read above. MP3 files are
									// timed by LocalFile.GetMp3Time, which also returns a constant
									// bitrate through cbr. A positive cbr replaces the Bitrate
									// read earlier.
									if (this.Format == (int)TrackFormat.MP3)
									{
										int cbr;
										Duration = LocalFile.GetMp3Time( FilePath, WmfPlayer, out cbr );
										if( cbr > 0 )
										{
											this.Bitrate = cbr;
										}
									}
									else
									{
										this.Duration = (int)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_exactDuration);
									}
								}
							}
							catch (Exception) 
							{
								// If the exact duration cannot be read, the file is briefly opened
								// in PlayOpen mode to get the player's own duration. An exception
								// here is not caught locally. It reaches the outer catch, which
								// sets OpenMGError and skips the track number and PCMSize reads;
								// the FringeOpen handle is still closed.
								this.PCFile.Open(FilePath, (int)FileOpenMode.PlayOpen);
								this.Duration = this.PCFile.GetDuration();
								this.PCFile.Close((int)FileOpenMode.PlayOpen);
							}

							try 
							{
								if (this.IsNull(Property.OriginalTrackNo) == true)
								{
									this.OriginalTrackNo = (int)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_cdTrackNumber);
								}
							}
							catch (Exception) 
							{
								this.OriginalTrackNo = 0;
							}
							// A negative track number becomes 999; for example, -1 is stored as
							// 999.
							if (this.OriginalTrackNo < 0) this.OriginalTrackNo = 999;

							try 
							{
								if (this.IsNull(Property.PCMSize) == true)
								{
									this.PCMSize = (int)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_pcmSize);
								}
							} 
							catch (Exception) 
							{
								// Without a reported PCM size, the size is estimated as sample
								// rate times channels times two bytes per sample times Duration.
								// For 44100 Hz stereo and a Duration of 180 that is 44100*2*2*180
								// = 31,752,000. Duration is the stored value divided by 1000, so a
								// stored value under 1000 reads as 0. In that case the fractional
								// OriginalDuration/1000 is used; a stored 500 gives 88,200.
								int SampleRatePerSec = (int)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_samplingRate);
								int ChannelNum = (int)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_channel);
								if (this.Duration == 0)
								{
									this.PCMSize = (int)(SampleRatePerSec * ChannelNum * sizeof(short) * ((double)this.OriginalDuration / 1000));
								}
								else
								{
									this.PCMSize = SampleRatePerSec * ChannelNum * sizeof(short) * this.Duration;
								}
							}
						}
						catch (Exception) 
						{
							this.Error = ErrorCode.OpenMGError;
						}
						this.Close(FileOpenMode.FringeOpen);
					}
				}
			}
			return false;	
		}

		/// <summary>
		/// Registers an M4A file with MediaMan and copies back what MediaMan measured. Title and
		/// DiscName start as the file name without extension and the parent folder name.
		/// M4AInfo.Metod decides whether an XML lookup or the folder layout may supply better
		/// values, and values already in the record win over both. The registration is kept only if
		/// the bitrate and duration come back valid.
		/// </summary>
		private void FillProperty_m4a()
		{
			this.Error = ErrorCode.NoError;

			if (this.IsNull(Property.FilePath) == true)
			{
				this.Error = ErrorCode.Failed;
				return;
			}

			try
			{
				System.IO.FileInfo file = new System.IO.FileInfo(this.FilePath);
				int extention = file.Name.LastIndexOf(".");
				string Title = file.Name.Substring(0, extention);
				string DiscName = file.Directory.Name;
				string Artist = VirtualPCManager.UNKNOWN;
				string Genre = VirtualPCManager.UNKNOWN;
				int OriginalTrackNo = 0;

				FileMetadata meta = new FileMetadata(this.FilePath);
				// With the XML method, non-empty fields from the lookup replace the defaults and
				// the track number is taken as given. If the lookup fails, the folder method is
				// tried instead, and its title, disc and artist replace the defaults outright.
				if (M4AInfo.Metod == GetM4AMetaMethod.XML)
				{
					if (M4AInfo.GetMetadataFrom_iTunesXml(ref meta) == true)
					{
						if ( meta.Title.Equals("") == false ) Title = meta.Title;
						if ( meta.DiscName.Equals("") == false ) DiscName = meta.DiscName;
						if ( meta.Artist.Equals("") == false ) Artist = meta.Artist;
						if ( meta.Genre.Equals("") == false ) Genre = meta.Genre;
						OriginalTrackNo = meta.OriginalTrackNo;
					}
					else
					{
						if (M4AInfo.GetMetadataFrom_Folder(ref meta) == true)
						{
							Title = meta.Title;
							DiscName = meta.DiscName;
							Artist = meta.Artist;
						}
					}
				}
				else if (M4AInfo.Metod == GetM4AMetaMethod.Folder)
				{
					if (M4AInfo.GetMetadataFrom_Folder(ref meta) == true)
					{
						Title = meta.Title;
						DiscName = meta.DiscName;
						Artist = meta.Artist;
					}
				}
				else if (M4AInfo.Metod != 0)
				{
					return;
				}

				// Values already in the record override the values taken from the file, so
				// MediaMan is given the record's own disc, artist and genre.
				if (this.IsNull(Property.DiscName) == false) DiscName = this.DiscName;
				if (this.IsNull(Property.Artist1) == false) Artist = this.Artist1;
				if (this.IsNull(Property.Genre) == false) Genre = this.Genre;

				// The fallback values are set only around this AddFileMetadata call and are put
				// back to UNKNOWN straight after, so the next registration does not inherit them.
				// The object ID is then looked up by file name.
				this.MediaMan.SetMissingData(DiscName, Artist, Genre);
				this.MediaMan.AddFileMetadata(this.FilePath);
				this.MediaMan.SetMissingData(VirtualPCManager.UNKNOWN, VirtualPCManager.UNKNOWN, VirtualPCManager.UNKNOWN);
				int objectID;
				objectID = this.MediaMan.GetObjectIdByFilename(this.FilePath);

				this.Existance = 1;
				if (this.IsNull(Property.Bitrate) == true)
				{
					// MediaMan's bit rate is multiplied by 8 before it is stored; for example,
					// 16000 becomes 128000. A negative result undoes the registration and returns,
					// with Existance already set to 1.
					Bitrate = ( this.MediaMan.GetAudioObjectBitRate(objectID) * 8);
					if ( Bitrate < 0 )
					{
						this.MediaMan.RemoveFileMetadata(this.FilePath);
						return;
					}
				}
				try
				{
					if (this.IsNull(Property.Duration) == true)
					{
						Duration = this.MediaMan.GetObjectDuration(objectID);
						// OriginalDuration is the raw stored value. The Duration setter turns a
						// negative argument into null, so zero or less here undoes the
						// registration.
						if ( OriginalDuration <= 0 )
						{
							this.MediaMan.RemoveFileMetadata(this.FilePath);
							return;
						}
					}
				}
				catch (Exception) {}
				// Codec and format default to ALAC and PortableAlacSdk only when the record has
				// none.
				if (this.IsNull(Property.Codec)	== true) 	this.Codec = (int)TrackCodec.ALAC;
				if (this.IsNull(Property.Format) == true) this.Format = (int)TrackFormat.PortableAlacSdk;
				try
				{
					if (this.IsNull(Property.FileSize) == true) this.FileSize = file.Length;
				}
				catch (Exception) {}
				try
				{
					if (this.IsNull(Property.DiscName) == true) this.OriginalDiscName = DiscName;
				}
				catch (Exception) {}

				try
				{
					if ( (this.IsNull(Property.Title1) == true) && (this.IsNull(Property.Title2) == true) )
					{
						this.Title1 = Title;
					}
				}
				catch (Exception) {}

				try
				{
					if (this.IsNull(Property.Artist1) == true) Artist1 = Artist;
				}
				catch (Exception) {}

				try
				{
					if (this.IsNull(Property.Genre) == true) this.Genre = Genre;
				}
				catch (Exception) {}
				try
				{
					if (this.IsNull(Property.PCMSize) == true)
					{
						// Same PCM size estimate as in FillProperty, but using MediaMan's sample
						// frequency and channel count.
						int SampleRatePerSec = this.MediaMan.GetAudioObjectSampleFrequency(objectID);
						int ChannelNum = MediaMan.GetAudioObjectNrAudioChannels(objectID);
						if (this.Duration == 0)
						{
							this.PCMSize = (int)(SampleRatePerSec * ChannelNum * sizeof(short) * ((double)this.OriginalDuration / 1000));
						}
						else
						{
							this.PCMSize = SampleRatePerSec * ChannelNum * sizeof(short) * this.Duration;
						}
					}
				}
				catch (Exception) {}
				try 
				{
					if (this.IsNull(Property.OriginalTrackNo) == true) this.OriginalTrackNo = OriginalTrackNo;
				}
				catch (Exception) 
				{
					this.OriginalTrackNo = 0;
				}
				if (this.OriginalTrackNo < 0) this.OriginalTrackNo = 999;

				try
				{
					bool Modified = false;
					// The channel count and sample rate reported by PCFile are written onto the
					// MediaMan object wherever they differ, and one UpdateObject commits both. Any
					// exception here is ignored.
					int ChannelNum = (int)PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_channel);
					if ( MediaMan.GetAudioObjectNrAudioChannels(objectID) != ChannelNum )
					{
						MediaMan.SetObjectAttributeValue( objectID, (int)MCGSWRAPPERLib.ATTRIBUTE.NrAudioChannels, ""+ChannelNum );
						Modified = true;
					}
					int SampleRatePerSec = (int)PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_samplingRate);
					if ( MediaMan.GetAudioObjectSampleFrequency(objectID) != SampleRatePerSec )
					{
						MediaMan.SetObjectAttributeValue( objectID, (int)MCGSWRAPPERLib.ATTRIBUTE.Samplefrequency, ""+SampleRatePerSec );
						Modified = true;
					}
					if (Modified == true) MediaMan.UpdateObject(objectID);
				}
				catch (Exception) 
				{
				}
				// GenericID links the record to the MediaMan object. It is set last, only after
				// the bitrate and duration checks have passed.
				GenericID = objectID;
			}
			catch (COMException) {}
		}

		/// <summary>
		/// Registers a WAV file with MediaMan the same way as FillProperty_m4a, then reads the
		/// result back from MediaMan's attributes. The disc name defaults to the parent folder
		/// name, and artist and genre default to UNKNOWN. Each is replaced by the record's own
		/// value when one is present.
		/// </summary>
		private void FillProperty_wav()
		{
			this.Error = ErrorCode.NoError;

			if (this.IsNull(Property.FilePath) == true)
			{
				this.Error = ErrorCode.Failed;
				return;
			}
			try
			{
				string value;
				System.IO.FileInfo file = new System.IO.FileInfo(this.FilePath);

				string DiscName = "";
				string Artist = "";
				string Genre = "";

				if (this.IsNull(Property.DiscName) == false) DiscName = this.DiscName;
				else DiscName = file.Directory.Name;
				if (this.IsNull(Property.Artist1) == false) Artist = this.Artist1;
				else Artist = VirtualPCManager.UNKNOWN;
				if (this.IsNull(Property.Genre) == false) Genre = this.Genre;
				else Genre = VirtualPCManager.UNKNOWN;


				this.MediaMan.SetMissingData(DiscName, Artist, Genre);
				this.MediaMan.AddFileMetadata(this.FilePath);
				this.MediaMan.SetMissingData(VirtualPCManager.UNKNOWN, VirtualPCManager.UNKNOWN, VirtualPCManager.UNKNOWN);
				int objectID;
				objectID = this.MediaMan.GetObjectIdByFilename(this.FilePath);

				this.Existance = 1;
				if (this.IsNull(Property.Bitrate) == true)
				{
					Bitrate = ( this.MediaMan.GetAudioObjectBitRate(objectID) * 8);
					if ( Bitrate < 0 )
					{
						this.MediaMan.RemoveFileMetadata(this.FilePath);
						return;
					}
				}
				try
				{
					if (this.IsNull(Property.Duration) == true)
					{
						this.Duration = this.MediaMan.GetObjectDuration(objectID);
						if ( OriginalDuration <= 0 )
						{
							this.MediaMan.RemoveFileMetadata(this.FilePath);
							return;
						}
					}
				}
				catch (Exception) {}
				// Codec and format default to PCM and WAV only when the record has none.
				if (this.IsNull(Property.Codec) == true) this.Codec = (int)TrackCodec.PCM;
				if (this.IsNull(Property.Format) == true) this.Format = (int)TrackFormat.WAV;
				try
				{
					if (this.IsNull(Property.FileSize) == true) this.FileSize = file.Length;
				}
				catch (Exception) {}

				try
				{
					// The album, creator and genre are read from the attributes of the new
					// MediaMan object, not from the file itself.
					if (this.IsNull(Property.DiscName) == true) this.OriginalDiscName = this.MediaMan.GetObjectAttributeValue(objectID, (int)MCGSWRAPPERLib.ATTRIBUTE.Album);
				}
				catch (Exception) {}

				try
				{
					if ( (this.IsNull(Property.Title1) == true) && (this.IsNull(Property.Title2) == true) )
					{
						// The title comes only from the file name here; no tag title is read.
						int CutposS = this.FilePath.LastIndexOf("\\");
						int CutposE = this.FilePath.LastIndexOf(".");
						value = this.FilePath.Substring(CutposS+1, CutposE - (CutposS+1));
						this.Title1 = value;
					}
				}
				catch (Exception) {}

				try
				{
					if (this.IsNull(Property.Artist1) == true)
					{
						value = this.MediaMan.GetObjectAttributeValue(objectID, (int)MCGSWRAPPERLib.ATTRIBUTE.Creator);
						this.Artist1 = value;
					}
				}
				catch (Exception) 
				{ 
					this.Artist1 = VirtualPCManager.UNKNOWN;
				}

				try
				{
					if (this.IsNull(Property.Genre) == true)
					{
						value = this.MediaMan.GetObjectAttributeValue(objectID, (int)MCGSWRAPPERLib.ATTRIBUTE.Genre);
						this.Genre = value;
					}
				}
				catch (Exception) 
				{ 
					this.Genre = VirtualPCManager.UNKNOWN;
				}

				try
				{
					if (this.IsNull(Property.PCMSize) == true)
					{
						int SampleRatePerSec = this.MediaMan.GetAudioObjectSampleFrequency(objectID);
						int ChannelNum = MediaMan.GetAudioObjectNrAudioChannels(objectID);
						if (this.Duration == 0)
						{
							this.PCMSize = (int)(SampleRatePerSec * ChannelNum * sizeof(short) * ((double)this.OriginalDuration / 1000));
						}
						else
						{
							this.PCMSize = SampleRatePerSec * ChannelNum * sizeof(short) * this.Duration;
						}
					}
				}
				catch (Exception) {}
				try 
				{
					if (this.IsNull(Property.OriginalTrackNo) == true)
					{
						// The track number is taken from MediaMan and then passes through the same
						// negative-to-999 rule.
						this.OriginalTrackNo = MediaMan.GetAudioObjectTrackNumber(objectID);
					}
				}
				catch (Exception) 
				{
					this.OriginalTrackNo = 0;
				}
				if (this.OriginalTrackNo < 0) this.OriginalTrackNo = 999;

				GenericID = objectID;
			}
			catch (COMException) {}
		}

		/// <summary>
		/// Reads WMA properties through WmfPlayer. Whenever the file opens, bitrate, codec, format,
		/// file size and PCM size are overwritten. Only duration, disc, title, artist, genre and
		/// track number respect values already in the record. If the open fails, nothing is filled
		/// and Error stays NoError.
		/// </summary>
		private void FillProperty_wma()
		{
			this.Error = ErrorCode.NoError;

			if (this.IsNull(Property.FilePath) == true)
			{
				this.Error = ErrorCode.Failed;
				return;
			}

			bool result = true;
			bool doClose = false;
			string value;

			// The file is opened unless the player already has this same file open, and only when
			// it is opened here is it closed at the end.
			string url = WmfPlayer.Get_openedURL();
			{
				// Doubled backslashes in the player's URL are collapsed before the comparison,
				// because the FilePath setter stores paths in that form.
				if (url != null) url = url.Replace("\\\\", "\\");
				if ((url == null) || (url.Equals(this.FilePath) == false))
				{
					try
					{
						WmfPlayer.Open(this.FilePath);
						doClose = true;
					}
					catch (Exception) 
					{
						result = false;
					}
				}
			}

			if (result == true)
			{
				this.Existance = 1;
				try
				{
					this.Bitrate = WmfPlayer.Get_bitrate();
				}
				catch (Exception) 
				{
					this.Bitrate = 0;
				}
				try
				{
					// The player's codec value picks the record's codec and format. 1 maps to
					// WMALossless, 5 maps to MPEG1L3 with MP3 format and MP3 timing, and anything
					// else maps to WMF. Every case except MP3 takes the player's duration.
					if (WmfPlayer.Get_codec() == 1)
					{
						this.Codec = (int)TrackCodec.WMALossless;
						this.Format = (int)TrackFormat.WindowsMedia;
						if (IsNull(Property.Duration) == true) this.Duration = (int)WmfPlayer.Get_duration();
					}
					else if (WmfPlayer.Get_codec() == 5)
					{
						this.Codec = (int)TrackCodec.MPEG1L3;
						this.Format = (int)TrackFormat.MP3;
						if (IsNull(Property.Duration) == true)
						{
							int cbr;
							Duration = LocalFile.GetMp3Time( FilePath, WmfPlayer, out cbr );
							if( cbr > 0 )
							{
								this.Bitrate = cbr;
							}
						}
					}
					else
					{
						this.Codec = (int)TrackCodec.WMF;
						this.Format = (int)TrackFormat.WindowsMedia;
						if (IsNull(Property.Duration) == true) this.Duration = (int)WmfPlayer.Get_duration();
					}
				}
				catch (Exception) 
				{
					// If the codec cannot be read, the track is treated as WMF and Duration is set
					// to 0, even when the record already had one.
					this.Codec = (int)TrackCodec.WMF;
					this.Format = (int)TrackFormat.WindowsMedia;
					this.Duration = 0;
				}
				try
				{
					this.FileSize = (int)WmfPlayer.Get_filesize();
				}
				catch (Exception) 
				{
					// When the player cannot report a size, the file's length on disk is used,
					// narrowed to int.
					if (System.IO.File.Exists(this.FilePath) == true)
					{
						System.IO.FileInfo finfo = new System.IO.FileInfo(this.FilePath);
						this.FileSize = (int)finfo.Length;
					}
				}
				try
				{
					this.PCMSize = (int)WmfPlayer.Get_pcmsize();
				}
				catch (Exception) 
				{ 
					this.PCMSize = 0;
				}
				try 
				{
					if (this.IsNull(Property.DiscName) == true)
					{
						this.OriginalDiscName = WmfPlayer.Get_album();
					}
				}
				catch (Exception) {}

				try
				{
					if ( (this.IsNull(Property.Title1) == true) && (this.IsNull(Property.Title2) == true) )
					{
						int CutposS = this.FilePath.LastIndexOf("\\");
						int CutposE = this.FilePath.LastIndexOf(".");
						value = this.FilePath.Substring(CutposS+1, CutposE - (CutposS+1));
						this.Title1 = value;
						// A null or empty tag title leaves the file name in place. Null is skipped
						// here, and the Title1 setter ignores empty strings.
						value = WmfPlayer.Get_title();
						if (value != null)
						{
							this.Title1 = value;
						}
					}
				}
				catch (Exception) {}

				try
				{
					if ( (this.IsNull(Property.Artist1) == true) && (this.IsNull(Property.Artist2) == true) )
					{
						value = WmfPlayer.Get_author();
						if ( (value != null) && (value.Equals("") == false) )
						{
							this.Artist1 = value;
						}
						else
						{
							this.Artist1 = VirtualPCManager.UNKNOWN;
						}
					}
				}
				catch (Exception) {}

				try
				{
					if (this.IsNull(Property.Genre) == true)
					{
						value = WmfPlayer.Get_genre();
						if ( (value != null) && (value.Equals("") == false) )
						{
							this.Genre = value;
						}
						else
						{
							this.Genre = VirtualPCManager.UNKNOWN;
						}
					}
				}
				catch (Exception) {}
				try 
				{
					if (this.IsNull(Property.OriginalTrackNo) == true)
					{
						this.OriginalTrackNo = WmfPlayer.Get_trackno();
					}
				}
				catch (Exception) 
				{
					this.OriginalTrackNo = 0;
				}
				if (this.OriginalTrackNo < 0) this.OriginalTrackNo = 999;

				if (doClose == true)
				{
					try
					{
						WmfPlayer.Close();
					}
					catch (Exception) {}
				}
			}
		}

        /// <summary>
        /// Refreshes the record after its file has been converted. The file is opened in BothOpen
        /// mode. Bitrate, codec, format, PCM size, file size and duration are overwritten rather
        /// than filled only when null. Any exception sets OpenMGError, and the handle is closed
        /// either way.
        /// </summary>
        internal void FillPropertyAfterConvert()
        {
            this.Error = ErrorCode.NoError;

			if (this.IsNull(Property.FilePath) == true)
			{
				this.Error = ErrorCode.Failed;
                return;
			}

            bool result = this.Open(FileOpenMode.BothOpen);
            if (result == true)
            {
                try
                {
                    this.Bitrate = (int)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_bitRate);
                    this.Codec = (int)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_codecId);
                    this.Format = (int)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_formatId);
                    try
                    {
                        this.PCMSize = (int)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_pcmSize);
                    }
                    catch (Exception)
                    {
						int SampleRatePerSec = (int)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_samplingRate);
						int ChannelNum = (int)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_channel);
						if (this.Duration == 0)
						{
							this.PCMSize = (int)(SampleRatePerSec * ChannelNum * sizeof(short) * ((double)this.OriginalDuration / 1000));
						}
						else
						{
							this.PCMSize = SampleRatePerSec * ChannelNum * sizeof(short) * this.Duration;
						}

                    }
                    try
                    {
                        this.FileSize = (int)this.PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_fileSize);
                    }
                    catch (Exception)
                    {
                        // The fallback size is taken from the path that PCFile reports for
                        // FringeOpen mode.
                        string value = this.PCFile.GetOpenFile((int)FileOpenMode.FringeOpen);
                        if (System.IO.File.Exists(value) == true)
                        {
                            System.IO.FileInfo finfo = new System.IO.FileInfo(value);
                            this.FileSize = (int)finfo.Length;
                        }
                    }

                    this.Duration = this.PCFile.GetDuration();

					// An auto-imported track whose folder is not equal to or inside a supervised
					// folder is relabelled as a manual import.
					if (this.RegistMeans == RegistType.AutoImport)
					{
						int supervise_id;
						string path = new System.IO.FileInfo(this.FilePath).DirectoryName;
						if (this.MusicLib.CheckRelationSuperviseFolder( path, RelationType.EqualOrParent, out supervise_id ) == false)
						{
							this.RegistMeans = RegistType.ManualImport;
						}
					}
                }
                catch (Exception)
                {
                    this.Error = ErrorCode.OpenMGError;
                }
                this.Close(FileOpenMode.BothOpen);
            }
        }

		/// <summary>
		/// Opens FilePath on the shared PCFile in the given mode. If PCFile already reports this
		/// path open in that mode, nothing is reopened and true is returned. A missing path or file
		/// gives false with Failed. For OpenMG-format tracks opened for playing or in NoOpen mode,
		/// CheckPlayPermited must allow it. A refusal is thrown and caught, so it shows up as false
		/// with OpenMGError like any other open failure.
		/// </summary>
		internal bool Open(FileOpenMode mode)
		{
			bool result = true;
			this.Error = ErrorCode.NoError;
			if ((this.IsNull(Property.FilePath) == true) || (System.IO.File.Exists(this.FilePath) == false))
			{
				result = false;
				this.Error = ErrorCode.Failed;
			}
			else
			{
				try
				{
					// Doubled backslashes are collapsed so the comparison uses the form the
					// FilePath setter stores.
					string fileOpened = this.PCFile.GetOpenFile((int)mode).Replace("\\\\", "\\");
					if (fileOpened != this.FilePath)
					{
						if (this.Format == (int)TrackFormat.OpenMG)
						{
							if ((mode == FileOpenMode.PlayOpen) || (mode == FileOpenMode.NoOpen))
							{
								bool canPlay = this.PCFile.CheckPlayPermited(this.FilePath);
								if (canPlay == false)
								{
									throw new System.ApplicationException("non play permited");
								}
							}				
						}
						this.PCFile.Open(this.FilePath, (int)mode);
					}
				}
				catch (Exception)
				{
					this.Error = ErrorCode.OpenMGError;
					result = false;
				}
			}
			return result;
		}


		/// <summary>
		/// Starts or resumes this track. A fast-forward or rewind in progress is released first.
		/// Status is then read again, so the branch sees the state after the release.
		/// </summary>
		internal bool Play()
		{
			bool result = true;
			this.Error = ErrorCode.NoError;
			try
			{
				PlayStatus nowStatus = this.Status;
				if ((nowStatus == PlayStatus.FastForwardPaused) 
					|| (nowStatus == PlayStatus.FastForwardPlaying) 
					|| (nowStatus == PlayStatus.RewindPaused)
					|| (nowStatus == PlayStatus.RewindPlaying))
				{
					this.PCFile.ReleaseFF_FR();
				}
				if (this.Status == PlayStatus.Paused)
				{
					// Unpauseで演奏再開(OpenはPlayOpenのままなので，再度のPlayOpenはしない)
					result = this.Unpause();
				}
				else
				{
					// If this track is not the library's current one, the shared player is stopped
					// before this file is opened in PlayOpen mode and played.
					if (this.IsCurrent == false) this.Stop();
					result = this.Open(FileOpenMode.PlayOpen);
					if (result == true)
					{
						this.PCFile.Play();
					}
				}
			}
			catch (Exception)
			{
				this.Error = ErrorCode.OpenMGError;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Pauses this track and releases any fast-forward or rewind first. Status reads Stopped
		/// only when this track is not current or its state cannot be read; a current track whose
		/// player has stopped reads AMSStop. So only a track that is not current is opened before
		/// the pause, and no pause is attempted if that open fails.
		/// </summary>
		internal bool Pause()
		{
			this.Error = ErrorCode.NoError;
			bool result = true;
			try
			{
				PlayStatus nowStatus = this.Status;
				if ((nowStatus == PlayStatus.FastForwardPaused) 
					|| (nowStatus == PlayStatus.FastForwardPlaying) 
					|| (nowStatus == PlayStatus.RewindPaused)
					|| (nowStatus == PlayStatus.RewindPlaying))
				{
					this.PCFile.ReleaseFF_FR();
				}
				if (this.Status == PlayStatus.Stopped)
				{
					// 曲が停止中である場合は，一度曲をOpen
					result = this.Open(FileOpenMode.PlayOpen);
				}
				if (result == true)
				{
					this.PCFile.Pause();
				}
			}
			catch (Exception)
			{
				this.Error = ErrorCode.OpenMGError;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Works like Pause: it releases any fast-forward or rewind, opens a track that is not
		/// current in PlayOpen mode, then asks the player to unpause.
		/// </summary>
		internal bool Unpause()
		{
			bool result = true;
			this.Error = ErrorCode.NoError;
			try
			{
				PlayStatus nowStatus = this.Status;
				if ((nowStatus == PlayStatus.FastForwardPaused) 
					|| (nowStatus == PlayStatus.FastForwardPlaying) 
					|| (nowStatus == PlayStatus.RewindPaused)
					|| (nowStatus == PlayStatus.RewindPlaying))
				{
					this.PCFile.ReleaseFF_FR();
				}
				if (this.Status == PlayStatus.Stopped)
				{
					// 曲が停止中である場合は，一度曲をOpen
					result = this.Open(FileOpenMode.PlayOpen);
				}
				if (result == true)
				{
					this.PCFile.Unpause();
				}
			}
			catch (Exception)
			{
				this.Error = ErrorCode.OpenMGError;
				result = false;
			}
			return result;
		}

		internal bool FastForward()
		{
			this.Error = ErrorCode.NoError;
			bool result = true;
			try
			{
				// The state before the seek is recorded so the Status getter can report whether
				// fast-forward started from playing or from paused.
				this.FF_FRBackupStatus = this.Status;
				this.PCFile.FastForward();
			}
			catch (Exception)
			{
				this.Error = ErrorCode.OpenMGError;
				result = false;
			}
			return result;
		}

		internal bool Rewind()
		{
			this.Error = ErrorCode.NoError;
			bool result = true;
			try
			{
				// The state is recorded in the same way for rewind.
				this.FF_FRBackupStatus = this.Status;
				this.PCFile.Rewind();
			}
			catch (Exception)
			{
				this.Error = ErrorCode.OpenMGError;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Ends fast-forward or rewind on the shared player and leaves FF_FRBackupStatus unchanged.
		/// Returns false with OpenMGError if the player throws.
		/// </summary>
		internal bool ReleaseFF_FR()
		{
			this.Error = ErrorCode.NoError;
			bool result = true;
			try
			{
				this.PCFile.ReleaseFF_FR();
			}
			catch (Exception)
			{
				this.Error = ErrorCode.OpenMGError;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Seeks only while this track reads Playing or Paused. In any other state, including
		/// fast-forward, rewind or not current, it does nothing and still returns true. Origin is
		/// passed to the player as its integer value.
		/// </summary>
		internal bool Seek(int Distance, System.IO.SeekOrigin Origin)
		{
			bool result = true;
			this.Error = ErrorCode.NoError;
			try
			{
				if ((this.Status == PlayStatus.Playing) || (this.Status == PlayStatus.Paused) )
				{
					this.PCFile.Seek(Distance, (int)Origin);
				}
			}
			catch (Exception)
			{
				this.Error = ErrorCode.OpenMGError;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Returns the shared player's position, or 0 with OpenMGError if the player throws. A
		/// result of 0 is ambiguous unless Error is checked.
		/// </summary>
		internal int GetPosition()
		{
			this.Error = ErrorCode.NoError;
			int result = 0;
			try
			{
				result = this.PCFile.GetPosition();
			}
			catch (Exception)
			{
				this.Error = ErrorCode.OpenMGError;
			}
			return result;
		}

		/// <summary>
		/// Checks PCFile's raw state rather than Status, so it stops whatever the shared player
		/// holds, even a different track. If the player is already stopped, nothing is closed and
		/// true is returned.
		/// </summary>
		internal bool Stop()
		{
			this.Error = ErrorCode.NoError;
			bool result = true;
			try
			{
				if (this.PCFile.GetState() != (int)PlayStatus.Stopped)
				{
					// StopしてからCloseしないとエラーになるため
					this.PCFile.Stop();
					this.Close(FileOpenMode.PlayOpen);
				}
			}
			catch (Exception)
			{
				this.Error = ErrorCode.OpenMGError;
				result = false;
			}
			return result;
		}


		/// <summary>
		/// Closes the handle opened in the given mode. A failure is reported as false with
		/// OpenMGError rather than thrown.
		/// </summary>
		internal bool Close(FileOpenMode mode)
		{
			this.Error = ErrorCode.NoError;
			bool result = true;
			try
			{
				this.PCFile.Close((int)mode);
			}
			catch (Exception)
			{
				this.Error = ErrorCode.OpenMGError;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Dispatches one change to MediaMan's database. The loop body runs exactly once. A mode
		/// this overload does not list, such as AddPlayList, leaves result false and sets
		/// GenericError, as does any handler that returns false; with no MediaMan, Error is Failed.
		/// param must be a boxed int for RemovePlayList and a string for FileConvert, because the
		/// casts are not guarded.
		/// </summary>
		internal bool AcceptToGenricDB(GenericAcceptMode mode, object param)
		{
			this.Error = ErrorCode.NoError;
			bool result = false;

			if (this.MediaMan != null)
			{
				for (int i=0; i<1; i++)
				{
					switch (mode)
					{
						case GenericAcceptMode.Added:
							result = this.AddItemGeneric();
							break;
						case GenericAcceptMode.Deleted:
							result = this.DeleteItemGeneric();
							break;
						case GenericAcceptMode.Modified:
							result = this.ModifiedItemGeneric();
							break;
						case GenericAcceptMode.RemovePlayList:
							result = this.RemovePlayListGeneric((int)param);
							break;
						case GenericAcceptMode.FileConvert:
							result = FileConvertGenric((string)param);
							break;
						case GenericAcceptMode.SetOriginalTrackNo:
							result = SetOriginalTrackGeneric();
							break;
					}
					if (result == true) break;
				}
				if (result == false) this.Error = ErrorCode.GenericError;
			}
			else
			{
				this.Error = ErrorCode.Failed;
			}
			return result;
		}

		/// <summary>
		/// The two-parameter form adds AddPlayList, ModifiedPlayList and SetPlaylistOfTrackOrder.
		/// Each takes a playlist object ID in param1 and an order in param2. AddPlayListContinue is
		/// not handled here and reports GenericError.
		/// </summary>
		internal bool AcceptToGenricDB(GenericAcceptMode mode, object param1, object param2)
		{
			bool result = false;
			this.Error = ErrorCode.NoError;

			if (this.MediaMan != null)
			{
				for (int i=0; i<1; i++)
				{
					switch (mode)
					{
						case GenericAcceptMode.Added:
							result = this.AddItemGeneric();
							break;
						case GenericAcceptMode.Modified:
							result = this.ModifiedItemGeneric();
							break;
						case GenericAcceptMode.Deleted:
							result = this.DeleteItemGeneric();
							break;
						case GenericAcceptMode.AddPlayList:
							result = AddItemToPlayListGeneric((int)param1, (int)param2);
							break;
						case GenericAcceptMode.RemovePlayList:
							result = RemovePlayListGeneric((int)param1);
							break;
						case GenericAcceptMode.ModifiedPlayList:
							result = ModifiedPlayListGeneric((int)param1, (int)param2);
							break;
						case GenericAcceptMode.FileConvert:
							result = FileConvertGenric((string)param1);
							break;
						case GenericAcceptMode.SetOriginalTrackNo:
							result = SetOriginalTrackGeneric();
							break;
						case GenericAcceptMode.SetPlaylistOfTrackOrder:
							result = this.SetPlaylistOfTrackOrderGeneric( (int)param1, (int)param2 );
							break;
					}
					if (result == true) break;
				}
				if (result == false) this.Error = ErrorCode.GenericError;
			}
			else
			{
				this.Error = ErrorCode.Failed;
			}
			return result;
		}

		/// <summary>
		/// The three-parameter form is the only one that handles AddPlayListContinue. Its param3 is
		/// the MediaMan object ID whose playlist order this track should follow.
		/// </summary>
		internal bool AcceptToGenricDB(GenericAcceptMode mode, object param1, object param2, object param3)
		{
			bool result = false;
			this.Error = ErrorCode.NoError;

			if (this.MediaMan != null)
			{
				for (int i=0; i<1; i++)
				{
					switch (mode)
					{
						case GenericAcceptMode.Added:
							result = this.AddItemGeneric();
							break;
						case GenericAcceptMode.Modified:
							result = this.ModifiedItemGeneric();
							break;
						case GenericAcceptMode.Deleted:
							result = this.DeleteItemGeneric();
							break;
						case GenericAcceptMode.AddPlayList:
							result = AddItemToPlayListGeneric((int)param1, (int)param2);
							break;
						case GenericAcceptMode.AddPlayListContinue:
							result = AddItemContinueToPlayListGeneric((int)param1, (int)param2, (int)param3);
							break;
						case GenericAcceptMode.RemovePlayList:
							result = RemovePlayListGeneric((int)param1);
							break;
						case GenericAcceptMode.ModifiedPlayList:
							result = ModifiedPlayListGeneric((int)param1, (int)param2);
							break;
						case GenericAcceptMode.FileConvert:
							result = FileConvertGenric((string)param1);
							break;
						case GenericAcceptMode.SetOriginalTrackNo:
							result = SetOriginalTrackGeneric();
							break;
						case GenericAcceptMode.SetPlaylistOfTrackOrder:
							result = this.SetPlaylistOfTrackOrderGeneric( (int)param1, (int)param2 );
							break;
					}
					if (result == true) break;
				}
				if (result == false) this.Error = ErrorCode.GenericError;
			}
			else
			{
				this.Error = ErrorCode.Failed;
			}
			return result;
		}

		/// <summary>
		/// Registers FilePath with MediaMan when the record has a path but no GenericID; otherwise
		/// it returns true without doing anything. If MediaMan reports the file as already
		/// registered, the existing object ID is adopted. Title, artist, album, genre and track
		/// number are then pushed to the object wherever they differ, with a single UpdateObject.
		/// The object's registration time becomes CreateDate.
		/// </summary>
		private bool AddItemGeneric()
		{
			bool result = true;
			int objectID = -1;
			if ( (this.IsNull(Property.FilePath) == false) && (this.IsNull(Property.GenericID) == true) )
			{
				try
				{
					// As in FillProperty_m4a, the record's own values are supplied only for this
					// one registration and are then put back to UNKNOWN.
					this.MediaMan.SetMissingData(DiscName, Artist1, Genre);
					this.MediaMan.AddFileMetadata(this.FilePath);
					this.MediaMan.SetMissingData(VirtualPCManager.UNKNOWN, VirtualPCManager.UNKNOWN, VirtualPCManager.UNKNOWN);
					objectID = this.MediaMan.GetObjectIdByFilename(this.FilePath);
				}
				catch (COMException err)
				{
					ServerErrorCode servErr = VirtualServerControl.ConvertErrorCode(err.ErrorCode);
					if (servErr == ServerErrorCode.ERROR_METADATA_ALREADY_REGISTERED)
					{
						try
						{
							objectID = this.MediaMan.GetObjectIdByFilename(this.FilePath);
						}
						catch (COMException)
						{
							objectID = -1;
							result = false;
						}
					}
					else
					{
						objectID = -1;
						result = false;
					}
				}
				if (result == true)
				{
					this.GenericID = objectID;
					try
					{
						bool modify = false;
						if (this.MediaMan.GetObjectTitle(objectID).Equals(this.Title1) == false)
						{
							this.MediaMan.SetObjectTitle(objectID, Title1);
							modify = true;
						}
						if (this.MediaMan.GetAudioObjectArtist(objectID).Equals(this.Artist1) == false)
						{
							this.MediaMan.SetAudioObjectArtist(objectID, Artist1);
							modify = true;
						}
						if (this.MediaMan.GetObjectAlbum(objectID).Equals(this.DiscName) == false)
						{
							this.MediaMan.SetObjectAlbum(objectID, DiscName);
							modify = true;
						}
						if (this.MediaMan.GetObjectGenre(objectID).Equals(this.Genre) == false)
						{
							this.MediaMan.SetObjectGenre(objectID, Genre);
							modify = true;
						}
						if (this.MediaMan.GetAudioObjectTrackNumber(objectID) != OriginalTrackNo)
						{
							this.MediaMan.SetAudioObjectTrackNumber(objectID, OriginalTrackNo);
							modify = true;
						}
						// For PortableAlacSdk tracks, the channel count and sample rate from
						// PCFile also replace MediaMan's values when they differ. Failures in that
						// step are ignored.
						if (this.Format == (int)TrackFormat.PortableAlacSdk)
						{
							try
							{
								int ChannelNum = (int)PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_channel);
								if ( MediaMan.GetAudioObjectNrAudioChannels(objectID) != ChannelNum )
								{
									MediaMan.SetObjectAttributeValue( objectID, (int)MCGSWRAPPERLib.ATTRIBUTE.NrAudioChannels, ""+ChannelNum );
									modify = true;
								}
								int SampleRatePerSec = (int)PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_samplingRate);
								if ( MediaMan.GetAudioObjectSampleFrequency(objectID) != SampleRatePerSec )
								{
									MediaMan.SetObjectAttributeValue( objectID, (int)MCGSWRAPPERLib.ATTRIBUTE.Samplefrequency, ""+SampleRatePerSec );
									modify = true;
								}
							}
							catch (Exception) 
							{
							}
						}
						if (modify == true) MediaMan.UpdateObject(objectID);
						string regDateTime = this.MediaMan.GetObjectRegisteredDateTime(objectID);
						// A fraction of .999 in the registration time is rewritten to .000 before
						// parsing; for example, 12:00:00.999 becomes 12:00:00.000.
						DateTime newDate = DateTime.Parse(regDateTime.Replace(".999", ".000"));
						CreateDate = newDate;
					}
					catch (COMException err)
					{
						VirtualServerControl.ConvertErrorCode(err.ErrorCode);
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Inserts this track into a playlist at the 1-based position order and renumbers the other
		/// children in MediaMan so positions stay ascending. Nothing happens without a GenericID.
		/// The playlist is looked up in the cached list, and if it is missing the playlists are
		/// reread once. A playlist without a GenericID is skipped and true is returned.
		/// </summary>
		private bool AddItemToPlayListGeneric(int nPlayListID, int order)
		{
			bool retVal = true;

			if (this.IsNull(Property.GenericID) == false)
			{
				ObjectItem playList;
				playList = MusicLib.AllPlayLists.GetItemFromObjectID(nPlayListID);
				if (playList == null)
				{
					MusicLib.Reading(ObjectClass.PlayList);
					playList = MusicLib.AllPlayLists.GetItemFromObjectID(nPlayListID);
				}
				if (playList.IsNull(Property.GenericID) == false)
				{
					try
					{
						int browseSession;
						int collCount = 0;
						int objID;
						int currIndex;
						int order_result;

						ObjectCollection prArry;
						prArry = playList.ChildItems;

						this.MediaMan.SetSortAttribute((int)MCGSWRAPPERLib.MediaObjectAttribute.MOA_NONE, (int)MCGSWRAPPERLib.SortOption.SO_ASCENDING, true);
						// The browse sessions below walk the children in ascending
						// OrderOfPlaylist.
						this.MediaMan.SetSortAttribute((int)MCGSWRAPPERLib.ATTRIBUTE.OrderOfPlaylist, (int)MCGSWRAPPERLib.SortOption.SO_ASCENDING, true);
						int cleCount = prArry.Count;
						if (cleCount > 0)
						{
							objID = prArry[cleCount - 1].GenericID;
							currIndex = this.MediaMan.GetObjectPlaylistOrder(objID, playList.GenericID);
							// Int32.MaxValue marks an unset order. If the last child has one,
							// every child is renumbered 1, 2, 3 in browse order before the insert.
							if (currIndex == Int32.MaxValue)
							{
								browseSession = MediaMan.OpenBrowseSession(playList.GenericID, 0, out collCount);
								for (int i=0; i<collCount; i++)
								{
									objID = this.MediaMan.GetNextObjectId(browseSession);
									this.MediaMan.SetObjectPlaylistOrder(objID, playList.GenericID, i+1);
									this.MediaMan.UpdateObject(objID);
								}
								this.MediaMan.CloseSession(browseSession);
							}
						}
						// Appending (order equals count + 1) takes the last child's order plus
						// one, or 1 for an empty list, and leaves the others untouched.
						if ( (cleCount + 1) == order )
						{
							if (cleCount > 0)
							{
								objID = prArry[cleCount - 1].GenericID;
								currIndex = this.MediaMan.GetObjectPlaylistOrder(objID, playList.GenericID);
								order_result = currIndex + 1;
							}
							else
							{
								order_result = 1;
							}
						}
						else
						{
							order_result = order;
							objID = prArry[cleCount - 1].GenericID;
							currIndex = this.MediaMan.GetObjectPlaylistOrder(objID, playList.GenericID);
							// If the orders are not exactly 1..count, every child is renumbered
							// and a gap is left at order_result. Example: orders 1,2,4,7,9 with
							// order 3 become 1,2,4,5,6, and the new track takes 3.
							if (cleCount != currIndex)
							{
								browseSession = MediaMan.OpenBrowseSession(playList.GenericID, 0, out collCount);
								for (int i=0; i<collCount; i++)
								{
									objID = this.MediaMan.GetNextObjectId(browseSession);
									currIndex = this.MediaMan.GetObjectPlaylistOrder(objID, playList.GenericID);
									if (order_result > (i + 1))
									{
										this.MediaMan.SetObjectPlaylistOrder(objID, playList.GenericID, i + 1);
									}
									else
									{
										this.MediaMan.SetObjectPlaylistOrder(objID, playList.GenericID, i + 2);
									}
									this.MediaMan.UpdateObject(objID);
								}
								this.MediaMan.CloseSession(browseSession);
							}
							else
							{
								// With contiguous orders, children from position order_result
								// onward shift up by one. Example: orders 1..5 with order 3 browse
								// from offset 2, turning 3,4,5 into 4,5,6, and the new track takes
								// 3.
								browseSession = MediaMan.OpenBrowseSession(playList.GenericID, (order_result - 1), out collCount);
								for (int i=0; i<collCount; i++)
								{
									objID = this.MediaMan.GetNextObjectId(browseSession);
									currIndex = this.MediaMan.GetObjectPlaylistOrder(objID, playList.GenericID);
									this.MediaMan.SetObjectPlaylistOrder(objID, playList.GenericID, currIndex + 1);
									this.MediaMan.UpdateObject(objID);
								}
								this.MediaMan.CloseSession(browseSession);
							}
						}
						// The track is added and its order set only after the others have moved to
						// make room.
						this.MediaMan.AddObjectToPlaylist(playList.GenericID, GenericID);
						this.MediaMan.SetObjectPlaylistOrder(GenericID, playList.GenericID, order_result);
						this.MediaMan.UpdateObject(GenericID);
					}
					catch (COMException)
					{
						retVal = false;
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Places this track right after lastObjectID in a playlist without moving any other child.
		/// The new order is lastObjectID's order plus one, or 1 when order is 1. An unset order
		/// (Int32.MaxValue) on lastObjectID first causes the whole playlist to be renumbered. The
		/// playlist record is read straight from the database by ObjectID.
		/// </summary>
		private bool AddItemContinueToPlayListGeneric(int nPlayListID, int order, int lastObjectID)
		{

			bool retVal = true;

			if (this.IsNull(Property.GenericID) == false)
			{
				Filter filter = new Filter(PropertyID.ObjectID, FilterOp.Equal, nPlayListID);
				DataItem playList = MusicLib.GetCollectionDirect(filter, null)[0];
				if (playList.IsNull(PropertyID.GenericID) == false)
				{
					try
					{
						int objID;
						int currIndex;
						this.MediaMan.SetSortAttribute((int)MCGSWRAPPERLib.MediaObjectAttribute.MOA_NONE, (int)MCGSWRAPPERLib.SortOption.SO_ASCENDING, true);
						this.MediaMan.SetSortAttribute((int)MCGSWRAPPERLib.ATTRIBUTE.OrderOfPlaylist, (int)MCGSWRAPPERLib.SortOption.SO_ASCENDING, true);

						int order_result;
						if ( order > (1) )
						{
							currIndex = this.MediaMan.GetObjectPlaylistOrder(lastObjectID, playList.GenericID);
							if (currIndex == Int32.MaxValue)
							{
								int browseSession;
								int collCount = 0;
								browseSession = MediaMan.OpenBrowseSession(playList.GenericID, 0, out collCount);
								for (int i=0; i<collCount; i++)
								{
									objID = this.MediaMan.GetNextObjectId(browseSession);
									this.MediaMan.SetObjectPlaylistOrder(objID, playList.GenericID, i+1);
									this.MediaMan.UpdateObject(objID);
								}
								this.MediaMan.CloseSession(browseSession);
							}

							objID = lastObjectID;
							currIndex = this.MediaMan.GetObjectPlaylistOrder(objID, playList.GenericID);
							order_result = currIndex + 1;
						}
						else
						{
							order_result = 1;
						}
						this.MediaMan.AddObjectToPlaylist(playList.GenericID, GenericID);
						this.MediaMan.SetObjectPlaylistOrder(GenericID, playList.GenericID, order_result);
						this.MediaMan.UpdateObject(GenericID);
					}
					catch (COMException)
					{
						retVal = false;
					}
				}
			}
			return retVal;
		}


		/// <summary>
		/// Removes this track's object from a playlist in MediaMan. The playlist's order and
		/// keywords are read before the removal, because the title probe below may then find the
		/// playlist object gone. In that case the playlist is recreated, its title, order and
		/// keywords are restored, and the new GenericID is saved back to the database.
		/// </summary>
		private bool RemovePlayListGeneric(int nPlayListID)
		{
			bool result = true;

			if (this.IsNull(Property.GenericID) == false)
			{
				Filter filter = new Filter(PropertyID.ObjectID, FilterOp.Equal, nPlayListID);
				DataItemCollection playLists = MusicLib.GetCollectionDirect(filter, null);
				DataItem playList = playLists[0];
				if ((playList != null) && (playList.IsNull(PropertyID.GenericID) == false))
				{
					try
					{
						int order = MediaMan.GetAudioObjectOrderOfPlaylist(playList.GenericID);
						string keyword = MediaMan.GetObjectKeywords(playList.GenericID);
						MediaMan.RemoveObject(this.GenericID, playList.GenericID);
						try
						{
							// playlistが一つでも存在すれば該当オブジェクトを残す
							// Exceptionが発生しない => 見つかった(一つも紐付いているplaylistはない)
							MediaMan.GetObjectTitle(playList.GenericID);
		                } 
						catch (COMException err)
						{
							ServerErrorCode servErr = VirtualServerControl.ConvertErrorCode(err.ErrorCode);
							if (servErr == ServerErrorCode.ERROR_OBJECT_NOT_FOUND)
							{
								int objID = 0;
								int i;
								// Playlist names are tried as 0, 1, 2 and so on until one is free.
								// For example, with 0 and 1 taken the playlist is created as 2 and
								// then retitled. Any other error stops the loop with false.
								for (i=0; ; i++)
								{
									try
									{
										MediaMan.CreatePlaylist(i.ToString(), false, out objID);
										break;
									}
									catch (COMException err2)
									{
										servErr = VirtualServerControl.ConvertErrorCode(err2.ErrorCode);
										if (servErr == ServerErrorCode.ERROR_PLAYLIST_ALREADY_EXISTS)
										{
											continue;
										}
										else
										{
											result = false;
											break;
										}
									}
								}
								if (result == true)
								{
									MediaMan.SetObjectTitle(objID, playList.Title1);
									MediaMan.SetAudioObjectOrderOfPlaylist(objID, order);
									MediaMan.SetObjectKeywords(objID, keyword);
									MediaMan.UpdateObject(objID);
									playList.GenericID = objID;
									playLists.Update();
								}
							}
						}
					}
					catch (COMException)
					{
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Moves this track within a playlist from its current Order to newOrder and shifts the
		/// children in between in MediaMan. Equal orders change nothing.
		/// </summary>
		private bool ModifiedPlayListGeneric(int nPlayListID, int newOrder)
		{

			bool retVal = true;

			if (this.IsNull(Property.GenericID) == false)
			{
				Filter filter = new Filter(PropertyID.ObjectID, FilterOp.Equal, nPlayListID);
				DataItemCollection playLists = MusicLib.GetCollectionDirect(filter, null);
				DataItem playList = playLists[0];

				if (playList.IsNull(PropertyID.GenericID) == false)
				{
					try
					{
						playLists = playList.ChildItems;
						int cleCount = playLists.Count;
						int browseSession;

						int containerOrder, objID, currentOrder;

						int order_result = 0;
						int currIndex, cntIndex;
						currIndex = 0;
						this.MediaMan.SetSortAttribute((int)MCGSWRAPPERLib.MediaObjectAttribute.MOA_NONE, (int)MCGSWRAPPERLib.SortOption.SO_ASCENDING, true);
						this.MediaMan.SetSortAttribute((int)MCGSWRAPPERLib.ATTRIBUTE.OrderOfPlaylist, (int)MCGSWRAPPERLib.SortOption.SO_ASCENDING, true);
						this.MediaMan.SetMaxCount(0);

						containerOrder = this.Order;
						// Moving later. Example: orders 1..5, track at 2, newOrder 4. Browsing
						// from offset 3 gives order_result 5 from the child at 4, the child at 5
						// becomes 6, and the track takes 5, which places it fourth.
						if (containerOrder < newOrder)
						{
							if (cleCount > 0)
							{
								objID = playLists[cleCount - 1].GenericID;
								currentOrder = this.MediaMan.GetObjectPlaylistOrder(objID, playList.GenericID);
								if (currentOrder == Int32.MaxValue)
								{
									int collCount;
									browseSession = MediaMan.OpenBrowseSession(playList.GenericID, 0, out collCount);
									for (int i=0; i<collCount; i++)
									{
										objID = this.MediaMan.GetNextObjectId(browseSession);
										this.MediaMan.SetObjectPlaylistOrder(objID, playList.GenericID, i+1);
										this.MediaMan.UpdateObject(objID);
									}
									this.MediaMan.CloseSession(browseSession);
								}
							}
							if (newOrder < cleCount)
							{
								int collCount;
								browseSession = MediaMan.OpenBrowseSession(playList.GenericID, ( newOrder - 1 ), out collCount);
								cntIndex = 1;
								for (int i=0; i<collCount; i++)
								{
									objID = this.MediaMan.GetNextObjectId(browseSession);
									if (i == 0)
									{
										currIndex = this.MediaMan.GetObjectPlaylistOrder(objID, playList.GenericID);
										order_result = currIndex + 1;
									}
									else
									{
										this.MediaMan.SetObjectPlaylistOrder(objID, playList.GenericID, order_result + cntIndex);
										this.MediaMan.UpdateObject(objID);
										cntIndex ++;
									}
								}
								this.MediaMan.CloseSession(browseSession);
							}
							else
							{
								// A target at or past the end takes the last child's order plus
								// one.
								objID = playLists[cleCount - 1].GenericID;
								currIndex = this.MediaMan.GetObjectPlaylistOrder(objID, playList.GenericID);
								order_result = currIndex + 1;
							}
							this.MediaMan.SetObjectPlaylistOrder(GenericID, playList.GenericID, order_result);
							this.MediaMan.UpdateObject(GenericID);
						}
						else if (containerOrder > newOrder)
						{
							if (newOrder > 1)
							{
								int collCount;
								browseSession = MediaMan.OpenBrowseSession(playList.GenericID, (newOrder - 2), out collCount);
								cntIndex = 1;
								for (int i=0; i<=(containerOrder - newOrder); i++)
								{
									objID = this.MediaMan.GetNextObjectId(browseSession);
									if (i == 0)
									{
										currIndex = this.MediaMan.GetObjectPlaylistOrder(objID, playList.GenericID);
										order_result = currIndex + 1;
									}
									else
									{
										this.MediaMan.SetObjectPlaylistOrder(objID, playList.GenericID, order_result + cntIndex);
										this.MediaMan.UpdateObject(objID);
										cntIndex ++;
									}
								}
								this.MediaMan.CloseSession(browseSession);
							}
							else
							{
								// Moving to the front. If the first child already holds 1, the
								// first containerOrder children, this track included, shift up by
								// one before the track takes 1. Otherwise 1 is free and is taken
								// directly.
								objID = playLists[0].GenericID;
								currIndex = this.MediaMan.GetObjectPlaylistOrder(objID, playList.GenericID);
								if (currIndex == 1)
								{
									int collCount;
									browseSession = MediaMan.OpenBrowseSession(playList.GenericID, 0, out collCount);
									for (int i=0; i<=(containerOrder - newOrder); i++)
									{
										objID = this.MediaMan.GetNextObjectId(browseSession);
										currIndex = this.MediaMan.GetObjectPlaylistOrder(objID, playList.GenericID);
										this.MediaMan.SetObjectPlaylistOrder(objID, playList.GenericID, currIndex + 1);
										this.MediaMan.UpdateObject(objID);
									}
									this.MediaMan.CloseSession(browseSession);
								}
								order_result = 1;
							}
							this.MediaMan.SetObjectPlaylistOrder(GenericID, playList.GenericID, order_result);
							this.MediaMan.UpdateObject(GenericID);
						}
					}
					catch (COMException)
					{
						retVal = false;
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Pushes the record's file path, title, artist, album, genre and track number to its
		/// MediaMan object. If there is no GenericID yet, the track is registered through
		/// AddItemGeneric instead. A changed path is written to the Res attribute and committed at
		/// once. The tag fields are compared first and committed together only if any differs.
		/// Returns true without action when there is no path.
		/// </summary>
		private bool ModifiedItemGeneric()
		{
			bool result = true;
			if (this.IsNull(Property.FilePath) == false)
			{
				try
				{
					if (this.IsNull(Property.GenericID) == true)
					{
						result = this.AddItemGeneric();
						return result;
					}
					int objectId = this.GenericID;
					string objFileName = this.MediaMan.GetFilenameByObjectId(objectId);
					if (objFileName.Equals(this.FilePath) == false )
					{
						this.MediaMan.SetObjectAttributeValue(objectId, (int)MCGSWRAPPERLib.ATTRIBUTE.Res, this.FilePath);
						this.MediaMan.UpdateObject(objectId);
					}
					bool modify = false;
					if (this.MediaMan.GetObjectTitle(objectId).Equals(this.Title1) == false)
					{
						this.MediaMan.SetObjectTitle(objectId, Title1);
						modify = true;
					}
					if (this.MediaMan.GetAudioObjectArtist(objectId).Equals(this.Artist1) == false)
					{
						this.MediaMan.SetAudioObjectArtist(objectId, Artist1);
						modify = true;
					}
					if (this.MediaMan.GetObjectAlbum(objectId).Equals(this.DiscName) == false)
					{
						this.MediaMan.SetObjectAlbum(objectId, DiscName);
						modify = true;
					}
					if (this.MediaMan.GetObjectGenre(objectId).Equals(this.Genre) == false)
					{
						this.MediaMan.SetObjectGenre(objectId, Genre);
						modify = true;
					}
					if (this.MediaMan.GetAudioObjectTrackNumber(objectId) != this.OriginalTrackNo)
					{
						this.MediaMan.SetAudioObjectTrackNumber(objectId, OriginalTrackNo);
						modify = true;
					}
					if (modify == true) this.MediaMan.UpdateObject(objectId);
				}
				catch (COMException err)
				{
					ServerErrorCode servErr = VirtualServerControl.ConvertErrorCode(err.ErrorCode);
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Writes the track number unconditionally, after bringing the object's file path up to
		/// date. Without a GenericID it returns false; without a FilePath it returns true and does
		/// nothing.
		/// </summary>
		private bool SetOriginalTrackGeneric()
		{
			bool result = true;
			if (this.IsNull(Property.FilePath) == false)
			{
				try
				{
					if (this.IsNull(Property.GenericID) == true)
					{
						result = false;
						return result;
					}
					int objectId;
					string objFileName;
					objFileName = this.MediaMan.GetFilenameByObjectId(this.GenericID);
					if (objFileName.Equals(this.FilePath) == false)
					{
						this.MediaMan.SetObjectAttributeValue(this.GenericID, (int)MCGSWRAPPERLib.ATTRIBUTE.Res, this.FilePath);
						this.MediaMan.UpdateObject(this.GenericID);
					}
					objectId = this.GenericID;

					this.MediaMan.SetAudioObjectTrackNumber(objectId, OriginalTrackNo);
					this.MediaMan.UpdateObject(objectId);
				}
				catch (COMException err)
				{
					ServerErrorCode servErr = VirtualServerControl.ConvertErrorCode(err.ErrorCode);
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Sets this track's order in one playlist directly; no other child is moved. A playlist
		/// that cannot be found or has no GenericID is skipped with true.
		/// </summary>
		private bool SetPlaylistOfTrackOrderGeneric( int nPlayListID, int order )
		{
			bool retVal = true;

			if (this.IsNull(Property.GenericID) == false)
			{
				ObjectItem pls = null;
				FilterOperation filter = new FilterOperation(Property.ObjectID, Operator.Equal, nPlayListID);
				ObjectCollection objColl = this.MusicLib.GetCollectionDirect(filter, null);
				if ( objColl != null && objColl.Count > 0 )
				{
					pls = objColl[0];
				}
				if ( (pls != null) && (pls.IsNull(Property.GenericID) == false) )
				{
					try
					{
						this.MediaMan.SetObjectPlaylistOrder( this.GenericID, pls.GenericID, order );
						this.MediaMan.UpdateObject(this.GenericID);
					}
					catch (COMException)
					{
						retVal = false;
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Removes the file's metadata from MediaMan and clears the record's GenericID. It then
		/// keeps the shared artist and genre containers spelled like the track that comes first, in
		/// ObjectID order, among those whose value matches ignoring case.
		/// </summary>
		private bool DeleteItemGeneric()
		{
			bool result = true;
			if ((this.IsNull(Property.GenericID) == false) && (this.IsNull(Property.FilePath) == false))
			{
				try
				{
					this.MediaMan.RemoveFileMetadata(this.FilePath);
					this.ItemData.Properties[PropertyID.GenericID] = null;

					int browseSession, collectionCount;
					string filter, artist;
					Filter _filter = new Filter(PropertyID.Artist1, FilterOp.EqualNoCase, this.Artist1);
					SortCondition _sort = new SortCondition(PropertyID.ObjectID, true);
					DataItemCollection list = this.MusicLib.GetCollectionDirect(_filter, _sort);
					// When this track is first in its group and the next track's spelling differs,
					// the container whose title matches ignoring case is retitled to the next
					// spelling. Example: this track is ABC and the next is abc, so the container
					// ABC becomes abc.
					if ((list.Count > 1) && (list[0].ObjectID == this.ObjectID))
					{
						artist = list[1].Artist1;
						if (this.Artist1.Equals(artist) == false)
						{
							// EscapeSearchValue keeps a name that contains quotes or backslashes
							// as one quoted literal in the search string.
							filter = "dc:title = \"" + EscapeSearchValue(artist) + "\"";
							try
							{
								browseSession = MediaMan.OpenSearchSession((int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_ARTISTS, (int)MCGSWRAPPERLib.SearchOption.SO_DIRECT_CHILDREN, filter, out collectionCount);
								if (collectionCount > 0)
								{
									int objID = this.MediaMan.GetNextObjectId(browseSession);
									string objName = this.MediaMan.GetObjectTitle(objID);
									if ((objName.Equals(artist) == false) && (objName.ToLower().Equals(artist.ToLower()) == true))
									{
										this.MediaMan.SetObjectTitle(objID, artist);
										this.MediaMan.UpdateObject(objID);
									}
									this.MediaMan.CloseSession(browseSession);
								}
							}
							catch (COMException) {}
						}
					}

					string genre;
					_filter = new Filter(PropertyID.Genre, FilterOp.EqualNoCase, this.Genre);
					_sort = new SortCondition(PropertyID.ObjectID, true);
					list = this.MusicLib.GetCollectionDirect(_filter, _sort);
					if ((list.Count > 1) && (list[0].ObjectID == this.ObjectID))
					{
						genre = list[1].Genre;
						if (this.Genre.Equals(genre) == false)
						{
							filter = "dc:title = \"" + EscapeSearchValue(genre) + "\"";
							try
							{
								browseSession = MediaMan.OpenSearchSession((int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_GENRE, (int)MCGSWRAPPERLib.SearchOption.SO_DIRECT_CHILDREN, filter, out collectionCount);
								if (collectionCount > 0)
								{
									int objID = this.MediaMan.GetNextObjectId(browseSession);
									string objName = this.MediaMan.GetObjectTitle(objID);
									if ((objName.Equals(genre) == false) && (objName.ToLower().Equals(genre.ToLower()) == true))
									{
										this.MediaMan.SetObjectTitle(objID, genre);
										this.MediaMan.UpdateObject(objID);
									}
									this.MediaMan.CloseSession(browseSession);
								}
							}
							catch (COMException) {}
						}
					}
				}
				catch (COMException)
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Moves the MediaMan object to the converted file at newPath while keeping its history.
		/// Playlist memberships and orders are recorded and removed first. Play count, last play
		/// time, registration time and date are then read, before the old metadata is removed,
		/// because they belong to the object being removed. The new file is registered, its tags
		/// are pushed via ModifiedItemGeneric, saved values that are not empty are restored, and
		/// the track is re-added to each playlist at its old order.
		/// </summary>
		private bool FileConvertGenric( string newPath )
		{
			bool result = true;
			if ((this.IsNull(Property.GenericID) == false) && (this.IsNull(Property.FilePath) == false))
			{
				try
				{
					int plsCount = this.MusicLib.AllPlayLists.Count;
					ArrayList containerList = new ArrayList();
					ArrayList containerOrder = new ArrayList();
					for (int i=0; i<plsCount; i++)
					{
						PlayList pls;
						Track item;
						pls = (PlayList)this.MusicLib.AllPlayLists[i];
						// Smart playlists are skipped.
						if (pls.ClassID != ObjectClass.SmartPlayList)
						{
							item = null;
							TrackCollection col = (TrackCollection)pls.ChildItems;
							item = (Track)col.GetItemFromObjectID(this.ObjectID);
							if (item != null)
							{
								int order = this.MediaMan.GetObjectPlaylistOrder(this.GenericID, pls.GenericID);
								containerOrder.Add(order);
								result = this.RemovePlayListGeneric(pls.ObjectID);
								if (result == true)
								{
									containerList.Add(pls.GenericID);
								}
							}
						}
					}
					this.MediaMan.ResetObjectList();
					int cnt = this.MediaMan.GetAudioObjectPlayingCount(this.GenericID);
					string str = this.MediaMan.GetAudioObjectLastPlayDateTime(this.GenericID);
					string str2 = this.MediaMan.GetObjectRegisteredDateTime(this.GenericID);
					string str3 = this.MediaMan.GetObjectDate(this.GenericID);

					result = true;
					try
					{
						if ((this.IsNull(Property.GenericID) == false) && (this.IsNull(Property.FilePath) == false))
						{
							this.MediaMan.RemoveFileMetadata(this.FilePath);
						}
					}
					catch (COMException)
					{
						result = false;
					}
					if (result == true)
					{
						try
						{
							this.FilePath = newPath;
							this.MediaMan.AddFileMetadata(this.FilePath);
							this.GenericID = this.MediaMan.GetObjectIdByFilename(this.FilePath);

							ModifiedItemGeneric();
							this.MediaMan.SetAudioObjectPlayingCount(this.GenericID, cnt);
							if ( str.Equals("") == false ) this.MediaMan.SetAudioObjectLastPlayDateTime(this.GenericID, str);
							if ( str2.Equals("") == false ) this.MediaMan.SetObjectAttributeValue(this.GenericID, (int)MCGSWRAPPERLib.ATTRIBUTE.RegisterdDateTime, str2);
							if ( str3.Equals("") == false ) this.MediaMan.SetObjectDate(this.GenericID, str3);
							this.MediaMan.UpdateObject(this.GenericID);
							// A failure on one playlist is ignored so the remaining playlists are
							// still restored.
							for (int i=0; i<containerList.Count; i++)
							{
								try
								{
									this.MediaMan.AddObjectToPlaylist((int)containerList[i], this.GenericID);
									this.MediaMan.SetObjectPlaylistOrder(this.GenericID, (int)containerList[i], (int)containerOrder[i]);
									this.MediaMan.UpdateObject(this.GenericID);
								}
								catch (COMException)
								{
								}
							}
						}
						catch (System.Exception)
						{
							result = false;
						}
					}
				}
				catch (System.Exception)
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Escapes a value for a double-quoted search string. Backslashes are doubled before quotes
		/// are escaped; otherwise the backslash added before each quote would itself be doubled.
		/// Example: a"b\c becomes a\"b\\c. Null is returned unchanged.
		/// </summary>
		private static string EscapeSearchValue(string value)
		{
			if (value == null) return value;
			return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}

		public byte GetLastStringLimitOver()
		{
			return this.StringLimitOverPropertyNum;
		}


		#region Public Property

		/// <summary>
		/// True when this track is the entry at the library's CurrentTrackIndex in
		/// CurrentTrackCollection. With a readable parent ID, the collection's ParentObjectID must
		/// match as well; otherwise the collection's ParentClass must equal the class given to Set.
		/// A missing collection reads false, and an index of -1 leaves objectID at -1.
		/// </summary>
		public override bool IsCurrent
		{
			get
			{
				bool result = false;
				int objectID = -1;
				int parentID = -1;
                if (this.MusicLib.CurrentTrackCollection != null)
                {
					if (this.MusicLib.CurrentTrackIndex != -1)
					{
						objectID = this.MusicLib.CurrentTrackCollection[this.MusicLib.CurrentTrackIndex].ObjectID;
					}
                    try
                    {
                        parentID = this.ParentID;
	                }
                    catch (System.Exception) {}
                    if (parentID != -1)
                    {
                        if ((parentID == this.MusicLib.CurrentTrackCollection.ParentObjectID) &&
							(objectID == this.ObjectID))
                        {
                            result = true;
                        }
                    }
					else
					{
						if ((this.ObjectID == objectID) && (this.ParentClass == this.MusicLib.CurrentTrackCollection.ParentClass))
						{
							result = true;
						}
					}
				}
                return result;
			}
		}


		/// <summary>
		/// Reports Stopped for any track that is not current, because the player is shared; for the
		/// current track it maps the player's state. Fast-forward and rewind are split by
		/// FF_FRBackupStatus: Playing before the seek gives the Playing variant, anything else the
		/// Paused one. A stopped player reads as AMSStop, which keeps it distinct from the Stopped
		/// of a track that is not current. Exceptions read as Stopped.
		/// </summary>
		public override PlayStatus Status
		{
			get
			{
                PlayStatus result = PlayStatus.Stopped;
                try
                {
                    if (this.IsCurrent == true)
                    {
                        result = (PlayStatus)this.PCFile.GetState();
                        if (result == PlayStatus.FastForward)
                        {
                            if (this.FF_FRBackupStatus == PlayStatus.Playing)
                            {
                                result = PlayStatus.FastForwardPlaying;
                            }
                            else
                            {
                                result = PlayStatus.FastForwardPaused;
                            }
                        }
                        else if (result == PlayStatus.Rewind)
                        {
                            if (this.FF_FRBackupStatus == PlayStatus.Playing)
                            {
                                result = PlayStatus.RewindPlaying;
                            }
                            else
                            {
                                result = PlayStatus.RewindPaused;
                            }
                        }
                        else if (result == PlayStatus.Stopped)
                        {
							result = PlayStatus.AMSStop;
                        }
                    }
                }
                catch (System.Exception){}
                return result;
			}
		}
		
		/// <summary>
		/// The setter collapses doubled backslashes and silently ignores paths longer than 255
		/// characters. An empty string clears the path and every property derived from the file,
		/// and resets PlayCount to 0. The value must not be null, because Equals is called on it.
		/// </summary>
		public override string FilePath
		{
			get 
			{
				return this.ItemData.FilePath;
			}
			set 
			{
				if (value.Equals("") == false)
				{
					value = value.Replace("\\\\", "\\");
					if (value.Length <= 255)
					{
						this.ItemData.FilePath = value;
					}
				}
				else
				{
					this.ItemData.Properties[PropertyID.FilePath] = null;
					this.ItemData.Properties[PropertyID.Bitrate] = null;
					this.ItemData.Properties[PropertyID.Format] = null;
					this.ItemData.Properties[PropertyID.Codec] = null;
					this.ItemData.Properties[PropertyID.PCMSize] = null;
					this.ItemData.Properties[PropertyID.FileSize] = null;
					this.ItemData.Properties[PropertyID.PlayCount] = 0;
					this.ItemData.Properties[PropertyID.LastPlayDate] = null;
				}
			}
		}

		/// <summary>
		/// Writes are ignored here; the disc name is stored only through OriginalDiscName.
		/// </summary>
		public override string DiscName
		{
			get 
			{
				return this.ItemData.DiscName;
			}
			set 
			{
				// no op
			}
		}

		/// <summary>
		/// After CutEndSpace, an empty value is ignored. A value longer than 255 characters is cut
		/// to 255 and flag 0x02 is set. The value passes through ConvertControlCode before it is
		/// stored.
		/// </summary>
		internal string OriginalDiscName
		{
			set 
			{
				value = CutEndSpace(value);
				if (value.Equals("") == false)
				{
					string DiscName = value;
					if (value.Length > 255)
					{
						DiscName = value.Substring(0, 255);
						this.StringLimitOverPropertyNum |= 0x02;
					}
					this.ItemData.DiscName = VirtualMusicLibrary.ConvertControlCode(DiscName);
				}
			}
			get 
			{
				return this.ItemData.DiscName;
			}
		}

		/// <summary>
		/// The getter divides the stored value by 1000, while the setter stores its argument as is,
		/// so setting 180000 reads back as 180. A negative value clears the property instead.
		/// </summary>
		public override int Duration
		{
			get 
			{
				return this.ItemData.Duration / 1000;
			}
			set 
			{
				if (value >= 0)
				{
					
					this.ItemData.Duration = value;
				}
				else
				{
					this.ItemData.Properties[PropertyID.Duration] = null;
				}
			}
		}

		// private ソース内での使用に限定！
		// あるプロパティの設定，参照価値に噛める為の非Publicプロパティ
		internal virtual int OriginalDuration
		{
			// Raw stored duration, without the division by 1000. It is used where the fraction
			// matters, as in the PCM size estimate.
			get 
			{
				return this.ItemData.Duration;
			}
		}

		/// <summary>
		/// Not kept for tracks: it reads 0 and ignores writes, as does SamplingBit.
		/// </summary>
		public override int SamplingRate
		{
			get 
			{
				return 0;
			}
			set 
			{
			}
		}

		public override int SamplingBit
		{
			get 
			{
				return 0;
			}
			set 
			{
			}
		}

		/// <summary>
		/// A null value reads as 0.
		/// </summary>
		public override int Existance
		{
			get 
			{
				if (this.ItemData.IsNull(PropertyID.Existance) == true)
				{
					return 0;
				}
				else
				{
					return ItemData.Existance;
				}
			}
			set 
			{
				this.ItemData.Existance = value;
			}
		}

		/// <summary>
		/// Reads an empty string instead of null. Writes ignore empty strings, so a title cannot be
		/// cleared here. A value longer than 255 characters is cut with flag 0x01; unlike Artist1
		/// and Genre, no CutEndSpace is applied.
		/// </summary>
		public override string Title1
		{
			get 
			{
				if (IsNull(Property.Title1) == true)
				{
					return "";
				}
				else
				{
					return this.ItemData.Title1;	
				}
			}
			set 
			{
				if (value.Equals("") == false)
				{
					string Title = value;
					if (value.Length > 255)
					{
						Title = value.Substring(0, 255);
						this.StringLimitOverPropertyNum |= 0x01;
					}
					this.ItemData.Title1 = VirtualMusicLibrary.ConvertControlCode(Title);
				}
			}
		}

		/// <summary>
		/// Besides storing the value, the setter keeps MediaMan's artist container spelled like the
		/// first track, in ObjectID order, of each artist group matched ignoring case. Storing
		/// applies CutEndSpace, a 255-character cap with flag 0x04, and ConvertControlCode. Nothing
		/// happens when the value is empty or equals the stored one exactly.
		/// </summary>
		public override string Artist1
		{
			get 
			{
				return this.ItemData.Artist1;
			}
			set 
			{
				value = CutEndSpace(value);
				if (value.Equals("") == false)
				{
					string Artist = value;
					if (value.Length > 255)
					{
						Artist = value.Substring(0, 255);
						this.StringLimitOverPropertyNum |= 0x04;
					}
					if ( (this.ItemData.IsNull(PropertyID.Artist1) == true) || (this.ItemData.Artist1.Equals(Artist) == false) )
					{
						Artist = VirtualMusicLibrary.ConvertControlCode(Artist);
						if ((this.ItemData.IsNull(PropertyID.Artist1) == false) && (this.ItemData.IsNull(PropertyID.ObjectID) == false))
						{
							SortCondition sort = null;
							Filter filter = null;
							DataItemCollection list = null;
							int browseSession, collectionCount;
							string filterStr;
							// Only the case changes. If this track leads its group, the container
							// is retitled to the new spelling; for example, Abc changed to ABC
							// renames the container Abc to ABC.
							if (Artist.ToLower().Equals(this.ItemData.Artist1.ToLower()))
							{
								sort = new SortCondition(PropertyID.ObjectID, true);
								filter = new Filter(PropertyID.Artist1, FilterOp.EqualNoCase, this.ItemData.Artist1);
								list = MusicLib.GetCollectionDirect(filter, sort);
								if ((list.Count > 0) && (this.ObjectID == list[0].ObjectID))
								{
									filterStr = "dc:title = \"" + EscapeSearchValue(this.ItemData.Artist1) + "\"";
									try
									{
										browseSession = MediaMan.OpenSearchSession((int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_ARTISTS, (int)MCGSWRAPPERLib.SearchOption.SO_DIRECT_CHILDREN, filterStr, out collectionCount);
										if (collectionCount > 0)
										{
											int objID = this.MediaMan.GetNextObjectId(browseSession);
											string objName = this.MediaMan.GetObjectTitle(objID);
											if ((objName.Equals(Artist) == false) && (objName.ToLower().Equals(Artist.ToLower()) == true))
											{
												this.MediaMan.SetObjectTitle(objID, Artist);
												this.MediaMan.UpdateObject(objID);
											}
											this.MediaMan.CloseSession(browseSession);
										}
									}
									catch (COMException) {}
								}
							}
							else
							{
								// A different artist. First, if this track led its old group, the
								// container takes the next track's spelling. Then, if this track
								// comes no later than the new group's first track and the
								// spellings differ only in case, the new group's container takes
								// this track's spelling.
								sort = new SortCondition(PropertyID.ObjectID, true);
								filter = new Filter(PropertyID.Artist1, FilterOp.EqualNoCase, this.ItemData.Artist1);
								list = MusicLib.GetCollectionDirect(filter, sort);
								DataItem NewKey;
								if ((list.Count > 1) && (this.ObjectID == list[0].ObjectID))
								{
									NewKey = list[1];
									if ( this.ItemData.Artist1.Equals(NewKey.Artist1) == false)
									{
										filterStr = "dc:title = \"" + EscapeSearchValue(NewKey.Artist1) + "\"";
										try
										{
											browseSession = MediaMan.OpenSearchSession((int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_ARTISTS, (int)MCGSWRAPPERLib.SearchOption.SO_DIRECT_CHILDREN, filterStr, out collectionCount);
											if (collectionCount > 0)
											{
												int objID = this.MediaMan.GetNextObjectId(browseSession);
												string objName = this.MediaMan.GetObjectTitle(objID);
												if ((objName.Equals(NewKey.Artist1) == false) && (objName.ToLower().Equals(NewKey.Artist1.ToLower()) == true))
												{
													this.MediaMan.SetObjectTitle(objID, NewKey.Artist1);
													this.MediaMan.UpdateObject(objID);
												}
												this.MediaMan.CloseSession(browseSession);
											}
										}
										catch (COMException) {}
									}
								}
								filter = new Filter(PropertyID.Artist1, FilterOp.EqualNoCase, Artist);
								list = MusicLib.GetCollectionDirect(filter, sort);
								if (list.Count > 0)
								{
									NewKey = list[0];
									if ((this.ObjectID <= NewKey.ObjectID) && (Artist.Equals(NewKey.Artist1) == false) && ( Artist.ToLower().Equals(NewKey.Artist1.ToLower()) ))
									{
										filterStr = "dc:title = \"" + EscapeSearchValue(Artist) + "\"";
										try
										{
											browseSession = MediaMan.OpenSearchSession((int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_ARTISTS, (int)MCGSWRAPPERLib.SearchOption.SO_DIRECT_CHILDREN, filterStr, out collectionCount);
											if (collectionCount > 0)
											{
												int objID = this.MediaMan.GetNextObjectId(browseSession);
												string objName = this.MediaMan.GetObjectTitle(objID);
												if ((objName.Equals(Artist) == false) && (objName.ToLower().Equals(Artist.ToLower()) == true))
												{
													this.MediaMan.SetObjectTitle(objID, Artist);
													this.MediaMan.UpdateObject(objID);
												}
												this.MediaMan.CloseSession(browseSession);
											}
										}
										catch (COMException) {}
									}
								}
							}
						}
						// The record is updated last, so the group lookups above still see this
						// track under its old artist.
						this.ItemData.Artist1 = Artist;
					}
				}
			}
		}

		public override string Artist2
		{
			get 
			{
				return "";
			}
			set 
			{
			}
		}

		/// <summary>
		/// Applies the same container rules as Artist1, for genre containers, with a 50-character
		/// cap and flag 0x08.
		/// </summary>
		public override string Genre
		{
			get 
			{
				return this.ItemData.Genre;
			}
			set 
			{
				value = CutEndSpace(value);
				if (value.Equals("") == false)
				{
					string Genre = value;
					if (value.Length > 50)
					{
						Genre = value.Substring(0, 50);
						this.StringLimitOverPropertyNum |= 0x08;
					}
					if ( (this.ItemData.IsNull(PropertyID.Genre) == true) || (this.ItemData.Genre.Equals(Genre) == false) )
					{
						Genre = VirtualMusicLibrary.ConvertControlCode(Genre);
						if ((this.ItemData.IsNull(PropertyID.Genre) == false) && (this.ItemData.IsNull(PropertyID.ObjectID) == false))
						{
							SortCondition sort = null;
							Filter filter = null;
							DataItemCollection list = null;
							int browseSession, collectionCount;
							string filterStr;
							if (Genre.ToLower().Equals(this.ItemData.Genre.ToLower()))
							{
								sort = new SortCondition(PropertyID.ObjectID, true);
								filter = new Filter(PropertyID.Genre, FilterOp.EqualNoCase, this.ItemData.Genre);
								list = MusicLib.GetCollectionDirect(filter, sort);
								if ((list.Count > 0) && (this.ObjectID == list[0].ObjectID))
								{
									filterStr = "dc:title = \"" + EscapeSearchValue(this.ItemData.Genre) + "\"";
									try
									{
										browseSession = MediaMan.OpenSearchSession((int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_GENRE, (int)MCGSWRAPPERLib.SearchOption.SO_DIRECT_CHILDREN, filterStr, out collectionCount);
										if (collectionCount > 0)
										{
											int objID = this.MediaMan.GetNextObjectId(browseSession);
											string objName = this.MediaMan.GetObjectTitle(objID);
											if ((objName.Equals(Genre) == false) && (objName.ToLower().Equals(Genre.ToLower()) == true))
											{
												this.MediaMan.SetObjectTitle(objID, Genre);
												this.MediaMan.UpdateObject(objID);
											}
											this.MediaMan.CloseSession(browseSession);
										}
									}
									catch (COMException) {}
								}
							}
							else
							{
								sort = new SortCondition(PropertyID.ObjectID, true);
								filter = new Filter(PropertyID.Genre, FilterOp.EqualNoCase, this.ItemData.Genre);
								list = MusicLib.GetCollectionDirect(filter, sort);
								DataItem NewKey;
								if ((list.Count > 1) && (this.ObjectID == list[0].ObjectID))
								{
									NewKey = list[1];
									if ( this.ItemData.Genre.Equals(NewKey.Genre) == false)
									{
										filterStr = "dc:title = \"" + EscapeSearchValue(NewKey.Genre) + "\"";
										try
										{
											browseSession = MediaMan.OpenSearchSession((int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_GENRE, (int)MCGSWRAPPERLib.SearchOption.SO_DIRECT_CHILDREN, filterStr, out collectionCount);
											if (collectionCount > 0)
											{
												int objID = this.MediaMan.GetNextObjectId(browseSession);
												string objName = this.MediaMan.GetObjectTitle(objID);
												if ((objName.Equals(NewKey.Genre) == false) && (objName.ToLower().Equals(NewKey.Genre.ToLower()) == true))
												{
													this.MediaMan.SetObjectTitle(objID, NewKey.Genre);
													this.MediaMan.UpdateObject(objID);
												}
												this.MediaMan.CloseSession(browseSession);
											}
										}
										catch (COMException) {}
									}
								}
								filter = new Filter(PropertyID.Genre, FilterOp.EqualNoCase, Genre);
								list = MusicLib.GetCollectionDirect(filter, sort);
								if (list.Count > 0)
								{
									NewKey = list[0];
									if ( (this.ObjectID <= NewKey.ObjectID) && (Genre.Equals(NewKey.Genre) == false) && (Genre.ToLower().Equals(NewKey.Genre.ToLower())) )
									{
										filterStr = "dc:title = \"" + EscapeSearchValue(Genre) + "\"";
										try
										{
											browseSession = MediaMan.OpenSearchSession((int)MCGSWRAPPERLib.OBJECT_ID.ID_AUDIO_ALL_GENRE, (int)MCGSWRAPPERLib.SearchOption.SO_DIRECT_CHILDREN, filterStr, out collectionCount);
											if (collectionCount > 0)
											{
												int objID = this.MediaMan.GetNextObjectId(browseSession);
												string objName = this.MediaMan.GetObjectTitle(objID);
												if ((objName.Equals(Genre) == false) && (objName.ToLower().Equals(Genre.ToLower()) == true))
												{
													this.MediaMan.SetObjectTitle(objID, Genre);
													this.MediaMan.UpdateObject(objID);
												}
												this.MediaMan.CloseSession(browseSession);
											}
										}
										catch (COMException) {}
									}
								}
							}
						}
						// As with Artist1, the record is updated only after the lookups that need
						// the old genre.
						this.ItemData.Genre = Genre;
					}
				}
			}
		}

		/// <summary>
		/// A null codec reads as 0, and WMA_DRM is reported as WMF.
		/// </summary>
		public override int Codec
		{
			get 
			{
				int result = 0;
				if (this.ItemData.IsNull(PropertyID.Codec) == false)
				{
					result = ItemData.Codec;
					if (ItemData.Codec == (int)TrackCodec.WMA_DRM)
					{
						result = (int)TrackCodec.WMF;
					}
				}
				return result;
			}
			set 
			{
				this.ItemData.Codec = value;
			}
		}

		/// <summary>
		/// A null format reads as -1. A stored 0x09 reads as 0x06, and all other values pass
		/// through.
		/// </summary>
		public override int Format
		{
			get 
			{
				int result;
				if (IsNull(Property.Format) == false)
				{
					// ATRACとATRAC3plusは，区別しない
					if (ItemData.Format == 0x09)
					{
						result = 0x06;
					}
					else
					{
						result = ItemData.Format;
					}
				}
				else
				{
					result = -1;
				}
				return result;
			}
			set 
			{
				this.ItemData.Format = value;
			}
		}

		public override int Bitrate
		{
			get 
			{
				return this.ItemData.Bitrate;
			}
			set 
			{
				this.ItemData.Bitrate = value;
			}
		}

		public override int PCMSize
		{
			get 
			{
				return this.ItemData.PCMSize;
			}
			set 
			{
				this.ItemData.PCMSize = value;
			}
		}

		public override string Composer
		{
			get 
			{
				return "";
			}
			set 
			{
			}
		}

		/// <summary>
		/// Errors from the record are swallowed in both directions. A read failure gives an empty
		/// string, and empty writes are ignored.
		/// </summary>
		public override string Copyright
		{
			get 
			{
				string result = "";
				try
				{
					result = this.ItemData.Copyright;
				}
				catch (System.Exception) {}
				return result;
			}
			set 
			{
				if (value.Equals("") == false)
				{
					string copyright = value;
					try
					{
						this.ItemData.Copyright = copyright;
					}
					catch (System.Exception) {}
				}
			}
		}

		/// <summary>
		/// Cut to 255 characters without setting a limit-over flag; empty writes are ignored.
		/// </summary>
		public override string URL
		{
			get 
			{
				return this.ItemData.URL;
			}
			set 
			{
				if (value.Equals("") == false)
				{
					string URL = value;
					if (value.Length > 255)
					{
						URL = value.Substring(0, 255);
					}
					this.ItemData.URL = URL;
				}
			}
		}

		/// <summary>
		/// Not kept for tracks: it reads DateTime(0) and ignores writes, as do GarbageDate and
		/// ReleaseDate.
		/// </summary>
		public override DateTime ModifiedDate
		{
			get 
			{
				return new DateTime( 0 );
			}
			set 
			{
			}
		}

		public override DateTime GarbageDate
		{
			get 
			{
				return new DateTime( 0 );
			}
			set 
			{
			}
		}

		/// <summary>
		/// Once the track is registered, the count is read live from its MediaMan object after
		/// ResetObjectList, and a COMException reads as 0. Before registration the record's count
		/// is used. The setter writes only the record, so it has no effect on reads while a
		/// GenericID exists.
		/// </summary>
		public override int PlayCount
		{
			get 
			{
				if (this.IsNull(Property.GenericID) == false)
				{
					int result = 0;
					try
					{
						this.MediaMan.ResetObjectList();
						result = this.MediaMan.GetAudioObjectPlayingCount(this.GenericID);
	                }
					catch (COMException) {}
					return result;
				}
				else
				{
					return this.ItemData.PlayCount;
				}
			}
			set 
			{
				this.ItemData.PlayCount = value;
			}
		}

		/// <summary>
		/// Works like PlayCount. A registered track reads MediaMan's time string, parsed and
		/// converted to local time. An empty string or a COMException yields DateTime(0), which
		/// IsNull reports as null.
		/// </summary>
		public override System.DateTime LastPlayDate
		{
			get 
			{
				DateTime result = new DateTime(0);
				
				if (this.IsNull(Property.GenericID) == false)
				{
					try
					{
						this.MediaMan.ResetObjectList();
						string lastTime = this.MediaMan.GetAudioObjectLastPlayDateTime(this.GenericID);
						if (lastTime.Equals("") == false)
						{
							result = DateTime.Parse(lastTime).ToLocalTime();
						}
	                }
					catch (COMException) {}
				}
				else if (this.ItemData.IsNull(PropertyID.LastPlayDate) == false)
				{
					result = this.ItemData.LastPlayDate;
				}
				return result;
			}
			set 
			{
				this.ItemData.LastPlayDate = value;
			}
		}

		public override DateTime ReleaseDate
		{
			get 
			{ 
				return new DateTime(0);
			}
			set 
			{
			}
		}

		public override int OriginalTrackNo
		{
			get 
			{
				return this.ItemData.OriginalTrackNo;
			}
			set 
			{
				this.ItemData.OriginalTrackNo = value;
			}
		}

		public override long FileSize
		{
			get 
			{
				return this.ItemData.FileSize;
			}
			set 
			{
				this.ItemData.FileSize = value;
			}
		}
		
		/// <summary>
		/// A negative value clears the stored link instead of being stored.
		/// </summary>
		public override int GenericID
		{
			get 
			{
				return this.ItemData.GenericID;
			}
			set 
			{
				if (value >= 0)
				{
					this.ItemData.GenericID = value;
				}
				else
				{
					this.ItemData.Properties[PropertyID.GenericID] = null;
				}
			}
		}


		/// <summary>
		/// Empty writes are ignored.
		/// </summary>
		public override string CDText
		{
			get 
			{
				return this.ItemData.CDText;
			}
			set 
			{
				if (value.Equals("") == false)
				{
					this.ItemData.CDText = value;
				}
			}
		}


		/// <summary>
		/// Prefers the record's ParentID and falls back to the ID given to Set when reading it
		/// throws.
		/// </summary>
		public override int ParentID
		{
			get 
			{
				int result = this.PParentObjectID;
                try
                {
                    		result = this.ItemData.ParentID;
				}
                catch (System.Exception) {}
                return result;
			}
		}

		/// <summary>
		/// The library is asked only for parents that are not Unknown, SmartPlayList or CDDisc;
		/// tracks under those always read false.
		/// </summary>
		public override bool CutStatus
		{
			get
            {
                bool immovable = false;
                if ( (this.ParentClass != ObjectClass.Unknown) 
					&& (this.ParentClass != ObjectClass.SmartPlayList) 
					&& (this.ParentClass != ObjectClass.CDDisc) )
                {
                    if (this.MusicLib.IsCutStatus(this.ParentClass, this.ParentID, this.ObjectID) == true)
                    {
                        immovable = true;
                    }
                }
                return immovable;
			}
		}

		
		/// <summary>
		/// A null value reads as Unknown.
		/// </summary>
		public override RegistType RegistMeans
		{
            set 
			{
                this.ItemData.RegistMeans = (int)value;
            }
            get
            {
				if( ! this.IsNull( Property.RegistMeans ) )
				{
					return (RegistType)this.ItemData.RegistMeans;
				}
				return RegistType.Unknown;
            }
		}

		/// <summary>
		/// Finds the disc whose title matches DiscName ignoring case. Returns null unless exactly
		/// one disc matches; for example, two discs with the same name give null.
		/// </summary>
		public override ObjectItem ParentDisc
		{
			get
			{
				ObjectItem parent = null;
				ObjectCollection result = null;
				FilterOperation filter = new FilterOperation(Property.Title1, Operator.EqualNoCase, this.DiscName);
				result = MusicLib.AllDiscs.GetFilterCollection(filter, null);
				if (result.Count == 1)
				{
					parent = result[0];
				}
				return parent;
			}
		}

		#endregion
	}	
}
