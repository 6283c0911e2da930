/*
 * Exposes a COM object's connection point as add and remove methods for four events:
 * CommandCompleted, LogMessage, ServerMessage and CommandProgress. The constructor keeps the
 * object as a connection point container. The first add call runs Init, which finds the connection
 * point and creates the list of sink helpers. Each add advises a new sink helper and stores its
 * cookie and handler in it; each remove unadvises the first helper holding an equal handler for
 * that event. Removing the last helper releases the connection point and clears both fields, so a
 * later add runs Init again; every add and remove locks on this instance.
 */
using System.Runtime.InteropServices;
using System;
namespace VelroRix
{
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed partial class DCDDBEvents_EventProvider : DCDDBEvents_Event, IDisposable
    {

        //private implementation of EventProvider
        public DCDDBEvents_EventProvider(Object o)
        {
            // The cast queries the COM object for the container interface and throws
            // InvalidCastException if the object lacks it, so a bad argument fails here rather
            // than on the first add.
            m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)o;
        }

        /// <summary>
        /// Called lazily by each add method, only while m_ConnectionPoint is null, and always under
        /// the instance lock.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint aConnectionPoint = null;
            Guid aGuidTemp = new Guid(new byte[] { 0xd3, 0xac, 0xbc, 0xec, 0x3b, 0x6b, 0x9c, 0x48, 0xbd, 0x56, 0x68, 0x22, 0x5f, 0xac, 0x65, 0x49 });
            // A failing HRESULT is raised as an exception before the fields are set, so
            // m_ConnectionPoint stays null and the next add tries Init again.
            m_ConnectionPointContainer.FindConnectionPoint(ref aGuidTemp, out aConnectionPoint);
            m_ConnectionPoint = aConnectionPoint;
            // Creating the list here, after a release has set it to null, gives every fresh
            // connection an empty helper list.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Each call adds its own helper, so adding the same handler twice gives two advises with
        /// two cookies, and it must be removed twice.
        /// </summary>
        public void add_CommandCompleted(DCDDBEvents_CommandCompletedEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }  //  end of if block 

                // One helper serves one handler: only the delegate field for this event is set,
                // and the other three stay null.
                DCDDBEvents_SinkHelper aSinkHelper = new DCDDBEvents_SinkHelper();
                int aEventCookie = 0;
                // If Advise throws, the helper is never added to the list and the finally block
                // still releases the lock.
                m_ConnectionPoint.Advise(aSinkHelper, out aEventCookie);

