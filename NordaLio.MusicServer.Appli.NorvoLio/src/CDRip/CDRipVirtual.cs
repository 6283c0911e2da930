/*
 * Drives a CD drive through the VirtualPCManager library: playback, ripping into the music
 * library, and disc titles from CDDB or CD-text. InitVirtual must run first, since it creates the
 * manager and fetches the CD, music library and web radio objects that every other member uses.
 * When a disc with a readable table of contents is inserted, the device-change handler subscribes
 * to the track and CDDB events and registers the disc in the database, at once or after the CDDB
 * lookup ends. Library events are re-raised as this class's own events. Codec, bitrate and title
 * source are read from and written to MnEnv settings, and rip state is kept in ManualMode,
 * RipAlbumID, CDAlbumObjID and PRipTracks.
 */
using System;
using System.Collections;

using System.Text;
using System.Windows.Forms;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;

namespace NordaLio.MusicServer.Appli.NorvoLio.CDRip
{
	public class CDRipVirtual
	{
		private const int DEFAULT_BITRATE = 132000;
		/// <summary>
		/// CD audio rate in bits per second (44100 samples × 16 bits × 2 channels). A stored
		/// bitrate equal to this makes InitVirtual choose PCM.
		/// </summary>
		private const int WAVE_BITRATE = 1411200;

		private VirtualPCManager PCMan;
		private VirtualPCCD	PCCD;
		private CDTrackCollection CDTracks;
		/// <summary>
		/// Created in InitVirtual, so playback, eject and cancel calls made before it would
		/// dereference null.
		/// </summary>
		private PCCDWrapper PCCDWrap = null;
		private VirtualMusicLibrary MusicLib;
		private VirtualWebRadio WebRadioLib;

		/// <summary>
		/// Resolved once when the class is first used, then shared by every dialog and by
		/// GetDialogTile.
		/// </summary>
		static readonly private string MESSAGETITLE = MnResource.GetString("Message");
		static readonly private string ERRORTITLE = MnResource.GetString("CDRip_ErrTitle");
		static readonly private string WARNINGTITLE = MnResource.GetString("Warning_title");
		static readonly private string OKBTN = MnResource.GetString("Dlg_OK");
		static readonly private string CANCELBTN = MnResource.GetString("Dlg_Cancel");

		/// <summary>
		/// Set again from MnEnv.ContentPath before each rip, so a changed content folder takes
		/// effect without calling InitVirtual again.
		/// </summary>
		private string RipPath;
		/// <summary>
		/// Set true by CDRipMan and cleared when a rip finishes or is cancelled. While true,
		/// CDTracks_CdRipping skips the automatic eject.
		/// </summary>
		private bool ManualMode;
		/// <summary>
		/// Holds the first disc ID from the latest database registration, or the disc passed to
		/// CDRipMan.
		/// </summary>
		private int RipAlbumID;

		public CDRipVirtual()
		{
		}

		public bool InitVirtual()
		{
			MnEnv env = new MnEnv();
			// The manager is built only on the first call. Later calls skip to fetching the
			// objects and re-running the per-device setup below.
			if(PCMan == null)
			{
				PCMan = new VirtualPCManager();
				// Only FileNoExist and DatabaseError get a dialog. Any other failure returns false
				// with no message.
				if(!PCMan.Init(env.ProgramPath + @"DB\McServer.mdb"))
				{
					string errmsg;
					MessageBoxDlg dlg;
					if(PCMan.GetLastError() == ErrorCode.FileNoExist)
					{
						errmsg = MnResource.GetString("VErr_FileNoExist");
						dlg = new MessageBoxDlg(ERRORTITLE, errmsg, "W", DialogResult.OK,
																	"", DialogResult.OK, OKBTN);
						dlg.ShowDialog();
					}
					else if(PCMan.GetLastError() == ErrorCode.DatabaseError)
					{
						errmsg = MnResource.GetString("VErr_DatabaseError");
						dlg = new MessageBoxDlg(ERRORTITLE, errmsg, "W", DialogResult.OK,
						               						"", DialogResult.OK, OKBTN);
						dlg.ShowDialog();		
					}

					return false;
				}
				
				PCMan.AppliOmg(274);
				PCMan.AppliGS();

				PCMan.SetDefaultTitle(MnResource.GetString("String_NoTitle"), MnResource.GetString("String_Unknown"));
				PCMan.SetErrorMessage(MnResource.GetString("VErr_WMFError"), MnResource.GetString("Application_Restart"));
			}

			// These casts assume the manager hands back objects of these exact types for each
			// ObjectType.
			PCCD = (VirtualPCCD)PCMan.GetObject(ObjectType.PCCD);
			MusicLib = (VirtualMusicLibrary)PCMan.GetObject(ObjectType.MusicLibrary);
			WebRadioLib = (VirtualWebRadio)PCMan.GetObject(ObjectType.WebRadio);

			PCCD.Init();
			PCCD.DeviceChangeEvent += new DeviceChangeEventHandler(PCCD_CdDeviceChange);
			// Pushes the stored title-source setting (CDDB or CD-text) down to the drive before
			// any disc arrives.
			PCCD.TextInfo = CurTextInfo;

			PCCDWrap = new PCCDWrapper(PCCD);

			// Fills the per-codec bitrate lists. This must come before CodecType is set, because
			// GetBitrateInfo resets formatStr and the CodecType setter must overwrite it last.
			GetCodecInfo();
			// CurBitrate reads the persisted bitrate. Only the exact PCM rate selects PCM, and any
			// other stored value selects ATRAC3plus.
			if(CurBitrate == WAVE_BITRATE)
			{
				CodecType = Codec.PCM;
			}
			else
			{
				//デフォルトATRAC3Plus
				CodecType = Codec.ATRAC3plus;
			}

			AutoEjectF = true;

			RipPath = env.ContentPath;
			MusicLib.Init(RipPath);

			// Picks the first detected drive into the backing field only. Unlike InitDrive, this
			// does not call SelectDriveNo.
			GetDriveInfo();

			ManualMode = false;

			return true;
		}

