/*
 * Implements the _IMediaManagerEvents callback and passes each ResultManualDeviceRegistration
 * integer on to one stored delegate, if one has been assigned.
 */
namespace MCGSWRAPPERLib
{

#pragma warning disable 1591    // 매개 변수에 대한 XML 주석을 찾지 못했습니다.

    /// <summary>
    /// With ClassInterfaceType.None, COM sees only the implemented interfaces and no generated
    /// class interface.
    /// </summary>
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _IMediaManagerEvents_SinkHelper : _IMediaManagerEvents
        {
            /// <summary>
            /// Starts at zero and is neither read nor changed inside this class.
            /// </summary>
            public int m_dwCookie = 0;

            public _IMediaManagerEvents_ResultManualDeviceRegistrationEventHandler m_ResultManualDeviceRegistrationDelegate = default(_IMediaManagerEvents_ResultManualDeviceRegistrationEventHandler);

            /// <summary>
            /// Being internal, only code in this assembly can construct the helper.
            /// </summary>
            internal _IMediaManagerEvents_SinkHelper()
            {
            }

            public void ResultManualDeviceRegistration(int a)
            {
                // With no delegate assigned, the event is dropped quietly rather than throwing.
                if (this.m_ResultManualDeviceRegistrationDelegate != default(_IMediaManagerEvents_ResultManualDeviceRegistrationEventHandler))
                {
                    this.m_ResultManualDeviceRegistrationDelegate(a);
                }
            }
        }

}
