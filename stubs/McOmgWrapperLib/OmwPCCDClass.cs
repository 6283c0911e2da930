// Stands in for the COM class OmwPCCDClass (McOmgWrapperLib), the CD drive: one drive whose disc is
// the folder of WAV tracks of stubs/CdDrive (registry value DiscFolder under <product key>\CDDrive).
// Tracks are numbered from 1 (-1 the disc); properties, CD-text and addresses come from the folder;
// play moves a position clock (no sound output); Ripping copies each chosen track as a PCM WAV into
// the output folder on a worker thread, raising RippingState with NOTIFY_CONVERT codes and at the end
// 0x1008 (finished) or 0x1007 (aborted); Eject empties the slot and raises DeviceChange(Media_Ejected).
// A disc put in (the folder filled, ".ejected" deleted) or found in a newly selected drive raises
// DeviceChange(Media_Insert) within half a second, through the creating thread's message loop as a COM
// object's events come (at once where that thread has none); the machine has one CD drive, D:.
using System;
using System.IO;
using System.Threading;
using Stubs.CdDrive;

namespace McOmgWrapperLib
{
	public class OmwPCCDClass : IOmwPCCD, OmwPCCD
	{
		public event _IOmwPCCDEvents_DeviceChangeEventHandler DeviceChange;
		public event _IOmwPCCDEvents_StateChangeEventHandler StateChange;
		public event _IOmwPCCDEvents_RippingStateEventHandler RippingState;
		public event _IOmwPCCDEvents_PlayTimerEventHandler PlayTimer;
		readonly Drive drive = new Drive(Stubs.ProductKey.Name);
		readonly PlayClock clock;
		short driveNo;
		int playMode = (int)PLAYMODE.Mode_Normal, current = -1;
		volatile bool abort, had;
		Timer poll;
		readonly SynchronizationContext owner = SynchronizationContext.Current;
		Thread rip;
		const uint PcmWav = (uint)FORMAT.Format_WAV << 16 | (uint)CODEC.Codec_PCM;

		public OmwPCCDClass()
		{
			clock = new PlayClock(s => { var h = StateChange; if (h != null) h(s, current); }, (p, d) => { var h = PlayTimer; if (h != null) h(p, d, current); });
		}

		string Track(int trackNo)
		{
			string[] t = drive.Tracks;
			if (trackNo < 1 || trackNo > t.Length) throw AudioFile.Error(ERR_RESULT.E_ERR_NOTSUPPORT);
			return t[trackNo - 1];
		}

		public virtual void Init() { had = drive.HasDisc; if (poll == null) poll = new Timer(Poll, null, 500, 500); }
		public virtual void SelectDriveNo(short driveNo) { if (driveNo != this.driveNo) had = false; this.driveNo = driveNo; }

		void Poll(object o)
		{
			bool has = drive.HasDisc;
			if (has == had) return;
			had = has;
			int change = (int)(has ? DEVICE_CHANGE.Media_Insert : DEVICE_CHANGE.Media_Ejected);
			SendOrPostCallback raise = x => { var h = DeviceChange; if (h != null) h(change); };
			if (owner != null) owner.Post(raise, null); else raise(null);
		}
		public virtual short GetSelectDriveNo() { return driveNo; }
		public virtual int GetSlotState() { return (int)(drive.HasDisc ? CDSLOT_STATE.HAVETOCSLOT : CDSLOT_STATE.NODISCSLOT); }
		public virtual int GetPlayMode() { return playMode; }
		public virtual void SetPlayMode(int PLAYMODE) { playMode = PLAYMODE; }

