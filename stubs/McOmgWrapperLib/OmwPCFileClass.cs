// Stands in for the COM class OmwPCFileClass (McOmgWrapperLib), the audio-file player and converter:
// files are read from their own header and tags (Audio.cs); play moves a position clock and raises
// StateChange/PlayTimer (no sound output); Convert writes each PCM WAV source as a PCM WAV file into
// the output folder, raising ConvertState. Files that are not an encrypted (EA3) container may be
// played and decrypted.
using System;
using System.IO;
using System.Text;

namespace McOmgWrapperLib
{
	public class OmwPCFileClass : IOmwPCFile, OmwPCFile
	{
		public event _IOmwPCFileEvents_StateChangeEventHandler StateChange;
		public event _IOmwPCFileEvents_ConvertStateEventHandler ConvertState;
		public event _IOmwPCFileEvents_PlayTimerEventHandler PlayTimer;
		AudioFile info, play;
		readonly PlayClock clock;
		volatile bool abort;

		public OmwPCFileClass()
		{
			clock = new PlayClock(s => { var h = StateChange; if (h != null) h(s, 0); }, (p, d) => { var h = PlayTimer; if (h != null) h(p, d, 0); });
		}

		void Need() { Playing.GetType(); }
		AudioFile Playing { get { if (play == null) throw AudioFile.Error(ERR_RESULT.E_ERR_OMGFUNCTION); return play; } }

		public virtual void Open(string path, int mode)
		{
			AudioFile f = new AudioFile(path);
			if (mode != (int)FILE_OPENMODE.FringeOpen) {
				if (f.Format == 0) throw AudioFile.Error(ERR_RESULT.E_ERR_NOTSUPPORT);
				clock.Set(PLAY_STATE.state_Stopped, 0);
				play = f; clock.Duration = f.Duration;
			}
			if (mode != (int)FILE_OPENMODE.PlayOpen) info = f;
		}

		public virtual void Close(int openMode)
		{
			if (openMode != (int)FILE_OPENMODE.FringeOpen) { clock.Set(PLAY_STATE.state_Stopped, 0); play = null; }
			if (openMode != (int)FILE_OPENMODE.PlayOpen) info = null;
		}

		public virtual string GetOpenFile(int mode)
		{
			AudioFile f = mode == (int)FILE_OPENMODE.FringeOpen ? info : play;
			return f == null ? "" : f.Path;
		}

		public virtual object GetProperty(int propId)
		{
			AudioFile f = info ?? play;
			if (f == null) throw AudioFile.Error(ERR_RESULT.E_ERR_OMGFUNCTION);
			return f.Property(propId);
		}

		public virtual int GetDuration() { return Playing.Duration; }
		public virtual int GetPosition() { return clock.Position; }
		public virtual short GetState() { return clock.State; }
		public virtual void Play() { Need(); clock.Set(PLAY_STATE.state_Playing, 1); }
		public virtual void Stop() { clock.Set(PLAY_STATE.state_Stopped, 0); }
		public virtual void Pause() { Need(); clock.Set(PLAY_STATE.state_Paused, 0); }
		public virtual void Unpause() { Play(); }
		public virtual void FastForward() { Need(); clock.Set(PLAY_STATE.state_FastForward, 4); }
		public virtual void Rewind() { Need(); clock.Set(PLAY_STATE.state_Rewind, -4); }
		public virtual void ReleaseFF_FR() { Play(); }

		public virtual void Seek(int Distance, int Origin) { Need(); clock.Seek(Distance, Origin); }

		public virtual bool CheckPlayPermited(string path)
		{
			using (FileStream s = File.OpenRead(path)) {
				byte[] b = new byte[3];
				return s.Read(b, 0, 3) < 3 || Encoding.ASCII.GetString(b).ToUpper() != "EA3";
			}
		}

		public virtual bool CheckDecryptPermited(string path) { return CheckPlayPermited(path); }

		/// <summary>Converts the files one after another (returns when done); the events carry file index, count, NOTIFY_CONVERT code, status and path.</summary>
		public virtual void Convert(int fileCount, Array files, int CODEC, int FORMAT, int bitrate, string outputPath)
		{
			abort = false;
			for (int i = 0; i < fileCount; i++) {
				string src = (string)files.GetValue(i), dst = Path.Combine(outputPath, Path.GetFileNameWithoutExtension(src) + ".wav");
				// Begin carries the total that Progress counts up to (percent here).
				Notify(i, fileCount, NOTIFY_CONVERT.Notify_BeginConvert, 100, src);
				bool ok = false;
				try { ok = new AudioFile(src).WriteWav(dst, p => { Notify(i, fileCount, NOTIFY_CONVERT.Notify_ConvertProgress, p, src); return !abort; }); }
				catch (Exception) { }
				if (!ok) {
					if (File.Exists(dst)) File.Delete(dst);
					Notify(i, fileCount, NOTIFY_CONVERT.Notify_ConvertFailed, (int)(abort ? OMG_ERR_CODE.OpdXferAborted : OMG_ERR_CODE.ConvertError), src);
					if (abort) return;
					continue;
				}
				Notify(i, fileCount, NOTIFY_CONVERT.Notify_TargetCreated, FORMAT << 16, dst);
				Notify(i, fileCount, NOTIFY_CONVERT.Notify_ConvertSucceeded, 0, dst);
			}
		}

		void Notify(int i, int n, NOTIFY_CONVERT code, int status, string path)
		{
			var h = ConvertState;
			if (h != null) h(i, n, (int)code, status, path);
		}

		public virtual void AbortConvert() { abort = true; }

		public virtual void SetManger(object pcman) { throw new NotSupportedException(); }
		public virtual void SetRate(double Rate) { throw new NotSupportedException(); }
		public virtual double GetRate() { throw new NotSupportedException(); }
		public virtual void StopScan() { throw new NotSupportedException(); }
		public virtual void SetScanRate(int lPlay, int lSkip) { throw new NotSupportedException(); }
		public virtual void GetScanRate(out int pPlay, out int pSkip) { throw new NotSupportedException(); }
		public virtual void SetFromTo(int PosBegin, int PosEnd, int RepeatOn) { throw new NotSupportedException(); }
		public virtual void GetFromTo(out int pPosBegin, out int pPosEnd, out int pRepeatOn) { throw new NotSupportedException(); }
		public virtual void Init() { throw new NotSupportedException(); }
		public virtual void PutProperty(string path, int propId, object propValue) { throw new NotSupportedException(); }
	}
}
