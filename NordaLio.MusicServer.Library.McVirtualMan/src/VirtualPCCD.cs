/*
 * Wraps one CD drive object from McOmgWrapperLib: it selects the drive, lists drives, output types
 * and bit rates, ejects, and keeps a CDDisc for the disc now in the drive. The object comes from
 * the constructor, but Init must run before disc notices arrive, because it attaches
 * OnDeviceChange. OnDeviceChange creates or deletes the CDDisc and then raises DeviceChangeEvent
 * on a new thread through the shared Args field. CDDB and TextInfo are stored here and pushed into
 * each CDDisc made later. Drive operations reset Error and record failures there for GetLastError,
 * and after Exit they return their defaults.
 */
using System;
using System.Threading;
using System.Collections;
using System.IO;
using Microsoft.Win32;

namespace NordaLio.MusicServer.Library.McVirtualMan
{    
    public class VirtualPCCD
    {
        /// <summary>
        /// The drive object, nulled by Exit; the drive calls below sit behind null checks, so after
        /// Exit they return default values.
        /// </summary>
        private McOmgWrapperLib.OmwPCCD PCCD = null;
        /// <summary>
        /// Kept so that a CDDisc created later by Init or an insert notice gets the same CDDB
        /// object.
        /// </summary>
        private CDDBInfo	            PCddb = null;
        /// <summary>
        /// The disc in the selected drive, or null; it is created by Init or an insert notice, and
        /// deleted then nulled on an eject notice, a drive change or Exit.
        /// </summary>
        private CDDisc		            PDisc = null;	
		/// <summary>
		/// Held so Exit can detach the same delegate that Init attached; Init creates it only once,
		/// so repeated Init calls do not subscribe twice.
		/// </summary>
		private McOmgWrapperLib._IOmwPCCDEvents_DeviceChangeEventHandler DeviceEvent = null;

		/// <summary>
		/// Text source handed to each new CDDisc; defaults to CDText.
		/// </summary>
		private DiscTextInfo            PTextInfo = DiscTextInfo.CDText;

