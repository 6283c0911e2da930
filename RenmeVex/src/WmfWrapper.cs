/*
 * Declares the managed COM interface for the WmfWrapper coclass, combining its method interface
 * with the four events below.
 */
using System.Runtime.InteropServices;

namespace RenmeVex
{
	/// <summary>Coclass interface and event interface of the type library, as tlbimp declares them.</summary>
	[ComImport]
	[Guid("E506D5AE-790C-4E56-AFAF-51F7B1955E9A")]
	[CoClass(typeof(WmfWrapperClass))]
	public interface WmfWrapper : IWmfWrapper, _IWmfWrapperEvents_Event
	{
	}

	/// <summary>
	/// ComEventInterface turns adding or removing these handlers into connection-point calls made
	/// through the event provider.
	/// </summary>
	[ComVisible(false)]
	[ComEventInterface(typeof(_IWmfWrapperEvents), typeof(_IWmfWrapperEvents_EventProvider))]
	public interface _IWmfWrapperEvents_Event
	{
		event _IWmfWrapperEvents_SendStatusEventHandler SendStatus;
		event _IWmfWrapperEvents_SendBufferingEventHandler SendBuffering;
		event _IWmfWrapperEvents_SendSampleEventHandler SendSample;
		event _IWmfWrapperEvents_SendPlayTimeEventHandler SendPlayTime;
	}
}
