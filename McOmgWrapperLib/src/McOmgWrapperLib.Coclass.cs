/*
 * Declares the interfaces for three type-library classes and the .NET events that two of them
 * raise. OmwManager carries only methods, while OmwPCCD and OmwPCFile each join a method interface
 * with an event interface. The CoClass attribute ties each interface to its class, so creating the
 * interface creates that class. Each event provider implements its event interface explicitly.
 * Every handler added or removed is forwarded to the provider's add_ or remove_ method of the same
 * event name, and those methods keep the handlers.
 */
using System;
using System.Runtime.InteropServices;

namespace McOmgWrapperLib
{
	/// <summary>Coclass interfaces and event interfaces of the type library, as tlbimp declares them.</summary>
	[ComImport]
	[Guid("01BCEA86-FF44-472B-80C7-04B566DF877A")]
	[CoClass(typeof(OmwManagerClass))]
	public interface OmwManager : IOmwManager
	{
	}

	[ComImport]
	[Guid("FE56218A-1648-4542-81AE-170387F92B18")]
	[CoClass(typeof(OmwPCCDClass))]
	public interface OmwPCCD : IOmwPCCD, _IOmwPCCDEvents_Event
	{
	}

	[ComImport]
	[Guid("B25552DC-3807-4807-B362-FCAE9AA98BC5")]
	[CoClass(typeof(OmwPCFileClass))]
	public interface OmwPCFile : IOmwPCFile, _IOmwPCFileEvents_Event
	{
	}

	/// <summary>
	/// OmwPCCD and OmwPCFile both raise StateChange and PlayTimer, but each does so through its own
	/// handler types and its own provider class, so a handler for one does not fit the other.
	/// </summary>
	[ComVisible(false)]
	[ComEventInterface(typeof(_IOmwPCCDEvents), typeof(_IOmwPCCDEvents_EventProvider))]
	public interface _IOmwPCCDEvents_Event
	{
		event _IOmwPCCDEvents_DeviceChangeEventHandler DeviceChange;
		event _IOmwPCCDEvents_StateChangeEventHandler StateChange;
		event _IOmwPCCDEvents_RippingStateEventHandler RippingState;
		event _IOmwPCCDEvents_PlayTimerEventHandler PlayTimer;
	}

	[ComVisible(false)]
	[ComEventInterface(typeof(_IOmwPCFileEvents), typeof(_IOmwPCFileEvents_EventProvider))]
	public interface _IOmwPCFileEvents_Event
	{
		event _IOmwPCFileEvents_StateChangeEventHandler StateChange;
		event _IOmwPCFileEvents_ConvertStateEventHandler ConvertState;
		event _IOmwPCFileEvents_PlayTimerEventHandler PlayTimer;
	}

	internal sealed partial class _IOmwPCCDEvents_EventProvider
	{
		/// <summary>
		/// These events are reachable only through _IOmwPCCDEvents_Event, and each accessor
		/// forwards its handler unchanged to the matching add_ or remove_ method.
		/// </summary>
		event _IOmwPCCDEvents_DeviceChangeEventHandler _IOmwPCCDEvents_Event.DeviceChange { add { add_DeviceChange(value); } remove { remove_DeviceChange(value); } }
		event _IOmwPCCDEvents_StateChangeEventHandler _IOmwPCCDEvents_Event.StateChange { add { add_StateChange(value); } remove { remove_StateChange(value); } }
		event _IOmwPCCDEvents_RippingStateEventHandler _IOmwPCCDEvents_Event.RippingState { add { add_RippingState(value); } remove { remove_RippingState(value); } }
		event _IOmwPCCDEvents_PlayTimerEventHandler _IOmwPCCDEvents_Event.PlayTimer { add { add_PlayTimer(value); } remove { remove_PlayTimer(value); } }
	}

	internal sealed partial class _IOmwPCFileEvents_EventProvider
	{
		/// <summary>
		/// This works the same way as the CD provider, for the file object's three events.
		/// </summary>
		event _IOmwPCFileEvents_StateChangeEventHandler _IOmwPCFileEvents_Event.StateChange { add { add_StateChange(value); } remove { remove_StateChange(value); } }
		event _IOmwPCFileEvents_ConvertStateEventHandler _IOmwPCFileEvents_Event.ConvertState { add { add_ConvertState(value); } remove { remove_ConvertState(value); } }
		event _IOmwPCFileEvents_PlayTimerEventHandler _IOmwPCFileEvents_Event.PlayTimer { add { add_PlayTimer(value); } remove { remove_PlayTimer(value); } }
	}
}