		/// <summary>
		/// Handlers are added and removed under the instance lock, but OnDeviceChangeImpl reads PDeviceChangeEvent
		/// without it.
		/// </summary>
		private event DeviceChangeEventHandler PDeviceChangeEvent = null;
		public event DeviceChangeEventHandler DeviceChangeEvent {
			[System.Runtime.CompilerServices.MethodImpl( 
				 System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {PDeviceChangeEvent += value;}
			[System.Runtime.CompilerServices.MethodImpl(
				 System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {PDeviceChangeEvent -= value;}
		}

		/// <summary>
		/// Args carries the change to OnDeviceChangeImpl because ThreadStart takes no argument;
		/// AsyncThread refers only to the latest notifier thread.
		/// </summary>
		private Thread AsyncThread = null;
		private DeviceChangeEventArgs Args;
		/// <summary>
		/// The drive operations reset this to NoError first, so it describes only the latest such
		/// call.
		/// </summary>
		private ErrorCode Error = ErrorCode.NoError;

        /// <summary>
        /// Only stores the drive object; disc notices are not connected until Init.
        /// </summary>
        internal VirtualPCCD(McOmgWrapperLib.OmwPCCD ppvOmg)
		{
			this.PCCD = ppvOmg;
        }

        /// <summary>
        /// Deletes the disc before aborting ripping and dropping the COM object; afterwards every
        /// call takes its null-PCCD path.
        /// </summary>
		/// <summary>
		/// ドライブを初期化し、ディスク挿抜の通知をつなぐ。挿入済みのディスクがあればその情報を作る。
		/// </summary>
		public bool Init()
		{
			Error = ErrorCode.NoError;
			if (PCCD == null) return false;
			try
			{
				if (DeviceEvent == null)
				{
					DeviceEvent = new McOmgWrapperLib._IOmwPCCDEvents_DeviceChangeEventHandler(OnDeviceChange);
					PCCD.DeviceChange += DeviceEvent;
				}
				PCCD.Init();
				// An existing CDDisc is kept; a new one is made only when none exists and the slot
				// state is HAVETOCSLOT.
				if (PDisc == null && SlotStatus == CDSlotState.HAVETOCSLOT)
				{
					PDisc = new CDDisc(PCCD, PTextInfo);
					if (PCddb != null) PDisc.CDDB = PCddb;
				}
				return true;
			}
			catch (Exception)
			{
				// Any exception returns false with OpenMGError; a handler attached before the
				// failure stays attached.
				Error = ErrorCode.OpenMGError;
				return false;
			}
		}

        internal void Exit()
        {
			// A second Exit does nothing, since both steps are skipped once the fields are null.
			if (PDisc != null)
            {
				PDisc.Delete();
				PDisc = null;
			}
			if (PCCD != null)
            {
				PCCD.AbortRipping();
				// no more disc notices once the manager has ended
				if (DeviceEvent != null) PCCD.DeviceChange -= DeviceEvent;
				PCCD = null;
			}
		}
		
		/*
		 * CD/DVDドライブを PCに認識させる(アタッチする) 
		 */
		public bool SelectDriveNo(Int16 driveNo)
		{
			bool rc = true;
			Error = ErrorCode.NoError;

			// Returns true without doing anything when there is no drive object or driveNo is
			// already selected.
			if (PCCD != null && PCCD.GetSelectDriveNo() != driveNo)
            {
				// A rip in progress blocks the change with NowRipping and false.
				if ( PDisc != null && PDisc.IsCDRippingProcess )
				{
					Error = ErrorCode.NowRipping;
					rc = false;
				}

				if (rc == true)
				{
					try
					{
						PCCD.SelectDriveNo(driveNo);
						// The old CDDisc belongs to the previous drive and is deleted; no new one
						// is made here, only by Init or an insert notice.
						if (PDisc != null)
						{
							PDisc.Delete();
							PDisc = null;
						}
					}
					catch (Exception)
					{
						try
						{
							// On failure the drive object is initialised again and the selection
							// retried once; a second failure gives OpenMGError and false.
							PCCD.Init();
							PCCD.SelectDriveNo(driveNo);
							if (PDisc != null)
							{
								PDisc.Delete();
								PDisc = null;
							}
						}
						catch (Exception)
						{
							Error = ErrorCode.OpenMGError;
							rc = false;
						}
					}
				}
			}
			return rc;
		}

		/*
		 * OSが認識しているCD/DVDドライブドライブのリストを取得する
		 */
        public int GetDriveIDTable(out Array driveTable, out int totalNum)
        {
			int driveCount = 0;
			// The table always has 25 slots indexed by drive letter; a CD-ROM drive at 'E:\' sets
			// slot 4 to 1. The return value counts the drives found.
			totalNum = 25;
			Error = ErrorCode.NoError;
			driveTable = new int[25];

			if (PCCD != null)
            {
				try
				{
					string []drivelist = Directory.GetLogicalDrives();
					for( int i=0; i<drivelist.Length; i++ )
					{
						if( DriveWatcher.GetDriveTypeEx(drivelist[i]) == DriveType.CDROM )
						{
							int index = drivelist[i].IndexOf(":");
							string partition = drivelist[i].Substring(0, index).ToUpper();
							
							driveTable.SetValue(1, partition[0]-'A');
							driveCount++;
						}
					}
					// Mono lists no lettered drives ("/" only): the drive object's own table then
					if (driveCount == 0) driveCount = PCCD.GetDriveIDTable(ref driveTable);
				}
				catch (Exception)
				{
					Error = ErrorCode.OpenMGError;
				}
			}
			return driveCount;
        }

		// サブコーデックはサポートしない
		public int GetAvailableDstFileTypes(out Array fileType)
		{
			int AvailableFileTypes = 0;
			fileType = null;
			Error = ErrorCode.NoError;

			if (PCCD != null)
            {
				// Each type value packs the codec in its low 16 bits and the format in its high 16
				// bits.
				const int SubCodecBitMask = 0x0000FFFF;
				try
				{
					AvailableFileTypes = PCCD.GetAvailableDstFileTypes(out fileType);
					ArrayList sourceList = new ArrayList();

					Codec codec;
					Format format;
					int idxUncOma = -1;
					int idxUncOmaAt3P = -1;
					
					// Only unprotected-OMA ATRAC3, unprotected-OMA ATRAC3plus and PCM WAV entries
					// are kept, in the drive's order; when one OMA kind matches several times, the
					// index of the last match is kept.
					for (int i = 0; i < AvailableFileTypes; i++)
                    {
						codec = (Codec)(((uint)fileType.GetValue(i)) & SubCodecBitMask);
						format = (Format)((((uint)fileType.GetValue(i)) & 0xFFFF0000) >> 16);

						if (codec == Codec.ATRAC3 && format == Format.UnprotectedOMA)
                        {
							sourceList.Add( (uint)fileType.GetValue(i) );
							idxUncOma = sourceList.Count - 1;
						}
						else if (codec == Codec.ATRAC3plus && format == Format.UnprotectedOMA)
                        {
							sourceList.Add( (uint)fileType.GetValue(i) );
							idxUncOmaAt3P = sourceList.Count - 1;
						}
						else if (codec == Codec.PCM && format == Format.WAV)
                        {
							sourceList.Add( (uint)fileType.GetValue(i) );
						}
					}
					// With both OMA kinds present the ATRAC3 entry is dropped; with ATRAC3 alone
					// it is replaced by the fixed value 0x90012.
					if(idxUncOma != -1 && idxUncOmaAt3P != -1)
                    {
						sourceList.RemoveAt(idxUncOma);				// 一つで共用のため、片方を消去
					}
					else if(idxUncOma != -1 && idxUncOmaAt3P == -1)
                    {
						uint U32Fmt = 0x90012;
						sourceList[idxUncOma] = U32Fmt;
					}
					
					// The filtered list replaces fileType as a new uint[], and its length is
					// returned.
					AvailableFileTypes = sourceList.Count;
					fileType = new uint[AvailableFileTypes];
					sourceList.CopyTo(0, (uint[])fileType, 0, sourceList.Count);
				}
				catch (Exception)
				{
					Error = ErrorCode.OpenMGError;
				}
			}
			return AvailableFileTypes;
        }

        public int GetAvailableDstBitRates(UInt32 fileType, out Array bitrate)
        {
			int AvailableBitRates = 0;
			bitrate = null;
			Error = ErrorCode.NoError;

			if (PCCD != null)
            {
				try
				{
					AvailableBitRates = PCCD.GetAvailableDstBitRates(fileType, out bitrate);
					Codec codec = (Codec)(fileType & ((uint)0x0000FFFF));
					bool isExistAt3           = false;

					 // Only an ATRAC3plus request changes the list; other types return the drive's
					 // list as it is.
					 if ( codec == Codec.ATRAC3plus )
					{
						Array sourceFileType = null;
						int sourceFormatNum = PCCD.GetAvailableDstFileTypes(out sourceFileType);
						for (int i=0; i < sourceFormatNum; i++)
						{
							codec = (Codec)(((uint)sourceFileType.GetValue(i)) & ((uint)0x0000FFFF));
							// Any format with the ATRAC3 codec counts here, unlike the
							// format-checked filter in GetAvailableDstFileTypes.
							if (codec == Codec.ATRAC3)
							{
								isExistAt3 = true;
								break;
							}
						}

						if (isExistAt3)
						{
							ArrayList as_bitrateList = new ArrayList();
							for(int i = 0;i < AvailableBitRates;i++)
								as_bitrateList.Add(bitrate.GetValue(i));

							// The bit rates of the fixed file type 589840 are fetched, and only a
							// 132000 entry is added to the ATRAC3plus list, which is then sorted;
							// e.g. [64000, 48000] plus 132000 becomes [48000, 64000, 132000].
							fileType = (uint)589840;
							AvailableBitRates = PCCD.GetAvailableDstBitRates(fileType, out bitrate);

							for( int i=0; i<AvailableBitRates; i++ )
							{
								if(bitrate.GetValue(i).Equals(132000))
									as_bitrateList.Add(bitrate.GetValue(i));
							}

							AvailableBitRates = as_bitrateList.Count;
							as_bitrateList.Sort();
		
							bitrate = new int[AvailableBitRates];
							as_bitrateList.CopyTo(0, (int[])bitrate, 0, as_bitrateList.Count);
						}
					}					
				}
				catch (Exception)
				{
					Error = ErrorCode.OpenMGError;
				}
			}
			return AvailableBitRates;
        }

		/*
		 * ドライブからディスクを取り出す
		 */
		public bool Eject()
        {
			bool rc = false;
			Error = ErrorCode.NoError;

			// While ripping, Eject returns false and leaves Error at NoError; Eject never touches
			// PDisc itself.
			if (PDisc != null && PDisc.IsCDRippingProcess == true)
				return rc;

			if (PCCD != null)
            {
				try
				{
					PCCD.Eject();
					rc = true;
				}
				catch (Exception)
				{
					Error = ErrorCode.Failed;
				}
			}
			return rc;
		}

		/*
		 * 最終エラーの取得
		 */
		public ErrorCode GetLastError()
		{
			ErrorCode err = this.Error;
			// Callers never receive OpenMGError or GenericError from here; both become Failed,
			// while Error itself keeps its stored value.
			if (this.Error == ErrorCode.OpenMGError || this.Error == ErrorCode.GenericError)
				err = ErrorCode.Failed;

			return err;
		}

		/// <summary>
		/// Called through the drive object's DeviceChange event. An eject deletes the disc, an
		/// insert makes a new CDDisc with the current text setting and CDDB, and other codes change
		/// no disc. Handlers then run on a new thread, so this callback returns without waiting for
		/// them.
		/// </summary>
		private void OnDeviceChange(int change)
		{
			if (change == (int)DeviceChange.Media_Ejected)
			{
				if (PDisc != null)
				{
					PDisc.Delete();
					PDisc = null;
				}
			}
			else if (change == (int)DeviceChange.Media_Insert)
			{
				PDisc = new CDDisc(PCCD, PTextInfo);
				if (PCddb != null)
				{
					PDisc.CDDB = PCddb;
				}
			}
			Args = new DeviceChangeEventArgs((DeviceChange)change);

			AsyncThread = new Thread(new ThreadStart(OnDeviceChangeImpl));
			AsyncThread.Start();
		}

		private void OnDeviceChangeImpl()
		{
			if (PDeviceChangeEvent != null)
				PDeviceChangeEvent(this, Args);
		}

		/*
		 *  データプロパティ
		 */
		internal CDDBInfo CDDB
		{
			get
            {
				return PCddb;
			}
			set
            {
				// Stored for discs created later and pushed to the current disc at once.
				PCddb = value;
				if (PDisc != null)
				{
					PDisc.CDDB = PCddb;
				}

			}
		}

		// 接続しているCD/DVDドライブの状態(CDSlotState)を取得
		public CDSlotState SlotStatus
		{
			get
            {
				// NODISCSLOT is reported when there is no drive object or the query throws.
				CDSlotState state = CDSlotState.NODISCSLOT;
				if (PCCD != null)
                {
					try
					{
						state = (CDSlotState)PCCD.GetSlotState();
					}
					catch (Exception)
					{
					}
				}
				return state;
			}
		}

		/* PCCDがセットしてあるディスク情報(CDDisk)を取得 */
		public CDDisc Disc
		{
			get
            {
				return PDisc;
			}
		}

		/* データプロパティのみで変更可能なプロパティ */

		public DiscTextInfo TextInfo
		{
			get
            {
				return PTextInfo;
			}
			set
			{
				// Stored for discs created later and applied to the current disc immediately.
				this.PTextInfo = value;
				if( this.Disc != null )
				{
					this.Disc.TextInfo = value;
				}
			}
		}

		public RepeatMode Repeat
		{
			get
            {
				int repeatMode = 1; // RepeatNone
				if (PCCD != null)
                {
					repeatMode = PCCD.GetPlayMode();
				}
				return (RepeatMode)repeatMode;
			}
			set
			{
				// With no drive object the new mode is dropped without notice.
				if (PCCD != null)
                {
					PCCD.SetPlayMode((int)(value));
				}
			}
		}

		public Int16 CurDriveNo
		{
			get
            {
				// -1 means there is no drive object.
				Int16 driveNo = -1;
				if (PCCD != null)
                {
					driveNo = PCCD.GetSelectDriveNo();
				}
				return driveNo;
			}
			set
            {
				// The result of SelectDriveNo is discarded; a refused or failed change shows only
				// through GetLastError or by reading CurDriveNo again.
				this.SelectDriveNo(value);
			}
		}
    } // class VirtualPCCD
}