		public virtual object GetProperty(int trackNo, int propId)
		{
			int[] toc = drive.Toc();
			int first = trackNo < 0 ? 1 : trackNo, last = trackNo < 0 ? toc.Length - 1 : trackNo, cd = trackNo < 0 ? 0 : trackNo;
			Track(last);
			string text = null;
			switch (propId) {
				case 4352: return (toc[last] - toc[first - 1]) / 75; // seconds, as the CD panels show and seek it
				case 8706: return 1;
				case 8707: case 5687: return toc.Length - 1;
				case 4865: case 5685: return toc[first - 1];
				case 4866: case 5686: return toc[last] - 1;
				case 4615: case 8200: text = drive.Text(cd, 0); break;
				case 4624: case 8450: text = drive.Text(cd, 1); break;
				case 4616: text = drive.Text(cd, 2); break;
			}
			if (text == null) throw AudioFile.Error(ERR_RESULT.E_ERR_NOTSUPPORT);
			return text;
		}

		public virtual bool IsCDTextExist(byte InfoBit, byte textBit) { return drive.Text(0, 0) != null; }
		// The drive offers what the real one did: ATRAC3 and ATRAC3plus (unprotected OMA) and PCM WAV, whatever
		// disc is in; the rip itself always writes PCM WAV (no ATRAC encoder here).
		const uint Atrac3 = 9u << 16 | (uint)CODEC.Codec_ATRAC3, Atrac3plus = 9u << 16 | (uint)CODEC.Codec_ATRAC3plus;
		public virtual int GetAvailableDstFileTypes(out Array fileType) { fileType = new uint[] { Atrac3, Atrac3plus, PcmWav }; return 3; }

		public virtual int GetAvailableDstBitRates(uint fileType, out Array bitrate)
		{
			if (fileType == PcmWav) bitrate = new int[] { 1411200 };
			else if (fileType == Atrac3) bitrate = new int[] { 66000, 105000, 132000 };
			else if (fileType == Atrac3plus) bitrate = new int[] { 48000, 64000, 132000, 256000 };
			else throw AudioFile.Error(ERR_RESULT.E_ERR_NOTSUPPORT);
			return bitrate.Length;
		}

		public virtual void Eject()
		{
			clock.Set(PLAY_STATE.state_Stopped, 0);
			drive.Eject();
			had = false;
			var h = DeviceChange;
			if (h != null) h((int)DEVICE_CHANGE.Media_Ejected);
		}

		public virtual void PlayTrack(int trackNo) { clock.Set(PLAY_STATE.state_Stopped, 0); clock.Duration = new AudioFile(Track(trackNo)).Duration; current = trackNo; clock.Set(PLAY_STATE.state_Playing, 1); }
		public virtual void Stop() { clock.Set(PLAY_STATE.state_Stopped, 0); }
		public virtual void Pause() { clock.Set(PLAY_STATE.state_Paused, 0); }
		public virtual void Unpause() { clock.Set(PLAY_STATE.state_Playing, 1); }
		public virtual int GetPosition() { return clock.Position; }
		public virtual int GetTrackCount() { return drive.Tracks.Length; }
		public virtual void Next() { PlayTrack(current + 1); }
		public virtual void Previous() { PlayTrack(current - 1); }
		public virtual void FastForward() { clock.Set(PLAY_STATE.state_FastForward, 4); }
		public virtual void Rewind() { clock.Set(PLAY_STATE.state_Rewind, -4); }
		public virtual void ReleaseFF_FR() { Unpause(); }
		public virtual void Seek(int Distance, int Origin) { clock.Seek(Distance, Origin); }
		public virtual int GetCurrentTrack() { return current; }
		public virtual short GetState() { return clock.State; }

		public virtual void Ripping(int trackCount, Array tracks, int CODEC, int FORMAT, int bitrate, string outputPath)
		{
			if (rip != null && rip.IsAlive) throw AudioFile.Error(ERR_RESULT.E_ERR_OMGFUNCTION);
			string[] src = new string[trackCount];
			for (int i = 0; i < trackCount; i++) src[i] = Track((int)tracks.GetValue(i));
			abort = false;
			rip = new Thread(() => Rip(trackCount, tracks, src, FORMAT, outputPath)) { IsBackground = true };
			rip.Start();
		}

