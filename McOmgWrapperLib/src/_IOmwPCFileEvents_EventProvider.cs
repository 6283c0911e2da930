/*
 * Routes subscriptions to three COM events through one connection point on a wrapped container.
 * Each add_ call connects on demand, advises its own sink helper that carries the handler, and
 * lists it. The matching remove_ call unadvises the first helper holding an equal handler in that
 * event's slot, and releases the connection point once none remain. All of this happens under a
 * lock on the instance.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Permissions;
namespace McOmgWrapperLib
{
	internal sealed partial class _IOmwPCFileEvents_EventProvider : _IOmwPCFileEvents_Event, IDisposable
	{
		/// <summary>
		/// Supplied by the constructor and read only by Init.
		/// </summary>
		private IConnectionPointContainer m_ConnectionPointContainer;
		/// <summary>
		/// Holds one advised helper per add_ call for all three events, or is null while
		/// disconnected.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// Null until the first add and again after the last remove.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;
		/// <summary>
		/// Runs only from the add_ methods under the lock, and resets the helper list together with
		/// the connection point.
		/// </summary>
		private void Init()
		{
			IConnectionPoint connectionPoint = null;
			Guid g = new Guid(new byte[] { 161, 226, 19, 163, 127, 87, 89, 70, 154, 175, 15, 194, 123, 193, 218, 40 });
			m_ConnectionPointContainer.FindConnectionPoint(ref g, out connectionPoint);
			m_ConnectionPoint = connectionPoint;
			m_aEventSinkHelpers = new ArrayList();
		}
		public void add_StateChange(_IOmwPCFileEvents_StateChangeEventHandler handler)
		{
			lock(this)
			{
				// A later add after a full release reconnects here.
				if(m_ConnectionPoint == null)
					Init();
				_IOmwPCFileEvents_SinkHelper eventSinkHelper = new _IOmwPCFileEvents_SinkHelper();
				int cookie;
				// If Advise throws, the helper is neither stored nor listed.
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				eventSinkHelper.m_StateChangeDelegate = handler;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
		}
		public void remove_StateChange(_IOmwPCFileEvents_StateChangeEventHandler handler)
		{
			lock(this)
			{
				// Removing before any add, or after everything was released, does nothing.
				if (m_aEventSinkHelpers == null)
					return;
				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; ++index)
				{
					_IOmwPCFileEvents_SinkHelper eventSinkHelper = (_IOmwPCFileEvents_SinkHelper) m_aEventSinkHelpers[index];
					// Only helpers whose state-change slot holds an equal delegate match. An
					// unmatched handler leaves all state unchanged.
					if (eventSinkHelper.m_StateChangeDelegate == null || !eventSinkHelper.m_StateChangeDelegate.Equals(handler))
						continue;
					m_aEventSinkHelpers.RemoveAt(index);
					m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
					// count is the pre-removal size, so a value of 1 means this was the last
					// helper: the COM object is released and both fields are cleared.
					if (count <= 1)
					{
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
					break;
				}
			}
		}
		/// <summary>
		/// Same pattern, with the handler stored in the convert-state slot.
		/// </summary>
		public void add_ConvertState(_IOmwPCFileEvents_ConvertStateEventHandler handler)
		{
			lock(this)
			{
				if(m_ConnectionPoint == null)
					Init();
				_IOmwPCFileEvents_SinkHelper eventSinkHelper = new _IOmwPCFileEvents_SinkHelper();
				int cookie;
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				eventSinkHelper.m_ConvertStateDelegate = handler;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
		}
		public void remove_ConvertState(_IOmwPCFileEvents_ConvertStateEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
					return;
				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; ++index)
				{
					_IOmwPCFileEvents_SinkHelper eventSinkHelper = (_IOmwPCFileEvents_SinkHelper) m_aEventSinkHelpers[index];
					// Helpers registered for other events are skipped because this slot is null
					// for them.
					if (eventSinkHelper.m_ConvertStateDelegate == null || !eventSinkHelper.m_ConvertStateDelegate.Equals(handler))
						continue;
					m_aEventSinkHelpers.RemoveAt(index);
					m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
					if (count <= 1)
					{
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
					break;
				}
			}
		}
		/// <summary>
		/// Same pattern, with the handler stored in the play-timer slot.
		/// </summary>
		public void add_PlayTimer(_IOmwPCFileEvents_PlayTimerEventHandler handler)
		{
			lock(this)
			{
				if(m_ConnectionPoint == null)
					Init();
				_IOmwPCFileEvents_SinkHelper eventSinkHelper = new _IOmwPCFileEvents_SinkHelper();
				int cookie;
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				eventSinkHelper.m_PlayTimerDelegate = handler;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
		}
		public void remove_PlayTimer(_IOmwPCFileEvents_PlayTimerEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
					return;
				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; ++index)
				{
					_IOmwPCFileEvents_SinkHelper eventSinkHelper = (_IOmwPCFileEvents_SinkHelper) m_aEventSinkHelpers[index];
					// Only the first matching helper is removed; duplicates need one remove call
					// each.
					if (eventSinkHelper.m_PlayTimerDelegate == null || !eventSinkHelper.m_PlayTimerDelegate.Equals(handler))
						continue;
					m_aEventSinkHelpers.RemoveAt(index);
					m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
					if (count <= 1)
					{
						Marshal.ReleaseComObject(m_ConnectionPoint);
						m_ConnectionPoint = null;
						m_aEventSinkHelpers = null;
						break;
					}
					break;
				}
			}
		}
		/// <summary>
		/// Only casts and stores the container, and the connection point is found lazily on the
		/// first add.
		/// </summary>
		public _IOmwPCFileEvents_EventProvider(object container) { m_ConnectionPointContainer = (IConnectionPointContainer) container; }
		public void Dispose()
		{
			// Reflection reaches the protected Finalize, which C# code cannot call directly, and
			// SuppressFinalize then keeps it from running a second time.
			typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
			GC.SuppressFinalize(this);
		}
	}
}