                // The cookie is kept so that the matching remove can pass it to Unadvise.
                aSinkHelper.m_dwCookie = aEventCookie;
                aSinkHelper.m_CommandCompletedDelegate = handler;
                m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }  //  end of try-finnaly 
        }  // end of AddListener 

        /// <summary>
        /// Removing a handler that was never added does nothing.
        /// </summary>
        public void remove_CommandCompleted(DCDDBEvents_CommandCompletedEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // A null list means no handler has been added since construction or since the last
                // release.
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }  //  end of if block 

                // The count is read once; this is safe because the loop breaks right after the
                // single RemoveAt.
                int aSinkHelperCount = m_aEventSinkHelpers.Count;
                for (int aCount = 0; aCount < aSinkHelperCount; aCount++)
                {
                    DCDDBEvents_SinkHelper aSinkHelper = (DCDDBEvents_SinkHelper)m_aEventSinkHelpers[aCount];

                    // Delegate equality compares target and method, so an equal delegate built
                    // elsewhere also matches. Helpers for the other events have a null field here
                    // and are skipped.
                    if (aSinkHelper.m_CommandCompletedDelegate == null || !aSinkHelper.m_CommandCompletedDelegate.Equals(handler))
                    {
                        continue;
                    }  //  end of if block 

                    // Example: with helpers [CommandCompleted A, LogMessage B, CommandCompleted
                    // C], removing C skips index 0 because A is not equal to C, and skips index 1
                    // because its field is null. It then removes index 2 and unadvises C's cookie.
                    m_aEventSinkHelpers.RemoveAt(aCount);
                    m_ConnectionPoint.Unadvise(aSinkHelper.m_dwCookie);

                    // The test uses the count taken before RemoveAt, so a count of 1 means the
                    // list is now empty. In the example above the count was 3, so the connection
                    // point stays.
                    if (aSinkHelperCount == 1)
                    {
                        // Releasing the runtime wrapper and nulling the field makes the next add
                        // call Init again. The container reference is kept for that purpose.
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;

                        m_aEventSinkHelpers = null;
                    }

                    // Only the first match is removed. A handler added twice keeps its other
                    // subscription.
                    break;
                }  //  end of for loop 
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }  // end of try-finally 
        }  //  end of RemoveListener 

        /// <summary>
        /// Works like add_CommandCompleted, but stores the handler in the helper's LogMessage
        /// field.
        /// </summary>
        public void add_LogMessage(DCDDBEvents_LogMessageEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }  //  end of if block 

                DCDDBEvents_SinkHelper aSinkHelper = new DCDDBEvents_SinkHelper();
                int aEventCookie = 0;
                m_ConnectionPoint.Advise(aSinkHelper, out aEventCookie);

                aSinkHelper.m_dwCookie = aEventCookie;
                aSinkHelper.m_LogMessageDelegate = handler;
                m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }  //  end of try-finnaly 
        }  // end of AddListener 

        /// <summary>
        /// Works like remove_CommandCompleted, but matches on the LogMessage field, so handlers for
        /// other events are never removed here.
        /// </summary>
        public void remove_LogMessage(DCDDBEvents_LogMessageEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }  //  end of if block 

                int aSinkHelperCount = m_aEventSinkHelpers.Count;
                for (int aCount = 0; aCount < aSinkHelperCount; aCount++)
                {
                    DCDDBEvents_SinkHelper aSinkHelper = (DCDDBEvents_SinkHelper)m_aEventSinkHelpers[aCount];

                    if (aSinkHelper.m_LogMessageDelegate == null || !aSinkHelper.m_LogMessageDelegate.Equals(handler))
                    {
                        continue;
                    }  //  end of if block 

                    m_aEventSinkHelpers.RemoveAt(aCount);
                    m_ConnectionPoint.Unadvise(aSinkHelper.m_dwCookie);

                    if (aSinkHelperCount == 1)
                    {
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;

                        m_aEventSinkHelpers = null;
                    }

                    break;
                }  //  end of for loop 
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }  // end of try-finally 
        }  //  end of RemoveListener 

        /// <summary>
        /// Works like add_CommandCompleted, but stores the handler in the helper's ServerMessage
        /// field.
        /// </summary>
        public void add_ServerMessage(DCDDBEvents_ServerMessageEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }  //  end of if block 

                DCDDBEvents_SinkHelper aSinkHelper = new DCDDBEvents_SinkHelper();
                int aEventCookie = 0;
                m_ConnectionPoint.Advise(aSinkHelper, out aEventCookie);

                aSinkHelper.m_dwCookie = aEventCookie;
                aSinkHelper.m_ServerMessageDelegate = handler;
                m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }  //  end of try-finnaly 
        }  // end of AddListener 

        /// <summary>
        /// Works like remove_CommandCompleted, but matches only on the ServerMessage field.
        /// </summary>
        public void remove_ServerMessage(DCDDBEvents_ServerMessageEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }  //  end of if block 

                int aSinkHelperCount = m_aEventSinkHelpers.Count;
                for (int aCount = 0; aCount < aSinkHelperCount; aCount++)
                {
                    DCDDBEvents_SinkHelper aSinkHelper = (DCDDBEvents_SinkHelper)m_aEventSinkHelpers[aCount];

                    if (aSinkHelper.m_ServerMessageDelegate == null || !aSinkHelper.m_ServerMessageDelegate.Equals(handler))
                    {
                        continue;
                    }  //  end of if block 

                    m_aEventSinkHelpers.RemoveAt(aCount);
                    m_ConnectionPoint.Unadvise(aSinkHelper.m_dwCookie);

                    if (aSinkHelperCount == 1)
                    {
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;

                        m_aEventSinkHelpers = null;
                    }

                    break;
                }  //  end of for loop 
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }  // end of try-finally 
        }  //  end of RemoveListener 

        /// <summary>
        /// Works like add_CommandCompleted, but stores the handler in the helper's CommandProgress
        /// field.
        /// </summary>
        public void add_CommandProgress(DCDDBEvents_CommandProgressEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }  //  end of if block 

                DCDDBEvents_SinkHelper aSinkHelper = new DCDDBEvents_SinkHelper();
                int aEventCookie = 0;
                m_ConnectionPoint.Advise(aSinkHelper, out aEventCookie);

                aSinkHelper.m_dwCookie = aEventCookie;
                aSinkHelper.m_CommandProgressDelegate = handler;
                m_aEventSinkHelpers.Add(aSinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }  //  end of try-finnaly 
        }  // end of AddListener 

        /// <summary>
        /// Works like remove_CommandCompleted, but matches only on the CommandProgress field.
        /// </summary>
        public void remove_CommandProgress(DCDDBEvents_CommandProgressEventHandler handler)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }  //  end of if block 

                int aSinkHelperCount = m_aEventSinkHelpers.Count;
                for (int aCount = 0; aCount < aSinkHelperCount; aCount++)
                {
                    DCDDBEvents_SinkHelper aSinkHelper = (DCDDBEvents_SinkHelper)m_aEventSinkHelpers[aCount];

                    if (aSinkHelper.m_CommandProgressDelegate == null || !aSinkHelper.m_CommandProgressDelegate.Equals(handler))
                    {
                        continue;
                    }  //  end of if block 

                    m_aEventSinkHelpers.RemoveAt(aCount);
                    m_ConnectionPoint.Unadvise(aSinkHelper.m_dwCookie);

                    if (aSinkHelperCount == 1)
                    {
                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                    }  //  end of if block 

                    break;
                }  //  end of for loop 
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }  // end of try-finally 
        }  //  end of RemoveListener 

        /// <summary>
        /// Runs Finalize directly. SuppressFinalize then keeps the garbage collector from running
        /// it a second time.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            GC.SuppressFinalize(this);
        }  //  end of Dispose 

        /// <summary>
        /// Set once by the constructor and only read by Init. It is kept even after the connection
        /// point is released.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one helper per active subscription, for all four events together. It is null until
        /// the first add and again after the last remove.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means not yet connected. Each add method checks it to decide whether Init must run
        /// first.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

    }  //  end of DCDDBEvents_EventProvider 
}  //  end of namespace VelroRix 