		public void InitCddb(int handle)
		{
			MnEnv env = new MnEnv();
			// Only runs when registration is enabled. The flag is written back with the outcome,
			// so a failed AppliCDDB turns it off and later calls skip the setup until CDDBRegist
			// sets it again.
			if(env.CDDBRegistCheck)
			{
				CDDBParam cddbval;
				// The proxy server and port come from the browser settings. The user name and
				// password are passed only when the settings request them, otherwise nulls, and
				// without a proxy the server, port and credentials are all empty.
				if(env.UseProxySever)
				{
					if(env.RequestUserName)
					{
						cddbval = new CDDBParam(env.ProgramPath + @"CDDB\", env.ProgramPath + @"CDDB\cache",
												env.SeverNameIE, env.PortNoIE, env.UserName, env.Password);
					}
					else
					{
						cddbval = new CDDBParam(env.ProgramPath + @"CDDB\", env.ProgramPath + @"CDDB\cache",
													env.SeverNameIE, env.PortNoIE, null, null);
					}
				}
				else
				{
					cddbval = new CDDBParam(env.ProgramPath + @"CDDB\", env.ProgramPath + @"CDDB\cache",
											null, 0, null, null);
				}
				
				bool result = PCMan.AppliCDDB(cddbval,handle);
				if(!result)
				{
					env.CDDBRegistCheck = false;
					return;
				}
				env.CDDBRegistCheck = true;
			}
		}

		private void GetCodecInfo()
		{
			Array CdExistCodec = null;

			// Returns the number of destination file types. Each entry of the out array is a uint
			// type code handed on to GetBitrateInfo.
			int channum = PCCD.GetAvailableDstFileTypes(out CdExistCodec);

			for(int cnt=0;cnt<channum;cnt++)
			{
				uint key = (uint)CdExistCodec.GetValue(cnt);
				GetBitrateInfo(key);
			}
		}

		/*取得したコーデックの情報からBitreteの情報を取得の取得*/
		private void GetBitrateInfo(uint type)
		{
			int  ntype;
			Array CdBitrate;
			ArrayList arybit = new ArrayList();
			int num;
			// Only the low 16 bits select the codec, e.g. type 0x12340005 gives ntype 0x0005. The
			// full value is still passed to GetAvailableDstBitRates.
			ntype = (int)type & 0xffff;
			// Cleared on every call. An unknown codec sets the no-codec text, and InitVirtual
			// later replaces it through CodecType.
			formatStr = "";

			switch((Codec)ntype)
			{
				case Codec.ATRAC3:
					num = PCCD.GetAvailableDstBitRates(type,out CdBitrate);
					for(int cnt = 0; cnt < num; cnt++)
					{
						arybit.Add(CdBitrate.GetValue(cnt));
					}
					// Each codec's list is replaced with a fresh copy, so a codec reported twice
					// keeps only its last bitrate set.
					Atrac3Bitrate = new ArrayList(arybit);
					break;
				case Codec.ATRAC3plus:
					num = PCCD.GetAvailableDstBitRates(type,out CdBitrate);
					for(int cnt = 0; cnt < num; cnt++)
					{
						arybit.Add(CdBitrate.GetValue(cnt));
					}
					Atrac3PlusBitrate = new ArrayList(arybit);
					break;
				case Codec.PCM:
					num = PCCD.GetAvailableDstBitRates(type,out CdBitrate);
					for(int cnt = 0; cnt < num; cnt++)
					{
						arybit.Add(CdBitrate.GetValue(cnt));
					}
					WaveBitrate = new ArrayList(arybit);
					break;
				default:
					formatStr = MnResource.GetString("Prop_CodecNone");
					break;
			}
		}

