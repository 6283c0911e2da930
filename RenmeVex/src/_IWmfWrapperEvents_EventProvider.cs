/*
 * Exposes a COM object's outgoing event interface as four .NET events through COM connection
 * points. The first subscription to any event looks up the connection point on the container
 * passed to the constructor. Each add then advises a new sink helper that holds one delegate and
 * its cookie. Each remove unadvises the first helper holding an equal delegate for that event; if
 * it was the last helper, the connection point is released and the next add starts over. All add
 * and remove bodies lock on the instance.
 */
namespace RenmeVex
{
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections;
using System.Threading;
using System.Runtime.InteropServices.ComTypes;
#pragma warning restore 1591

	[StructLayout(LayoutKind.Sequential), ComVisible(false)]
	internal sealed partial class _IWmfWrapperEvents_EventProvider : _IWmfWrapperEvents_Event, IDisposable
	{
		/// <summary>
		/// Set once by the constructor and never cleared, so Init can run again after a teardown.
		/// </summary>
		private IConnectionPointContainer m_ConnectionPointContainer;
		/// <summary>
		/// One sink helper per subscription, across all four events. It is null before the first
		/// add and again after the last remove.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// Null means there is no live subscription; every add checks it to decide whether Init
		/// must run.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Called only under the instance lock from an add. FindConnectionPoint throws a
		/// COMException if the container does not support the interface identified by this GUID.
		/// </summary>
		private void Init()
		{
			IConnectionPoint tmp;
			Guid g = new Guid(0x510B4652,0xA1D2,0x4D60,0x81,0x39,0xF1,0xA9,0x2D,0xb6,0xa4,0xf4);
			m_ConnectionPointContainer.FindConnectionPoint(ref g, out tmp);
			m_ConnectionPoint = tmp;
			m_aEventSinkHelpers = new ArrayList();
		}

		[Browsable(false)]
		public event _IWmfWrapperEvents_SendStatusEventHandler SendStatus
		{
			add
			{
				// Locking on this serialises every add and remove, so the lazy Init and the list
				// updates cannot interleave.
				Monitor.Enter(this);
				try
				{
					if (m_ConnectionPoint == null)
						Init();
					_IWmfWrapperEvents_SinkHelper sinkHelper = new _IWmfWrapperEvents_SinkHelper();
					Int32 cookie;
					// Advise is done before the helper joins the list, so a failed Advise leaves
					// the list unchanged.
					m_ConnectionPoint.Advise(sinkHelper, out cookie);
					sinkHelper.m_dwCookie = cookie;
					sinkHelper.m_SendStatusDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
						return;
					// The count is read before RemoveAt, so a value of 1 means the list is now
					// empty.
					Int32 count = m_aEventSinkHelpers.Count;
					for (Int32 index = 0; index < count; index++)
					{
						_IWmfWrapperEvents_SinkHelper sink = (_IWmfWrapperEvents_SinkHelper) m_aEventSinkHelpers[index];
						// Only this event's delegate field is compared, so helpers for the other
						// three events are skipped. Removing a handler that was never added does
						// nothing.
						if (sink.m_SendStatusDelegate != null && sink.m_SendStatusDelegate.Equals(value))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							// The cookie from Advise identifies this helper's own advise
							// connection, so only this subscription is cut.
							m_ConnectionPoint.Unadvise(sink.m_dwCookie);
							// After the last subscription goes, the connection point is released
							// and both fields are nulled, so a later add calls Init again.
							if(count == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							// Only the first match is removed. If the same delegate was added
							// twice, it takes two removes.
							break;
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		[Browsable(false)]
		public event _IWmfWrapperEvents_SendBufferingEventHandler SendBuffering
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					// Same flow as SendStatus, with the delegate stored in the buffering field.
					if (m_ConnectionPoint == null)
						Init();
					_IWmfWrapperEvents_SinkHelper sinkHelper = new _IWmfWrapperEvents_SinkHelper();
					Int32 cookie;
					m_ConnectionPoint.Advise(sinkHelper, out cookie);
					sinkHelper.m_dwCookie = cookie;
					sinkHelper.m_SendBufferingDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
						return;
					Int32 count = m_aEventSinkHelpers.Count;
					for (Int32 index = 0; index < count; index++)
					{
						_IWmfWrapperEvents_SinkHelper sink = (_IWmfWrapperEvents_SinkHelper) m_aEventSinkHelpers[index];
						if (sink.m_SendBufferingDelegate != null && sink.m_SendBufferingDelegate.Equals(value))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sink.m_dwCookie);
							if(count == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		[Browsable(false)]
		public event _IWmfWrapperEvents_SendSampleEventHandler SendSample
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					// Same flow as SendStatus, with the delegate stored in the sample field.
					if (m_ConnectionPoint == null)
						Init();
					_IWmfWrapperEvents_SinkHelper sinkHelper = new _IWmfWrapperEvents_SinkHelper();
					Int32 cookie;
					m_ConnectionPoint.Advise(sinkHelper, out cookie);
					sinkHelper.m_dwCookie = cookie;
					sinkHelper.m_SendSampleDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
						return;
					Int32 count = m_aEventSinkHelpers.Count;
					for (Int32 index = 0; index < count; index++)
					{
						_IWmfWrapperEvents_SinkHelper sink = (_IWmfWrapperEvents_SinkHelper) m_aEventSinkHelpers[index];
						if (sink.m_SendSampleDelegate != null && sink.m_SendSampleDelegate.Equals(value))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sink.m_dwCookie);
							if(count == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		[Browsable(false)]
		public event _IWmfWrapperEvents_SendPlayTimeEventHandler SendPlayTime
		{
			add
			{
				Monitor.Enter(this);
				try
				{
					// Same flow as SendStatus, with the delegate stored in the play-time field.
					if (m_ConnectionPoint == null)
						Init();
					_IWmfWrapperEvents_SinkHelper sinkHelper = new _IWmfWrapperEvents_SinkHelper();
					Int32 cookie;
					m_ConnectionPoint.Advise(sinkHelper, out cookie);
					sinkHelper.m_dwCookie = cookie;
					sinkHelper.m_SendPlayTimeDelegate = value;
					m_aEventSinkHelpers.Add(sinkHelper);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
			remove
			{
				Monitor.Enter(this);
				try
				{
					if (m_aEventSinkHelpers == null)
						return;
					Int32 count = m_aEventSinkHelpers.Count;
					for (Int32 index = 0; index < count; index++)
					{
						_IWmfWrapperEvents_SinkHelper sink = (_IWmfWrapperEvents_SinkHelper) m_aEventSinkHelpers[index];
						if (sink.m_SendPlayTimeDelegate != null && sink.m_SendPlayTimeDelegate.Equals(value))
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sink.m_dwCookie);
							if(count == 1)
							{
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							break;
						}
					}
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		public _IWmfWrapperEvents_EventProvider(Object container)
		{
			// The cast throws InvalidCastException when the container does not implement
			// IConnectionPointContainer.
			m_ConnectionPointContainer = (IConnectionPointContainer)container;
		}

		public void Dispose()
		{
			// MethodInfo.Invoke dispatches virtually, so this runs the most-derived Finalize
			// override on this instance.
			typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
			// This stops the garbage collector from running the finalizer a second time after
			// Dispose has already run it.
			System.GC.SuppressFinalize(this);
		}
	}
}
