/*
 * Connects .NET handlers for the ResultManualDeviceRegistration event to a COM object's connection
 * point. The connection point is looked up lazily on the first subscription, and each handler gets
 * its own sink helper advised with its own cookie. Removing the last helper releases the
 * connection point, so a later subscription looks it up again. Add and remove both lock on this
 * instance, so they never run at the same time.
 */
namespace MCGSWRAPPERLib
{
    internal sealed partial class _IMediaManagerEvents_EventProvider : _IMediaManagerEvents_Event, System.IDisposable
    {
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
            // The byte array is the interface ID of the event interface whose connection point is
            // requested from the container.
            System.Guid tmpGuid = new System.Guid(new byte[] {
                        0x30, 0xc0, 5, 0x45, 0xe3, 8, 0xc6, 0x45, 0xa7, 0xbd, 5, 7, 0x97, 0xe4, 0xf6, 0xba});
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpGuid, out pCP);
            m_ConnectionPoint = pCP;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        public void add_ResultManualDeviceRegistration(_IMediaManagerEvents_ResultManualDeviceRegistrationEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // A null connection point means no subscription exists yet or the last one was
                // removed.
                if ((m_ConnectionPoint == null))
                {
                    this.Init();
                }
                // Adding the same handler twice creates two helpers, each with its own cookie, so
                // it needs two removals.
                _IMediaManagerEvents_SinkHelper helper = new _IMediaManagerEvents_SinkHelper();
                int cookie = 0;
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ResultManualDeviceRegistrationDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        public void remove_ResultManualDeviceRegistration(_IMediaManagerEvents_ResultManualDeviceRegistrationEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // The list is null before the first subscription, so a remove call at that point
                // does nothing.
                if ((m_aEventSinkHelpers != null))
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int i = 0; (i < count); i = (i + 1))
                    {
                        _IMediaManagerEvents_SinkHelper helper = ((_IMediaManagerEvents_SinkHelper)(m_aEventSinkHelpers[i]));
                        // Only the first helper holding an equal delegate is removed, because the
                        // loop breaks after it.
                        if (((helper.m_ResultManualDeviceRegistrationDelegate != null) && ((helper.m_ResultManualDeviceRegistrationDelegate.Equals(handler) == true))))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // count was read before RemoveAt, so a value of 1 means the list is
                            // now empty.
                            if ((count == 1))
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        
        public _IMediaManagerEvents_EventProvider(object pointContainer)
        {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(pointContainer));
        }
        
        public void Dispose()
        {
            // Finalize runs on this instance through reflection, and the garbage collector is then
            // told not to finalize it again.
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }
    }
}