		private void PCCDDisc_CDDBGetEvent(object sender, CDDBGetEventArgs args)
		{
			if(args.Mode == CDDBGetMode.Finish)
			{
				// On Finish the disc is registered whether or not CDDB matched. The no-match
				// dialog is shown only when CDDB is the chosen title source.
				if(args.MatchedNum != 0)
				{
					GetDiscInfo();
				}
				else
				{
					if(PCCD != null)
					{
						if(PCCD.TextInfo == DiscTextInfo.CDDB)
						{
							string msg = MnResource.GetString("CDRip_CDDBInfoERR");//情報がありません
							MessageBoxDlg dlg = new MessageBoxDlg(ERRORTITLE, msg, "E", DialogResult.OK,
						               		"", DialogResult.OK, OKBTN);
							dlg.ShowDialog();
						}
					}
					GetDiscInfo();
				}
			}
			else if(args.Mode == CDDBGetMode.SelectDisc)
			{
				// The chooser lists the matches. The disc is registered even if the user cancels,
				// then with whatever match the library already holds. Zero matches in this mode
				// does nothing.
				if(args.MatchedNum != 0)
				{
					CDDBSel cddbdlg = new CDDBSel(PCCD.Disc);
					DialogResult dlgret = cddbdlg.ShowDialog();
					if(dlgret == DialogResult.OK)
					{
						PCCD.Disc.SelectCDDBMatchDisc(cddbdlg.SelNo);
					}
					GetDiscInfo();
				}
			}
			else if(args.Mode == CDDBGetMode.PreSubmit)
			{
				// The submit phases only report an empty result. Neither registers the disc.
				if(args.MatchedNum == 0)
				{
					string msg = MnResource.GetString("CDRip_CDDBInfoERR");//情報がありません
					MessageBoxDlg dlg = new MessageBoxDlg(ERRORTITLE, msg, "E", DialogResult.OK,
											"", DialogResult.OK, OKBTN);
					dlg.ShowDialog();
				}
			}
			else if(args.Mode == CDDBGetMode.SubmitFinish)
			{
				if(args.MatchedNum == 0)
				{
					string msg = MnResource.GetString("CDRip_CDDBInfoERR");//情報がありません
					MessageBoxDlg dlg = new MessageBoxDlg(ERRORTITLE, msg, "E", DialogResult.OK,
						               			"", DialogResult.OK, OKBTN);
					dlg.ShowDialog();
				} 
			}
		}

		private void GetDiscInfo()
		{
			// CreateToDatabases also updates RipAlbumID and CDAlbumObjID. The IDs are copied into
			// an ArrayList of boxed ints, and CreateDisc and DataUpdate fire only when at least
			// one ID came back.
			int[] discID = CreateToDatabases();
			ArrayList disc = new ArrayList();
			disc.Clear();
			for(int cnt=0; cnt<discID.Length; cnt++)
			{
				disc.Add((int)discID.GetValue(cnt));
			}
			if(disc.Count > 0)
			{
				OnCreateDisc(new CreateDiscEventArgs(disc));
				OnDataUpdate();
			}
			return;
		}

		public void GetDriveInfo()
		{
			int count;
			Array drive;
			int drivecount=0;
			// The table is read at positions 0 to 24 whatever count says, so it must hold at least
			// 25 entries.
			PCCD.GetDriveIDTable(out drive,out count);
			DriveConv = new ArrayList();
			for(int cnt=0; cnt<25; cnt++)
			{
				// Each non-zero entry adds its position to DriveConv, so the list maps UI
				// positions to drive numbers. For example, non-zero entries at 3 and 5 give
				// DriveConv [3, 5], and SelectDrive(1) then selects drive 5.
				if((int)drive.GetValue(cnt) != 0)
				{
					DriveConv.Add((short)cnt);
					drivecount++;
				}
			}
			if(DriveConv.Count >= 1)
			{
				curDriveNo = (short)DriveConv[0];
			}
		}

		public void InitDrive()
		{
			if(DriveConv.Count >= 1)
			{
				// Goes through the property, so unlike GetDriveInfo this also tells the library to
				// select the drive.
				CurDriveNo = (short)DriveConv[0];
			}
		}

		public bool SelectDrive(int driveNo)
		{
			bool ret = false;
			// An out-of-range position returns false and leaves the drive unchanged. The cached
			// curDriveNo is not updated here either way.
			if(driveNo >= 0 && driveNo < DriveConv.Count)
			{
				ret = PCCD.SelectDriveNo((short)DriveConv[driveNo]);
			}
			return ret;
		}

		private void PCCD_CdDeviceChange(object sender, DeviceChangeEventArgs args)
		{
			if(args.Change == DeviceChange.Media_Insert)
			{
				// Acts only once the table of contents is readable. An insert without it still
				// reaches OnDevChange below.
				if(PCCD.SlotStatus == CDSlotState.HAVETOCSLOT)
				{
					System.Diagnostics.Trace.WriteLine("DeviceChange Media_Insert");

					if(CurTextInfo == DiscTextInfo.CDDB)
					{
						// Event subscriptions are attached to the new disc's track collection at
						// each insert, since each disc brings its own collection.
						CDTracks = PCCD.Disc.Tracks;
						CDTracks.StatusChangeEvent += new StatusChangeEventHandler(CDTracks_CdState);
						CDTracks.RippingEvent += new ConvEventHandler(CDTracks_CdRipping);
						CDTracks.PlayTimerEvent += new PlayTimerEventHandler(CDTracks_Timer);
						PCCD.Disc.CDDBGetEvent += new CDDBGetEventHandler(PCCDDisc_CDDBGetEvent);

						bool cddbret = false;
						MnEnv env = new MnEnv();
						if(env.CDDBAutoAccess)
						{
							cddbret = PCCD.Disc.GetCDDBInfo();
						}

						// If auto lookup is off or GetCDDBInfo returns false, the disc is
						// registered now. Otherwise registration waits for PCCDDisc_CDDBGetEvent.
						if(!cddbret)
						{
							GetDiscInfo();
						}
					}
					else
					{
						CDTracks = PCCD.Disc.Tracks;
						CDTracks.StatusChangeEvent += new StatusChangeEventHandler(CDTracks_CdState);
						CDTracks.RippingEvent += new ConvEventHandler(CDTracks_CdRipping);
						CDTracks.PlayTimerEvent += new PlayTimerEventHandler(CDTracks_Timer);
						PCCD.Disc.CDDBGetEvent += new CDDBGetEventHandler(PCCDDisc_CDDBGetEvent);

						// With CD-text as the title source, the disc is registered first from its
						// own data. The CDDB query runs after that and the view is refreshed at
						// once.
						GetDiscInfo();
						MnEnv env = new MnEnv();
						if(env.CDDBAutoAccess)
						{
							PCCD.Disc.GetCDDBInfo(false);
						}
						OnDataUpdate();
					}
				}
			}
			else if(args.Change == DeviceChange.Media_Ejected)
			{
				System.Diagnostics.Trace.WriteLine("DeviceChange Media_Eject");
				// Dropping the collection and resetting the album ID to -1 marks that no disc is
				// registered.
				CDTracks = null;
				CDAlbumObjID = -1;
			}
			else
			{
				System.Diagnostics.Trace.WriteLine("DeviceChange Media_other");
				CDTracks = null;
				CDAlbumObjID = -1;
			}

			OnDevChange(args);
		}

