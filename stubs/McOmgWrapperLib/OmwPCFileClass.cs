// TEMPORARY compile shell of the managed stand-in for the COM class OmwPCFileClass (replaced by the real stand-in).
using System;

namespace McOmgWrapperLib
{
	public class OmwPCFileClass : IOmwPCFile, OmwPCFile
	{
		public event _IOmwPCFileEvents_StateChangeEventHandler StateChange;
		public event _IOmwPCFileEvents_ConvertStateEventHandler ConvertState;
		public event _IOmwPCFileEvents_PlayTimerEventHandler PlayTimer;
		public virtual void SetManger( object pcman) { throw new NotImplementedException(); }
		public virtual void Open( string path, int mode) { throw new NotImplementedException(); }
		public virtual void Close( int openMode) { throw new NotImplementedException(); }
		public virtual void Play() { throw new NotImplementedException(); }
		public virtual void Stop() { throw new NotImplementedException(); }
		public virtual object GetProperty( int propId) { throw new NotImplementedException(); }
		public virtual void Pause() { throw new NotImplementedException(); }
		public virtual void Unpause() { throw new NotImplementedException(); }
		public virtual void SetRate( double Rate) { throw new NotImplementedException(); }
		public virtual double GetRate() { throw new NotImplementedException(); }
		public virtual void FastForward() { throw new NotImplementedException(); }
		public virtual void Rewind() { throw new NotImplementedException(); }
		public virtual void StopScan() { throw new NotImplementedException(); }
		public virtual void SetScanRate( int lPlay, int lSkip) { throw new NotImplementedException(); }
		public virtual void GetScanRate(out int pPlay, out int pSkip) { throw new NotImplementedException(); }
		public virtual int GetDuration() { throw new NotImplementedException(); }
		public virtual int GetPosition() { throw new NotImplementedException(); }
		public virtual void Seek( int Distance, int Origin) { throw new NotImplementedException(); }
		public virtual short GetState() { throw new NotImplementedException(); }
		public virtual void SetFromTo( int PosBegin, int PosEnd, int RepeatOn) { throw new NotImplementedException(); }
		public virtual void GetFromTo(out int pPosBegin, out int pPosEnd, out int pRepeatOn) { throw new NotImplementedException(); }
		public virtual void Init() { throw new NotImplementedException(); }
		public virtual void ReleaseFF_FR() { throw new NotImplementedException(); }
		public virtual void Convert( int fileCount, Array files, int CODEC, int FORMAT, int bitrate, string outputPath) { throw new NotImplementedException(); }
		public virtual void AbortConvert() { throw new NotImplementedException(); }
		public virtual void PutProperty( string path, int propId, object propValue) { throw new NotImplementedException(); }
		public virtual string GetOpenFile( int mode) { throw new NotImplementedException(); }
		public virtual bool CheckPlayPermited( string path) { throw new NotImplementedException(); }
		public virtual bool CheckDecryptPermited( string path) { throw new NotImplementedException(); }
	}
}