		void Rip(int trackCount, Array tracks, string[] srcs, int FORMAT, string outputPath)
		{
			for (int i = 0; i < trackCount; i++) {
				int t = (int)tracks.GetValue(i);
				string src = srcs[i], dst = Path.Combine(outputPath, Path.GetFileName(src));
				for (int n = 2; File.Exists(dst); n++) dst = Path.Combine(outputPath, Path.GetFileNameWithoutExtension(src) + "(" + n + ")" + Path.GetExtension(src)); // never over an earlier rip
				Notify(t, trackCount, NOTIFY_CONVERT.Notify_BeginConvert, 0, src);
				bool ok = false;
				try { ok = new AudioFile(src).WriteWav(dst, p => { Notify(t, trackCount, NOTIFY_CONVERT.Notify_ConvertProgress, p, src); return !abort; }); }
				catch (Exception) { }
				if (!ok) {
					if (File.Exists(dst)) File.Delete(dst);
					if (abort) { Notify(t, trackCount, (NOTIFY_CONVERT)0x1007, 0, ""); return; } // a stop is no failure: the abort notice alone
					Notify(t, trackCount, NOTIFY_CONVERT.Notify_ConvertFailed, (int)OMG_ERR_CODE.ConvertError, src);
					continue;
				}
				Notify(t, trackCount, NOTIFY_CONVERT.Notify_TargetCreated, FORMAT << 16, dst);
				Notify(t, trackCount, NOTIFY_CONVERT.Notify_ConvertSucceeded, 0, dst);
			}
			Notify(0, trackCount, (NOTIFY_CONVERT)0x1008, 0, "");
		}

		void Notify(int t, int n, NOTIFY_CONVERT code, int status, string path)
		{
			var h = RippingState;
			if (h != null) h(t, n, (int)code, status, path);
		}

		public virtual void AbortRipping() { abort = true; }

		public virtual void SetManger(object pcman) { throw new NotSupportedException(); }
		public virtual int GetDriveIDTable(ref Array driveTable) { driveTable = new int[25]; driveTable.SetValue(1, 3); return 1; }
		public virtual void SetRate(double Rate) { throw new NotSupportedException(); }
		public virtual double GetRate() { throw new NotSupportedException(); }
		public virtual void StopScan() { throw new NotSupportedException(); }
		public virtual void SetScanRate(int lPlay, int lSkip) { throw new NotSupportedException(); }
		public virtual void GetScanRate(out int pPlay, out int pSkip) { throw new NotSupportedException(); }
		public virtual int GetDuration() { throw new NotSupportedException(); }
		public virtual void SetFormTo(int PosBegin, int PosEnd, int RepeatOn) { throw new NotSupportedException(); }
		public virtual void GetFormTo(out int pPosBegin, out int pPosEnd, out int pRepeatOn) { throw new NotSupportedException(); }
		public virtual void Play() { throw new NotSupportedException(); }
		public virtual void SetRange(int TrackBegin, int TrackEnd) { throw new NotSupportedException(); }
		public virtual void SetTrackOrder(int nTracks, Array pTracks) { throw new NotSupportedException(); }
		public virtual void GotoTrack(int trackNo) { throw new NotSupportedException(); }
		public virtual void GetTrackFrame(int trackNo, out int start, out int last) { throw new NotSupportedException(); }
		public virtual void PutPropertyToFile(int propId, object propValue) { throw new NotSupportedException(); }
		public virtual void SetFileName(int trackNo, string fileName) { throw new NotSupportedException(); }
		public virtual void OpenFile(string path) { throw new NotSupportedException(); }
		public virtual void CloseFile() { throw new NotSupportedException(); }
		public virtual object GetPropertyFromFile(int propId) { throw new NotSupportedException(); }
		public virtual void Init2(byte use_module) { throw new NotSupportedException(); }
	}
}