		private void OnDevChange(DeviceChangeEventArgs args)
		{
			if(DevChange != null)
			{
				DevChange(this, args);
			}
		}

		private void OnDataUpdate()
		{
			if(DataUpdate != null)
			{
				DataUpdate(this, new EventArgs());
			}
		}

		private void CDTracks_Timer(object sender, PlayTimerEventArgs args)
		{
			// Ticks that arrive while no disc or track list is present are dropped.
			if(PCCD.Disc == null || PCCD.Disc.Tracks == null)
			{
				return;
			}
			int pos = args.Position;
			int dur = args.Duration;

			// Position becomes Current and duration becomes TrackTime in the event arguments.
			OnTimeUpdate(new TimeUpdateEventArgs(pos, dur));
		}

		private void OnTimeUpdate(TimeUpdateEventArgs e)
		{
			if(TimeUpdate != null)
			{
				TimeUpdate(this, e);
			}
		}

		private void CDTracks_CdState(object sender, StatusChangeEventArgs args)
		{
			OnTrackStatus(args);
		}

		private void OnTrackStatus(StatusChangeEventArgs e)
		{
			if(TrackStatus != null)
			{
				TrackStatus(this, e);
			}
		}

		private void CDTracks_CdRipping(object sender, ConvEventArgs e)
		{
			// Subscribers see every notice, including Finished, before the eject below runs.
			OnCDRipStatus(e);

			switch(e.Code)
			{
				case NotifyConvert.Finished:
					// The eject waits for the end of the rip: the library refuses it while the
					// disc is still being ripped (the last track's progress notices come then).
					if (AutoEjectF && !ManualMode)
					{
						EjectClick();
					}
					// Cleared on every finish, so one manual rip suppresses the auto-eject only
					// once.
					ManualMode = false;
					break;

				default:
					break;
			}
		}

		private void OnCDRipStatus(ConvEventArgs e)
		{
			if(CDRipStatus != null)
			{
				CDRipStatus(this, e);
			}
		}

		public string GetTimeString(int trackNo)
		{
			if(PCCD.Disc == null || PCCD.Disc.Tracks == null)
			{
				return "";
			}
			// trackNo indexes the disc's tracks directly, with no range check.
			int dur = PCCD.Disc.Tracks[trackNo].Duration;
			string timestr;
			if(dur >= 0)
			{
				// Duration is split as minutes and seconds, e.g. 245 gives 04'05". A negative
				// duration shows the dashed placeholder.
				timestr = String.Format("{0:00}'{1:00}\"",dur/60,dur%60);
			}
			else
			{
				timestr = "--'--\"";
			}
			return timestr;		
		}

		public bool PlayClick(ArrayList selTrack)
		{
			if(PCCD.Disc == null || PCCD.Disc.Tracks == null)
			{
				return false;
			}

			int t;
			// The first selected track wins. With nothing selected, the current track is used when
			// above zero, else track 0.
			if(selTrack.Count > 0)
			{
				t = (int)selTrack[0];
			}
			else
			{
				int cur = PCCD.Disc.Tracks.CurrentTrack;
				if(cur > 0)
				{
					t = cur;
				}
				else
				{
					t = 0;
				}
			}

			return PCCDWrap.Play(t);
		}

		public bool PlayClick(ArrayList selTrack, bool compelF)
		{
			if(PCCD.Disc == null || PCCD.Disc.Tracks == null)
			{
				return false;
			}

			int t;
			if(selTrack.Count > 0)
			{
				t = (int)selTrack[0];
			}
			else
			{
				int cur = PCCD.Disc.Tracks.CurrentTrack;
				if(cur > 0)
				{
					t = cur;
				}
				else
				{
					t = 0;
				}
			}

			// Same track choice as the other overload, but it calls PlayTrack rather than Play.
			return PCCDWrap.PlayTrack(t);
		}

		public bool StopClick()
		{
			return PCCDWrap.Stop();
		}

