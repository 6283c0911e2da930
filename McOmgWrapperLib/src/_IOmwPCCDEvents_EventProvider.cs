/*
 * Connects .NET event subscriptions to a COM connection point. Each add_ call finds the connection
 * point on the wrapped container if needed, advises a new sink helper that holds the handler in
 * one of four delegate slots, and records that helper in a shared list. Each remove_ call finds
 * the first helper whose matching slot holds an equal delegate and unadvises it by its cookie.
 * When the last helper goes, the connection point is released. All four event pairs share that
 * list and connection point under a lock on the instance.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Permissions;
namespace McOmgWrapperLib
{
	internal sealed partial class _IOmwPCCDEvents_EventProvider : _IOmwPCCDEvents_Event, IDisposable
	{
		/// <summary>
		/// Set only by the constructor, and used by Init to find the connection point.
		/// </summary>
		private IConnectionPointContainer m_ConnectionPointContainer;
		/// <summary>
		/// One entry per add_ call, across all four events. It is null before the first add and
		/// again after the last remove.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// Null means not yet connected or already released, and the add_ methods test it to decide
		/// whether Init must run first.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;
		/// <summary>
		/// Looks up the connection point by the fixed interface id and starts an empty helper list.
		/// It is called only from add_ methods while the lock is held, so both fields are set
		/// together.
		/// </summary>
		private void Init()
		{
			IConnectionPoint connectionPoint = null;
			Guid g = new Guid(new byte[] { 34, 112, 74, 90, 5, 151, 125, 72, 156, 155, 137, 11, 87, 96, 248, 165 });
			m_ConnectionPointContainer.FindConnectionPoint(ref g, out connectionPoint);
			m_ConnectionPoint = connectionPoint;
			m_aEventSinkHelpers = new ArrayList();
		}
		public void add_DeviceChange(_IOmwPCCDEvents_DeviceChangeEventHandler handler)
		{
			// Locking the instance keeps Init, Advise and the list add atomic against concurrent
			// adds and removes of any event.
			lock(this)
			{
				if(m_ConnectionPoint == null)
					Init();
				// Each handler gets its own helper, so adding the same handler twice advises two
				// helpers with two cookies, and each remove call drops only one of them.
				_IOmwPCCDEvents_SinkHelper eventSinkHelper = new _IOmwPCCDEvents_SinkHelper();
				int cookie;
				// Advise runs before the handler is stored or the helper listed, so if it throws,
				// nothing is recorded.
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				// The cookie is kept so that the remove_ method can hand it to Unadvise.
				eventSinkHelper.m_dwCookie = cookie;
				eventSinkHelper.m_DeviceChangeDelegate = handler;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
		}
		public void remove_DeviceChange(_IOmwPCCDEvents_DeviceChangeEventHandler handler)
		{
			lock(this)
			{
				// The list is null before any add and after the last remove has released
				// everything, so there is nothing to remove.
				if (m_aEventSinkHelpers == null)
					return;
				// This is the size before removal; the loop breaks right after its single
				// RemoveAt, so the old bound never indexes the shorter list.
				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; ++index)
				{
					_IOmwPCCDEvents_SinkHelper eventSinkHelper = (_IOmwPCCDEvents_SinkHelper) m_aEventSinkHelpers[index];
					// Helpers for the other events have a null slot here and are skipped. Delegate
					// Equals compares target and method, so a new delegate for the same method and
					// object still matches.
					if (eventSinkHelper.m_DeviceChangeDelegate == null || !eventSinkHelper.m_DeviceChangeDelegate.Equals(handler))
						continue;
					m_aEventSinkHelpers.RemoveAt(index);
					m_ConnectionPoint.Unadvise(eventSinkHelper.m_dwCookie);
					// Because count was read before RemoveAt, count <= 1 means the list is now
					// empty. With two helpers, the first removal sees 2 and keeps the connection;
					// the last removal sees 1 and releases it, so the next add runs Init again.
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
		/// Same pattern, but the handler goes into the state-change slot only.
		/// </summary>
		public void add_StateChange(_IOmwPCCDEvents_StateChangeEventHandler handler)
		{
			lock(this)
			{
				if(m_ConnectionPoint == null)
					Init();
				_IOmwPCCDEvents_SinkHelper eventSinkHelper = new _IOmwPCCDEvents_SinkHelper();
				int cookie;
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				eventSinkHelper.m_StateChangeDelegate = handler;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
		}
		public void remove_StateChange(_IOmwPCCDEvents_StateChangeEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
					return;
				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; ++index)
				{
					_IOmwPCCDEvents_SinkHelper eventSinkHelper = (_IOmwPCCDEvents_SinkHelper) m_aEventSinkHelpers[index];
					if (eventSinkHelper.m_StateChangeDelegate == null || !eventSinkHelper.m_StateChangeDelegate.Equals(handler))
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
		/// Same pattern, with the handler in the ripping-state slot.
		/// </summary>
		public void add_RippingState(_IOmwPCCDEvents_RippingStateEventHandler handler)
		{
			lock(this)
			{
				if(m_ConnectionPoint == null)
					Init();
				_IOmwPCCDEvents_SinkHelper eventSinkHelper = new _IOmwPCCDEvents_SinkHelper();
				int cookie;
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				eventSinkHelper.m_RippingStateDelegate = handler;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
		}
		public void remove_RippingState(_IOmwPCCDEvents_RippingStateEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
					return;
				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; ++index)
				{
					_IOmwPCCDEvents_SinkHelper eventSinkHelper = (_IOmwPCCDEvents_SinkHelper) m_aEventSinkHelpers[index];
					if (eventSinkHelper.m_RippingStateDelegate == null || !eventSinkHelper.m_RippingStateDelegate.Equals(handler))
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
		/// Same pattern, with the handler in the play-timer slot.
		/// </summary>
		public void add_PlayTimer(_IOmwPCCDEvents_PlayTimerEventHandler handler)
		{
			lock(this)
			{
				if(m_ConnectionPoint == null)
					Init();
				_IOmwPCCDEvents_SinkHelper eventSinkHelper = new _IOmwPCCDEvents_SinkHelper();
				int cookie;
				m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
				eventSinkHelper.m_dwCookie = cookie;
				eventSinkHelper.m_PlayTimerDelegate = handler;
				m_aEventSinkHelpers.Add(eventSinkHelper);
			}
		}
		public void remove_PlayTimer(_IOmwPCCDEvents_PlayTimerEventHandler handler)
		{
			lock(this)
			{
				if (m_aEventSinkHelpers == null)
					return;
				int count = m_aEventSinkHelpers.Count;
				for (int index = 0; index < count; ++index)
				{
					_IOmwPCCDEvents_SinkHelper eventSinkHelper = (_IOmwPCCDEvents_SinkHelper) m_aEventSinkHelpers[index];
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
		/// The cast throws if container lacks IConnectionPointContainer, and no connection point is
		/// looked up until the first add.
		/// </summary>
		public _IOmwPCCDEvents_EventProvider(object container) { m_ConnectionPointContainer = (IConnectionPointContainer) container; }
		public void Dispose()
		{
			// C# forbids calling Finalize directly, so reflection invokes it, and Invoke
			// dispatches virtually to this instance's override.
			typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
			// Stops the garbage collector from finalizing again after Dispose.
			GC.SuppressFinalize(this);
		}
	}
}
