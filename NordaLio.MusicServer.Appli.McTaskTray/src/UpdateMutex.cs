/*
 * Creates a single named kernel mutex in the global namespace with a hand-built security
 * descriptor, and shares it through every UpdateMutex instance. The static constructor calls
 * CreateMutexForEveryone once. That method assembles a SID, an ACL, a security descriptor and
 * SECURITY_ATTRIBUTES in unmanaged memory before calling CreateMutex. The instance methods only
 * forward WaitOne and ReleseMutex to that static Mutex, so instances carry no state of their own.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace NordaLio.MusicServer.Appli.McTaskTray
{
    public class UpdateMutex
    {
        /// <summary>
        /// The Global\ prefix places the object in the global kernel namespace, so every session on
        /// the machine resolves this name to the same mutex.
        /// </summary>
        public const string ImportMutexName = @"Global\TaskTrayUpdate";
        /// <summary>
        /// Assigned once by the static constructor and shared by all instances.
        /// </summary>
        private static Mutex ImportMutex = null;

        [DllImport("kernel32.dll", SetLastError = false)]
        protected static extern uint GetLastError();

        /// <summary>
        /// Mutexを生成する．
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        protected static extern IntPtr CreateMutex(
            IntPtr lpMutexAttributes,
            bool bInitialOwner,
            [MarshalAs(UnmanagedType.LPWStr)] string lpName);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        protected static extern IntPtr LocalFree(
            IntPtr hMem);

        [DllImport("advapi32.dll")]
        protected static extern uint SetEntriesInAcl(
            uint cCountOfExplicitEntries,
            IntPtr pListOfExplicitEntries,
            IntPtr OldAcl,
            out IntPtr NewAcl);

        [DllImport("advapi32.dll", SetLastError = true)]
        protected static extern bool InitializeSecurityDescriptor(
            IntPtr pSecurityDescriptor,
            uint dwRevision);

        [DllImport("advapi32.dll", SetLastError = true)]
        protected static extern bool SetSecurityDescriptorDacl(
            IntPtr pSecurityDescriptor,
            bool bDaclPresent,
            IntPtr pDacl,
            bool bDaclDefaulted);

        [DllImport("advapi32.dll", SetLastError = true)]
        protected static extern bool AllocateAndInitializeSid(
            IntPtr pIdentifierAuthority,
            byte nSubAuthorityCount,
            uint dwSubAuthority0,
            uint dwSubAuthority1,
            uint dwSubAuthority2,
            uint dwSubAuthority3,
            uint dwSubAuthority4,
            uint dwSubAuthority5,
            uint dwSubAuthority6,
            uint dwSubAuthority7,
            out IntPtr pSid);

        [DllImport("advapi32.dll")]
        protected static extern void FreeSid(
            IntPtr pSid);

        /// <summary>
        /// Builds the native structures in dependency order: SID, one EXPLICIT_ACCESS entry naming
        /// it, an ACL from that entry, a descriptor holding the ACL as its DACL, then
        /// SECURITY_ATTRIBUTES pointing at the descriptor. Each Win32 failure becomes an
        /// ApplicationException carrying the error code. The finally block frees the buffers on
        /// both paths.
        /// </summary>
        protected static Mutex CreateMutexForEveryone(
            bool initiallyOwned, string name, out bool createdNew)
        {
            byte[] worldSidAuthority = new byte[] { 0, 0, 0, 0, 0, 1 };

            IntPtr worldSid = IntPtr.Zero;
            IntPtr list = IntPtr.Zero;
            IntPtr worldSidAuthBuf = Marshal.AllocHGlobal(6);
            IntPtr explicitAccessBuf = Marshal.AllocHGlobal(IntPtr.Size == 8 ? 48 : 32);
            IntPtr securityDescriptorBuf = Marshal.AllocHGlobal(IntPtr.Size == 8 ? 40 : 20);
            IntPtr securityAttributesBuf = Marshal.AllocHGlobal(IntPtr.Size == 8 ? 24 : 12);

            try
            {
                Marshal.Copy(worldSidAuthority, 0, worldSidAuthBuf, 6);
                if (!AllocateAndInitializeSid(worldSidAuthBuf, 1, 0, 0,
                    0, 0, 0, 0, 0, 0, out worldSid))
                {
                    // Cleared so the finally block does not hand an unset value to FreeSid.
                    worldSid = IntPtr.Zero;

                    string msg = "AllocateAndInitializeSid failed." +
                        "(" + GetLastError().ToString() + ")";

                    throw new ApplicationException(msg);
                }

                // The first three Int32 fields of EXPLICIT_ACCESS are permissions, access mode and
                // inheritance. The TRUSTEE starts at 12 on 32-bit and at 16 on 64-bit, where the
                // three ints are padded to pointer alignment.
                Marshal.WriteInt32(explicitAccessBuf, 0, 0x1f0001);
                Marshal.WriteInt32(explicitAccessBuf, 4, 2);
                Marshal.WriteInt32(explicitAccessBuf, 8, 0);
                int trustee = IntPtr.Size == 8 ? 16 : 12;
                Marshal.WriteIntPtr(explicitAccessBuf, trustee, IntPtr.Zero);
                Marshal.WriteInt32(explicitAccessBuf, trustee + IntPtr.Size, 0);
                Marshal.WriteInt32(explicitAccessBuf, trustee + IntPtr.Size + 4, 0);
                Marshal.WriteInt32(explicitAccessBuf, trustee + IntPtr.Size + 8, 5);
                // The trustee name field receives the SID pointer. Its offset is the trustee start
                // plus one pointer and three Int32 values: 12+4+12=28 on 32-bit, and 16+8+12=36
                // rounded up to 40 on 64-bit.
                Marshal.WriteIntPtr(explicitAccessBuf, IntPtr.Size == 8 ? 40 : 28, worldSid);

                // SetEntriesInAcl returns its error code directly, so res itself is reported. The
                // ACL it allocates is released with LocalFree in the finally block.
                uint res = SetEntriesInAcl(1, explicitAccessBuf, IntPtr.Zero, out list);
                if (res != 0)
                {
                    list = IntPtr.Zero;

                    string msg = "SetEntriesInAcl failed." +
                        "(" + res.ToString() + ")";

                    throw new ApplicationException(msg);
                }

                if (!InitializeSecurityDescriptor(securityDescriptorBuf,
                    1/*=SECURITY_DESCRIPTOR_REVISION*/))
                {
                    string msg = "InitializeSecurityDescriptor failed." +
                        "(" + GetLastError().ToString() + ")";

                    throw new ApplicationException(msg);
                }

                // The descriptor only points at list, so the ACL has to stay allocated until
                // CreateMutex has run; it is freed only in the finally block.
                if (!SetSecurityDescriptorDacl(securityDescriptorBuf, true, list, false))
                {
                    string msg = "SetSecurityDescriptorDacl failed." +
                        "(" + GetLastError().ToString() + ")";

                    throw new ApplicationException(msg);
                }

                // SECURITY_ATTRIBUTES is nLength, then the descriptor pointer at the next
                // pointer-aligned offset, then bInheritHandle set to zero.
                Marshal.WriteInt32(securityAttributesBuf, 0, IntPtr.Size == 8 ? 24 : 12);
                Marshal.WriteIntPtr(securityAttributesBuf, IntPtr.Size, securityDescriptorBuf);
                Marshal.WriteInt32(securityAttributesBuf, 2 * IntPtr.Size, 0);

                IntPtr handle = CreateMutex(securityAttributesBuf,
                    initiallyOwned, name);

                if (handle == IntPtr.Zero)
                {
                    string msg = "CreateMutex failed." +
                        "(" + GetLastError().ToString() + ")";

                    throw new ApplicationException(msg);
                }

                // CreateMutex also returns a valid handle when the name already exists, and
                // reports that through last error 183. SetLastError=true on the import makes the
                // value readable here.
                if (Marshal.GetLastWin32Error() == 183/*ERROR_ALREADY_EXISTS*/)
                    createdNew = false;

                else
                    createdNew = true;

                // The SafeWaitHandle is created with ownsHandle true, so disposing this Mutex
                // closes the native handle.
                Mutex result = new Mutex();
                result.SafeWaitHandle = new SafeWaitHandle(handle, true);
                return result;
            }

            finally
            {
                Marshal.FreeHGlobal(securityAttributesBuf);
                Marshal.FreeHGlobal(securityDescriptorBuf);

                if(list != IntPtr.Zero)
                    LocalFree(list);

                Marshal.FreeHGlobal(explicitAccessBuf);

                if (worldSid != IntPtr.Zero)
                    FreeSid(worldSid);

                Marshal.FreeHGlobal(worldSidAuthBuf);
            }
        }

        /// <summary>
        /// クラスの初期化.
        /// </summary>
        static UpdateMutex()
        {
            bool bResult = false;

            // Because initiallyOwned is false, creating the mutex does not acquire it. An
            // exception here escapes the type initializer and leaves UpdateMutex unusable for the
            // rest of the process.
            ImportMutex = CreateMutexForEveryone(false, ImportMutexName, out bResult);

            if (bResult == true)
            {
                System.Diagnostics.Trace.WriteLine("Create Import mutex.");
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("Open Import mutex.");
            }
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public UpdateMutex()
        {

        }

        /// <summary>
        /// Mutex ownership belongs to a thread, so ReleseMutex must later be called on the same
        /// thread that waited.
        /// </summary>
        public bool WaitOne()
        {
            return ImportMutex.WaitOne();
        }

        public bool WaitOne(TimeSpan timeout, bool exitContext)
        {
            return ImportMutex.WaitOne(timeout, exitContext);
        }

        public bool WaitOne(Int32 millisecondsTimeout, bool exitContext)
        {
            return ImportMutex.WaitOne(millisecondsTimeout, exitContext);
        }

        /// <summary>
        /// Mutex.ReleaseMutex throws ApplicationException when the calling thread does not own the
        /// mutex, so each call must follow a successful wait.
        /// </summary>
        public void ReleseMutex()
        {
            ImportMutex.ReleaseMutex();
        }
    }
}