		public bool PauseClick(ArrayList selTrack)
		{
			if(PCCD.Disc == null || PCCD.Disc.Tracks == null)
			{
				return false;
			}

			bool ret = false;
			// Acts as a toggle: paused resumes, playing pauses the current track, and any other
			// state starts the chosen track paused. StatusChg is raised only when the wrapper call
			// succeeds, always with Param -1.
			PlayStatus pstat = PCCD.Disc.Tracks.Status;
			if(pstat == PlayStatus.Paused)
			{
				ret = PCCDWrap.Unpause();
				if(ret)
				{
					OnStatusChg(new StatusChgEventArgs(PlayStatus.Playing, -1));
				}
			}
			else if(pstat == PlayStatus.Playing)
			{
				ret = PCCDWrap.Pause(PCCD.Disc.Tracks.CurrentTrack);
				if(ret)
				{
					OnStatusChg(new StatusChgEventArgs(PlayStatus.Paused, -1));
				}
			}
			else
			{
				int t;
				if(selTrack.Count > 0)
				{
					t = (int)selTrack[0];
				}
				else
				{
					int cur = PCCD.Disc.Tracks.CurrentTrack;
					if(cur > 0)
					{
						t = cur;
					}
					else
					{
						t = 0;
					}
				}
				ret = PCCDWrap.Pause(t);
				if(ret)
				{
					OnStatusChg(new StatusChgEventArgs(PlayStatus.Paused, -1));
				}
			}
			return ret;
		}

		public bool NextClick()
		{
			return PCCDWrap.Next();
		}

		public bool PrevClick()
		{
			return PCCDWrap.Prev();
		}

		public bool FFDown()
		{
			System.Diagnostics.Trace.WriteLine("FFDown");
			return PCCDWrap.FastForward();
		}

		public bool FRDown()
		{
			System.Diagnostics.Trace.WriteLine("FRDown");
			return PCCDWrap.FastRewind();
		}

		public bool FFFRUp()
		{
			System.Diagnostics.Trace.WriteLine("FRUp");
			return PCCDWrap.FastOff();
		}

		public bool EjectClick()
		{
			return PCCDWrap.Eject();
		}

		public bool Seek(int percent)
		{
			bool ret = false;
			//Discのシーク
			if(Tracks != null)
			{
				if(Tracks.Status == PlayStatus.Playing || Tracks.Status == PlayStatus.Paused)
				{
					int dur = Tracks[Tracks.CurrentTrack].Duration;
					// percent × duration × 10 is the fraction percent/100 of the duration scaled
					// by 1000, e.g. 50% of 200 gives 100000.
					ret = PCCDWrap.Seek(percent*dur*10);
				}
			}
			//TrackCollectionのシーク
			if(Mlib != null)
			{
				if(Mlib.CurrentTrackCollection != null)
				{
					TrackCollection col = Mlib.CurrentTrackCollection;
					if(col.Status == PlayStatus.Playing || col.Status == PlayStatus.Paused)
					{
						int dur = ((ObjectCollection)col)[col.CurrentTrack].Duration;
						ret = col.Seek(percent*dur*10, System.IO.SeekOrigin.Current);
					}
				}
			}

			return ret;
		}

		public bool CDRip(Array tracks, int count)
		{
			bool ret = false;

			if(PCCD == null || PCCD.Disc == null || PCCD.Disc.Tracks == null)
			{
				return false;
			}

			try{
				Array retarry;
				MnEnv env = new MnEnv();
				RipPath = env.ContentPath;

				ret = PCCD.Disc.Tracks.Ripping(count, tracks, CodecType, 
					CurBitrate, RipPath, out retarry, MusicLib);
				if(ret)
				{
					// Kept for GetRegistTrackTotalSize, which reads it through RipTracks.
					PRipTracks = retarry;
				}
				else
				{
					ErrorCode error = PCCD.Disc.Tracks.GetLastError();
					// The error enum's name picks the message key, e.g. ErrorCode.DiskFull becomes
					// "VErr_DiskFull". The same key picks the title and icon.
					string errorStr = MnResource.GetString("VErr_" + error.ToString());
					string titleStr = GetDialogTile("VErr_" + error.ToString());

					// The fallback also sets a title, so a missing message resource always leads
					// to the generic dialog.
					if(errorStr == null)
					{
						//何かの原因でリソースの取得に失敗した場合の最後の手段
						errorStr = MnResource.GetString("CDRip_RipFail");//CD RippingでErrorが発生しました
						titleStr = MnResource.GetString("CDRip_ErrTitle");//CD Rip Error
					}
				
					// A null title comes only from VErr_NowRipping in GetDialogTile, and that
					// error is returned silently.
					if(titleStr == null)
					{
						return ret;
					}

					MessageBoxDlg dlg = new MessageBoxDlg(titleStr, errorStr, GetDialogIcon("VErr_" + error.ToString()),
										   DialogResult.OK, "", DialogResult.OK, OKBTN);
					dlg.ShowDialog();
				}
			}catch{
				Common.ErrorLog.WriteErrorLog("Rippingに失敗しました。", this);
			}
			return ret;
		}

