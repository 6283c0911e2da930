/*
 * Presents a DataItemSet as cached library collections and adds playback tracking, conversion
 * callbacks and supervised import folders. Supervised folders are numbered registry values under
 * the Import key, stored beside an index counter. The public Add, Delete and Modified methods
 * filter paths against those values and hand the work to one background thread,
 * AsyncSuperviseProc, which reports through SuperviseFolderEvent and notifies a folder watcher
 * over remoting. The native PC file object calls OnState and OnConvert, and StartTimer runs a
 * polling thread for position and track crossing during fast forward and rewind. Init follows
 * construction; Exit stops every thread and releases the native objects.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;
using System.Data;
using McOmgWrapperLib;
using MCGSWRAPPERLib;
using RenmeVex;
using Microsoft.Win32;
using NordaLio.MusicServer.Library.McDatabase;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
    public partial class VirtualMusicLibrary
    {
		/// <summary>
		/// Declared static readonly rather than const, so other assemblies read these limits at run
		/// time instead of compiling the values into their own code.
		/// </summary>
		public static readonly int MAX_PROFILE           = 100;
		public static readonly int MAX_TRACK             = 999;
		public static readonly int MAX_PLAYLIST_TRACK    = 100;
		public static readonly int MAX_ALBUM             = 3000;

		/// <summary>
		/// Root key of this server's settings. ImportRegKeyName below nests the supervised-folder
		/// list under it, and GetMyMusicPath and GetFolderWatcherRemotePort read values directly
		/// from it.
		/// </summary>
		const string RegKeyName            = @"SOFTWARE\Sony Corporation\Mcrew Music Server";
		const string MyMusicRegValue       = "MyMusic";
		/// <summary>
		/// Relative to the My Music folder. GetiTuneDestAudioPath appends it to GetMyMusicPath and
		/// scans that file line by line for the tag on the next line, taking the text up to the
		/// following closing string tag as the folder.
		/// </summary>
		const string iTunesPath            = "\\iTunes\\iTunes Music Library.xml";
		const string iTunesTag             = "<key>Music Folder</key><string>file://localhost/";
		/// <summary>
		/// Each key/value pair names a registry location where another application keeps its output
		/// folder, and SearchRecommendFolder collects them as recommended folders. The getters open
		/// the Sonic, SonicEMD and MusicMatch keys under LocalMachine and the Connect, Wmp and Real
		/// keys under CurrentUser.
		/// </summary>
		const string SonicRegKey           = @"SOFTWARE\Sony Corporation\OpenMG Jukebox\Database";
		const string SonicRegValue         = "PackageRootDir";
		const string SonicEMDRegKey        = @"SOFTWARE\Sony Corporation\OpenMG";
		const string SonicEMDRegValue      = "ContentRootDir";
		const string ConnectRegKey         = @"SOFTWARE\Sony Corporation\CONNECT Player\Ripping";
		const string ConnectRegValue       = "OutputDirectory";
		const string WmpRegKey             = @"Software\Microsoft\MediaPlayer\Preferences";
		const string WmpRegValue           = "CDRecordPath";
		const string MusicMatchRegKey      = @"SOFTWARE\MusicMatch\MusicMatch Jukebox\4.0\MainApp";
		const string MusicMatchRegValue    = "MusicPath";
		const string RealRegKey            = @"Software\RealNetworks\RealJukebox\1.0\Preferences";
		const string RealRegValue          = "DestAudioPath";

		/// <summary>
		/// Holds one value per supervised folder, named by a decimal number, plus the counter named
		/// by RegIndexValue. A new folder is stored under counter+1 and the counter is rewritten,
		/// so numbers only grow and deleted numbers are not reused. Every reader skips the counter
		/// value by name.
		/// </summary>
		const string ImportRegKeyName = RegKeyName + @"\Import";
		const string RegIndexValue = "index";

		/// <summary>
		/// Result of GetRemovableDiveType. IsPossibleAddFolder rejects only Floppy, so Storage and
		/// Unknown removable drives are accepted.
		/// </summary>
		enum RemovableType
		{
			Unknown  = 0,
			Floppy   = 1,
			Storage  = 2,
		}

		private event StatusChangeEventHandler PStatusChangeEvent; 
        /// <summary>
        /// The add accessor walks the current invocation list and subscribes the handler only when
        /// no equal delegate (same target and method) is already present. Subscribing twice
        /// therefore still gives one call per raise. Remove is a plain unsubscribe.
        /// </summary>
        public  event SuperviseProcEventHandler SuperviseFolderEvent
        {
            add
            {
                bool flag = false;
				if(PSuperviseFolderEvent != null)
				{
					Delegate[] delegates = PSuperviseFolderEvent.GetInvocationList();
					for(int i = 0; i < delegates.GetLength(0); i++)
					{
						if ( delegates[i] == value )
                        {
							flag = true;
							break;
						}
					}
				}
                if(!flag)
                {
					PSuperviseFolderEvent += value;
				}
            }
            remove
            {
				PSuperviseFolderEvent -= value;
            }
        } 
        /// <summary>
        /// Same duplicate-suppressing add as SuperviseFolderEvent. OnState and EndOfTrackNextPlay
        /// raise it through the private field PStatusChangeEvent.
        /// </summary>
        public  event StatusChangeEventHandler StatusChangeEvent 
        {
            add
            {
                bool flag = false;
				if(PStatusChangeEvent != null)
				{
					Delegate[] delegates = PStatusChangeEvent.GetInvocationList();
					for(int i = 0; i < delegates.GetLength(0); i++)
					{
						if ( delegates[i] == value )
                        {
							flag = true;
							break;
						}
					}
				}
                if(!flag)
                {
					PStatusChangeEvent += value;
				}
            }
            remove
            {
				PStatusChangeEvent -= value;
            }
        } 
        private event PlayTimerEventHandler      PPlayTimerEvent;
        /// <summary>
        /// Same duplicate-suppressing add. It is raised from the PlayTimerProc thread, so handlers
        /// run on that thread.
        /// </summary>
        public  event PlayTimerEventHandler PlayTimerEvent
        {
            add
            {
                bool flag = false;
				if(PPlayTimerEvent != null)
				{
					Delegate[] delegates = PPlayTimerEvent.GetInvocationList();
					for(int i = 0; i < delegates.GetLength(0); i++)
					{
						if ( delegates[i] == value )
                        {
							flag = true;
							break;
						}
					}
				}
                if(!flag)
                {
					PPlayTimerEvent += value;
				}
            }
            remove
            {
				PPlayTimerEvent -= value;
            }
        }
        private event ConvEventHandler           PConvertedEvent;
        /// <summary>
        /// Same duplicate-suppressing add. OnConvert raises it for every conversion callback, plus
        /// the OMBFinished and Finished notices.
        /// </summary>
        public  event ConvEventHandler ConvertedEvent
        {
            add
            {
                bool flag = false;
				if(PConvertedEvent != null)
				{
					Delegate[] delegates = PConvertedEvent.GetInvocationList();
					for(int i = 0; i < delegates.GetLength(0); i++)
					{
						if ( delegates[i] == value )
                        {
							flag = true;
							break;
						}
					}
				}
                if(!flag)
                {
					PConvertedEvent += value;
				}
            }
            remove
            {
				PConvertedEvent -= value;
            }
        }
		/// <summary>
		/// Backing field of SuperviseFolderEvent, raised only through SendSuperviseFolderEvent,
		/// mostly from the supervise thread.
		/// </summary>
		private event SuperviseProcEventHandler  PSuperviseFolderEvent;
	
		/// <summary>
		/// Source for every collection and direct query. When it is null, the All* properties
		/// return null and Reading and GetTracksDirect do nothing.
		/// </summary>
		private DataItemSet ItemSet;

		private OmwManager OmwMan;
		private OmwPCFile PPCFile;
		private MediaManager PMediaMan;

		/// <summary>
		/// Cached collections built on first access by the All* properties; Reading refreshes only
		/// those already built.
		/// </summary>
		private DiscCollection         PAllDisc;
		private ObjectCollection       PAllItem;
		private GroupObjectCollection  PAllArtist;
		private GroupObjectCollection  PAllGenre;
		private TrackCollection        PAllTrack;
		private ProfileCollection      PAllProfile;
		private PlayListCollection     PAllPlayList;
		private ClientCollection       PAllClient;

		/// <summary>
		/// Kept in fields so the exact delegate instances attached to the PC file object in the
		/// constructor stay referenced for the object's lifetime.
		/// </summary>
		McOmgWrapperLib._IOmwPCFileEvents_StateChangeEventHandler StateEvent;
		McOmgWrapperLib._IOmwPCFileEvents_ConvertStateEventHandler ConvertEvent;
		McOmgWrapperLib._IOmwPCFileEvents_PlayTimerEventHandler TimerEvent;

		/// <summary>
		/// Timer thread control: PlayTimerStop asks PlayTimerProc to stop reporting, PlayTimerAbort
		/// ends its loop, and PlayTimerWaitEvent wakes it when it is parked.
		/// </summary>
		private Thread PlayTimerThread;
		bool PlayTimerStop;
		bool PlayTimerAbort;
		AutoResetEvent PlayTimerWaitEvent;
		
		/// <summary>
		/// Created once on first import and attached to AllTracks.ImportEvent by ImportProc and
		/// ImportFoldersWait, routing import progress to OnImport.
		/// </summary>
		private ImportEventHandler ImportEvent;

		private SuperviseProcEventHandler SuperviseProcEvent;

		private TrackCollection	 PCurrentTracks;       // play current(useless when tracks_stop_event)
		private TrackCollection  ConvertTracks;        // convert current
		private int              PCurrentTrackIndex = -1;   // current track index; -1 before anything plays, as the callers test
	
		/// <summary>
		/// Indices into ConvertTracks, one per conversion step. OnConvert reads the entry at
		/// ConvertProcCount to learn which item a callback concerns, and replaces the array with
		/// the queued OMB indices when a second pass starts.
		/// </summary>
		private int []           ConvertIndexs;        // convert current_index
		
		private CDDBInfo         PCddb;                // cddb
		private string           PTempPath;
		/// <summary>
		/// Number of conversion callbacks completed in the current pass. It is reset by
		/// SetConvertInfo and whenever a pass ends or a second pass starts.
		/// </summary>
		private int              ConvertProcCount;
		/// <summary>
		/// Object IDs added by AddRippingCandidate. Duplicates are allowed, and
		/// RemoveRippingCandidate drops only the first match.
		/// </summary>
		private ArrayList RippingCandidateID;          // Copying Candidate
		private CutPasteInfo     PCutPaste;	
		/// <summary>
		/// ProcType, ImportPathes, DeletePathes and SuperviseProcAbort are shared between the
		/// calling thread and SuperviseProcThread: the public methods fill them, then
		/// AsyncSuperviseProc reads them. ImportProc and DeleteProc set their path array back to
		/// null when they finish.
		/// </summary>
		private SuperviseProcType ProcType;
		private Thread           SuperviseProcThread;
		private string[]         ImportPathes;		
		private string[]         DeletePathes;	
		private bool             SuperviseProcAbort;
		/// <summary>
		/// Index into ImportPathes of the folder OnImport is currently hearing about; it advances
		/// on each NoFile or Finished notice.
		/// </summary>
		private int              ImportProcCount;
		/// <summary>
		/// Most public methods reset this to NoError on entry. GetLastError therefore reflects the
		/// most recent call, or the supervise thread's outcome after it finishes.
		/// </summary>
		private ErrorCode        Error;
		/// <summary>
		/// Every LocalFile handed out by GeneralFile, kept so Exit can call Exit on each one.
		/// </summary>
		private ArrayList        LocalFileArray;
		
		/// <summary>
		/// True while EndOfTrackNextPlay is moving to the next track; exposed internally as
		/// BlockPlaySystem.
		/// </summary>
		private bool             PBlockPlaySystem;
		private WmfWrapper       PWmfWrapper;
		/// <summary>
		/// One-shot request read by PlayTimerProc. If the current track is still in a fast-forward
		/// or rewind state, it is stopped and replayed, and then the flag is cleared.
		/// </summary>
		private bool             PPlayTimerProcFFFR_Protect;
		/// <summary>
		/// Conversion settings exposed as public properties. OnConvert compares ConvFORMAT with
		/// Format.UnprotectedOMA to decide how a ConvertErr callback is reported.
		/// </summary>
		private int              PConvCODEC;
		private int              PConvFORMAT;
		private int              PConvBitrate;
		private string           PConvOutputPath;
		/// <summary>
		/// During a conversion pass, the OMB lists collect the output paths and ConvertIndexs
		/// entries of items written as UnprotectedOMA, and OnConvert uses the index list to start
		/// the second pass. ConvFilesTmp lists files deleted through ConvertTracks.DeleteFiles when
		/// conversion finishes.
		/// </summary>
		private System.Collections.ArrayList PConvIndexToOMB;
		private System.Collections.ArrayList PConvFilesToOMB;
		private System.Collections.ArrayList PConvIndexToOMA;
		private System.Collections.ArrayList PConvFilesToOMA;
		private System.Collections.ArrayList PConvFilesTmp;
		/// <summary>
		/// When true, the end of a pass with queued OMB items starts a second UnprotectedOMA pass.
		/// OnConvert clears it before starting that pass, so the pass after it finishes normally.
		/// </summary>
		private bool PomaConvert;

		/// <summary>
		/// Selects which routine AsyncSuperviseProc runs. The public folder methods set it just
		/// before they start SuperviseProcThread.
		/// </summary>
		enum SuperviseProcType
		{
			Import   = 0,
			Delete   = 1,
			ModifiedRecommend = 2,
			ModifiedFolder = 3,
		}

		/// <summary>
		/// These properties hand out and replace the live lists rather than copies, so callers that
		/// modify them change the state OnConvert works on.
		/// </summary>
		public System.Collections.ArrayList ConvFilesToOMB
		{
			get	{ return PConvFilesToOMB; }
			set	{ PConvFilesToOMB = value; }
		}

		public System.Collections.ArrayList ConvIndexToOMB
		{
			get	{ return PConvIndexToOMB; }
			set	{ PConvIndexToOMB = value; }
		}

		public System.Collections.ArrayList ConvFilesToOMA
		{
			get	{ return PConvFilesToOMA; }
			set	{ PConvFilesToOMA = value; }
		}

		public System.Collections.ArrayList ConvIndexToOMA
		{
			get	{ return PConvIndexToOMA; }
			set	{ PConvIndexToOMA = value; }
		}

		public System.Collections.ArrayList ConvFilesTmp
		{
			get	{ return PConvFilesTmp; }
			set	{ PConvFilesTmp = value; }
		}

		public int ConvCODEC
		{
			get	{ return PConvCODEC; }
			set	{ PConvCODEC = value; }
		}

		public int ConvFORMAT
		{
			get	{ return PConvFORMAT; }
			set	{ PConvFORMAT = value; }
		}

		public int ConvBitrate
		{
			get	{ return PConvBitrate; }
			set	{ PConvBitrate = value; }
		}

		public string ConvOutputPath
		{
			get	{ return PConvOutputPath; }
			set	{ PConvOutputPath = value; }
		}

		public bool OmaConvert
		{
			get	{ return PomaConvert; }
			set	{ PomaConvert = value; }
		}

		/// <summary>
		/// OpenMGError and GenericError are folded into Failed; any other code, including NoError,
		/// is returned unchanged. Reading does not reset Error.
		/// </summary>
		public ErrorCode GetLastError()
		{
			ErrorCode errorCode = Error;
			if(Error == ErrorCode.OpenMGError || Error == ErrorCode.GenericError)
			{
				errorCode = ErrorCode.Failed;
			}
			return errorCode;
		}

		/// <summary>
		/// Obtains the native PC file object from OmwMan and attaches OnState and OnConvert to its
		/// StateChange and ConvertState events, so playback and conversion callbacks can arrive
		/// from construction on. The lists are created empty here, so later Add and Count calls
		/// never meet null.
		/// </summary>
		internal VirtualMusicLibrary(DataItemSet itemSet, OmwManager omwMan, MediaManager mediaMan)
		{
			ItemSet = itemSet;
			OmwMan = omwMan;
			PMediaMan = mediaMan;
			LocalFileArray = new ArrayList();
			RippingCandidateID = new ArrayList();
			PConvIndexToOMB = new ArrayList();
			PConvFilesToOMB = new ArrayList();
			PConvIndexToOMA = new ArrayList();
			PConvFilesToOMA = new ArrayList();
			PConvFilesTmp = new ArrayList();
			PPCFile = (OmwPCFile)OmwMan.GetPcObject((int)INTERFACE_ID.ID_PCFILE);
			StateEvent = new McOmgWrapperLib._IOmwPCFileEvents_StateChangeEventHandler(OnState);
			ConvertEvent = new McOmgWrapperLib._IOmwPCFileEvents_ConvertStateEventHandler(OnConvert);
			PPCFile.StateChange += StateEvent;
			PPCFile.ConvertState += ConvertEvent;
			PWmfWrapper = new WmfWrapperClass();
			PWmfWrapper.Init(null, 0, true);
		}

		/// <summary>
		/// Appends a backslash when the temp path lacks one, e.g. C:\Temp becomes C:\Temp\ while
		/// C:\Temp\ is kept. An empty string makes Substring throw, because the start index is then
		/// -1.
		/// </summary>
		public void Init(string tempFolderPath)
		{
			Error = ErrorCode.NoError;
			if (tempFolderPath.Substring(tempFolderPath.Length-1, 1) != "\\")
			{
				tempFolderPath = tempFolderPath + "\\";
			}	
			PTempPath = tempFolderPath;		
		}

		/// <summary>
		/// Shuts down in dependency order. Conversion and asynchronous adds are aborted first, then
		/// the supervise thread is asked to stop and joined, which blocks until it ends, then the
		/// timer thread and every LocalFile are closed. Only after that is playback stopped and the
		/// COM objects released. PCFile and WmfWrapper are null afterwards.
		/// </summary>
		internal void Exit()
		{
			Error = ErrorCode.NoError;

			if (AllTracks != null)
			{
				AllTracks.AborConvert();
				AllTracks.AbortAsyncAddItems();
			}

			if (SuperviseProcThread != null)
			{
				AbortSuperviseProc();
				SuperviseProcThread.Join();
			}
		
			AbortTimer();
			for (int i=0; i < LocalFileArray.Count; i++)
			{
				((LocalFile)LocalFileArray[i]).Exit();
			}
			/* close file. */
			if( PPCFile != null )
			{
				PlayStatus omwStatus = (PlayStatus)PPCFile.GetState();
				if( omwStatus != PlayStatus.Stopped )
				{
					// Only sets PlayTimerStop; the timer thread was already ended by AbortTimer
					// above.
					StartTimer(false);
					PPCFile.Stop();
				}
				if (System.Runtime.InteropServices.Marshal.IsComObject(PPCFile)) System.Runtime.InteropServices.Marshal.ReleaseComObject(PPCFile);
				PPCFile = null;
			}	
			if (PWmfWrapper != null)
			{
				PWmfWrapper.Exit();
				if (System.Runtime.InteropServices.Marshal.IsComObject(PWmfWrapper)) System.Runtime.InteropServices.Marshal.ReleaseComObject(PWmfWrapper);
				PWmfWrapper = null;
			}
		}

		/// <summary>
		/// Refreshes every cached collection in a fixed order. Collections never accessed stay
		/// unbuilt and are filled on first access instead.
		/// </summary>
		public void Reading()
		{
			Error = ErrorCode.NoError;

			Reading(ObjectClass.Disc);
			Reading(ObjectClass.Artist);
			Reading(ObjectClass.Genre);
			Reading(ObjectClass.Track);
			Reading(ObjectClass.Profile);
			Reading(ObjectClass.PlayList);
			Reading(ObjectClass.Client);
			Reading(ObjectClass.Unknown);
		}

		/// <summary>
		/// Reloads one cached collection from ItemSet, mapping the Disc variants onto the disc
		/// collection and every playlist kind onto the playlist collection. Profiles and clients
		/// get the same sort conditions as the AllProfiles and AllClients getters, so a refresh
		/// keeps their order. Any exception is swallowed, so a failed refresh is silent.
		/// </summary>
		public void Reading(ObjectClass classID)
		{
			Error = ErrorCode.NoError;

			try
			{
				if (ItemSet != null)
				{
					switch (classID)
					{
						case ObjectClass.Disc:				
						case ObjectClass.CDDisc:
						case ObjectClass.ImportDisc:
							if (PAllDisc != null)
							{
								PAllDisc.Set(ItemSet.DiscItems);
							}
							break;
						case ObjectClass.Artist:				
							if (PAllArtist != null)
							{
								PAllArtist.Set(ItemSet.AllArtists1);
							}
							break;
						case ObjectClass.Genre:						
							if (PAllGenre != null)
							{
								PAllGenre.Set(ItemSet.AllGenres);
							}
							break;
						case ObjectClass.Track:						
							if (PAllTrack != null)
							{
								PAllTrack.Set(ItemSet.AllTracks);
							}
							break;
						case ObjectClass.Profile:						
							if (PAllProfile != null)
							{
								SortCondition sort = new SortCondition(PropertyID.Title1, true);
								DataItemCollection allDIC = ItemSet.ProfileItems.GetConditionalCollection("", sort);
								PAllProfile.Set(allDIC);
							}
							break;
						case ObjectClass.FavoritePlayList:
						case ObjectClass.SmartPlayList:
						case ObjectClass.NormalPlayList:
						case ObjectClass.PlayList:
							if (PAllPlayList != null)
							{
								PAllPlayList.Set(ItemSet.PlaylistItems);
							}
							break;
						case ObjectClass.Client:
							if (PAllClient != null)
							{
								SortCondition sort = new SortCondition(PropertyID.CreateDate, true);
								DataItemCollection allDIC = ItemSet.ClientItems.GetConditionalCollection("", sort);
								PAllClient.Set(allDIC);
							}
							break;
						case ObjectClass.Unknown:						
							if (PAllItem != null)
							{
								PAllItem.Set(ItemSet.AllItems);
							}
							break;
						default:
						    break;

					}
				}
			}
			catch(Exception)
			{
			}
		}
		/// <summary>
		/// Converts the Property value through its integer ID to a PropertyID and returns that
		/// entry's ValueType.
		/// </summary>
		public System.Type GetProprtyType(Property property)
		{
			Error = ErrorCode.NoError;

			PropertyID prop = PropertyID.GetPropertyID_FromOmgID((int)property);
			return prop.ValueType;
		}

		/// <summary>
		/// Always reports exactly one target type, the fixed value below, and returns 1.
		/// GetAvailableDstBitRates splits such a value into a codec in the low 16 bits and a format
		/// in the high 16 bits.
		/// </summary>
		public int GetAvailableDstFileTypes(out System.Array fileType)
		{
			Error = ErrorCode.NoError;
			int num = 2;
			fileType = null;
			// 作れるやつを考える
			fileType = new uint[1];
			uint file = 0x00090012;

			fileType.SetValue(file, 0);

			num = 1;
			return (num); 
		}

		/// <summary>
		/// The low 16 bits of fileType select the codec and the high 16 bits the format; e.g.
		/// 0x00050003 gives codec 3 and format 5. ATRAC3 lists three rates whatever the format, and
		/// ATRAC3plus lists six for OpenMG and ten for UnprotectedOMA. Any other combination
		/// returns 0 with bitrate left null.
		/// </summary>
		public int GetAvailableDstBitRates(uint fileType, out System.Array bitrate)
		{	
			int bitrateCount = 0;
			bitrate = null;
			Codec codec = (Codec)(fileType & 65535);
			Format format = (Format)((fileType & 4294901760) >> 16);

			Error = ErrorCode.NoError;

			switch (codec)
			{
				case Codec.ATRAC3:

					bitrateCount = 3;
					bitrate = new int[3];
					bitrate.SetValue(66000, 0);
					bitrate.SetValue(105000, 1);
					bitrate.SetValue(132000, 2);
					break;

				case Codec.ATRAC3plus:

					if(format == Format.OpenMG)
					{
						bitrateCount = 6;
						bitrate = new int[6];
						bitrate.SetValue(48000, 0);
						bitrate.SetValue(64000, 1);
						bitrate.SetValue(66000, 2);
						bitrate.SetValue(105000, 3);
						bitrate.SetValue(132000, 4);
						bitrate.SetValue(256000, 5);
						break;
					}
					else if (format == Format.UnprotectedOMA)
					{
						bitrateCount = 10;
						bitrate = new int[10];
						bitrate.SetValue(48000, 0);
						bitrate.SetValue(64000, 1);
						bitrate.SetValue(96000, 2);
						bitrate.SetValue(128000, 3);
						bitrate.SetValue(132000, 4);
						bitrate.SetValue(160000, 5);
						bitrate.SetValue(192000, 6);
						bitrate.SetValue(256000, 7);
						bitrate.SetValue(320000, 8);
						bitrate.SetValue(352000, 9);
						break;
					}
					break;
			}
			return (bitrateCount);
		}

		/// <summary>
		/// Changing the play mode is not supported. The call always fails with NotSupported, and
		/// GetPlayMode below always answers One.
		/// </summary>
		public bool SetPlayMode(PlayMode playMode) 
		{
			Error = ErrorCode.NotSupported;
			return false;
		}

		public PlayMode GetPlayMode() 
		{
			Error = ErrorCode.NoError;
			return PlayMode.One;
		}

		/// <summary>
		/// Adds one folder. It must be on an acceptable drive and must not be covered already,
		/// meaning no registered folder equals or contains it. Registered folders inside it are
		/// dropped first, since the new entry covers them. An import thread is then started and the
		/// path recorded under the next counter number while the import is still running. A covered
		/// or unacceptable folder returns false without setting Error.
		/// </summary>
		public bool AddSuperviseFolder(string folderPath)
		{
			bool res = true;
			Error = ErrorCode.NoError;
			string[] folderPathes = new string[1];
			int keyID;
			int[] keyIDs = null;
			folderPathes[0] = folderPath;

			if(!IsPossibleAddFolder(folderPath))
			{
				return false;
			}

			if(!CheckRelationSuperviseFolder(folderPath, RelationType.EqualOrParent, out keyID))
			{
				int count;
				// Each child removal sends the folder watcher a Delete for that path and deletes
				// its registry value.
				if ((count = CheckRelationSuperviseFolder(folderPath, RelationType.Child, out keyIDs)) > 0)
				{
					for (int i = 0; i < count; i++)
					{
						DeleteSuperviseFolder(keyIDs[i]);
					}
				}

				try
				{
					// ImportFolders returns true as soon as the thread starts. It returns false
					// while an earlier supervise thread is still running, and then nothing is
					// written to the registry.
					if (res = ImportFolders(folderPathes)) 
					{
						RegistryKey key = Registry.LocalMachine.OpenSubKey(ImportRegKeyName, true);
					
						if (key != null)
						{
							// The stored counter is the last number used; e.g. with index 4 the
							// path is written as value "5" and the counter becomes 5. A missing
							// counter value makes the cast throw, which the catch below absorbs,
							// leaving the folder unrecorded.
							int index = (int)key.GetValue(RegIndexValue) + 1;
							// The stored form drops one trailing backslash and collapses doubled
							// backslashes, e.g. D:\Music\ becomes D:\Music.
							// CheckRelationSuperviseFolder normalizes the same way before
							// comparing.
							if (!folderPath.Equals(""))
							{
								if (folderPath.Substring(folderPath.Length-1, 1) == "\\")
								{
									folderPath = folderPath.Substring(0, folderPath.Length - 1);
								}
								folderPath = folderPath.Replace(@"\\", @"\");
							}
							key.SetValue(index.ToString(), folderPath);
							key.SetValue(RegIndexValue, index);
							key.Close();
						}
					}
				}
				catch(Exception)
				{
				}
			}
			else
			{
				res = false;
			}
			return res;
		}

		/// <summary>
		/// Adds several folders as one import. Each acceptable, uncovered path is compared with
		/// those accepted earlier in the call. A path equal to or inside an accepted one is
		/// dropped, and a path containing one replaces it, so D:\Music\A then D:\Music leaves only
		/// D:\Music. Registered folders inside an accepted path are removed, the survivors imported
		/// on one thread and each recorded under its own counter number. Returns false when nothing
		/// survives or the registry write throws.
		/// </summary>
		public bool AddSuperviseFolder(string[] folderPathes)
		{
			bool res = true;
			Error = ErrorCode.NoError;
			int keyID;
			int[] keyIDs = null;
			string[] tmpEnables = null;
			int count;
			ArrayList enables = new ArrayList();				
			int i, j;
			bool next = false;
			ImportPathes = null;

			if (folderPathes == null || folderPathes.Length == 0)
			{
				Error = ErrorCode.InvalidArg;
				return false;
			}

			for (i = 0; i < folderPathes.Length; i++)
			{
				next = false;
				if(IsPossibleAddFolder(folderPathes[i]))
				{
					if(!CheckRelationSuperviseFolder(folderPathes[i], RelationType.EqualOrParent, out keyID))
					{
						for (j = 0; j < enables.Count; j++)
						{
							string target = (string)enables[j];
							// CheckFolderRelation(target, path) answers how the already accepted
							// target relates to the new path: Parent means the target contains it,
							// and Child means the new path contains the target.
							RelationType relation = CheckFolderRelation(target, folderPathes[i]);
							if (relation == RelationType.Equal || relation == RelationType.Parent)
							{
								next = true;
								break;
							}
							else if (relation == RelationType.Child)
							{
								enables[j] = folderPathes[i];
								next = true;
								break;
							}

						}

						if (!next)
						{
							// Registered folders nested inside the new path are removed from the
							// registry before it is added, so this call does not leave both a
							// folder and a registered child of it.
							if ((count = CheckRelationSuperviseFolder(folderPathes[i], RelationType.Child, out keyIDs)) > 0)
							{
								for (j = 0; j < count; j++)
								{
									DeleteSuperviseFolder(keyIDs[j]);
								}
							}
							enables.Add(folderPathes[i]);
						}
					}
				}
			}

			if (enables.Count > 0)
			{
				tmpEnables = new string[enables.Count];
				enables.CopyTo(0, tmpEnables, 0, enables.Count);
			}

			if (tmpEnables != null)
			{
				if (res = ImportFolders(tmpEnables)) 
				{
					try
					{
						RegistryKey key = Registry.LocalMachine.OpenSubKey(ImportRegKeyName, true);
				
						if (key != null)
						{
							for (i = 0; i < tmpEnables.Length; i++)
							{                                                        
								// The counter is reread and rewritten for every path, so the
								// folders get consecutive numbers in array order.
								int index = (int)key.GetValue(RegIndexValue) + 1;
								string regPath = tmpEnables[i];
								if (!regPath.Equals(""))
								{
									if (regPath.Substring(regPath.Length-1, 1) == "\\")
									{
										regPath = regPath.Substring(0, regPath.Length - 1);
									}
									regPath = regPath.Replace(@"\\", @"\");
								}
								key.SetValue(index.ToString(), regPath);
								key.SetValue(RegIndexValue, index);					
							}
							key.Close();
						}
					}
					catch(Exception)
					{
						res = false;
					}
				}
			}
			else
			{
				res = false;
			}
			return res;
		}

		/// <summary>
		/// Variant used by ModifiedRecommendSuperviseFolder. It filters and records folders like
		/// AddSuperviseFolder(string[]), but only prepares ImportPathes through ImportFoldersWait
		/// and leaves the caller to start the thread. It reads DeletePathes, so
		/// DeleteSuperviseFolderWait has to run first.
		/// </summary>
		private bool AddSuperviseFolderWait(string[] folderPathes)
		{
			bool res = true;
			Error = ErrorCode.NoError;
			int keyID;
			int[] keyIDs = null;
			string[] tmpEnables = null;
			int count;
			ArrayList enables = new ArrayList();				
			int i, j;
			bool next = false;
			ImportPathes = null;

			if (folderPathes == null || folderPathes.Length == 0)
			{
				Error = ErrorCode.InvalidArg;
				return false;
			}

			for (i = 0; i < folderPathes.Length; i++)
			{
				next = false;
				if(IsPossibleAddFolder(folderPathes[i]))
				{
					if(!CheckRelationSuperviseFolder(folderPathes[i], RelationType.EqualOrParent, out keyID))
					{
						for (j = 0; j < enables.Count; j++)
						{
							string target = (string)enables[j];
							RelationType relation = CheckFolderRelation(target, folderPathes[i]);
							if (relation == RelationType.Equal || relation == RelationType.Parent)
							{
								next = true;
								break;
							}
							else if (relation == RelationType.Child)
							{
								enables[j] = folderPathes[i];
								next = true;
								break;
							}

						}

						if (!next)
						{
							if ((count = CheckRelationSuperviseFolder(folderPathes[i], RelationType.Child, out keyIDs)) > 0)
							{
								for (j = 0; j < count; j++)
								{
									DeleteSuperviseFolder(keyIDs[j]);
								}
							}
							enables.Add(folderPathes[i]);
						}
					}
					else
					{
						// An already covered path is still imported when it equals, or lies
						// inside, a folder being removed in the same batch, because DeleteProc
						// removes that covering entry and keeps existing tracks under re-added
						// folders.
						if (DeletePathes != null && DeletePathes.Length != 0)
						{
							for(j = 0; j < DeletePathes.Length; j++)
							{
								RelationType relation = CheckFolderRelation(folderPathes[i], DeletePathes[j]);
								if (relation == RelationType.Equal || relation == RelationType.Child)
								{
									enables.Add(folderPathes[i]);
								}
							}
						}

					}
				}
			}

			if (enables.Count > 0)
			{
				tmpEnables = new string[enables.Count];
				enables.CopyTo(0, tmpEnables, 0, enables.Count);
			}

			if (tmpEnables != null)
			{
				// Registry values are written here, before the ModifiedRecommend thread has
				// imported anything.
				if (res = ImportFoldersWait(tmpEnables)) 
				{
					try
					{
						RegistryKey key = Registry.LocalMachine.OpenSubKey(ImportRegKeyName, true);
				
						if (key != null)
						{
							for (i = 0; i < tmpEnables.Length; i++)
							{                                                        
								int index = (int)key.GetValue(RegIndexValue) + 1;
								string regPath = tmpEnables[i];
								if (!regPath.Equals(""))
								{
									if (regPath.Substring(regPath.Length-1, 1) == "\\")
									{
										regPath = regPath.Substring(0, regPath.Length - 1);
									}
									regPath = regPath.Replace(@"\\", @"\");
								}
								key.SetValue(index.ToString(), regPath);
								key.SetValue(RegIndexValue, index);					
							}
							key.Close();
						}
					}
					catch(Exception)
					{
						res = false;
					}
				}
			}
			else
			{
				res = false;
			}
			return res;
		}

		/// <summary>
		/// Schedules removal of registered folders. It fails with Failed while a supervise thread
		/// is alive, keeps only paths that match a registered entry after case and backslash
		/// normalization, and starts a Delete thread on those. DeleteProc removes the registry
		/// entries only after their tracks have been handled. Returns false when no path matched.
		/// </summary>
		public bool DeleteSuperviseFolder(string[] folderPathes)
		{
			int count;
			bool res = true;       
			Error = ErrorCode.NoError;
			DeletePathes = null;

			if (folderPathes == null || folderPathes.Length == 0)
			{
				Error = ErrorCode.InvalidArg;
				return false;
			}

			if (SuperviseProcThread != null)
			{
				// Any state other than Stopped or Aborted counts as busy, including a thread that
				// is running or blocked.
				if (SuperviseProcThread.ThreadState != ThreadState.Stopped
				 && SuperviseProcThread.ThreadState != ThreadState.Aborted)
				{
					Error = ErrorCode.Failed;
					return false;
				}
			}

			ArrayList delete = new ArrayList();
			for (int i = 0; i < folderPathes.Length; i++)
			{
				if(CheckRelationSuperviseFolder(folderPathes[i], RelationType.Equal, out count))
				{
					delete.Add(folderPathes[i]);
				}
			}

			if (delete.Count > 0)
			{
				DeletePathes = new string[delete.Count];
				delete.CopyTo(0, DeletePathes, 0, delete.Count);
				ProcType = SuperviseProcType.Delete;
				SuperviseProcThread = new System.Threading.Thread(new System.Threading.ThreadStart(AsyncSuperviseProc));
				SuperviseProcThread.Name = "Delete Thread";
				SuperviseProcThread.Start();
			}
			else
			{
				res = false;
			}
			return res;
		}

		/// <summary>
		/// Same validation as DeleteSuperviseFolder(string[]), but it only fills DeletePathes;
		/// ModifiedRecommendSuperviseFolder starts the thread afterwards.
		/// </summary>
		private bool DeleteSuperviseFolderWait(string[] folderPathes)
		{
			int count;
			bool res = true;       
			Error = ErrorCode.NoError;
			DeletePathes = null;

			if (folderPathes == null || folderPathes.Length == 0)
			{
				Error = ErrorCode.InvalidArg;
				return false;
			}

			if (SuperviseProcThread != null)
			{
				if (SuperviseProcThread.ThreadState != ThreadState.Stopped
				 && SuperviseProcThread.ThreadState != ThreadState.Aborted)
				{
					Error = ErrorCode.Failed;
					return false;
				}
			}

			ArrayList delete = new ArrayList();
			for (int i = 0; i < folderPathes.Length; i++)
			{
				if(CheckRelationSuperviseFolder(folderPathes[i], RelationType.Equal, out count))
				{
					delete.Add(folderPathes[i]);
				}
			}

			if (delete.Count > 0)
			{
				DeletePathes = new string[delete.Count];
				delete.CopyTo(0, DeletePathes, 0, delete.Count);
			}
			else
			{
				res = false;
			}
			return res;
		}

		/// <summary>
		/// Removes one registered folder by its number after telling the folder watcher Delete for
		/// its path. Returns false only when the Import key cannot be opened. Exceptions, such as a
		/// number with no value, are swallowed and true is returned.
		/// </summary>
		private bool DeleteSuperviseFolder(int keyID)
		{       
			bool res = true;

			try
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(ImportRegKeyName, true);
			
				if (key != null)
				{
					RemoteSendEvent((string)key.GetValue(keyID.ToString()),
									false);
					key.DeleteValue(keyID.ToString());
					key.Close();
				}
				else
				{
					res = false;
				}
			}
			catch(Exception)
			{
			}

			return res;
		}

		/// <summary>
		/// Applies the On/Off choices from GetRecommendFolder. Off paths go through
		/// DeleteSuperviseFolderWait first and On paths through AddSuperviseFolderWait second; the
		/// order matters because the add step reads DeletePathes. Entries with any other flag, such
		/// as OnGray, are ignored. If either step has work, one ModifiedRecommend thread runs
		/// DeleteProc and then ImportProc.
		/// </summary>
		public bool ModifiedRecommendSuperviseFolder(SuperviseFolderInfo[] folder)
		{
			bool res = false;
			bool bDelete = false;
			bool bAdd = false;
            Error = ErrorCode.NoError;
			string[] tmpFolderPathes = null;
			ArrayList addFolderPathes = new ArrayList();
			ArrayList deleteFolderPathes = new ArrayList();
			SuperviseFolderInfo sfi;
			if (SuperviseProcThread != null)
			{
				if (SuperviseProcThread.ThreadState != ThreadState.Stopped
				 && SuperviseProcThread.ThreadState != ThreadState.Aborted)
				{
					Error = ErrorCode.Failed;
					return res;
				}
			}

			if (folder == null || folder.Length == 0)
			{
				Error = ErrorCode.InvalidArg;
				return res;
			}

			// Cleared so paths left from an earlier call cannot leak into this batch when one side
			// is empty.
			ImportPathes = null;
			DeletePathes = null;

			for (int i = 0; i < folder.Length; i++)
			{
				sfi = folder[i];
				if (sfi.Flag == SuperviseFlag.On)
				{
					addFolderPathes.Add(sfi.Path);
				}
				else if (sfi.Flag == SuperviseFlag.Off)
				{
					deleteFolderPathes.Add(sfi.Path);
				}
			}

			if (deleteFolderPathes.Count > 0)
			{
				tmpFolderPathes = new string[deleteFolderPathes.Count];
				deleteFolderPathes.CopyTo(0, tmpFolderPathes, 0, deleteFolderPathes.Count);
				bDelete = DeleteSuperviseFolderWait(tmpFolderPathes);
			}

			if (addFolderPathes.Count > 0)
			{
				tmpFolderPathes = new string[addFolderPathes.Count];
				addFolderPathes.CopyTo(0, tmpFolderPathes, 0, addFolderPathes.Count);
				bAdd = AddSuperviseFolderWait(tmpFolderPathes);
			}

			if (bAdd || bDelete)
			{
				ProcType = SuperviseProcType.ModifiedRecommend;
				SuperviseProcThread = new System.Threading.Thread(new System.Threading.ThreadStart(AsyncSuperviseProc));
				SuperviseProcThread.Name = "Modified Recommend Thread";
				SuperviseProcThread.Start();
				res = true;
			}
			else
			{
				res = false;
			}

			return res;
		}

		/// <summary>
		/// Rescans folders registered exactly as given. Only matching paths become ImportPathes,
		/// and the ModifiedFolder thread removes tracks whose files vanished, then reimports. No
		/// match gives InvalidArg.
		/// </summary>
		public bool ModifiedSuperviseFolder(string[] directoryPath)
		{
            Error = ErrorCode.NoError;

			if (directoryPath == null || directoryPath.Length == 0)
			{
				Error = ErrorCode.InvalidArg;
				return false;
			}

			if (SuperviseProcThread != null)
			{
				if (SuperviseProcThread.ThreadState != ThreadState.Stopped
				 && SuperviseProcThread.ThreadState != ThreadState.Aborted)
				{
					Error = ErrorCode.Failed;
					return false;
				}
			}

			int count;
			ArrayList enables = new ArrayList();
			int i;
			for (i = 0; i < directoryPath.Length; i++)
			{
				if (CheckRelationSuperviseFolder(directoryPath[i], RelationType.Equal, out count))
				{
					enables.Add(directoryPath[i]);
				}
			}
			
			if (enables.Count == 0)
			{
				Error = ErrorCode.InvalidArg;
				return false;
			}

			string[] targetPath = new string[enables.Count];
			enables.CopyTo(0, targetPath, 0, enables.Count);
			
			ImportPathes = targetPath;

			ProcType = SuperviseProcType.ModifiedFolder;
			SuperviseProcThread = new System.Threading.Thread(new System.Threading.ThreadStart(AsyncSuperviseProc));
			SuperviseProcThread.Name = "Modified Thread";
			SuperviseProcThread.Start();

			return true;
		}

		/// <summary>
		/// Returns one entry per recommended folder. A folder contained by a registered folder gets
		/// OnGray with that entry's number, a folder registered as is gets On with its own number,
		/// and any other gets Off with -1. The parent test runs first, so a nested folder reports
		/// OnGray even if also registered. An exception leaves the remaining entries null while
		/// count is still returned.
		/// </summary>
		public int GetRecommendFolder(out SuperviseFolderInfo[] folder)
		{
			string[] recommendPath = null;
            Error = ErrorCode.NoError;
			int keyID;
			int count = SearchRecommendFolder(out recommendPath);			
			folder = null;

			if (count > 0)
			{
				folder = new SuperviseFolderInfo[count];
				try
				{
					for (int i = 0; i < count; i++)
					{
						if (CheckRelationSuperviseFolder(recommendPath[i], RelationType.Parent, out keyID))
						{
							folder[i] = new SuperviseFolderInfo(keyID, recommendPath[i], true, SuperviseFlag.OnGray);
						}
						else if (CheckRelationSuperviseFolder(recommendPath[i], RelationType.Equal, out keyID))
						{
							folder[i] = new SuperviseFolderInfo(keyID, recommendPath[i], true, SuperviseFlag.On);
						}
						else
						{
							folder[i] = new SuperviseFolderInfo(-1, recommendPath[i], true, SuperviseFlag.Off);
						}
					}
				}
				catch(Exception)
				{
				}
			}
			return count;
		}

		/// <summary>
		/// Lists every registered folder: recommended folders come first, then the user's own, each
		/// group sorted by ascending number with QuickSort. A value whose name is not a number is
		/// skipped by the catch. With no Import key the result is 0 and folder stays null; with an
		/// empty key, folder is an empty array.
		/// </summary>
		public int GetSuperviseFolder(out SuperviseFolderInfo[] folder)
		{
			ArrayList UserFolder = new ArrayList();
			ArrayList UserFolderSort = new ArrayList();
			SuperviseFolderInfo sfi;
			#region Init
			Error = ErrorCode.NoError;
			RegistryKey key = Registry.LocalMachine.OpenSubKey(ImportRegKeyName);		
			folder = null;
			string path;
			int count = 0;
			#endregion
		
			if (key != null)
			{
				string[] valueNames = key.GetValueNames();
			
				for (int i = 0; i < valueNames.Length; i++)
				{
					if (!valueNames[i].Equals(RegIndexValue))
					{
						try
						{
							path = (string)key.GetValue(valueNames[i]);
							if (!IsRecommendFolder(path))
							{
								sfi = new SuperviseFolderInfo(Convert.ToInt32(valueNames[i]),
													 path,
													 false,
													 SuperviseFlag.On);
								UserFolder.Add(sfi);
							}
							else
							{
								sfi = new SuperviseFolderInfo(Convert.ToInt32(valueNames[i]),
													 path,
													 true,
													 SuperviseFlag.On);
								UserFolderSort.Add(sfi);
							}
						}
						catch(Exception)
						{
						}
					}
				}
				QuickSort(0, UserFolderSort.Count - 1, ref UserFolderSort);
				QuickSort(0, UserFolder.Count - 1, ref UserFolder);
				UserFolderSort.AddRange(UserFolder);
				count = UserFolderSort.Count;
				folder = new SuperviseFolderInfo[count];
				UserFolderSort.CopyTo(0, folder, 0, count);
			}
			return count;
		}

		/// <summary>
		/// Only raises the abort flag polled by the supervise loops and stops the asynchronous add.
		/// It does not wait for the thread to end; Exit does that by joining.
		/// </summary>
		public bool AbortSuperviseProc()
		{   
            Error = ErrorCode.NoError;
			SuperviseProcAbort = true;
			if (AllTracks != null)
			{
				AllTracks.AbortAsyncAddItems();
			}
			return true;
		}
		/// <summary>
		/// Exact, case-sensitive comparison against SearchRecommendFolder's list, whose entries
		/// carry no trailing backslash.
		/// </summary>
		private bool IsRecommendFolder(string path)
		{
			bool res = false;
            Error = ErrorCode.NoError;
			string[] recommendPath = null;
			int count = SearchRecommendFolder(out recommendPath);

			for (int i = 0; i < count; i++)
			{
				if (path.Equals(recommendPath[i]))
				{
					res = true;
					break;
				}
			}
			return res;
		}

		/// <summary>
		/// Accepts a folder unless its attributes read as -1, or its drive is a CD-ROM, remote,
		/// unknown or rootless drive, or a removable drive identified as floppy. A root that
		/// matches none of the logical drives is accepted. Drive roots are compared lower-cased
		/// after collapsing doubled backslashes.
		/// </summary>
		private bool IsPossibleAddFolder(string path)
		{
			bool result = true;
			string rootPath = Directory.GetDirectoryRoot(path);
			DirectoryInfo di = new DirectoryInfo(path);
			
			if (di.Attributes == (FileAttributes)(-1))
			{
				result = false;
				return result;
			}

			string root = rootPath.Replace(@"\\", @"\").ToLower();
			string drive;
			DriveType driveType;
			string[] drives = Environment.GetLogicalDrives();
			foreach (string fixedDrive in drives)
			{			
				drive = fixedDrive.Replace(@"\\", @"\").ToLower();	
				if (root.Equals(drive))
				{
					driveType = DriveWatcher.GetDriveTypeEx(root);
					if (driveType == DriveType.CDROM
					 || driveType == DriveType.NoRootDir
					 || driveType == DriveType.Unknown
					 || driveType == DriveType.Remote)
					{
						result = false;
						break;
					}
					else if (driveType == DriveType.Removable)
					{						
						if (GetRemovableDiveType(rootPath) == RemovableType.Floppy)
						{
							result = false;
							break;
						}
					}
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Looks up \DosDevices\X: under SYSTEM\MountedDevices (e.g. E:\ becomes \DosDevices\E:).
		/// It decodes the binary value as UTF-16 text and searches it case-insensitively for
		/// floppy, then storage. A missing value makes the decoding throw, which the catch turns
		/// into Unknown.
		/// </summary>
		RemovableType GetRemovableDiveType(string drivePath)
		{
			RegistryKey key = null;
			RemovableType type = RemovableType.Unknown;

			string regKeyPath = @"SYSTEM\MountedDevices";
			drivePath = drivePath.Replace("\\", "");
			byte[] bData = null;
			string text;
			string driveID = @"\DosDevices\" + drivePath.ToUpper();
			
			try
			{
				key = Registry.LocalMachine.OpenSubKey(regKeyPath);
				if (key != null)
				{
					bData = (byte[])key.GetValue(driveID);
					text = System.Text.Encoding.Unicode.GetString(bData);
					if (text.ToLower().IndexOf("floppy") != -1) 
					{
						type = RemovableType.Floppy;
					}
					else if (text.ToLower().IndexOf("storage") != -1)
					{
						type = RemovableType.Storage;
					}
					key.Close();
				}
			}
			catch(Exception)
			{
			}
			return type;
		}

		/// <summary>
		/// Raises SuperviseFolderEvent on the calling thread. For supervise work that is
		/// SuperviseProcThread, so handlers run on that background thread.
		/// </summary>
		void SendSuperviseFolderEvent(int procCount, int maxCount, string path, NotifySuperviseProc code, ErrorCode error)
		{
			SuperviseProcEventArgs superviseProcEventArgs = new SuperviseProcEventArgs(procCount,
																						maxCount,
																						path,
																						code,
																						error);
            if(PSuperviseFolderEvent != null)
            {
                PSuperviseFolderEvent(this, superviseProcEventArgs);
            }
		}
		/// <summary>
		/// Sorts SuperviseFolderInfo entries by ascending KeyID in place. The middle element is the
		/// pivot, moved aside to left, and entries whose KeyID is not above it are swapped to the
		/// front. E.g. keys 3,1,2 take pivot 1, giving 1,3,2, and the right part 3,2 then sorts to
		/// 1,2,3. An empty list passes right = -1 and does nothing.
		/// </summary>
		private void QuickSort(int left, int right, ref ArrayList sorts)
		{
			if (left < right)
			{
				int x; int j;
				SuperviseFolderInfo work; SuperviseFolderInfo sx;
				int middle = (left + right) / 2;
				x = ((SuperviseFolderInfo)sorts[middle]).KeyID;
				sx = (SuperviseFolderInfo)sorts[middle];
				sorts[middle] = sorts[left];
       
				int i = left;

				for (j = (left + 1); j <= right; j++)
				{
					if (x >= ((SuperviseFolderInfo)sorts[j]).KeyID)
					{
						++i;
						work = (SuperviseFolderInfo)sorts[i];
						sorts[i] = sorts[j];
						sorts[j] = work;
					}
				}
       
				sorts[left] = sorts[i];
				sorts[i] = sx;
				QuickSort(left, i - 1, ref sorts);
				QuickSort(i + 1, right, ref sorts);
			}
		}
		/// <summary>
		/// Returns the number of the first registered folder in the given relation to path, tested
		/// from the entry's side. Parent means the registered folder contains path, Child means
		/// path contains it, and EqualOrParent accepts either equality or containment. Both sides
		/// are lower-cased, lose one trailing backslash and have doubled backslashes collapsed.
		/// Returns false with keyID -1 when nothing matches or the key is missing; an unreadable or
		/// non-numeric value is skipped.
		/// </summary>
		internal bool CheckRelationSuperviseFolder(string path, RelationType type, out int keyID)
		{
			RegistryKey key = null;
			bool isTarget = false;
			string target = path.ToLower();
			if (!target.Equals(""))
			{
				if (target.Substring(target.Length-1, 1) == "\\")
				{
					target = target.Substring(0, target.Length - 1);
				}
				target = target.Replace(@"\\", @"\");
			}
			
			keyID = -1;
			key = Registry.LocalMachine.OpenSubKey(ImportRegKeyName);
		
			if (key != null)
			{
				string[] valueNames = key.GetValueNames();

				if (valueNames != null)
				{
					string enable;
					RelationType relation;
					for (int i = 0; i < valueNames.Length; i++)
					{
						if (isTarget)
						{
							break;
						}
						if (!valueNames[i].Equals(RegIndexValue))
						{
							try
							{
								enable = ((string)key.GetValue(valueNames[i])).ToLower();
								if (!enable.Equals(""))
								{
									if (enable.Substring(enable.Length-1, 1) == "\\")
									{
										enable = enable.Substring(0, enable.Length - 1);
									}
									enable = enable.Replace(@"\\", @"\");
								}
								switch (type)
								{
									case RelationType.Equal:
										if (enable.Equals(target))
										{
											keyID = Convert.ToInt32(valueNames[i]);
											isTarget = true;
										}
										break;
									case RelationType.Parent:
										relation = CheckFolderRelation(enable, target);										
										if (relation == RelationType.Parent)
										{
											keyID = Convert.ToInt32(valueNames[i]);
											isTarget = true;
										}
										break;
									case RelationType.Child:
										relation = CheckFolderRelation(enable, target);
										if (relation == RelationType.Child)
										{
											keyID = Convert.ToInt32(valueNames[i]);
											isTarget = true;
										}
										break;
									case RelationType.EqualOrParent:
										relation = CheckFolderRelation(enable, target);
										if (relation == RelationType.Parent || relation == RelationType.Equal)
										{
											keyID = Convert.ToInt32(valueNames[i]);
											isTarget = true;
										}
										break;
									default:
										break;
								}
							}
							catch(Exception)
							{
							}
						}
					}
				}

				key.Close();
			}
			return isTarget;
		}

		/// <summary>
		/// Collects every registered folder in the relation, not just the first; count is 0 and
		/// keyIDs null when none match.
		/// </summary>
		private int CheckRelationSuperviseFolder(string path, RelationType type, out int[] keyIDs)
		{
			ArrayList relationPath = new ArrayList();
			RegistryKey key = null;
			string target = path.ToLower();
			int keyID = -1;
			int count = 0;
			keyIDs = null;
			if (!target.Equals(""))
			{
				if (target.Substring(target.Length-1, 1) == "\\")
				{
					target = target.Substring(0, target.Length - 1);
				}
				target = target.Replace(@"\\", @"\");
			}
			key = Registry.LocalMachine.OpenSubKey(ImportRegKeyName);
		
			if (key != null)
			{
				string[] valueNames = key.GetValueNames();

				if (valueNames != null)
				{
					string enable;
					RelationType relation;
					for (int i = 0; i < valueNames.Length; i++)
					{
						if (!valueNames[i].Equals(RegIndexValue))
						{
							try
							{
								enable = ((string)key.GetValue(valueNames[i])).ToLower();
								if (!enable.Equals(""))
								{
									if (enable.Substring(enable.Length-1, 1) == "\\")
									{
										enable = enable.Substring(0, enable.Length - 1);
									}
									enable = enable.Replace(@"\\", @"\");
								}
								switch (type)
								{
									case RelationType.Equal:
										if (enable.Equals(target))
										{
											keyID = Convert.ToInt32(valueNames[i]);
											relationPath.Add(keyID);
										}
										break;
									case RelationType.Parent:
										relation = CheckFolderRelation(enable, target);										
										if (relation == RelationType.Parent)
										{
											keyID = Convert.ToInt32(valueNames[i]);
											relationPath.Add(keyID);
										}
										break;
									case RelationType.Child:
										relation = CheckFolderRelation(enable, target);
										if (relation == RelationType.Child)
										{
											keyID = Convert.ToInt32(valueNames[i]);
											relationPath.Add(keyID);
										}
										break;
									case RelationType.EqualOrParent:
										relation = CheckFolderRelation(enable, target);
										if (relation == RelationType.Parent || relation == RelationType.Equal)
										{
											keyID = Convert.ToInt32(valueNames[i]);
											relationPath.Add(keyID);
										}
										break;
									default:
										break;
								}
							}
							catch(Exception)
							{
							}
						}
					}
				}
				key.Close();
			}

			if (relationPath.Count > 0)
			{
				count = relationPath.Count;
				keyIDs = new int[relationPath.Count];
				relationPath.CopyTo(0, keyIDs, 0, relationPath.Count);
			}
			return count;
		}

		/// <summary>
		/// Relation of checkpath to targetpath after lower-casing, trimming one trailing backslash
		/// and collapsing doubled backslashes. Parent needs checkpath found in targetpath followed
		/// by a backslash, so c:\music is Parent of c:\music\pop. The backslash test keeps
		/// c:\musicbox from counting as a child of c:\music, which yields Any. Both paths must be
		/// non-empty, as Substring(-1) throws.
		/// </summary>
		private RelationType CheckFolderRelation(string checkpath, string targetpath)
		{
			checkpath = checkpath.ToLower();
			if (checkpath.Substring(checkpath.Length-1, 1) == "\\")
			{
				checkpath = checkpath.Substring(0, checkpath.Length - 1);
			}
			checkpath = checkpath.Replace(@"\\", @"\");
			targetpath = targetpath.ToLower();
			if (targetpath.Substring(targetpath.Length-1, 1) == "\\")
			{
				targetpath = targetpath.Substring(0, targetpath.Length - 1);
			}
			targetpath = targetpath.Replace(@"\\", @"\");

			if (targetpath.Equals(checkpath))
			{
				return RelationType.Equal;
			}
			else
			{
				string wk;
				if(targetpath.IndexOf(checkpath) != -1)
				{
					wk = targetpath.Substring(checkpath.Length, 1);
					if (wk.Equals(@"\"))
					{
						return RelationType.Parent;
					}
				}
				if (checkpath.IndexOf(targetpath) != -1)
				{
					wk = checkpath.Substring(targetpath.Length, 1);
					if (wk.Equals(@"\"))
					{
						return RelationType.Child;
					}
				}
			}
			return RelationType.Any;
		}
      	
		/// <summary>
		/// Gathers recommended folders from eight sources in a fixed order, skipping empty results
		/// and exact duplicates. Each source sits in its own try, so one that returns null (whose
		/// Equals call then throws) or fails outright does not stop the rest.
		/// GetConnectEMDDestAudioPath returns the same value as GetConnectDestAudioPath, so it adds
		/// nothing new. With no folders, 0 is returned and pathes stays null.
		/// </summary>
		private int SearchRecommendFolder(out string[] pathes)
		{
			ArrayList paths = new ArrayList();
			pathes = null;
			string path;
			int num = 0;

			try
			{
				path = GetSonicDestAudioPath();
				if (!path.Equals(""))
				{
					paths.Add(path);
				}
			}
			catch(Exception)
			{
			}

			try
			{
				path = GetSonicEMDDestAudioPath();
				if (!path.Equals(""))
				{
					if (paths.IndexOf(path) == -1)
					{
						paths.Add(path);
					}	
				}
			}
			catch(Exception)
			{
			}

			try
			{
				path = GetConnectDestAudioPath();
				if (!path.Equals(""))
				{
					if (paths.IndexOf(path) == -1)
					{
						paths.Add(path);
					}	
				}
			}
			catch(Exception)
			{
			}
			
			try
			{
				path = GetConnectEMDDestAudioPath();
				if (!path.Equals(""))
				{
					if (paths.IndexOf(path) == -1)
					{
						paths.Add(path);
					}	
				}
			}
			catch(Exception)
			{
			}
			
			try
			{
				path = GetWmpDestAudioPath();
				if (!path.Equals(""))
				{
					if (paths.IndexOf(path) == -1)
					{
						paths.Add(path);
					}	
				}
			}
			catch(Exception)
			{
			}
			
			try
			{
				path = GetiTuneDestAudioPath();
				if (!path.Equals(""))
				{
					if (paths.IndexOf(path) == -1)
					{
						paths.Add(path);
					}	
				}
			}
			catch(Exception)
			{
			}
			
			try
			{
				path = GetMusicMatchDestAudioPath();
				if (!path.Equals(""))
				{
					if (paths.IndexOf(path) == -1)
					{
						paths.Add(path);
					}	
				}
			}
			catch(Exception)
			{
			}
			
			try
			{
				path = GetRealDestAudioPath();
				if (!path.Equals(""))
				{
					if (paths.IndexOf(path) == -1)
					{
						paths.Add(path);
					}	
				}
			}
			catch(Exception)
			{
			}

			if (paths.Count != 0)
			{
				num = paths.Count;
				pathes = new string [num];
				paths.CopyTo(0, pathes, 0, num);
			}
			return num;
		}

		/// <summary>
		/// Returns the value with one trailing backslash removed. The cast yields null when the
		/// value is absent, and that null is returned.
		/// </summary>
		internal static string GetSonicDestAudioPath()
		{
			RegistryKey key = null;
			string destAudioPath = "";

			try
			{
				key = Registry.LocalMachine.OpenSubKey(SonicRegKey);

				if (key != null)
				{
					destAudioPath = (string)key.GetValue(SonicRegValue);
					key.Close();
				}
			}
			catch(Exception)
			{
			}

			if (destAudioPath != null && !destAudioPath.Equals(""))
			{
				if (destAudioPath.Substring(destAudioPath.Length-1, 1) == "\\")
				{
					destAudioPath = destAudioPath.Substring(0, destAudioPath.Length - 1);
				}
			}

			return destAudioPath;
		}
		/// <summary>
		/// The value may list several folders separated by semicolons, and only the first is used;
		/// e.g. D:\A\;E:\B gives D:\A. Returns an empty string when the value is missing.
		/// </summary>
		internal static string GetSonicEMDDestAudioPath()
		{
			RegistryKey key = null;
			string RootDir = "";
			string RootDir1 = "";
			int pos;

			try
			{
				key = Registry.LocalMachine.OpenSubKey(SonicEMDRegKey);
					
				if (key != null)
				{
					RootDir = (string)key.GetValue(SonicEMDRegValue);
					key.Close();
				}
			}
			catch(Exception)
			{
			}

			if (RootDir != null && !RootDir.Equals(""))
			{
				if ((pos = RootDir.IndexOf(";")) == -1)
				{
					RootDir1 = RootDir;
				}
				else
				{
					RootDir1 = RootDir.Substring(0, pos);
				}
				if (RootDir1 != null && !RootDir1.Equals(""))
				{
					if (RootDir1.Substring(RootDir1.Length-1, 1) == "\\")
					{
						RootDir1 = RootDir1.Substring(0, RootDir1.Length - 1);
					}
				}
			}
			return RootDir1;
		}

		/// <summary>
		/// Read from the current user's hive. Forward slashes become backslashes before the
		/// trailing one is trimmed, e.g. D:/Rips/ gives D:\Rips.
		/// </summary>
		internal static string GetConnectDestAudioPath()
		{
			RegistryKey key = null;
			string destAudioPath = "";

			try
			{
				key = Registry.CurrentUser.OpenSubKey(ConnectRegKey);

				if (key != null)
				{
					destAudioPath = (string)key.GetValue(ConnectRegValue);
					key.Close();
				}
			}
			catch(Exception)
			{
			}

			if (destAudioPath != null && !destAudioPath.Equals(""))
			{
				destAudioPath = destAudioPath.Replace("/", @"\");
				if (destAudioPath.Substring(destAudioPath.Length-1, 1) == "\\")
				{
					destAudioPath = destAudioPath.Substring(0, destAudioPath.Length - 1);
				}
			}
			return destAudioPath;
		}

		/// <summary>
		/// Same folder as GetConnectDestAudioPath, which SearchRecommendFolder then drops as a
		/// duplicate.
		/// </summary>
		internal static string GetConnectEMDDestAudioPath()
		{
			return GetConnectDestAudioPath();
		}

		public static string GetiTuneDestAudioPath()
		{
			string destination = "";
			string myMusicPath;  //My Music folder path
			string strPath;      //iTunes library file path
			FileStream osSource = null;

			try
			{
				myMusicPath = GetMyMusicPath();
				if (myMusicPath != null && !myMusicPath.Equals(""))
				{					
					byte[] lpBuffer = null;
					string target_string = iTunesTag;
					int pos = 0;
					int pos_start = 0;
					int i = 0;
					string readerWK;
					strPath = myMusicPath + iTunesPath;

					osSource = File.Open(strPath, FileMode.Open,
														FileAccess.Read,
														FileShare.ReadWrite);
					do
					{
						lpBuffer = new byte[256];
						/* read file. */
						int nRet = osSource.Read(lpBuffer, 0, 256);
						if(nRet == 0)
						{
							readerWK = "";
							break;
						}
						readerWK = System.Text.Encoding.UTF8.GetString(lpBuffer, 0, nRet );

						pos = readerWK.IndexOf("\n");
						if (pos >= 0)
						{
							// Seeks back over the bytes after the newline so the next read starts
							// on the following line; e.g. with 256 bytes read and the newline at
							// 40, it moves back 215 bytes.
							osSource.Seek(-1 * (nRet - (pos + 1)), System.IO.SeekOrigin.Current);
							readerWK = readerWK.Substring(0, pos + 1);
						}
						pos = readerWK.IndexOf(target_string, 0);
						pos_start = pos;
					}
					while(pos < 0);

					i = readerWK.IndexOf("</string>");
					if (i >= 0)
					{
						pos_start = pos_start + target_string.Length;
						destination = readerWK.Substring(pos_start, i - pos_start);
						destination = destination.Replace("%20", " ");
						destination = destination.Replace("/", @"\");
					}
					osSource.Close();
				}
			}
			catch(Exception)
			{
			}		
	
			if (destination != null && !destination.Equals(""))
			{
				if (destination.Substring(destination.Length-1, 1) == "\\")
				{
					destination = destination.Substring(0, destination.Length - 1);
				}
			}
			return destination;
		}

		/// <summary>
		/// Uses the shell's My Music folder and falls back to the MyMusic value under RegKeyName
		/// only when that comes back empty; the fallback may yield null if the value is missing.
		/// </summary>
		public static string GetMyMusicPath()
		{
			string myMusic = "";

			try
			{
				myMusic = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
			}
			catch(Exception)
			{
			}
			
			if (myMusic.Equals(""))
			{
				try
				{
					RegistryKey key = Registry.LocalMachine.OpenSubKey(RegKeyName, false);

					if (key != null)
					{
						myMusic = (string)key.GetValue(MyMusicRegValue);
						key.Close();
					}
					
				}
				catch(Exception)
				{
				}
			}
			return myMusic;
		}

		internal static string GetMusicMatchDestAudioPath()
		{
			RegistryKey key = null;
			string destAudioPath = "";

			try
			{
				key = Registry.LocalMachine.OpenSubKey(MusicMatchRegKey);

				if (key != null)
				{
					destAudioPath = (string)key.GetValue(MusicMatchRegValue);
					key.Close();
				}
			}
			catch(Exception)
			{
			}

			if (destAudioPath != null && !destAudioPath.Equals(""))
			{
				if (destAudioPath.Substring(destAudioPath.Length-1, 1) == "\\")
				{
					destAudioPath = destAudioPath.Substring(0, destAudioPath.Length - 1);
				}
			}
			return destAudioPath;
		}

		/// <summary>
		/// Read from the current user's hive. An unset value, or a folder that no longer exists, is
		/// replaced by My Music, so this source normally contributes a path.
		/// </summary>
		internal static string GetWmpDestAudioPath()
		{
			RegistryKey key = null;
			string destAudioPath = "";

			try
			{
				key = Registry.CurrentUser.OpenSubKey(WmpRegKey);

				if (key != null)
				{
					destAudioPath = (string)key.GetValue(WmpRegValue);
					key.Close();
				}
			}
			catch(Exception)
			{
			}

			if (destAudioPath == null || destAudioPath.Equals("")
			 || !Directory.Exists(destAudioPath))
			{
				// cut and compared at backslashes below and by the callers, as Windows writes it
				destAudioPath = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic).Replace('/', '\\');
			}

			if (destAudioPath != null && !destAudioPath.Equals(""))
			{
				if (destAudioPath.Substring(destAudioPath.Length-1, 1) == "\\")
				{
					destAudioPath = destAudioPath.Substring(0, destAudioPath.Length - 1);
				}
			}
			return destAudioPath;
		}

		/// <summary>
		/// Read from the current user's hive and trimmed like the other sources; returns null when
		/// the value is absent.
		/// </summary>
		internal static string GetRealDestAudioPath()
		{
			RegistryKey key = null;
			string destAudioPath = "";

			try
			{
				key = Registry.CurrentUser.OpenSubKey(RealRegKey);

				if (key != null)
				{
					destAudioPath = (string)key.GetValue(RealRegValue);
					key.Close();
				}
			}
			catch(Exception)
			{
			}

            
            if (destAudioPath != null && !destAudioPath.Equals(""))
			{
				if (destAudioPath.Substring(destAudioPath.Length-1, 1) == "\\")
				{
					destAudioPath = destAudioPath.Substring(0, destAudioPath.Length - 1);
				}
			}
			return destAudioPath;
		}

		/// <summary>
		/// Starts an Import thread for the given folders and returns true once it has started, not
		/// once the import is done. While an earlier supervise thread is alive, it returns false
		/// without setting Error. The abort flag is cleared first so a previous abort does not stop
		/// the new run.
		/// </summary>
		private bool ImportFolders(string[] directoryPath)
		{
			bool res = true;
			Error = ErrorCode.NoError;

			if (directoryPath == null || directoryPath.Length == 0)
			{
				Error = ErrorCode.InvalidArg;
				return false;
			}
		   
			if (SuperviseProcThread != null)
			{
				if (SuperviseProcThread.ThreadState != ThreadState.Stopped
				 && SuperviseProcThread.ThreadState != ThreadState.Aborted)
				{
					return false;
				}
			}
			SuperviseProcAbort = false;
			ImportPathes = directoryPath;
			ProcType = SuperviseProcType.Import;
			SuperviseProcThread = new System.Threading.Thread(new System.Threading.ThreadStart(AsyncSuperviseProc));
			SuperviseProcThread.Name = "Import Thread";
			SuperviseProcThread.Start();

			return res;
		}

		/// <summary>
		/// Prepares an import without starting it. OnImport is attached to AllTracks and
		/// ImportPathes is set even when a supervise thread is busy, in which case false is
		/// returned.
		/// </summary>
		private bool ImportFoldersWait(string[] directoryPath)
		{
			bool res = true;
			Error = ErrorCode.NoError;

			if (directoryPath == null || directoryPath.Length == 0)
			{
				Error = ErrorCode.InvalidArg;
				return false;
			}
		   
			if (ImportEvent == null)
			{
				ImportEvent = new ImportEventHandler(OnImport);
			}
			if (AllTracks != null)
			{
				AllTracks.ImportEvent += ImportEvent;
			}
			
			if (SuperviseProcThread != null)
			{
				if (SuperviseProcThread.ThreadState != ThreadState.Stopped
				 && SuperviseProcThread.ThreadState != ThreadState.Aborted)
				{
					res = false;
				}
			}
			ImportPathes = directoryPath;
			return res;
		}

		/// <summary>
		/// 監視フォルダ処理スレッド: Begin、ProcType の処理、中断なら Aborted、最後に Finished を通知する。
		/// </summary>
		private void AsyncSuperviseProc()
		{
			SuperviseProcAbort = false;
			SendSuperviseFolderEvent(0, 0, "", NotifySuperviseProc.Begin, ErrorCode.NoError);
			try
			{
				switch (ProcType)
				{
					case SuperviseProcType.Import:				ImportProc(false);			break;
					case SuperviseProcType.Delete:				DeleteProc();				break;
					case SuperviseProcType.ModifiedRecommend:	ModifiedRecommendProc();	break;
					case SuperviseProcType.ModifiedFolder:		ModifiedFolderProc();		break;
				}
			}
			catch (Exception)
			{
				// An exception from the chosen routine becomes Failed and is reported in the
				// Finished notice below; Aborted, when sent, comes before Finished.
				Error = ErrorCode.Failed;
			}
			if (SuperviseProcAbort)
			{
				SendSuperviseFolderEvent(0, 0, "", NotifySuperviseProc.Aborted, ErrorCode.NoError);
			}
			SendSuperviseFolderEvent(0, 0, "", NotifySuperviseProc.Finished, Error);
		}

		/// <summary>
		/// Deletes before importing, so tracks of dropped folders are gone before the new folders
		/// are scanned; the import is skipped after an abort.
		/// </summary>
		private void ModifiedRecommendProc()
		{
			DeleteProc();
			if (!SuperviseProcAbort)
			{
				ImportProc(false);
			}
		}

		/// <summary>
		/// ImportPathes is cloned because ImportProc sets it to null when done. The watcher is told
		/// Delete for each folder before the rescan and Add after it, whether or not the rescan was
		/// aborted. OnImport sends no watcher notices for this ProcType, so these are the only
		/// ones.
		/// </summary>
		private void ModifiedFolderProc()
		{
			string[] tmpImportPathes = (string[])ImportPathes.Clone();
			for (int i = 0; i < tmpImportPathes.Length; i++)
			{
			    RemoteSendEvent(tmpImportPathes[i], false);
			}

			ModifiedDeleteProc();
			if (!SuperviseProcAbort)
			{
				ImportProc(true);
			}

			for (int i = 0; i < tmpImportPathes.Length; i++)
			{
			  RemoteSendEvent(tmpImportPathes[i], true);
			}
		}

		/// <summary>
		/// Removes tracks under ImportPathes whose files no longer exist, reporting each as
		/// Succeeded with a count that runs down from the total; e.g. two missing out of five
		/// report 4 of 5, then 3 of 5. Tracks in folders that deny listing are kept. If the
		/// collection Update throws, a second and last pass requeries and removes missing tracks
		/// even when AcceptToGenricDB failed. Discs that lost tracks are deleted when empty, or
		/// have their track numbers rewritten.
		/// </summary>
		private void ModifiedDeleteProc()
		{
			int j;
			int trackCount;
			FilterOperation ffilter = null;
			TrackCollection tc = null;
			if (ImportPathes == null || ImportPathes.Length == 0)
			{
				return;
			}

			bool block = false;
			Track track = null;
			string discName;
			bool res;
			ArrayList discNames = new ArrayList();
			// One FilePath match per folder, joined with OR, so a single query covers every
			// rescanned folder.
			ffilter = new FilterOperation(Property.FilePath, Operator.LikeNoCase,
										  ImportPathes[0]);
			for(j = 1; j < ImportPathes.Length; j++)
			{
				ffilter |= new FilterOperation(Property.FilePath, Operator.LikeNoCase,
				                                ImportPathes[j]);
			}
			tc = GetTracksDirect(ffilter, null);
			int tmpMax;
			int tmpCounter = 0;
			tmpMax = tc.Count;
			int i;
			for (i = 0; i < 2; i++)
			{
				for (j = (trackCount = tc.Count) - 1; j >= 0; j--)
				{
					try
					{
						if (SuperviseProcAbort)
						{
							break;
						}
						track = (Track)tc[j];
						string tmpFilePath = track.FilePath;

						// Listing the directory tests access. An UnauthorizedAccessException skips
						// the track, so an unreadable folder is not mistaken for a deleted file;
						// other errors fall through to the File.Exists test.
						try
						{
							DirectoryInfo dircInfo = new DirectoryInfo((new FileInfo(tmpFilePath)).DirectoryName);
							dircInfo.GetFiles();
						}
						catch(System.UnauthorizedAccessException)
						{
							continue;
						}
						catch(Exception)
						{
						}

						if (!File.Exists(tmpFilePath))
						{
							track.RegistMeans = RegistType.ManualImport;
							discName = track.DiscName;
							if (discNames.IndexOf(discName) == -1)
							{
								discNames.Add(discName);
							}
							res = track.AcceptToGenricDB(GenericAcceptMode.Deleted, -1);
							
							// On the first pass, a track leaves the collection only if the generic
							// database accepted the deletion; on the retry pass it is removed
							// regardless.
							if (i == 0)
							{
								if (res)
								{
								tc.TrueCollection.DeleteItemFromObjectID(track.ObjectID);
								}	                        									
							}
							else
							{
							 tc.TrueCollection.DeleteItemFromObjectID(track.ObjectID);
							}
							
							tmpCounter++;
							SendSuperviseFolderEvent(tmpMax - tmpCounter, tmpMax, tmpFilePath,
														 NotifySuperviseProc.Succeeded,
														 ErrorCode.NoError);
						}
					}
					catch(Exception)
					{
					}
				}
				if (tmpCounter > 0)
				{
					try
					{
						tc.TrueCollection.Update();
						block = false;
					}
					catch(Exception)
					{
						block = true;
					}
				}
				if (discNames.Count > 0)
				{
					Disc disc = null;
					ObjectCollection discoc = null;
					ObjectItem oi = null;
					Reading(ObjectClass.Disc);
					for ( j = 0; j < discNames.Count; j++)
					{
						ffilter = new FilterOperation(Property.Title1, Operator.EqualNoCase,
														(string)discNames[j]);
						discoc = AllDiscs.GetFilterCollection(ffilter, null);
						if (discoc.Count > 0)
						{
							disc = (Disc)discoc[0];
							if (disc != null)
							{
								discoc = disc.ChildItems;
								if (discoc.Count == 0)
								{
									AllDiscs.DeleteItemFromObjectID(disc.ObjectID);
								}
								else if (discoc.Count > 0)
								{
									// If the last child's OriginalTrackNo differs from the child
									// count, all children are renumbered 1..n in their current
									// order; e.g. remaining numbers 1,2,4 become 1,2,3.
									oi = discoc[discoc.Count - 1];
									if (oi.OriginalTrackNo != discoc.Count)
									{
										for (int k = 0; k < discoc.Count; k++)
										{
											oi = discoc[k];
											oi.OriginalTrackNo = k+1;
										}
										discoc.Update();
									}
								}
							}
						}
					}
				}
				// With no Update failure the loop ends here; otherwise the matching tracks are
				// queried again for the second pass.
				if (!block)
				{
					break;
				}
				discNames.Clear();
				ffilter = new FilterOperation(Property.FilePath, Operator.LikeNoCase,
											  ImportPathes[0]);
				for(j = 1; j < ImportPathes.Length; j++)
				{
					ffilter |= new FilterOperation(Property.FilePath, Operator.LikeNoCase,
													ImportPathes[j]);
				}
				tc = GetTracksDirect(ffilter, null);
				tmpMax = tc.Count;
				tmpCounter = 0;
			}
		}

		/// <summary>
		/// Maps each supported extension to its Format, leaving the array's default value for
		/// extensions outside the six known ones. It then feeds each folder to
		/// AllTracks.SyncAddItems in order, stopping early on abort. OnImport is attached first so
		/// progress flows back as supervise notices. ImportPathes is nulled at the end so late
		/// notices are ignored. modifyF is passed through and is true for the ModifiedFolder
		/// rescan.
		/// </summary>
		private void ImportProc(bool modifyF)
		{
			ArrayList objectTypeAdd = new ArrayList();
			ArrayList objectTypeUpdate = new ArrayList();
			string[] supportFiles = GetSupportedFileExtensions();
			Format[] supportFormats = new Format[supportFiles.Length];
			int i;

			for (i = 0; i < supportFiles.Length; i++)
			{
				switch (supportFiles[i])
				{
					case ".mp3":
						supportFormats[i] = Format.MP3;
						break;
					case ".wav":
						supportFormats[i] = Format.WAV;
						break;
					case ".omg":
						supportFormats[i] = Format.OpenMG;
						break;
					case ".oma":
						supportFormats[i] = Format.OMA;
						break;
					case ".wma":
						supportFormats[i] = Format.WindowsMedia;
						break;
					case ".m4a":
						supportFormats[i] = Format.MPEG4Audio;
						break;
				}
			}
			ImportProcCount = 0;
			if (ImportPathes == null || ImportPathes.Length == 0)
			{
				return;
			}
			if (ImportEvent == null)
			{
				ImportEvent = new ImportEventHandler(OnImport);
			}
			if (AllTracks != null)
			{
				AllTracks.ImportEvent += ImportEvent;

			}
			for (i = 0; i < ImportPathes.Length; i++)
			{
				if (SuperviseProcAbort)
				{
					break;
				}
				if (AllTracks != null)
				{
					AllTracks.SyncAddItems(ImportPathes[i],
										   supportFormats,
										   false,
										   ref objectTypeAdd,
										   ref objectTypeUpdate,
										   modifyF);
				}
			}
			ImportPathes = null;
		}

		/// <summary>
		/// Turns TrackCollection import notices into supervise notices. NoFile and Finished both
		/// close one folder: the watcher is sent Add for ImportPathes[ImportProcCount] (except
		/// during a ModifiedFolder rescan) and the index advances, so the two stay aligned only
		/// when each folder yields exactly one of these notices. Aborted sends Add for every folder
		/// not yet reached and raises the abort flag. Notices arriving after ImportProc cleared
		/// ImportPathes are ignored.
		/// </summary>
		void OnImport(object sender, ImportEventArgs args)
		{
			if (ImportPathes != null)
			{
				switch (args.Code)
				{
					case NotifyImport.NoFile:
						if (ProcType != SuperviseProcType.ModifiedFolder)
						{
							RemoteSendEvent(ImportPathes[ImportProcCount], true);
						}	
						ImportProcCount++;
						break;
						
					case NotifyImport.Succeeded:	
						SendSuperviseFolderEvent(args.ProcCount,
												 args.MaxCount,
												 args.FilePath,
												 NotifySuperviseProc.Succeeded,
												  args.Error);
						break;
						
					case NotifyImport.Failed:	
						SendSuperviseFolderEvent(args.ProcCount,
													args.MaxCount,
													args.FilePath,
													NotifySuperviseProc.Failed,
													args.Error);
						break;
						
					case NotifyImport.Finished:
						if (ProcType != SuperviseProcType.ModifiedFolder)
						{
							RemoteSendEvent(ImportPathes[ImportProcCount], true);
						}
						ImportProcCount++;
						break;
						
					case NotifyImport.Aborted:
						if (ProcType != SuperviseProcType.ModifiedFolder)
						{
							for (int i = ImportProcCount; i < ImportPathes.Length; i++)
							{
								RemoteSendEvent(ImportPathes[i], true);
							}
						}
						SuperviseProcAbort = true;
						break;
				}
			}
		}

		/// <summary>
		/// For each folder being dropped, the watcher is told Delete and the folder's tracks are
		/// queried by FilePath, sorted by OriginalTrackNo. From the end, tracks registered by
		/// AutoImport or ManualImport are removed unless their file still exists under a folder in
		/// ImportPathes. Afterwards, empty discs are deleted and, unless aborted, the registry
		/// entry is removed. An aborted folder gets Add sent back to the watcher.
		/// </summary>
		private void DeleteProc()		
		{
			int i;
			int j;
			int k;
			int max;
			FilterOperation ffilter = null;
			SortOperation ssort = null;
			TrackCollection tc = null;
			if (DeletePathes == null || DeletePathes.Length == 0)
			{
				return;
			}
			string filePath;
			int num;
			bool isExist = false;
			Track track = null;
			ArrayList discNames = new ArrayList();
			bool res;
			string discName;
			bool block = false;
			for (i = 0; i < DeletePathes.Length; i++)
			{
				RemoteSendEvent(DeletePathes[i], false);
				isExist = false;

				if (SuperviseProcAbort)
				{
					break;
				}
			
				discNames.Clear();
				ffilter = new FilterOperation(Property.FilePath, Operator.LikeNoCase,
					DeletePathes[i]);
				ssort = new SortOperation(Property.OriginalTrackNo, true);
				tc = GetTracksDirect(ffilter, ssort);
				max = tc.Count;
				for (k = max - 1; k >= 0; k--)
				{
					isExist = false;
					if (SuperviseProcAbort)
					{
						break;
					}
					track = (Track)tc[k];
					filePath = track.FilePath;
					// Non-empty in a ModifiedRecommend run, where a track kept here lies in a
					// folder being added back, so its entry survives the swap.
					if (ImportPathes != null && ImportPathes.Length != 0)
					{
						for (j = 0; j < ImportPathes.Length; j++)
						{
							if (filePath.ToLower().IndexOf(ImportPathes[j].ToLower()) != -1
							 && File.Exists(filePath))
							{
								isExist = true;
								break;
							}
						}
					}
					
					if (!isExist)
					{
						if (track.RegistMeans == RegistType.AutoImport
						 || track.RegistMeans == RegistType.ManualImport)
						{
							try
							{
								discName = track.DiscName;
								res =track.AcceptToGenricDB(GenericAcceptMode.Deleted, -1);
								// Before any Update failure, a track leaves the collection only if
								// the generic database accepted the deletion; while block is set,
								// it is removed regardless.
								if (!block)
								{
									if (res)
									{
										tc.TrueCollection.DeleteItemFromObjectID(track.ObjectID);
										if (discNames.IndexOf(discName) == -1)
										{
											discNames.Add(discName);
										}	
									}					
								}
								else
								{
									tc.TrueCollection.DeleteItemFromObjectID(track.ObjectID);
									if (discNames.IndexOf(discName) == -1)
									{
										discNames.Add(discName);
									}	
								}							
								SendSuperviseFolderEvent(k, max, filePath,
														 NotifySuperviseProc.Succeeded,
														 ErrorCode.NoError);
							}
							catch(Exception)
							{
							}
						}
					}
				}
				if (max > 0)
				{
					try
					{
						tc.TrueCollection.Update();
						block = false;
					}
					catch(Exception)
					{
						// An Update failure sets block, and the folder is repeated through i--
						// below. A second consecutive failure clears block, so each folder is
						// retried at most once before the loop moves on.
						if (!block)
						{
							block = true;
						}
						else
						{
							block = false;
						}
					}
				}
				if (discNames.Count > 0)
				{
					Disc disc = null;
					ObjectCollection discoc = null;
					Reading(ObjectClass.Disc);
					for (k = 0; k < discNames.Count; k++)
					{
						ffilter = new FilterOperation(Property.Title1, Operator.EqualNoCase,
								(string)discNames[k]);
						discoc = AllDiscs.GetFilterCollection(ffilter, null);
						if (discoc.Count > 0)
						{
							disc = (Disc)discoc[0];
							if (disc != null)
							{
								if (disc.ChildCount == 0)
								{
									AllDiscs.DeleteItemFromObjectID(disc.ObjectID);
								}
							}
						}
					}
				}
				if (block)
				{
					i--;
				}
				else if (!SuperviseProcAbort)
				{
					// The registry entry goes only after the folder's tracks were handled;
					// DeleteSuperviseFolder(int) also sends the watcher Delete again.
					if (CheckRelationSuperviseFolder(DeletePathes[i], RelationType.Equal,
						out num))
					{
						DeleteSuperviseFolder(num);
					}
				}
				else
				{
					RemoteSendEvent(DeletePathes[i], true);
				}
			}
			DeletePathes = null;
		}
		/// <summary>
		/// Normalizes the path like the registry entries, then sends Add or Delete for it to the
		/// folder watcher through a remoting proxy on localhost, at the port stored in the
		/// registry. Nothing is sent when no port is stored, and errors from the call are
		/// swallowed. The trimming runs before the try, so a null or empty path throws to the
		/// caller.
		/// </summary>
		void RemoteSendEvent(string path, bool add)
		{
			RemoteEvent obj = null;
			if (path.Substring(path.Length-1, 1) == "\\")
			{
				path = path.Substring(0, path.Length - 1);
			}
			path = path.Replace(@"\\", @"\");

			try
			{
				int portNum = GetFolderWatcherRemotePort();
				if(portNum != -1)
				{
					// Activator.GetObject only creates a proxy for the well-known object at
					// mainuri. The connection is made by SendEvent, and the catch absorbs its
					// failure.
					obj = (RemoteEvent)Activator.GetObject(typeof(RemoteEvent), "tcp://localhost:" + portNum +"/mainuri");
					
					if(obj != null)
					{
						if(add)
						{
							obj.SendEvent(FolderChangeType.Add, path);
						}
						else
						{
							obj.SendEvent(FolderChangeType.Delete, path);
						}
					}
				}
			}
			catch(Exception)
			{
			}
		}
		/// <summary>
		/// Reads the $port-fw value; a missing key, a missing value or a value that is not an
		/// integer gives -1.
		/// </summary>
		int GetFolderWatcherRemotePort()
		{
			int port = -1;
			RegistryKey key = null;
			
			try
			{
				key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegKeyName, false);
				if(key != null)
				{
					try
					{
						port = (int)key.GetValue("$port-fw");
					}
					catch
					{}					

					key.Close();
				}
			}
			catch
			{
			}
			return port;
		}


		/// <summary>
		/// Handles playback state from the PC file object and is also called by PlayTimerProc.
		/// Error is forwarded with its parameter. Other states are forwarded only while the current
		/// collection has a current track, with the parameter replaced by PCurrentTrackIndex.
		/// EndOfTrack before the last index starts EndOfTrackNextPlay on a new thread and sends
		/// nothing, as that thread reports. At the last index, StopNonClose is called and Stopped
		/// with 0 reported; e.g. with 5 tracks, index 2 moves on and index 4 stops.
		/// </summary>
		internal void OnState(short status, int param)
		{
			bool fire = false;
			if (status == (short)PlayStatus.Error)
			{
				fire = true;
			}
			else
			{
				if (PCurrentTracks.CurrentTrack >= 0) 
				{
					fire = true;
					param = this.PCurrentTrackIndex;
					if (status == (short)PlayStatus.EndOfTrack)
					{
						int CurrentTrackIndex = param;
						int TrackMax = PCurrentTracks.Count;
						if (CurrentTrackIndex < TrackMax - 1)
						{
							Thread thread = new Thread(new ThreadStart(EndOfTrackNextPlay));
							thread.Name = "EndOfTrack NextPlay";
							thread.Start();
							fire = false;
						}
						else
						{
							PCurrentTracks.StopNonClose();
							param = 0;
							status = (short)PlayStatus.Stopped;
						}
					}
				}
			}

			if (fire)
			{
				if (PStatusChangeEvent != null)
				{
					StatusChangeEventArgs statusChangeEventArgs;
					statusChangeEventArgs = new StatusChangeEventArgs((PlayStatus)status, param);
					PStatusChangeEvent(this, statusChangeEventArgs);
				}
			}
		}

		/// <summary>
		/// Moves to the next track whose FilePath is set and whose file exists, skipping missing
		/// ones, e.g. from index 1 past a missing 2 to 3. The status is captured before
		/// PlayEndOfNextTrack so fast forward can be restored: FastForward again if it was playing,
		/// or Pause then FastForward if it was paused. Reports TrackChange with the index read
		/// after the switch, Error with 0 after closing the old track when a step fails, or Stopped
		/// with 0 when no track follows.
		/// </summary>
		private void EndOfTrackNextPlay()
		{
			PBlockPlaySystem = true;
			short status;
			int paramCurrentTrackIndex;
			int CurrentTrackIndex = this.PCurrentTrackIndex;
			Track track = null;
			int NextTrack = -1;
			int TrackMax = PCurrentTracks.Count;
			PCurrentTracks.StopNonClose();
			for (int i=CurrentTrackIndex + 1; i < TrackMax; i++)
			{
				track = (Track)PCurrentTracks[i];
				if (!track.IsNull(Property.FilePath) && File.Exists(track.FilePath))
				{
					NextTrack = i;
					break;
				}
			}
			if (NextTrack != -1)
			{
				PlayStatus playstatus = PCurrentTracks.Status;

				try
				{
					if (PCurrentTracks.PlayEndOfNextTrack(NextTrack) == false)
					{
						throw new System.ApplicationException("fail");
					}
					if(playstatus == PlayStatus.FastForwardPlaying)
					{
						if (PCurrentTracks.FastForward() == false)
						{
							throw new System.ApplicationException("fail");
						}
					}
					else if(playstatus == PlayStatus.FastForwardPaused)
					{
						if (PCurrentTracks.Pause() == false)
						{
							throw new System.ApplicationException("fail");
						}
						if (PCurrentTracks.FastForward() == false)
						{
							throw new System.ApplicationException("fail");
						}
					}
					status = (int)(PlayStatus.TrackChange);
					paramCurrentTrackIndex = this.PCurrentTrackIndex;
				}
				catch(Exception)
				{
					((Track)PCurrentTracks[CurrentTrackIndex]).Close(FileOpenMode.PlayOpen);
					status = (int)(PlayStatus.Error);
					paramCurrentTrackIndex = 0;
				}
			}
			else
			{
				paramCurrentTrackIndex = 0;
				status = (int)PlayStatus.Stopped;
			}
			if (PStatusChangeEvent != null)
			{
				StatusChangeEventArgs statusChangeEventArgs;
				statusChangeEventArgs = new StatusChangeEventArgs((PlayStatus)status, paramCurrentTrackIndex);
				PStatusChangeEvent(this, statusChangeEventArgs);
			}
			PBlockPlaySystem = false;
		}

		/// <summary>
		/// Handles conversion callbacks for ConvertTracks. conv_count is the ConvertIndexs entry
		/// for the item just processed, read before ConvertProcCount advances. An OMCreateRet whose
		/// StatusLong names UnprotectedOMA queues the output for a second pass; one naming OpenMG
		/// marks the item converted and sends an extra OMBFinished. At trackMax, with OmaConvert
		/// set and items queued, a second UnprotectedOMA pass starts. Otherwise, and on
		/// OMCancelRet, Finished is sent with index -1 and ConvFilesTmp files are deleted.
		/// </summary>
		private void OnConvert(int trackNo, int trackMax, int code, int StatusLong, string path)
		{
			int conv_count = ConvertIndexs[ConvertProcCount];
			int max_cont = ConvertIndexs.GetLength(0);
			ConvEventArgs e;
			bool goNext = false;
			bool isOMBDone = false;

			if(code == (int)ConvertCommand.OMCreateRet)
			{
				// StatusLong carries the output format in its upper 16 bits, so e.g. 0x00050000
				// shifted right by 16 gives 5.
				if(((uint)StatusLong >> 16) == (int)Format.UnprotectedOMA)
				{
					ConvFilesTmp.Add(path);

					ConvFilesToOMB.Add(path);
					ConvIndexToOMB.Add(conv_count);
				}
				else if(((uint)StatusLong >> 16) == (int)Format.OpenMG)
				{
					ConvertTracks.ConvertSucceeded(ConvertIndexs[ConvertProcCount],
																path,
																ConvertProcCount);
					isOMBDone = true;
				}

				ConvertProcCount++;
			}
			else if(code == (int)ConvertCommand.ConvertErr)
			{
				// A failed item is reported with StatusLong set to Failed. When the target format
				// is UnprotectedOMA, the notice code is replaced by the fixed value below;
				// otherwise an OMBFinished notice follows.
				StatusLong = (int)ErrorCode.Failed;
				if(ConvFORMAT == (int)Format.UnprotectedOMA)
				{
					code = 4106;
				}
				else
				{
					isOMBDone = true;
				}
				ConvertProcCount++;
			}

			if( PConvertedEvent != null )
			{
				e = new ConvEventArgs(conv_count, max_cont,
					(NotifyConvert)code, StatusLong, path);
				PConvertedEvent(this, e);
			}			

			if(isOMBDone == true)
			{
				isOMBDone = false;
				if( PConvertedEvent != null )
				{
					e = new ConvEventArgs(conv_count, max_cont,
						NotifyConvert.OMBFinished, StatusLong, path);
					PConvertedEvent(this, e);
				}			
			}

			if( ConvertProcCount == trackMax )
			{
				if(OmaConvert == true)
				{
					if(ConvIndexToOMB.Count > 0)
					{
						OmaConvert = false;

						try
						{
							// The second pass runs over the queued items only, so the counter
							// restarts at 0 and ConvertIndexs becomes those indices. OmaConvert
							// was cleared above, so that pass ends normally. A failure to start
							// returns without sending Finished.
							ConvertProcCount = 0;                    
							Array tmpArray = new int[ConvIndexToOMB.Count];
							ConvIndexToOMB.CopyTo(0, tmpArray, 0, ConvIndexToOMB.Count);
							ConvertIndexs = (int[])tmpArray.Clone();

							ConvertTracks.ConvertThreadStart(Format.UnprotectedOMA);
						}
						catch
						{
							return;
						}
					}
					else
					{
						goNext = true;
					}
				}
				else
				{
					goNext = true;			
				}
			}

			if(code == (int)ConvertCommand.OMCancelRet)
			{
				goNext = true;
			}

			if(goNext == true)
			{
				goNext = false;
				ConvertProcCount = 0;
				if( PConvertedEvent != null )
				{
					e = new ConvEventArgs(-1, max_cont,
						NotifyConvert.Finished, StatusLong, path);
					PConvertedEvent(this, e);
				}			

				string [] tmpfile = new string [ConvFilesTmp.Count];
				ConvFilesTmp.CopyTo(0,tmpfile,0,ConvFilesTmp.Count);
				ConvertTracks.DeleteFiles(tmpfile);
			}
		}

		/// <summary>
		/// With true, it lazily creates the wait event and a single timer thread, clears the stop
		/// flag and wakes the thread; with false, it only sets the stop flag. The thread is created
		/// once and reused until AbortTimer clears the field.
		/// </summary>
		internal void StartTimer(bool start)
		{
			if (start)
			{
				if (PlayTimerWaitEvent == null)
				{
					PlayTimerWaitEvent = new AutoResetEvent(false);
				}
				if (PlayTimerThread == null)
				{
					PlayTimerThread = new Thread(new ThreadStart(PlayTimerProc));
					if (PlayTimerThread != null)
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
		/// Sets both flags and wakes the thread so PlayTimerProc sees the abort; if the thread has
		/// not ended within 1000 ms, it is aborted. The field is cleared so a later StartTimer
		/// creates a new thread.
		/// </summary>
		private void AbortTimer()
		{
			if (PlayTimerThread != null)
			{
				PlayTimerAbort = true;
				PlayTimerStop = true;
				PlayTimerWaitEvent.Set();
				if (!PlayTimerThread.Join(1000))
				{
					PlayTimerThread.Abort();
				}
				PlayTimerThread = null;
			}
		}

		/// <summary>
		/// Polls the current track's position and raises PlayTimerEvent in whole seconds, e.g.
		/// 65400 ms of 210000 reports 65 of 210 with the index. During fast forward or rewind it
		/// polls every 100 ms and crosses into the next or previous existing track at the end or
		/// start; otherwise it sleeps 500 ms. A stop request parks the thread only while the PC
		/// file reports Error; in any other state the flag is cleared and polling continues.
		/// </summary>
		private void PlayTimerProc()
		{
			int timer;
			int currIndex;
			int i, max;
			int NextTrack = -1;
			PlayStatus playstatus;
			int PrevCurrentTrack = -1;
			while(true)
			{
				if (PlayTimerAbort) 
				{ 
					return; 
				}
				if (PlayTimerStop)
				{
					if (PCFile.GetState() != (int)PlayStatus.Error)
					{
						PlayTimerStop = false;
					}
					else
					{
						PlayTimerWaitEvent.WaitOne();
					}
				}
				else
				{
					currIndex = PCurrentTrackIndex;
					if (currIndex != -1)
					{
						try
						{
							Track track = (Track)PCurrentTracks[currIndex];
							timer = track.GetPosition();							
							playstatus = track.Status;

							// Honours the one-shot request from PlayTimerProcFFFR_Protect: a track
							// still in a fast-forward or rewind state is stopped and replayed, and
							// the state is reread from the PC file.
							if(PlayTimerProcFFFR_Protect == true)
							{
								if (playstatus == PlayStatus.FastForwardPlaying ||
									playstatus == PlayStatus.FastForwardPaused ||
									playstatus == PlayStatus.RewindPlaying ||
									playstatus == PlayStatus.RewindPaused)
								{
									track.Stop();
									track.Play();
									playstatus = (PlayStatus)PCFile.GetState();
								}
								PlayTimerProcFFFR_Protect = false;	
							}

							if (!PlayTimerStop && playstatus != PlayStatus.Stopped)
							{
								if (this.PPlayTimerEvent != null)
								{			
									PlayTimerEventArgs e = new PlayTimerEventArgs(timer / 1000,
																			track.OriginalDuration / 1000,
																			currIndex);
									PPlayTimerEvent(this, e);
								}
							}

							if (PCurrentTracks.Status == PlayStatus.FastForwardPlaying ||
								PCurrentTracks.Status == PlayStatus.FastForwardPaused)
							{
								int duration = PCFile.GetDuration();

								// At the end of the current track while fast forwarding, the next
								// track with an existing file is played, paused again if fast
								// forward was paused, and fast forward is ended. TrackChange goes
								// through OnState, which substitutes the current index. On failure
								// the timer stops, the previous track's fast-forward state is
								// released and Error is reported.
								if (timer >= duration)
								{
									timer = duration;
									if (currIndex < PCurrentTracks.Count - 1)
									{
										max = this.PCurrentTracks.Count;
										NextTrack = -1;

										for (i = currIndex + 1; i < max; i++)
										{
											track = (Track)PCurrentTracks[i];
											if (!track.IsNull(Property.FilePath) && File.Exists(track.FilePath))
											{
												NextTrack = i;
												break;
											}
										}
										
										if (NextTrack != -1)
										{
											playstatus = PCurrentTracks.Status;
											PrevCurrentTrack = this.PCurrentTrackIndex;
											try
											{
											if (PCurrentTracks.PlayTrack(NextTrack) == false)
											{
												throw new System.ApplicationException("fail");
											}
											if(playstatus == PlayStatus.FastForwardPaused)
											{
												if (PCurrentTracks.Pause() == false)
												{
													throw new System.ApplicationException("fail");
												}
											}
											if (PCurrentTracks.EndOfFastForward() == false)
											{
												throw new System.ApplicationException("fail");
											}
											OnState((int)PlayStatus.TrackChange, -1);
											}
											catch(Exception)
											{
												StartTimer(false);
												((Track)PCurrentTracks[PrevCurrentTrack]).ReleaseFF_FR();
												OnState((int)PlayStatus.Error, -1);
											}
										}
									}
								}
								Thread.Sleep(100);
							}
							else if (PCurrentTracks.Status == PlayStatus.RewindPlaying ||
									 PCurrentTracks.Status == PlayStatus.RewindPaused)
							{
								// Rewinding below one second moves to the previous track with an
								// existing file, placed near its end. While playing, it seeks one
								// second before the end (e.g. 180000 ms seeks to 179000); when
								// rewind was paused, it pauses and seeks to the end itself.
								if (timer / 1000 <= 0)
								{
									timer = 0;
									if (currIndex != 0)
									{
										NextTrack = -1;
										for (i = currIndex - 1; i >= 0; i--)
										{
											track = (Track)PCurrentTracks[i];
											if (!track.IsNull(Property.FilePath) && File.Exists(track.FilePath))
											{
												NextTrack = i;
												break;
											}
										}
										
										if (NextTrack != -1)
										{
											playstatus = PCurrentTracks.Status;
											PrevCurrentTrack = this.PCurrentTrackIndex;
											try
											{
											if (PCurrentTracks.PlayTrack(NextTrack) == false)
											{
												throw new System.ApplicationException("fail");
											}
											int duration = PCFile.GetDuration();
											if(playstatus == PlayStatus.RewindPlaying)
											{
												if (duration >= 1000)
												{
													duration = duration - 1000;
												}
											}
											else
											{//playstatus == PlayStatus.RewindPaused
												if (PCurrentTracks.Pause() == false)
												{
													throw new System.ApplicationException("fail");
												}
											}
											if (PCurrentTracks.Seek(duration, System.IO.SeekOrigin.Begin) == false)
											{
												throw new System.ApplicationException("fail");
											}
											if (PCurrentTracks.EndOfRewind() == false)
											{
												throw new System.ApplicationException("fail");
											}
											OnState((int)PlayStatus.TrackChange, -1);
											}
											catch(Exception)
											{
												StartTimer(false);
												((Track)PCurrentTracks[PrevCurrentTrack]).ReleaseFF_FR();
												OnState((int)PlayStatus.Error, -1);
											}
										}
									}
								}
								Thread.Sleep(100);				
							}
							else
							{
								Thread.Sleep(500);
							}
						}
						catch(Exception)
						{
						}
					}
				}
			}
		}

		internal CDDBInfo CDDB
		{
			get	{ return PCddb; }
			set	{ PCddb = value; }
		}

		/// <summary>
		/// Null after Exit has released the object.
		/// </summary>
		internal OmwPCFile PCFile
		{
			get { return PPCFile; }
		}

		internal WmfWrapper WmfWrapper
		{
			get { return PWmfWrapper; }
		}

		internal MediaManager MediaMan
		{
			get { return PMediaMan; }
		}

        /// <summary>
        /// The setter stores a clone, so later changes to the caller's object do not affect this
        /// state, while the getter returns the stored instance itself. A null value makes Clone
        /// throw.
        /// </summary>
        public CutPasteInfo CutPaste
		{
			get	{ return this.PCutPaste; }
			set	{ this.PCutPaste = (CutPasteInfo)value.Clone(); }
		}

		/// <summary>
		/// Built on first access from ItemSet and cached, and stays null while ItemSet is null.
		/// Reading(ObjectClass.Disc) refreshes the cached instance. The other All* properties
		/// follow the same pattern.
		/// </summary>
		public DiscCollection AllDiscs 
		{
			get 
			{ 
				if (PAllDisc == null)
				{
					if (ItemSet != null)
					{
						PAllDisc = new DiscCollection(this);
						PAllDisc.Set(ItemSet.DiscItems);
					}
				}
				return PAllDisc;
			}
		}

		public GroupObjectCollection AllArtists 
		{
			get 
			{ 
				if (PAllArtist == null)
				{
					if (ItemSet != null)
					{
						PAllArtist = new GroupObjectCollection(this);
						PAllArtist.Set(ItemSet.AllArtists1);
					}
				}
				return PAllArtist;
			}
		}
		
		public GroupObjectCollection AllGenres 
		{
			get 
			{ 
				if (PAllGenre == null)
				{
					if (ItemSet != null)
					{
						PAllGenre = new GroupObjectCollection(this);
						PAllGenre.Set(ItemSet.AllGenres);
					}
				}
				return PAllGenre;
			}
		}
		
		public TrackCollection AllTracks 
		{ 
			get 
			{ 
				if (PAllTrack == null)
				{
					if (ItemSet != null)
					{
						PAllTrack = new TrackCollection(this);
						PAllTrack.Set(ItemSet.AllTracks);
					}
				}				
				return PAllTrack;
			}
		}
		
		public PlayListCollection AllPlayLists 
		{
			get
			{
				if (PAllPlayList == null)
				{
					if (ItemSet != null)
					{
						PAllPlayList = new PlayListCollection(this);
						PAllPlayList.Set(ItemSet.PlaylistItems);
					}
				}				
				return PAllPlayList;
			}
		}
		
		/// <summary>
		/// Sorted by Title1 with the same condition Reading uses for profiles.
		/// </summary>
		public ProfileCollection AllProfiles 
		{
			get
			{
				if (PAllProfile == null)
				{
					if (ItemSet != null)
					{
						PAllProfile = new ProfileCollection(this);
						SortCondition sort = new SortCondition(PropertyID.Title1, true);
						DataItemCollection allDIC = ItemSet.ProfileItems.GetConditionalCollection("",
																								  sort);
						PAllProfile.Set(allDIC);
					}
				}	
				return PAllProfile;
			}
		}
		
		/// <summary>
		/// Sorted by CreateDate, matching Reading(ObjectClass.Client).
		/// </summary>
		public ClientCollection AllClients 
		{ 
			get
			{
				if (PAllClient == null)
				{
					if (ItemSet != null)
					{
						PAllClient = new ClientCollection(this);
						SortCondition sort = new SortCondition(PropertyID.CreateDate, true);
						DataItemCollection allDIC = ItemSet.ClientItems.GetConditionalCollection("",
																								 sort);
						PAllClient.Set(allDIC);
					}
				}	
				return PAllClient;
			}
		}
		
		/// <summary>
		/// Returns a new SearchCollection on every access; nothing is cached.
		/// </summary>
		public SearchCollection Search
		{
			get
			{
				return new SearchCollection(this);
			}
		}

        public ObjectCollection AllItem 
		{
			get
			{
				if (PAllItem == null)
				{
					if (ItemSet != null)
					{
						PAllItem = new ObjectCollection(this);
						PAllItem.Set(ItemSet.AllItems);
					}
				}	
				return PAllItem;
			}
		}

        /// <summary>
        /// Each read creates a new native PC file object wrapped in a new LocalFile and keeps it in
        /// LocalFileArray until Exit, so it acts as a factory rather than a cached value.
        /// </summary>
        public LocalFile GeneralFile
		{
			get
			{
				OmwPCFile native = (OmwPCFile)OmwMan.GetPcObject((int)INTERFACE_ID.ID_PCFILE);
				LocalFile file = new LocalFile(native, MediaMan);
				LocalFileArray.Add(file);

				return file;
			}
		}

		public TrackCollection CurrentTrackCollection
		{
			get { return PCurrentTracks; }
		}
		
		public int CurrentTrackIndex
		{
			get { return PCurrentTrackIndex; }
		}
		
        /// <summary>
        /// Sum of the FileSize property over all tracks, converted to ulong.
        /// </summary>
        public ulong FileSize
		{
			get
			{
				ulong size = 0;
				size = (ulong)AllTracks.GetSumOfPropertyLong(Property.FileSize);

				return size;
			}		
		}

		public string TempFolder
		{
			get
			{
				return PTempPath;
			}
		}

		internal bool BlockPlaySystem
		{
			get { return PBlockPlaySystem; }
		}

		internal bool PlayTimerProcFFFR_Protect
		{
			get { return PPlayTimerProcFFFR_Protect; }
			set { PPlayTimerProcFFFR_Protect = value; }
		}

		/// <summary>
		/// Replaces the playing collection with a new one. Artist, genre and unknown parents are
		/// matched by name, other classes by parentObjectID. The index is stored as given.
		/// </summary>
		internal void SetCurrentInfo(int currentTrack, string parentName, ObjectClass prentClass, int parentObjectID, DataItemCollection ppvDBCollection)
		{
			PCurrentTracks = new TrackCollection(this);
			this.PCurrentTrackIndex = currentTrack;
		
			if (prentClass == ObjectClass.Artist	||
				prentClass == ObjectClass.Genre		||
				prentClass == ObjectClass.Unknown)
			{
				PCurrentTracks.Set(parentName, prentClass, ppvDBCollection);
			}
			else
			{
				PCurrentTracks.Set(prentClass,
								   parentObjectID,
								   ppvDBCollection);
			}
		}
		
		/// <summary>
		/// Same as above, but fills a SimpleTrackCollection from a DataView.
		/// </summary>
		internal void SetCurrentInfo(int currentTrack, string parentName, ObjectClass prentClass, int parentObjectID, DataView resultView)
		{
			PCurrentTracks = new SimpleTrackCollection(this);
			this.PCurrentTrackIndex = currentTrack;
			((SimpleTrackCollection)PCurrentTracks).Set(prentClass, parentObjectID, resultView);
		}

		/// <summary>
		/// Must run before conversion starts, since OnConvert indexes ConvertIndexs. The array is
		/// cloned so later changes by the caller have no effect, and the counter restarts at 0.
		/// Unknown parents load the collection directly; others load by name and class.
		/// </summary>
		internal void SetConvertInfo(DataItemCollection ppvDBCollection, string parentName, ObjectClass parentClass, int[] convertIndexs)
		{
			ConvertTracks = new TrackCollection(this);
			ConvertProcCount = 0;
			ConvertIndexs = (int[])convertIndexs.Clone();

			if (parentClass == ObjectClass.Unknown)
			{
				ConvertTracks.Set(ppvDBCollection);
			}
			else
			{
				ConvertTracks.Set(parentName, parentClass, ppvDBCollection);
			}
		}

		internal void AddRippingCandidate(int objectID)
		{
			RippingCandidateID.Add(objectID);
		}

		/// <summary>
		/// Removes only the first matching ID; later duplicates remain.
		/// </summary>
		internal void RemoveRippingCandidate(int objectID)
		{
			for (int i = 0; i < RippingCandidateID.Count; i++)
			{
			    if ((int)RippingCandidateID[i] == objectID)
			    {
			       RippingCandidateID.RemoveAt(i);
			       break;
			    }
			}
		}
	
		internal void RemoveAllRippingCandidate()
		{
			if (RippingCandidateID.Count != 0)
			{
				RippingCandidateID.Clear();
			}
		}

		internal bool IsRippingCandidate(int objectID)
		{
			bool isCandidate = false;
			if (RippingCandidateID.IndexOf(objectID) != -1)
			{
				isCandidate = true;
			}
			return isCandidate;
		}
		
		/// <summary>
		/// True only when the stored cut information names the same parent ID and class and lists
		/// childObjectID among its children.
		/// </summary>
		public bool IsCutStatus(ObjectClass parentClass, int parentObjectID, int childObjectID)
		{
			bool res = false;
			CutPasteInfo cutpasteInfo = this.CutPaste;
			if (cutpasteInfo.ChildObjectIDs != null)
			{
				ArrayList childs = new ArrayList();
				if (cutpasteInfo.ParentObjectID == parentObjectID
				 && cutpasteInfo.ParentClass == parentClass)
				{
					childs.AddRange(cutpasteInfo.ChildObjectIDs);
					if (childs.IndexOf(childObjectID) != -1)
					{
						res = true;
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Splits the comma-separated list from MediaMan.GetSupportedFileTypes(2) into lower-cased
		/// entries, e.g. .MP3,.wav,.oma gives .mp3, .wav and .oma.
		/// </summary>
		public string[] GetSupportedFileExtensions()
		{
			string[] supportFiles = null;
			string targetList = MediaMan.GetSupportedFileTypes(2);
			ArrayList fileList = new ArrayList();
			int i = 0;
			int j = targetList.IndexOf(",", i);
			while (j != -1)
			{
				fileList.Add(targetList.Substring(i, j - i).ToLower());
				i = j + 1;
				j = targetList.IndexOf(",", i);
				if (j == -1)
				{
					fileList.Add(targetList.Substring(i, targetList.Length - i).ToLower());
					break;
				}
			}
			if (fileList.Count > 0)
			{
				supportFiles = new string[fileList.Count];
				fileList.CopyTo(0, supportFiles, 0, fileList.Count);
				fileList.Clear();
			}
			else
			{
				supportFiles = new string[0];
			}
			return supportFiles;
		}

		/// <summary>
		/// Asks MediaMan for the object count of playlists, discs or tracks after SetMaxCount(0);
		/// any other class gives 0. The loop runs once: after a COMException, continue ends the
		/// loop because i then becomes 1, so the result is 0.
		/// </summary>
		public int GetGenericItemCount(ObjectClass classID)
		{
			int res = 0;
			if(MediaMan != null)
			{
				for (int i = 0; i < 1; i++)
				{
					try
					{
						MediaMan.SetMaxCount(0);
						switch (classID)
						{
							case ObjectClass.PlayList :
								res = MediaMan.BrowseGetNumberOfObjects(2);
								break;
							case ObjectClass.Disc :
								res = MediaMan.BrowseGetNumberOfObjects(4);
								break;
							case ObjectClass.Track :
								res = MediaMan.BrowseGetNumberOfObjects(1);
								break;
						}

					}
					catch(System.Runtime.InteropServices.COMException)
					{ 
						if (i == 0) { 
							continue;
						}
					}
					break;
				}
			}
			return res;
		}

		/// <summary>
		/// Queries ItemSet up to ten times, sleeping 10 ms after each exception. Returns null if
		/// every attempt throws or ItemSet is null.
		/// </summary>
		internal DataItemCollection GetCollectionDirect(Filter filter, SortCondition sort)
		{						
            DataItemCollection ppvDBCollection = null;
			if (ItemSet != null)
			{
				for (int j = 0; j < 10; j++)
				{		
					try
					{
						if (sort == null)
						{
							ppvDBCollection = ItemSet.GetCollectionByFilter(filter, null);
						}
						else
						{
							ppvDBCollection = ItemSet.GetCollectionByFilter(filter, sort);
						}
					}
					catch(Exception)
					{
						System.Threading.Thread.Sleep(10);
						continue;
					}
					break;
				}
			}
			return ppvDBCollection;
		}

		/// <summary>
		/// Same retry as above, with the result limit passed through.
		/// </summary>
		internal DataItemCollection GetCollectionDirect(Filter filter, SortCondition sort, int maxCount)
		{						
            DataItemCollection ppvDBCollection = null;
			if (ItemSet != null)
			{
				for (int j = 0; j < 10; j++)
				{		
					try
					{
						if (sort == null)
						{
							ppvDBCollection = ItemSet.GetCollectionByFilter(filter, null, maxCount);
						}
						else
						{
							ppvDBCollection = ItemSet.GetCollectionByFilter(filter, sort, maxCount);
						}
					}
					catch(Exception)
					{
						System.Threading.Thread.Sleep(10);
						continue;
					}
					break;
				}
			}
			return ppvDBCollection;
		}

		/// <summary>
		/// Wraps a direct query in a new TrackCollection. Returns null when ItemSet is null or
		/// building the collection throws.
		/// </summary>
		public TrackCollection GetTracksDirect(FilterOperation filter, SortOperation sort)
		{
			TrackCollection tc = null;
			if (ItemSet != null)
			{
				try
				{
					tc = new TrackCollection(this);
					if (sort == null)
					{
						tc.Set(GetCollectionDirect(filter.ToFilter(), null));
					}
					else
					{
						tc.Set(GetCollectionDirect(filter.ToFilter(), sort.ToSortCondition()));
					}
				}
				catch(Exception)
				{
				}
			}
			return tc;
		}

		/// <summary>
		/// ObjectCollection counterpart of GetTracksDirect, with the same null results.
		/// </summary>
		public ObjectCollection GetCollectionDirect(FilterOperation filter, SortOperation sort)
		{
			ObjectCollection tc = null;
			if (ItemSet != null)
			{
				try
				{
					tc = new ObjectCollection(this);
					if (sort == null)
					{
						tc.Set(GetCollectionDirect(filter.ToFilter(), null));
					}
					else
					{
						tc.Set(GetCollectionDirect(filter.ToFilter(), sort.ToSortCondition()));
					}
				}
				catch(Exception)
				{
				}
			}
			return tc;
		}

		/// <summary>
		/// True when the string survives an ASCII round trip. A non-ASCII character is encoded as ?
		/// and the comparison fails, e.g. Café becomes Caf?.
		/// </summary>
		public static bool IsASCIIOnly ( string str )
		{
			byte [] bytes = System.Text.Encoding.ASCII.GetBytes(str);
			string str2 = System.Text.Encoding.ASCII.GetString(bytes);
			if(str.Equals(str2)){
				return true;
			}
			return false;
		}

		/// <summary>
		/// Replaces each character above U+00FF with an underscore, so only the Latin-1 range
		/// survives, e.g. 日本abc gives __abc.
		/// </summary>
		internal static String Convert2ByteCharacter( String sourceText )
		{
			char [] cchar = sourceText.ToCharArray();
			for( int j = 0; j < sourceText.Length; j++ )
			{
				if(cchar[j] > 255)
				{
					cchar[j] = '_';
				}
			}
			return new String(cchar);
		}

		/// <summary>
		/// Replaces C0 controls, DEL and C1 controls with spaces, e.g. a tab between two words
		/// becomes a space; other characters are copied unchanged.
		/// </summary>
		internal static String ConvertControlCode ( String soruce )
		{
			String str = "";
			char [] cs = soruce.ToCharArray ( );
			for ( int i = 0; i < cs.Length; i++ )
			{
				if( (cs[i] >= '\x0000' && cs[i] <= '\x001f')    ||
					(cs[i] >= '\u0080' && cs[i] <= '\u009f')    ||
					cs[i] == '\u007f')
				{
					cs[i] = ' ';
				}
				str += cs[i];
			}
			return str;
		}

		/// <summary>
		/// Always true, whatever the codec.
		/// </summary>
		public static bool AllowCodec( Codec codec )
		{
			bool flag = false;

			flag = true;
			return flag;
		}

		/// <summary>
		/// True for PCM, the two MP3 codecs, ATRAC3 and ATRAC3plus; the format is not consulted.
		/// </summary>
		public static bool AllowImport ( Codec codec, Format format )
		{
			bool flag = false;
			switch (codec)
			{
				case Codec.PCM:
				case Codec.MPEG1L3:	             	// MP3
				case Codec.MPEG2L3HR:        		// MP3 HR (MPEG2)
				case Codec.ATRAC3:          		// ATRAC3
				case Codec.ATRAC3plus:              // ATRAC3+
					flag = true;
					break;
			}
			return flag;
		}

	}
}
