/*
 * Plays and describes one local audio file at a time through a player COM object (OmwPCFile), and
 * a second COM object supplies the list of supported file types. Open or OpenPlay must succeed
 * before the transport calls are useful. Open checks the file by extension and format code. For
 * WMA, and for M4A when XML metadata is selected, it caches tag and stream data in a FileMetadata;
 * otherwise the property getters ask the player on each read. Each transport method returns a bool
 * and records an ErrorCode for GetLastError. Player state changes are forwarded directly to
 * subscribers, while position callbacks reach subscribers through a worker thread that StartTimer
 * and Stop gate and Exit shuts down.
 */
using System;
using System.Collections;
using System.IO;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	public class LocalFile
	{
		//Property Id
		private const int OMW_PROP_FORMAT_TYPE_ID = 4353;
		private const int OMW_PROP_PCM_AUDIO_CODEC = 4354;
		private const int OMW_PROP_CONTENT_BIT_RATE = 4355;
		private const int OMW_PROP_CONTENT_SIZE = 4356;
		private const int OMW_PROP_ORIGINAL_TRACK_NO = 4357;
		private const int OMW_PROP_M4A_CHANNELS = 4364;
		private const int OMW_PROP_PCM_SIZE = 4365;
		private const int OMW_PROP_M4A_SAMPLINGRATE = 4368;
		private const int OMW_PROP_BIT_PER_SAMPLE = 4370;
		private const int OMW_PROP_PLAY_DURATION = 4378;
		private const int OMW_PROP_OMA_IMPORT_AVAILABLE = 4379;
		private const int OMW_PROP_TITLE_NAME = 4615;
		private const int OMW_PROP_GENRE_NAME = 4616;
		private const int OMW_PROP_COPYRIGHT_INFO = 4617;
		private const int OMW_PROP_ALBUM_NAME = 4620;
		private const int OMW_PROP_ARTIST_NAME = 4624;
		private const int OMW_PROP_COMPOSER_NAME = 4627;
		private const int OMW_PROP_RELEASE_DATE = 5120;

		//Wrapper
		private McOmgWrapperLib.OmwPCFile PCFile;
		/// <summary>
		/// The delegates are kept in fields so the same instances stay attached to the COM events
		/// for the object's lifetime.
		/// </summary>
		private McOmgWrapperLib._IOmwPCFileEvents_StateChangeEventHandler StateEvent;
		private McOmgWrapperLib._IOmwPCFileEvents_PlayTimerEventHandler TimerEvent;

		//Event
		private event StatusChangeEventHandler PStatusChangeEvent;
		private event PlayTimerEventHandler PPlayTimerEvent;
		
		//Error
		private ErrorCode Error;

		//Timer
		private System.Threading.AutoResetEvent PlayTimerWaitEvent = null; 
		/// <summary>
		/// WaitEvent wakes the timer thread while it is parked in the stopped state; SendEvent
		/// wakes it when the player has delivered a new position.
		/// </summary>
		private System.Threading.AutoResetEvent PlayTimerSendEvent = null; 
		/// <summary>
		/// Stop parks the thread without ending it; Abort ends its loop for good and is never
		/// cleared.
		/// </summary>
		private bool PlayTimerStop = false;
		private bool PlayTimerAbort = false;
		System.Threading.Thread PlayTimerThread = null;

		/// <summary>
		/// Written by OnTimer on the player's callback and read later by the timer thread, so a
		/// newer callback can overwrite them before they are reported.
		/// </summary>
		private int CurrentPosition;
		private int CurrentDuration;
		private int CurrentParam;

		//Backup status
		private PlayStatus FF_FRBackupStatus;
		/// <summary>
		/// Set when the player reports Stopped, so that the next Close call is skipped once and
		/// only clears this flag.
		/// </summary>
		private bool NoClose;

		//MD Write
		MCGSWRAPPERLib.MediaManager MediaMan;			//Server's MDPlayer

		private FileMetadata Metadata;
		/// <summary>
		/// When true, every metadata getter reads Metadata instead of querying the player.
		/// </summary>
		private bool MetadataFile = false;

		/// <summary>
		/// Bitrate and duration measured by Open's generic branch, used when no cached metadata
		/// exists; duration is in milliseconds.
		/// </summary>
		private int PBitrate = 0;
		private int PDuration = 0;

		internal LocalFile(McOmgWrapperLib.OmwPCFile pcFile, MCGSWRAPPERLib.MediaManager mediaMan)
		{
			this.PCFile = pcFile;
			this.MediaMan = mediaMan;
			this.StateEvent = new McOmgWrapperLib._IOmwPCFileEvents_StateChangeEventHandler(OnState);
			this.TimerEvent = new McOmgWrapperLib._IOmwPCFileEvents_PlayTimerEventHandler(OnTimer);
			this.PCFile.StateChange += this.StateEvent;
			this.PCFile.PlayTimer += this.TimerEvent;
		}

		internal void Exit()
		{
			AbortTimer();
		}

		//GetLastError
		public ErrorCode GetLastError()
		{
			ErrorCode err = this.Error;
			// Both internal error kinds are reported to callers as Failed; NotSupported and the
			// other codes pass through unchanged.
			if(this.Error == ErrorCode.OpenMGError || this.Error == ErrorCode.GenericError)
			{
				err	= ErrorCode.Failed;
			}
			return err;
		}
		//Open
		public bool Open(string path)
		{
			this.Error = ErrorCode.NoError;
			bool ret = true;

			// Cleared first so that a failed open leaves no bitrate, duration or metadata flag
			// from the previous file.
			this.PBitrate = 0;
			this.PDuration = 0;
			this.MetadataFile = false;

			FileInfo oFile = new System.IO.FileInfo(path);
			try
			{

				string lastPath = this.PCFile.GetOpenFile((int)FileOpenMode.PlayOpen);
				// Switching files stops the player and closes both open modes; reopening the same
				// path keeps the current session.
				if(lastPath != "" && lastPath != path)
				{
					//Aleady playing other file
					//Stop
					this.PCFile.Stop();
					//Close
					this.PCFile.Close((int)FileOpenMode.BothOpen);
				}
				if(		oFile.Extension.ToLower().Equals(".wma"))
				{
					// WMA details come from a separate WMF player object, which is closed before
					// PCFile opens the file for playback.
					RenmeVex.WmfWrapper player = new RenmeVex.WmfWrapperClass();
                    try
					{
						player.Init(null,0,true);
						player.Open(path);
                        // メタ情報取得.
                        this.Metadata = new FileMetadata(path);
                        // Each tag read sits in its own try, so a missing tag leaves that field at
                        // its FileMetadata default instead of failing the open.
                        try
                        {
                            this.Metadata.Title = player.Get_title();
                        }
                        catch (Exception) { }
                        try
                        {
                            this.Metadata.Artist = player.Get_author();
                        }
                        catch (Exception) { }
                        try
                        {
                            this.Metadata.Genre = player.Get_genre();
                        }
                        catch (Exception) { }
                        try
                        {
                            this.Metadata.DiscName = player.Get_album();
                        }
                        catch (Exception) { }
                        // Bitrate, sampling and codec reads are unguarded, so any failure among
                        // them lands in the catch below and empties the metadata.
                        this.Metadata.Bitrate = player.Get_bitrate();
                        try
                        {
                            this.Metadata.OriginalTrackNo = player.Get_trackno();
                        }
                        catch (Exception) { }
						this.Metadata.SamplingBit = player.Get_samplingbits();
						this.Metadata.SamplingRate = (int)player.Get_samplingrate();
                        this.Metadata.FileSize = oFile.Length;
						this.Metadata.Channels= player.Get_channnels();
						int codec = player.Get_codec();
						// The codec value chooses the Codec and Format codes stored for the file.
						// Only codec 5 takes its duration and bitrate from GetMp3Time, which
						// returns 0 for both unless the path ends in .mp3.
						if(codec == 1)
						{
							this.Metadata.Codec = 19;
							this.Metadata.Format = 8193;
							this.Metadata.Duration = (int)player.Get_duration();
						}
						else if(codec == 5)
						{
							this.Metadata.Codec = 8;
							this.Metadata.Format = 4097;
							this.Metadata.Duration = GetMp3Time(path, player, out this.Metadata.Bitrate);
						}
						else
						{
                            this.Metadata.Codec = 14;
							this.Metadata.Format = 8193;
							this.Metadata.Duration = (int)player.Get_duration();
						}
						this.Metadata.PCMSize = (long)player.Get_pcmsize();
						player.Close();
						this.PCFile.Open(path, (int)FileOpenMode.PlayOpen);
						this.MetadataFile = true;
					}
					catch(System.Exception ex)
					{
						ret = false;
						this.MetadataFile = false;

						this.Metadata = new FileMetadata("");
					}
					finally
					{
						// Runs on success and failure alike, ending and releasing the WMF COM
						// object so it is not left to the garbage collector.
						if(player != null)
						{
							player.Exit();
							if (System.Runtime.InteropServices.Marshal.IsComObject(player)) System.Runtime.InteropServices.Marshal.ReleaseComObject(player);
						}
					}
				}
				else if(oFile.Extension.ToLower().Equals(".m4a"))
				{
					// The file is opened once in FringeOpen mode only to read its play duration; a
					// zero or negative value rejects it before playback mode is opened.
					this.PCFile.Open(path, (int)FileOpenMode.FringeOpen);
					int PlayDuration = (int)this.PCFile.GetProperty(OMW_PROP_PLAY_DURATION);
					if(0 >= PlayDuration)
					{
						//Invalid Mpeg4 File
						this.PCFile.Close((int)FileOpenMode.FringeOpen);
						throw new ApplicationException("non support file");
					}
					this.PCFile.Open(path, (int)FileOpenMode.PlayOpen);
					if(M4AInfo.Metod == GetM4AMetaMethod.XML)
					{
						//Get metadata
						string metaFile = path.Replace(@"\\", @"\");
						this.Metadata = new FileMetadata(metaFile);
						this.MetadataFile = true;
						M4AInfo.GetMetadataFrom_iTunesXml(ref this.Metadata);
						this.Metadata.Codec = 5;
						this.Metadata.Format = 8197;
						this.Metadata.Bitrate = (int)this.PCFile.GetProperty(OMW_PROP_CONTENT_BIT_RATE);
                        this.Metadata.Duration = (int)this.PCFile.GetProperty(OMW_PROP_PLAY_DURATION);
						try
						{
							//[2004/11/26] Add
							this.Metadata.Channels = (int)this.PCFile.GetProperty(OMW_PROP_M4A_CHANNELS);
							this.Metadata.SamplingRate = (int)this.PCFile.GetProperty(OMW_PROP_M4A_SAMPLINGRATE);
							// Integer math on whole seconds: 44100 Hz, 2 channels, duration 215000
							// ms gives 44100*2*2*215 = 37,926,000 bytes. Any partial second is
							// dropped.
							this.Metadata.PCMSize =  this.Metadata.SamplingRate * this.Metadata.Channels * 2 * (this.Metadata.Duration/1000);
							this.Metadata.FileSize = oFile.Length;
						}
						catch(Exception){}
					}
				}
				else
				{
					//Open For Information
					this.PCFile.Open(path, 1);
					// The format code read from the information-mode open decides which checks run
					// before the playback open.
					int format = (int)this.PCFile.GetProperty(OMW_PROP_FORMAT_TYPE_ID);
					//Check Import
					if(format == 6)
					{
						int Import = (int)this.PCFile.GetProperty(OMW_PROP_OMA_IMPORT_AVAILABLE);
						if( Import == 0)
						{
							//Not Import
							this.PCFile.Close(1);
							throw new ApplicationException("right non imported");
						}
						bool permit = this.PCFile.CheckPlayPermited(path);
						if(permit == false)
						{
							//Non Play Permited
							this.PCFile.Close(1);
							throw new ApplicationException("non play permited");
						}
					}
					else if(format == 4098)
					{
						int samplingrate = (int)this.PCFile.GetProperty(OMW_PROP_M4A_SAMPLINGRATE);
						if(0 >= samplingrate)
						{
							//Invalid Real Audio File
							this.PCFile.Close(1);
							throw new ApplicationException("non support file");
						}
					}
					else if(format == 0)
					{
						//Not Support File
						this.PCFile.Close(1);
						throw new ApplicationException("non support file");
					}
					//Open as Play
					this.PCFile.Open(path, (int)FileOpenMode.PlayOpen);
					//set Duration
					if(format == 4097)
					{
						this.PDuration = LocalFile.GetMp3Time(path, this.PCFile, out this.PBitrate);
					}
					else
					{
						this.PDuration = this.PCFile.GetDuration();
						this.PBitrate = (int)this.PCFile.GetProperty(OMW_PROP_CONTENT_BIT_RATE);
					}
				}
			}
			catch(System.Exception ex)
			{
				// Close runs before Error is set because Close resets Error to NoError. If NoClose
				// is pending, this call only clears that flag.
				this.Close();
				this.Error = ErrorCode.OpenMGError;
				ret	= false;
			}

			return ret;

		}
		/// <summary>
		/// Lighter than Open: it checks only that the file can be played and has a positive
		/// duration. It reads no bitrate or tags, and it leaves MetadataFile alone except in the
		/// WMA branch.
		/// </summary>
		public bool OpenPlay(string path)
		{
			this.Error = ErrorCode.NoError;
			bool ret = true;

			this.PBitrate = 0;
			this.PDuration = 0;

			try
			{

				string lastPath = this.PCFile.GetOpenFile((int)FileOpenMode.PlayOpen);
				if(lastPath != "" && lastPath != path)
				{
					//Aleady playing other file
					//Stop
					this.PCFile.Stop();
					//Close
					this.PCFile.Close((int)FileOpenMode.BothOpen);
				}
				FileInfo oFile = new System.IO.FileInfo(path);
				if(oFile.Extension.ToLower().Equals(".wma"))
				{
					RenmeVex.WmfWrapper player = new RenmeVex.WmfWrapperClass();
					try
					{
						player.Init(null,0,true);
						player.Open(path);
						// Despite its name, this variable holds the WMF duration; a value of zero
						// or less marks the file as unplayable.
						long bitrate = player.Get_duration();
						if(0 >= bitrate)
						{
							//Bad file
							player.Close();
							throw new ApplicationException("duration error");
						}
						player.Close();
						this.PCFile.Open(path, (int)FileOpenMode.PlayOpen);
						this.Metadata = new FileMetadata(path);
						this.MetadataFile = true;
					}
					catch(System.Exception ex)
					{
						// WMA failures are reported as NotSupported, whereas every other failure
						// in OpenPlay becomes OpenMGError.
						this.Error = ErrorCode.NotSupported;
						ret = false;
						this.Metadata = new FileMetadata("");
					}
					finally
					{
						if(player != null)
						{
							player.Exit();
							if (System.Runtime.InteropServices.Marshal.IsComObject(player)) System.Runtime.InteropServices.Marshal.ReleaseComObject(player);
						}
					}
				}
				else if(oFile.Extension.ToLower().Equals(".omg") || oFile.Extension.ToLower().Equals(".oma"))
				{
					this.PCFile.Open(path, 1);
					int format = (int)this.PCFile.GetProperty(4353);
					if(format == 6)
					{
						int import = (int)this.PCFile.GetProperty(4379);
						if(import == 0)
						{
							this.PCFile.Close(1);
							throw new ApplicationException("right non imported");
						}
						bool flag = this.PCFile.CheckPlayPermited(path);
						if(!flag)
						{
							this.PCFile.Close(1);
							throw new ApplicationException("non play permited");
						}
					}
					// The information-mode open is closed before the playback open, so only
					// PlayOpen remains held on success.
					this.PCFile.Close(1);
					this.PCFile.Open(path, (int)FileOpenMode.PlayOpen);
					if(this.PCFile.GetDuration() <= 0)
					{
						this.PCFile.Close((int)FileOpenMode.PlayOpen);
						throw new ApplicationException("duration error");
					}
				}
				else
				{
					this.PCFile.Open(path, (int)FileOpenMode.PlayOpen);
					if(this.PCFile.GetDuration() <= 0)
					{
						this.PCFile.Close((int)FileOpenMode.PlayOpen);
						throw new ApplicationException("duration error");
					}
				}
			}
			catch(System.Exception ex)
			{
				this.Error = ErrorCode.OpenMGError;
				ret	= false;
			}
			return ret;
		}
		//Play
		public bool Play()
		{
			this.Error = ErrorCode.NoError;
			bool ret = true;
			try
			{
				// From Stopped the timer thread is enabled before playback starts, so the first
				// position callback is not lost; from Paused this resumes; any other state is left
				// alone and still returns true.
				if(this.Status == PlayStatus.Stopped)
				{
					this.StartTimer(true);
					this.PCFile.Play();
				}
				else if(this.Status == PlayStatus.Paused)
				{
					this.PCFile.Unpause();
				}
			}
			catch(System.Exception ex)
			{
				this.Error = ErrorCode.OpenMGError;
				ret	= false;
			}
			return ret;
		}
		public bool Pause()
		{
			this.Error = ErrorCode.NoError;
			bool ret = true;
			try
			{
				// Toggles between Playing and Paused. From any other state it enables the timer
				// and pauses, so the file starts in the paused state.
				if(this.Status == PlayStatus.Playing)
				{
					this.PCFile.Pause();
				}
				else if(this.Status == PlayStatus.Paused)
				{
					this.PCFile.Unpause();
				}
				else
				{
					//Start Timer
					this.StartTimer(true);
					this.PCFile.Pause();
				}
			}
			catch(System.Exception ex)
			{
				this.Error = ErrorCode.OpenMGError;
				ret	= false;
			}
			return ret;
		}
		public bool Unpause()
		{
			this.Error = ErrorCode.NoError;
			bool ret = true;
			try
			{
				if(this.Status == PlayStatus.Paused)
				{
					this.PCFile.Unpause();
				}
			}
			catch(System.Exception ex)
			{
				this.Error = ErrorCode.OpenMGError;
				ret	= false;
			}
			return ret;
		}
		public bool FastForward()
		{
			this.Error = ErrorCode.NoError;
			bool ret = true;
			try
			{
				if(this.Status == PlayStatus.Playing || this.Status == PlayStatus.Paused)
				{
					// Remembers whether the seek started from Playing or Paused so Status can
					// report the matching FastForward variant.
					this.FF_FRBackupStatus = this.Status;
					this.PCFile.FastForward();
				}
			}
			catch(System.Exception ex)
			{
				this.Error = ErrorCode.OpenMGError;
				ret	= false;
			}
			return ret;
		}
		public bool Rewind()
		{
			this.Error = ErrorCode.NoError;
			bool ret = true;
			try
			{
				if(this.Status == PlayStatus.Playing || this.Status == PlayStatus.Paused)
				{
					this.FF_FRBackupStatus = this.Status;
					this.PCFile.Rewind();
				}
			}
			catch(System.Exception ex)
			{
				this.Error = ErrorCode.OpenMGError;
				ret	= false;
			}
			return ret;
		}
		public bool ReleaseFF_FR()
		{
			this.Error = ErrorCode.NoError;
			bool ret = true;
			try
			{
				// Called without checking the state; any error the player raises becomes
				// OpenMGError.
				this.PCFile.ReleaseFF_FR();
			}
			catch(System.Exception ex)
			{
				this.Error = ErrorCode.OpenMGError;
				ret	= false;
			}
			return ret;
		}
		public bool Seek(int Distance, SeekOrigin Origin)
		{
			bool ret = true;
			this.Error = ErrorCode.NoError;
			try
			{
				// The origin is passed to the player as its integer value.
				this.PCFile.Seek(Distance,(int)Origin);
			}
			catch(System.Exception ex)
			{
				this.Error = ErrorCode.OpenMGError;
				ret	= false;
			}
			return ret;
		}
		public bool Stop()
		{
			this.Error = ErrorCode.NoError;
			bool ret = true;
			try
			{
				//Stop Timer
				this.StartTimer(false);
				this.PCFile.Stop();
			}
			catch(System.Exception ex)
			{
				this.Error = ErrorCode.OpenMGError;
				ret	= false;
			}
			return ret;
		}

		//Close
		public bool Close()
		{
			this.Error = ErrorCode.NoError;
			bool ret = true;
			// After the player reports Stopped, OnState sets NoClose, so the first Close that
			// follows keeps the file open and only resets the flag.
			if(this.NoClose == false)
			{
				try
				{
					this.PCFile.Close((int)FileOpenMode.BothOpen);
					this.MetadataFile = false;
					this.Metadata = new FileMetadata("");

				}
				catch(System.Exception ex)
				{
					this.Error = ErrorCode.OpenMGError;
					ret	= false;
				}
			}
			else
			{
				this.NoClose = false;
			}
			return ret;
		}

		//GetSupportedFileExtensions
		public string[] GetSupportedFileExtensions()
		{
			string[] ret = null;

			// Parses a comma-separated list. For "mp3,wma,m4a" the loop adds "mp3", then "wma",
			// then takes "m4a" as the remainder. A list without any comma, including an empty one,
			// yields an empty array. A trailing comma adds an empty final entry.
			string suportList = this.MediaMan.GetSupportedFileTypes(2);
			ArrayList arrayList = new ArrayList();

			int startIndex = 0;
			int index = suportList.IndexOf(",",startIndex);
			while(index != -1)
			{
				arrayList.Add(suportList.Substring(startIndex,index-startIndex));
				startIndex = index+1;
				index = suportList.IndexOf(",",startIndex);
				if(index == -1)
				{
					//Last
					arrayList.Add(suportList.Substring(startIndex,suportList.Length-startIndex));
					break;
				}
			}
			if(arrayList.Count > 0)
			{
				//Create Array
				ret = new string[arrayList.Count];
				arrayList.CopyTo(0,ret,0,arrayList.Count);
				arrayList.Clear();
			}
			else
			{
				ret = new string[0];
			}
			return ret;
		}

		//Mp3 Time (millisecond)
		internal static int GetMp3Time(string path, RenmeVex.WmfWrapper player, out int bitrate)
		{
			bitrate = 0;
			FileInfo oFile = new System.IO.FileInfo(path);
			if(!oFile.Extension.ToLower().Equals(".mp3"))
			{
				return 0;
			}

			int frameCount;
			bool variableBitrate;
			double estimatedTime;
			if(LocalFile.ScanMp3Frames(path, out bitrate, out frameCount, out variableBitrate, out estimatedTime) == false)
			{
				return 0;
			}

			int time = 0;
			if(variableBitrate == false)
			{
				if(player != null)
				{
					time = LocalFile.GetWmfDuration(path, player);
				}
			}
			else
			{
				time = (int)estimatedTime;
				if(time < 1000 && player != null)
				{
					time = LocalFile.GetWmfDuration(path, player);
				}
			}
			if(frameCount > 0)
			{
				// Averages the per-frame kbps values and scales them to bits per second, with
				// integer division: 100 frames summing to 12850 give 128, then 128000.
				bitrate = bitrate / frameCount * 1000;
			}
			return time;
		}

		/// <summary>
		/// Same flow as the WMF overload, except that the duration comes from the OmwPCFile player.
		/// </summary>
		internal static int GetMp3Time(string path, McOmgWrapperLib.OmwPCFile player, out int bitrate)
		{
			bitrate = 0;
			FileInfo oFile = new System.IO.FileInfo(path);
			if(!oFile.Extension.ToLower().Equals(".mp3"))
			{
				return 0;
			}

			int frameCount;
			bool variableBitrate;
			double estimatedTime;
			if(LocalFile.ScanMp3Frames(path, out bitrate, out frameCount, out variableBitrate, out estimatedTime) == false)
			{
				return 0;
			}

			int time = 0;
			if(variableBitrate == false)
			{
				if(player != null)
				{
					time = LocalFile.GetOmwDuration(path, player);
				}
			}
			else
			{
				time = (int)estimatedTime;
				if(time < 1000 && player != null)
				{
					time = LocalFile.GetOmwDuration(path, player);
				}
			}
			if(frameCount > 0)
			{
				bitrate = bitrate / frameCount * 1000;
			}
			return time;
		}

		private static int GetWmfDuration(string path, RenmeVex.WmfWrapper player)
		{
			int duration;
			// The open URL is compared against the lowercased path. If it differs, the file is
			// opened just for this read and closed again, so the player does not stay on it.
			if(player.Get_openedURL() == null || !player.Get_openedURL().ToString().Equals(path.ToLower()))
			{
				player.Open(path);
				duration = (int)player.Get_duration();
				player.Close();
			}
			else
			{
				duration = (int)player.Get_duration();
			}
			return duration;
		}

		private static int GetOmwDuration(string path, McOmgWrapperLib.OmwPCFile player)
		{
			int duration;
			// Reopening here closes PlayOpen afterwards, so calling this for a file other than the
			// one currently playing leaves no file in playback mode.
			if(!player.GetOpenFile((int)FileOpenMode.PlayOpen).ToLower().Equals(path.ToLower()))
			{
				player.Open(path, (int)FileOpenMode.PlayOpen);
				duration = player.GetDuration();
				player.Close((int)FileOpenMode.PlayOpen);
			}
			else
			{
				duration = player.GetDuration();
			}
			return duration;
		}

		//Scan Mp3 frame headers
		private static bool ScanMp3Frames(string path, out int bitrateTotal, out int frameCount, out bool variableBitrate, out double estimatedTime)
		{
			bitrateTotal = 0;
			frameCount = 0;
			variableBitrate = false;
			estimatedTime = 0d;

			int[] bitrateTableV1 = new int[]{128, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 128};
			int[] bitrateTableV2 = new int[]{128, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160, 128};
			int[] samplingTableV1 = new int[]{44100, 48000, 32000, 44100};
			int[] samplingTableV2 = new int[]{22050, 24000, 16000, 22050};

			System.IO.FileStream stream = null;
			try
			{
				stream = System.IO.File.Open(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
			}
			catch(System.Exception)
			{
				return false;
			}

			using(stream)
			{
				byte[] header = new byte[4];
				stream.Seek(0L, System.IO.SeekOrigin.Begin);
				if(stream.Read(header, 0, 3) < 3)
				{
					return false;
				}

				//Search first sync
				stream.Seek(0L, System.IO.SeekOrigin.Begin);
				bool sync = false;
				while(stream.Read(header, 0, 1) >= 1)
				{
					if(sync == false)
					{
						if((header[0] & 0xFF) == 0xFF)
						{
							sync = true;
						}
					}
					else
					{
						if((header[0] & 0xF0) == 0xF0)
						{
							stream.Seek(-2L, System.IO.SeekOrigin.Current);
							break;
						}
						sync = false;
					}
				}

				//Read frames
				byte padding = 0;
				bool retry = false;
				int lastBitrate = -1;
				while(stream.Read(header, 0, 4) >= 4)
				{
					// On a missed header the position is shifted by one byte, depending on the
					// last padding value, and read once more. If that also fails, one final read
					// from a further adjusted position must yield a valid header, or the scan
					// stops.
					if((header[0] & 0xFF) != 0xFF)
					{
						stream.Seek(-4L, System.IO.SeekOrigin.Current);
						if(padding == 0)
						{
							stream.Seek(1L, System.IO.SeekOrigin.Current);
							padding = 1;
						}
						else
						{
							stream.Seek(-1L, System.IO.SeekOrigin.Current);
							padding = 0;
						}
						if(retry == false)
						{
							retry = true;
							continue;
						}
						stream.Seek((long)(-1 - padding), System.IO.SeekOrigin.Current);
						if(stream.Read(header, 0, 4) < 4 || (header[0] & 0xFF) != 0xFF || (header[1] & 0xF0) != 0xF0 || (header[1] & 0xFF) == 0xFF)
						{
							break;
						}
					}
					retry = false;

					int frameBitrate = 0;
					int samplingRate = 0;
					int frameSize = 0;
					// The table indexes come from bit fields of the third header byte. A second
					// byte that matches neither mask leaves frameSize at 0, which ends the scan.
					if((header[1] & 0xF8) == 0xF8)
					{
						//MPEG1
						frameBitrate = bitrateTableV1[(header[2] & 0xF0) >> 4];
						if(lastBitrate != -1 && lastBitrate != frameBitrate)
						{
							variableBitrate = true;
						}
						lastBitrate = frameBitrate;
						samplingRate = samplingTableV1[(header[2] & 0x0C) >> 2];
						padding = (byte)((header[2] & 0x02) >> 1);
						// Example: 128 kbps at 44100 Hz without padding gives 144*128*1000/44100 =
						// 417 bytes per frame.
						frameSize = 144 * frameBitrate * 1000 / samplingRate + padding;
					}
					else if((header[1] & 0xF8) == 0xF0)
					{
						//MPEG2
						frameBitrate = bitrateTableV2[(header[2] & 0xF0) >> 4];
						if(lastBitrate != -1 && lastBitrate != frameBitrate)
						{
							variableBitrate = true;
						}
						lastBitrate = frameBitrate;
						samplingRate = samplingTableV2[(header[2] & 0x0C) >> 2];
						frameSize = 72 * frameBitrate * 1000 / samplingRate + ((header[2] & 0x02) >> 1);
					}
					if(frameSize <= 0)
					{
						break;
					}
					bitrateTotal += frameBitrate;
					// Bytes divided by kbps/8 gives milliseconds: a 417-byte frame at 128 kbps
					// adds 417/16 ≈ 26.06 ms.
					estimatedTime += (double)frameSize / (double)(frameBitrate / 8);
					// Skips the rest of the frame, since its four header bytes have already been
					// read.
					stream.Seek((long)(frameSize - 4), System.IO.SeekOrigin.Current);
					frameCount++;
					// Constant-bitrate files stop after 100 frames, because their duration comes
					// from the player. A variable bitrate keeps the scan going to the end for the
					// time estimate.
					if(frameCount >= 100 && variableBitrate == false)
					{
						break;
					}
					header = new byte[4];
				}
			}
			return true;
		}

		//Propaty
		//Status
		public PlayStatus Status
		{
			get
			{
				PlayStatus ret = PlayStatus.Stopped;
				try
				{
					if(this.PCFile != null)
					{
						// The player state is mapped to PlayStatus. A fast forward or rewind is
						// split by the status saved when it began, and any failure reports
						// Stopped.
						ret = (PlayStatus) this.PCFile.GetState();

						if(ret == PlayStatus.FastForward)
						{
							if(this.FF_FRBackupStatus == PlayStatus.Playing)
							{
								ret = PlayStatus.FastForwardPlaying;
							}
							else
							{
								ret = PlayStatus.FastForwardPaused;
							}
						}
						else if(ret == PlayStatus.Rewind)
						{
							if(this.FF_FRBackupStatus == PlayStatus.Playing)
							{
								ret = PlayStatus.RewindPlaying;
							}
							else
							{
								ret = PlayStatus.RewindPaused;
							}
						}
					}
				}
				catch(System.Exception ex)
				{

				}
				return ret;

			}
		}

		//Position
		public int Position
		{
			get
			{
				int ret = 0;
				try
				{
					if(this.PCFile != null)
					{
						// Returned in the player's own units, unlike the timer event, which
						// divides by 1000; 0 when no player exists or the call fails.
						ret = this.PCFile.GetPosition();
					}
				}
				catch(System.Exception ex)
				{

				}
				return ret;

			}
		}

		//Title
		public string Title
		{
			get
			{
				string title = "";
				// This getter and those after it follow the same rule: cached metadata when
				// MetadataFile is set, otherwise a live player query, and "" or -1 on any failure.
				if(this.MetadataFile == true)
				{
					title = this.Metadata.Title;
				}
				else
				{
					try
					{
						if(this.PCFile != null)
						{
							title = (string) this.PCFile.GetProperty(OMW_PROP_TITLE_NAME);
						}
					}
					catch(System.Exception ex)
					{

					}
				}
				return title;

			}
		}
		//Artist
		public string Artist
		{
			get
			{
				string artist = "";
				if(this.MetadataFile == true)
				{
					artist = this.Metadata.Artist;
				}
				else
				{
					try
					{
						if(this.PCFile != null)
						{
							artist = (string) this.PCFile.GetProperty(OMW_PROP_ARTIST_NAME);
						}
					}
					catch(System.Exception ex)
					{

					}
				}
				return artist;

			}
		}
		//Genre
		public string Genre
		{
			get
			{
				string genre = "";
				if(this.MetadataFile == true)
				{
					genre = this.Metadata.Genre;
				}
				else
				{
					try
					{
						if(this.PCFile != null)
						{
							genre = (string) this.PCFile.GetProperty(OMW_PROP_GENRE_NAME);
						}
					}
					catch(System.Exception ex)
					{

					}
				}
				return genre;

			}
		}
		//DiscName
		public string DiscName
		{
			get
			{
				string album = "";
				if(this.MetadataFile == true)
				{
					album = this.Metadata.DiscName;
				}
				else
				{
					try
					{
						if(this.PCFile != null)
						{
							album = (string) this.PCFile.GetProperty(OMW_PROP_ALBUM_NAME);
						}
					}
					catch(System.Exception ex)
					{

					}
				}
				return album;

			}
		}
		//Composer
		public string Composer
		{
			get
			{
				string composer = "";
				if(this.MetadataFile == true)
				{
					composer = this.Metadata.Composer;
				}
				else
				{
					try
					{
						if(this.PCFile != null)
						{
							composer = (string) this.PCFile.GetProperty(OMW_PROP_COMPOSER_NAME);
						}
					}
					catch(System.Exception ex)
					{

					}
				}
				return composer;

			}
		}
		//Copyright
		public string Copyright
		{
			get
			{
				string copyright = "";
				if(this.MetadataFile == true)
				{
					copyright = this.Metadata.Copyright;
				}
				else
				{
					try
					{
						if(this.PCFile != null)
						{
							copyright = (string) this.PCFile.GetProperty(OMW_PROP_COPYRIGHT_INFO);
						}
					}
					catch(System.Exception ex)
					{

					}
				}
				return copyright;

			}
		}
		//Format
		public int Format
		{ 
			get
			{
				int format = -1;
				if(this.MetadataFile == true)
				{
					format = this.Metadata.Format;
				}
				else
				{
					try
					{
						if(this.PCFile != null)
						{
							format = (int) this.PCFile.GetProperty(OMW_PROP_FORMAT_TYPE_ID);
							//WMF Support
							if(format == 9)
							{
								format = 6;
							}
						}
					}
					catch(System.Exception ex)
					{
						// When the property query throws, a Codec value of 5 makes the format
						// 8197; otherwise it stays -1.
						if(this.Codec == 5)
						{
							//At the present, when open on the Internet Explorer, the file is Mpeg4 file.
							format = 8197;
						}
					}
				}
				return format;
			}
		}
		//FilePath
		public string FilePath
		{
			get
			{
				string path = "";
				
				if(this.MetadataFile == true)
				{
					path = this.Metadata.FilePath;
				}
				else
				{
					try
					{
						if(this.PCFile != null)
						{
							path = this.PCFile.GetOpenFile((int)FileOpenMode.PlayOpen);
						}
					}
					catch(System.Exception ex)
					{

					}
				}
				return path;
			}
		}
		//Bitrate
		public int Bitrate
		{
			get
			{
				int bitrate = -1;

				if(this.MetadataFile == true)
				{
					bitrate = this.Metadata.Bitrate;
				}
				else
				{
					//Set Before Open
					bitrate = this.PBitrate;
				}
				return bitrate;
			}
		}

		public int Codec
		{
			get
			{
				int codec = -1;
				if(this.MetadataFile == true)
				{
					codec = this.Metadata.Codec;
				}
				else
				{
					try
					{
						if(this.PCFile != null)
						{
							codec = (int) this.PCFile.GetProperty(OMW_PROP_PCM_AUDIO_CODEC);
						}
					}
					catch(System.Exception ex)
					{
					}
				}
				return codec;

			}
		}
		public int PCMSize
		{
			get
			{
				int pcmsize = -1;
				if(this.MetadataFile == true)
				{
					pcmsize = (int) this.Metadata.PCMSize;
				}
				else if(this.PCFile != null)
				{
					try
					{
						// If the player cannot give a PCM size, it is estimated from the sampling
						// rate, channels, 2 bytes per sample and Duration in seconds:
						// 44100*2*2*200 = 35,280,000.
						pcmsize = (int) this.PCFile.GetProperty(OMW_PROP_PCM_SIZE);
					}
					catch(System.Exception ex)
					{
						//[2004/11/15] Change
						try
						{
							int channels = (int) this.PCFile.GetProperty(OMW_PROP_M4A_CHANNELS);
							pcmsize = this.SamplingRate * channels*2*this.Duration;
						}
						catch(System.Exception ex2)
						{
						}
					}
				}
				return pcmsize;

			}
		}
		public int FileSize
		{
			get
			{
				int fileSize = -1;
				if(this.MetadataFile == true)
				{
					fileSize = (int) this.Metadata.FileSize;
				}
				else if(this.PCFile != null)
				{
					try
					{
						fileSize = (int)this.PCFile.GetProperty(OMW_PROP_CONTENT_SIZE);
					}
					catch(System.Exception ex)
					{
						//Omg play currently has a investigate code,
						//so that OMW_PROP_FILE_SIZE can not acquired in no play status.
						string openFile = this.PCFile.GetOpenFile((int)FileOpenMode.PlayOpen);
						if(!( openFile.Equals("") ) && System.IO.File.Exists( openFile ) )
						{
							System.IO.FileInfo info = new System.IO.FileInfo( openFile );
							fileSize = (int) info.Length;
						}
					}
				}
				return fileSize;

			}
		}
		//Duration
		public int Duration
		{ 
			get
			{
				//Second
				//(millisecond -> second)
				int duration = -1;
				try
				{
					// A cached duration of -1 counts as unknown and falls back to PDuration. Both
					// are milliseconds, truncated to whole seconds: 215900 becomes 215.
					if(this.MetadataFile  && this.Metadata.Duration != -1)
					{
						duration = this.Metadata.Duration/1000;
					}
					else
					{
						duration = this.PDuration/1000;
					}
				}
				catch(System.Exception ex)
				{

				}
				return(duration);
			}
		}
		//ReleaseDate
		public string ReleaseDate
		{
			get
			{
				string date = "";
				if(this.MetadataFile == true)
				{
					date = this.Metadata.ReleaseDate;
				}
				else
				{
					try
					{
						if(this.PCFile != null)
						{
							date = (string) this.PCFile.GetProperty(OMW_PROP_RELEASE_DATE);
						}
					}
					catch(System.Exception ex)
					{

					}
				}
				return date;

			}
		}

		public int OriginalTrackNo
		{
			get
			{
				int no = -1;
				if(this.MetadataFile == true)
				{
					no = this.Metadata.OriginalTrackNo;
				}
				else
				{
					try
					{
						if(this.PCFile != null)
						{
							no = (int) this.PCFile.GetProperty(OMW_PROP_ORIGINAL_TRACK_NO);
						}
					}
					catch(System.Exception ex)
					{

					}
				}
				return no;

			}
		}
		//SamplingRate
		public int SamplingRate
		{
			get
			{
				int rate = -1;
				if(this.MetadataFile == true)
				{
					rate = this.Metadata.SamplingRate;
				}
				else
				{
					try
					{
						if(this.PCFile != null)
						{
							rate = (int) this.PCFile.GetProperty(OMW_PROP_M4A_SAMPLINGRATE);
						}
					}
					catch(System.Exception ex)
					{

					}
				}
				return rate;
			}
		}
		//SamplingBit
		public int SamplingBit
		{
			get
			{
				int rate = -1;
				if(this.MetadataFile == true)
				{
					rate = this.Metadata.SamplingBit;
				}
				else
				{
					try
					{
						if(this.PCFile != null)
						{
							rate = (int) this.PCFile.GetProperty(OMW_PROP_BIT_PER_SAMPLE);
						}
					}
					catch(System.Exception ex)
					{

					}
				}
				return rate;
			}
		}

		/// <summary>
		/// Runs on the player's state-change callback.
		/// </summary>
		private void OnState(short status, int param)
		{
			// A Stopped report parks the timer thread and marks the next Close to be skipped,
			// before subscribers hear of the change.
			if(status == (short)PlayStatus.Stopped)
			{
				Stop();
				NoClose = true;
			}

			if(this.PStatusChangeEvent != null )
			{
				StatusChangeEventArgs args = new StatusChangeEventArgs((PlayStatus)status, param);
				this.PStatusChangeEvent(this, args);
			}
		}

		/// <summary>
		/// Stores the values in shared fields, then signals the timer thread. Repeated signals
		/// before the thread wakes merge into one, so only the latest values are reported.
		/// </summary>
		private void OnTimer(int position, int duration, int param)
		{
			this.CurrentPosition = position;
			this.CurrentDuration = duration;
			this.CurrentParam = param;

			//Get Unlock Timer Thread
			if(PlayTimerStop == false)
			{
				PlayTimerSendEvent.Set();
			}
		}

		//Timer Proc
		//----------------------------
		private void StartTimer(bool start)
		{
			// The events and the thread are created on the first start only. Later starts just
			// clear the stop flag and signal WaitEvent, which releases the thread if it is parked.
			if(start == true)
			{
				if(PlayTimerWaitEvent == null)
				{
					PlayTimerWaitEvent = new System.Threading.AutoResetEvent(false); 
				}
				if(PlayTimerSendEvent == null)
				{
					PlayTimerSendEvent = new System.Threading.AutoResetEvent(false); 
				}
				if(PlayTimerThread == null)
				{
					PlayTimerThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.PlayTimerProc));
					if(PlayTimerThread != null)
					{
						PlayTimerThread.Start(); 
					}
				}
				PlayTimerStop = false;
				PlayTimerWaitEvent.Set();
			}
			else
			{
				PlayTimerStop = true;
			}

		}

		/// <summary>
		/// Both flags are set and both events signalled, so the thread wakes whichever WaitOne it
		/// is in and sees the abort flag. If it has not ended within one second it is aborted; the
		/// events are kept.
		/// </summary>
		private void AbortTimer()
		{

			if(PlayTimerThread != null)
			{
				PlayTimerAbort = true;
				PlayTimerStop = true;
				PlayTimerWaitEvent.Set();
				PlayTimerSendEvent.Set();
				//wait thread exit
				if(PlayTimerThread.Join(1000) == false)
				{
					PlayTimerThread.Abort();
				}
				PlayTimerThread = null;
			}
		}

		private void PlayTimerProc()
		{
			while(true)
			{
				if(PlayTimerAbort == true)
				{
					break;

				}
				// When stopped, the thread blocks here until StartTimer or AbortTimer signals,
				// then checks the flags again on the next pass.
				if(PlayTimerStop == true)
				{
					PlayTimerWaitEvent.WaitOne();
				}
				else
				{
					PlayTimerSendEvent.WaitOne();
					// The flag is checked again after waking, so a Stop issued while it waited
					// drops the pending position instead of reporting it.
					if(PlayTimerStop == false)
					{
						if(this.PPlayTimerEvent != null)
						{
							// The position and duration arrive in milliseconds and are passed on
							// in seconds; 93500 becomes 93.
							PlayTimerEventArgs args = new PlayTimerEventArgs(CurrentPosition/1000, CurrentDuration/1000, CurrentParam);
							this.PPlayTimerEvent(this, args);
						}
					}
				}
			}
		}

		/// <summary>
		/// Adding a handler that is already in the invocation list does nothing, so each handler is
		/// called at most once per state change.
		/// </summary>
		public event StatusChangeEventHandler StatusChangeEvent
		{
			//MultiCast
			add
			{
				if(this.PStatusChangeEvent != null )
				{
					Delegate[] delegates = this.PStatusChangeEvent.GetInvocationList();
					for(int i = 0; i < delegates.GetLength(0); i++)
					{
						if(delegates[i] == value)
						{
							return ;
						}
					}
				}
				this.PStatusChangeEvent +=value;
			}
			remove
			{
				this.PStatusChangeEvent -=value;
			}
		}
		public event PlayTimerEventHandler PlayTimerEvent
		{
			// Same duplicate check as StatusChangeEvent, applied to timer subscribers.
			add
			{
				if(this.PPlayTimerEvent != null )
				{
					Delegate[] delegates = this.PPlayTimerEvent.GetInvocationList();
					for(int i = 0; i < delegates.GetLength(0); i++)
					{
						if(delegates[i] == value)
						{
							return ;
						}
					}
				}
				this.PPlayTimerEvent += value;
			}
			remove
			{
				this.PPlayTimerEvent -= value;
			}
		}
	}

}