		/*マニュアルエンコードメソッド*/
		public bool CDRipMan(int discID)
		{
			bool ret = false;

			if(PCCD == null || PCCD.Disc == null || PCCD.Disc.Tracks == null)
			{
				return false;
			}

			try{
				Array retarry;
				MnEnv env = new MnEnv();
				RipPath = env.ContentPath;

				// Rips the whole disc by its database ID rather than a track list. Success marks
				// the rip manual so it does not auto-eject.
				ret = PCCD.Disc.Tracks.RippingDisc(discID, CodecType, CurBitrate, 
					RipPath, out retarry, MusicLib);
				if(ret)
				{
					PRipTracks = retarry;
					ManualMode = true;
					RipAlbumID = discID;
				}
				else
				{
					ErrorCode error = PCCD.Disc.Tracks.GetLastError();
					string errorStr = MnResource.GetString("VErr_" + error.ToString());
					string titleStr = GetDialogTile("VErr_" + error.ToString());

					if(errorStr == null)
					{
						//何かの原因でリソースの取得に失敗した場合の最後の手段
						errorStr = MnResource.GetString("CDRip_RipFail");//CD RippingでErrorが発生しました
						titleStr = MnResource.GetString("CDRip_ErrTitle");//CD Rip Error
					}
				
					if(titleStr == null)
					{
						return ret;
					}

					MessageBoxDlg dlg = new MessageBoxDlg(titleStr, errorStr, GetDialogIcon("VErr_" + error.ToString()),
						DialogResult.OK, "", DialogResult.OK, OKBTN);
					dlg.ShowDialog();
				}
			}catch{
				Common.ErrorLog.WriteErrorLog("Rippingに失敗しました。", this);
			}
			return ret;
		}

		public void GetRegistTrackTotalSize(ref int totaltime, ref int totalsize)
		{
			// RipTracks must be set by a successful rip first. An empty array returns with both
			// outputs unchanged.
			if(RipTracks.GetLength(0) < 1)
			{
				return;
			}

			for(int cnt=0; cnt<RipTracks.GetLength(0);cnt++)
			{
				// Durations are added to the caller's value rather than a reset total, so
				// totaltime should start at zero.
				totaltime = totaltime + Tracks[(int)RipTracks.GetValue(cnt)].Duration;
			}

			//再生時間*ビットレート／8＝バイト数
			long size = (long)totaltime * (long)CurBitrate /8;

			totalsize = (int)(size / (long)1000000);
		}

		public bool CDRipCancel()
		{
			bool ret = PCCDWrap.CDRipCancel();
			// Cleared even when the cancel fails, so a later finish notice can auto-eject again.
			ManualMode = false;
			return ret;
		}

		public void EndVirtual()
		{
			try
			{
				// Exceptions during shutdown are logged, not rethrown.
				PCMan.Exit();
			}catch{
				Common.ErrorLog.WriteErrorLog("Virtual終了処理に失敗しました。", this);
			}
		}

		public void CDDBRegist()
		{
			MnEnv env = new MnEnv();
			// Forces registration on before InitCddb, which turns the flag back off if AppliCDDB
			// fails. Handle 0 is passed through.
			env.CDDBRegistCheck = true;
			InitCddb(0);
		}

		public int CreateToDatabase()
		{
			int discID = PCCDWrap.CreateToDatabase(MusicLib);
			RipAlbumID = discID;
			// Both IDs follow the new registration. CreateToDatabaseSurely below changes neither.
			CDAlbumObjID = discID;
			return discID;
		}

		public int[] CreateToDatabases()
		{
			int[] discID = PCCDWrap.CreateToDatabases(MusicLib);
			// With an empty result both IDs keep their earlier values.
			if(discID.Length > 0)
			{
				RipAlbumID = discID[0];
				CDAlbumObjID = discID[0];
			}
			return discID;
		}

		public int CreateToDatabaseSurely()
		{
			return PCCDWrap.CreateToDatabaseSurely(MusicLib);
		}

		public event StatusChgEventHandler StatusChg;
		private void OnStatusChg(StatusChgEventArgs e)
		{
			if(StatusChg != null)
			{
				StatusChg(this, e);
			}
		}

		public event CreateDiscEventHandler CreateDisc;
		private void OnCreateDisc(CreateDiscEventArgs e)
		{
			if(CreateDisc != null)
			{
				CreateDisc(this, e);
			}
		}

		public event TrackStatusEventHandler TrackStatus;
		public event CDRipStatusEventHandler CDRipStatus;
		public event DataUpdateEventHandler DataUpdate;
		public event DevChangeEventHandler DevChange;
		public event TimeUpdateEventHandler TimeUpdate;

		#region メッセージボックスリソース取得

		private string GetDialogTile(string message)
		{
			// Keys not listed fall back to the warning title. VErr_NowRipping maps to null, which
			// the rip methods read as "show no dialog".
			string ret = WARNINGTITLE;

			switch(message)
			{
				case "VErr_Aborted":
					ret = MESSAGETITLE;//info
					break;
				case "VErr_ConvertError":
					ret = ERRORTITLE;//err
					break;
				case "VErr_DiskFull":
					ret = WARNINGTITLE;//attention
					break;
				case "VErr_AlbumMaxOver":
					ret = WARNINGTITLE;//attention
					break;
				case "VErr_AlreadyExist":
					ret = WARNINGTITLE;//attention
					break;
				case "VErr_ASXError":
					ret = ERRORTITLE;//err
					break;
				case "VErr_CDDBError":
					ret = ERRORTITLE;//err
					break;
				case "VErr_DatabaseError":
					ret = ERRORTITLE;//err
					break;
				case "VErr_Failed":
					ret = ERRORTITLE;//err
					break;
				case "VErr_FileNoExist":
					ret = ERRORTITLE;//err
					break;
				case "VErr_GenericError":
					ret = ERRORTITLE;//err
					break;
				case "VErr_InvalidArg":
					ret = ERRORTITLE;//err
					break;
				case "VErr_InvalidFunc":
					ret = WARNINGTITLE;//attention
					break;
				case "VErr_MaxOver":
					ret = WARNINGTITLE;//attention
					break;
				case "VErr_NoDisc":
					ret = WARNINGTITLE;//attention
					break;
				case "VErr_NoError":
					ret = MESSAGETITLE;//info
					break;
				case "VErr_NotSupported":
					ret = ERRORTITLE;//err
					break;
				case "VErr_NowPlaying":
					ret = WARNINGTITLE;//attention
					break;
				case "VErr_NowReading":
					ret = WARNINGTITLE;//attention
					break;
				case "VErr_NowRipping":
					ret = null;
					break;
				case "VErr_OpenMGError":
					ret = ERRORTITLE;//err
					break;
				case "VErr_PassLimitOver":
					ret = ERRORTITLE;
					break;
				case "VErr_ProfileMaxOver":
					ret = WARNINGTITLE;
					break;
				case "VErr_StationMaxOver":
					ret = WARNINGTITLE;
					break;
				case "VErr_TrackMaxOver":
					ret = WARNINGTITLE;
					break;
				case "VErr_WMFError":
					ret = ERRORTITLE;//err
					break;
			}
			return ret;
		}

