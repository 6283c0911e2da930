// TEMPORARY compile shell of the managed stand-in for the COM class OmwPCCDClass (replaced by the real stand-in).
using System;

namespace McOmgWrapperLib
{
	public class OmwPCCDClass : IOmwPCCD, OmwPCCD
	{
		public event _IOmwPCCDEvents_DeviceChangeEventHandler DeviceChange;
		public event _IOmwPCCDEvents_StateChangeEventHandler StateChange;
		public event _IOmwPCCDEvents_RippingStateEventHandler RippingState;
		public event _IOmwPCCDEvents_PlayTimerEventHandler PlayTimer;
		public virtual void SetManger( object pcman) { throw new NotImplementedException(); }
		public virtual void Init() { throw new NotImplementedException(); }
		public virtual void SelectDriveNo(short driveNo) { throw new NotImplementedException(); }
		public virtual int GetDriveIDTable( ref Array driveTable) { throw new NotImplementedException(); }
		public virtual object GetProperty( int trackNo, int propId) { throw new NotImplementedException(); }
		public virtual void PlayTrack( int trackNo) { throw new NotImplementedException(); }
		public virtual void Stop() { throw new NotImplementedException(); }
		public virtual int GetCurrentTrack() { throw new NotImplementedException(); }
		public virtual short GetState() { throw new NotImplementedException(); }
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
		public virtual void SetFormTo( int PosBegin, int PosEnd, int RepeatOn) { throw new NotImplementedException(); }
		public virtual void GetFormTo(out int pPosBegin, out int pPosEnd, out int pRepeatOn) { throw new NotImplementedException(); }
		public virtual void Play() { throw new NotImplementedException(); }
		public virtual int GetTrackCount() { throw new NotImplementedException(); }
		public virtual void Next() { throw new NotImplementedException(); }
		public virtual void Previous() { throw new NotImplementedException(); }
		public virtual void SetPlayMode( int PLAYMODE) { throw new NotImplementedException(); }
		public virtual int GetPlayMode() { throw new NotImplementedException(); }
		public virtual void SetRange( int TrackBegin, int TrackEnd) { throw new NotImplementedException(); }
		public virtual void SetTrackOrder( int nTracks, Array pTracks) { throw new NotImplementedException(); }
		public virtual void Ripping( int trackCount, Array tracks, int CODEC, int FORMAT, int bitrate, string outputPath) { throw new NotImplementedException(); }
		public virtual int GetAvailableDstFileTypes(out Array fileType) { throw new NotImplementedException(); }
		public virtual int GetAvailableDstBitRates( uint fileType, out Array bitrate) { throw new NotImplementedException(); }
		public virtual void AbortRipping() { throw new NotImplementedException(); }
		public virtual void ReleaseFF_FR() { throw new NotImplementedException(); }
		public virtual void GotoTrack( int trackNo) { throw new NotImplementedException(); }
		public virtual void Eject() { throw new NotImplementedException(); }
		public virtual void GetTrackFrame( int trackNo, out int start, out int last) { throw new NotImplementedException(); }
		public virtual int GetSlotState() { throw new NotImplementedException(); }
		public virtual void PutPropertyToFile( int propId, object propValue) { throw new NotImplementedException(); }
		public virtual bool IsCDTextExist( byte InfoBit, byte textBit) { throw new NotImplementedException(); }
		public virtual short GetSelectDriveNo() { throw new NotImplementedException(); }
		public virtual void SetFileName( int trackNo, string fileName) { throw new NotImplementedException(); }
		public virtual void OpenFile( string path) { throw new NotImplementedException(); }
		public virtual void CloseFile() { throw new NotImplementedException(); }
		public virtual object GetPropertyFromFile( int propId) { throw new NotImplementedException(); }
		public virtual void Init2( byte use_module) { throw new NotImplementedException(); }
	}
}
