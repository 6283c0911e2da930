/*
 * Declares the MediaManager interface, which joins the IMediaManager methods with a .NET
 * ResultManualDeviceRegistration event, and the CoClass attribute ties it to MediaManagerClass so
 * that creating the interface creates that class.
 */
using System.Runtime.InteropServices;

namespace MCGSWRAPPERLib
{
	/// <summary>Coclass interface and event interface of the type library, as tlbimp declares them.</summary>
	[ComImport]
	[Guid("8C8466E6-CB75-4F54-80D6-75561A076679")]
	[CoClass(typeof(MediaManagerClass))]
	public interface MediaManager : IMediaManager, _IMediaManagerEvents_Event
	{
	}

	[ComVisible(false)]
	[ComEventInterface(typeof(_IMediaManagerEvents), typeof(_IMediaManagerEvents_EventProvider))]
	public interface _IMediaManagerEvents_Event
	{
		event _IMediaManagerEvents_ResultManualDeviceRegistrationEventHandler ResultManualDeviceRegistration;
	}

	internal sealed partial class _IMediaManagerEvents_EventProvider
	{
		/// <summary>
		/// The event is implemented explicitly, so it is reachable only through
		/// _IMediaManagerEvents_Event, and each subscribe or unsubscribe is forwarded to the
		/// provider's add_ or remove_ method.
		/// </summary>
		event _IMediaManagerEvents_ResultManualDeviceRegistrationEventHandler _IMediaManagerEvents_Event.ResultManualDeviceRegistration { add { add_ResultManualDeviceRegistration(value); } remove { remove_ResultManualDeviceRegistration(value); } }
	}
}