		private string GetDialogIcon(string icon)
		{
			// Returns the one-letter icon code MessageBoxDlg takes: "I", "E" or "W". Unlisted keys
			// get "W".
			string ret = "W";
			switch(icon)
			{
				case "VErr_Aborted":
					ret = "I";//info
					break;
				case "VErr_ConvertError":
					ret = "E";//err
					break;
				case "VErr_DiskFull":
					ret = "W";//attention
					break;
				case "VErr_AlbumMaxOver":
					ret = "W";//attention
					break;
				case "VErr_AlreadyExist":
					ret = "W";//attention
					break;
				case "VErr_ASXError":
					ret = "E";//err
					break;
				case "VErr_CDDBError":
					ret = "E";//err
					break;
				case "VErr_DatabaseError":
					ret = "E";//err
					break;
				case "VErr_Failed":
					ret = "E";//err
					break;
				case "VErr_FileNoExist":
					ret = "E";//err
					break;
				case "VErr_GenericError":
					ret = "E";//err
					break;
				case "VErr_InvalidArg":
					ret = "E";//err
					break;
				case "VErr_InvalidFunc":
					ret = "W";//attention
					break;
				case "VErr_MaxOver":
					ret = "W";//attention
					break;
				case "VErr_NoDisc":
					ret = "W";//attention
					break;
				case "VErr_NoError":
					ret = "I";//info
					break;
				case "VErr_NotSupported":
					ret = "E";//err
					break;
				case "VErr_NowPlaying":
					ret = "W";//attention
					break;
				case "VErr_NowReading":
					ret = "W";//attention
					break;
				case "VErr_NowRipping":
					ret = "W";//attention
					break;
				case "VErr_OpenMGError":
					ret = "E";//err
					break;
				case "VErr_PassLimitOver":
					ret = "E";
					break;
				case "VErr_ProfileMaxOver":
					ret = "W";
					break;
				case "VErr_StationMaxOver":
					ret = "W";
					break;
				case "VErr_TrackMaxOver":
					ret = "W";
					break;
				case "VErr_WMFError":
					ret = "E";//err
					break;
			}
			return ret;
		}

		#endregion

		#region プロパティ
		public VirtualMusicLibrary Mlib
		{
			get
			{
				return MusicLib;
			}
		}

		public VirtualPCManager PCManager
		{
			get
			{
				return PCMan;
			}
		}

		public VirtualWebRadio WRadio
		{
			get
			{
				return WebRadioLib;
			}
		}

		public CDDisc Disc
		{
			get
			{
				if(PCCD == null)
				{
					return null;
				}
				return PCCD.Disc;
			}
		}

		public CDTrackCollection Tracks
		{
			get
			{
				if(PCCD == null)
				{
					return null;
				}
				if(PCCD.Disc == null)
				{
					return null;
				}
				return PCCD.Disc.Tracks;
			}
		}

		public Array RipTracks
		{
			get
			{
				return PRipTracks;
			}
		}
		private Array PRipTracks;

		public Codec CodecType
		{
			get
			{
				return codecType;
			}
			set
			{
				codecType = value;
				// Setting the codec also sets the display text that FormatStr returns.
				switch(codecType)
				{
					case Codec.ATRAC3:
						formatStr = MnResource.GetString("Prop_CodecAtrack3");
						break;
					case Codec.ATRAC3plus:
						formatStr = MnResource.GetString("Prop_CodecAtrack3Plus");
						break;
					case Codec.PCM:
						formatStr = MnResource.GetString("PropFormat_WAV");
						break;
					default:
						formatStr = MnResource.GetString("Prop_CodecNone");
						break;
				}
			}
		}
		private Codec codecType;

		public int CurBitrate
		{
			get
			{
				// Each read reloads the persisted setting, so the cached field is only a copy.
				// Each write persists the value at once.
				MnEnv env = new MnEnv();
				curBitrate = env.CDRecBitRate;
				return curBitrate;
			}
			set
			{
				MnEnv env = new MnEnv();
				curBitrate = value;
				env.CDRecBitRate = value;
			}
		}
		private int curBitrate;

		public ArrayList WaveBitrate
		{
			get
			{
				return wbitrate;
			}
			set
			{
				wbitrate = value;
			}
		}
		private ArrayList wbitrate;
		
