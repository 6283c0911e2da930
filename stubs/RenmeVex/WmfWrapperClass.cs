// TEMPORARY compile shell of the managed stand-in for the COM class WmfWrapperClass (replaced by the real stand-in).
using System;

namespace RenmeVex
{
	public class WmfWrapperClass : IWmfWrapper, WmfWrapper
	{
		public event _IWmfWrapperEvents_SendStatusEventHandler SendStatus;
		public event _IWmfWrapperEvents_SendBufferingEventHandler SendBuffering;
		public event _IWmfWrapperEvents_SendSampleEventHandler SendSample;
		public event _IWmfWrapperEvents_SendPlayTimeEventHandler SendPlayTime;
		public virtual void Init( string proxy, int port, bool webout) { throw new NotImplementedException(); }
		public virtual void Open( string pwszUrl) { throw new NotImplementedException(); }
		public virtual void Open2( string pwszUrl, uint timeout) { throw new NotImplementedException(); }
		public virtual void Close() { throw new NotImplementedException(); }
		public virtual void Exit() { throw new NotImplementedException(); }
		public virtual void Stop() { throw new NotImplementedException(); }
		public virtual void Start( long cnsStart) { throw new NotImplementedException(); }
		public virtual void Pause() { throw new NotImplementedException(); }
		public virtual void Resume() { throw new NotImplementedException(); }
		public virtual byte Get_status() { throw new NotImplementedException(); }
		public virtual void Set_status( byte Status) { throw new NotImplementedException(); }
		public virtual string Get_title() { throw new NotImplementedException(); }
		public virtual int Get_bitrate() { throw new NotImplementedException(); }
		public virtual string Get_author() { throw new NotImplementedException(); }
		public virtual string Get_copyright() { throw new NotImplementedException(); }
		public virtual long Get_duration() { throw new NotImplementedException(); }
		public virtual uint Get_buffer() { throw new NotImplementedException(); }
		public virtual long Get_playedtime() { throw new NotImplementedException(); }
		public virtual long Get_samplingrate() { throw new NotImplementedException(); }
		public virtual int Get_samplingbits() { throw new NotImplementedException(); }
		public virtual int Get_channnels() { throw new NotImplementedException(); }
		public virtual ulong Get_pcmsize() { throw new NotImplementedException(); }
		public virtual string Get_openedURL() { throw new NotImplementedException(); }
		public virtual int Get_codec() { throw new NotImplementedException(); }
		public virtual void ClearContentCache() { throw new NotImplementedException(); }
		public virtual void ClearFastCache() { throw new NotImplementedException(); }
		public virtual int Get_playmode() { throw new NotImplementedException(); }
		public virtual ulong Get_filesize() { throw new NotImplementedException(); }
		public virtual string Get_codecstring() { throw new NotImplementedException(); }
		public virtual int Get_trackno() { throw new NotImplementedException(); }
		public virtual string Get_artist() { throw new NotImplementedException(); }
		public virtual string Get_genre() { throw new NotImplementedException(); }
		public virtual string Get_album() { throw new NotImplementedException(); }
	}
}