		public ArrayList Atrac3Bitrate
		{
			get
			{
				return A3bitrate;
			}
			set
			{
				A3bitrate = value;
			}
		}
		private ArrayList A3bitrate;

		public ArrayList Atrac3PlusBitrate
		{
			get
			{
				return A3Pbitrate;
			}
			set
			{
				A3Pbitrate = value;
			}
		}
		private ArrayList A3Pbitrate;

		public bool AutoEjectF
		{
			get
			{
				return autoEjectF;
			}
			set
			{
				autoEjectF = value;
			}
		}
		private bool autoEjectF;

		public DiscTextInfo CurTextInfo
		{
			get
			{
				MnEnv env = new MnEnv();
				if(env.CDInfoSetting)
				{
					// The persisted bool picks the source: true means CDDB, false means CD-text.
					curTextInfo = DiscTextInfo.CDDB;
				}
				else
				{
					// the titles the disc itself carries (CD-text), as the settings dialog offers them
					curTextInfo = DiscTextInfo.CDText;
				}
				return curTextInfo;
			}
			set
			{
				MnEnv env = new MnEnv();
				// Persists the choice, passes it to the drive, and raises DataUpdate only when a
				// disc is present to redraw.
				if(value == DiscTextInfo.CDDB)
				{
					env.CDInfoSetting = true;
				}
				else
				{
					env.CDInfoSetting = false;
				}
				if(PCCD != null)
				{
					PCCD.TextInfo = value;
				}
				if(PCCD != null && PCCD.Disc != null)
				{
					OnDataUpdate();
				}
				return;
			}
		}
		private DiscTextInfo curTextInfo;
		
		public ArrayList DriveConv
		{
			get
			{
				return driveConv;
			}
			set
			{
				driveConv = value;
			}
		}
		private ArrayList driveConv;

		public short CurDriveNo
		{
			get
			{
				return curDriveNo;
			}
			set
			{
				curDriveNo = value;
				// Setting this selects the drive immediately and needs PCCD, so it cannot be used
				// before InitVirtual.
				PCCD.SelectDriveNo(curDriveNo);
			}
		}
		private short curDriveNo;

		public short PccdCurDriveNo
		{
			get
			{
				// Reads the library's own current drive. This can differ from CurDriveNo after
				// SelectDrive, which does not update the cached value.
				return PCCD.CurDriveNo;
			}
		}


		public string FormatStr
		{
			get
			{
				return formatStr;
			}
		}

		private string formatStr;

		/// <summary>
		/// Holds the first registered disc ID, and -1 after an eject or other device change.
		/// </summary>
		public int CDAlbumObjID
		{
			get
			{
				return cdAlbumObjID;
			}
			set
			{
				cdAlbumObjID = value;
			}
		}

		private int cdAlbumObjID;

		public bool IsRipping
		{
			get
			{
				if(PCCD == null)
				{
					return false;
				}
				if(PCCD.Disc == null)
				{
					return false;
				}
				// Reports false whenever there is no drive object or disc.
				return PCCD.Disc.IsCDRippingProcess;
			}
		}
		#endregion

		#region EventHandler
		public delegate void StatusChgEventHandler(object sender, StatusChgEventArgs e);
		/// <summary>
		/// Raised by PauseClick with the new play state. Param is -1 in every use shown here.
		/// </summary>
		public class StatusChgEventArgs : EventArgs
		{
			public StatusChgEventArgs(PlayStatus s, int p)
			{
				Status = s;
				Param = p;
			}
			private PlayStatus st;
			public PlayStatus Status
			{
				get
				{
					return st;
				}
				set
				{
					st = value;
				}
			}
			private int pa;
			public int Param
			{
				get
				{
					return pa;
				}
				set
				{
					pa = value;
				}
			}
		}

		public delegate void CreateDiscEventHandler(object sender, CreateDiscEventArgs e);
		/// <summary>
		/// MakeDisc holds the database IDs from CreateToDatabases as boxed ints.
		/// </summary>
		public class CreateDiscEventArgs : EventArgs
		{
			private ArrayList makeDisc;
			public CreateDiscEventArgs(ArrayList discobj)
			{
				MakeDisc = discobj;
			}
			public ArrayList MakeDisc
			{
				get
				{
					return makeDisc;
				}
				set
				{
					makeDisc = value;
				}
			}
		}


		public delegate void TrackStatusEventHandler(object sender, StatusChangeEventArgs e);
		public delegate void CDRipStatusEventHandler(object sender, ConvEventArgs e);
		public delegate void DataUpdateEventHandler(object sender, EventArgs e);
		public delegate void DevChangeEventHandler(object sender, DeviceChangeEventArgs e);
		public delegate void TimeUpdateEventHandler(object sender, TimeUpdateEventArgs e);
		public class TimeUpdateEventArgs : EventArgs
		{
			/// <summary>
			/// CDTracks_Timer passes the play position as sec and the track duration as track.
			/// </summary>
			public TimeUpdateEventArgs(int sec, int track)
			{
				Current = sec;
				TrackTime = track;
			}
			private int current;
			private int trackTime;
			
			public int Current
			{
				get
				{
					return current;
				}
				set
				{
					current = value;
				}
			}

			public int TrackTime
			{
				get
				{
					return trackTime;
				}
				set
				{
					trackTime = value;
				}
			}
		}
		#endregion
	}
}
