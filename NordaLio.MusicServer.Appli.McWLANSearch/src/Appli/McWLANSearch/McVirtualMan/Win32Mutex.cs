/*
 * Creates a named Win32 mutex and returns it wrapped in a managed Mutex. The mutex's security
 * descriptor carries a one-entry DACL that is built by hand in unmanaged memory.
 * CreateMutexForEveryone builds a SID from a six-byte identifier authority and writes an
 * EXPLICIT_ACCESS entry naming that SID. It turns the entry into an ACL with SetEntriesInAcl,
 * places the ACL in a security descriptor, points SECURITY_ATTRIBUTES at the descriptor and passes
 * that to CreateMutex. The steps must run in this order because each structure holds a pointer to
 * the one built before it. Every failing step throws ApplicationException, and the finally block
 * releases the temporary memory whether or not the mutex was made.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace NordaLio.MusicServer.Appli.McWLANSearch.McVirtualMan
{
    /// <summary>
    /// Win32 Mutex management classes.
    /// </summary>
    public class Win32Mutex
    {
        /// <summary>
        ///Win32 GetLastError API
        /// </summary>
        [DllImport("kernel32.dll")]
        protected static extern System.UInt32 GetLastError();

        /// <summary>
        /// Win32 CreateMutex API
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        protected static extern IntPtr CreateMutex(IntPtr lpMutexAttributes, bool bInitialOwner,
           [MarshalAs(UnmanagedType.LPWStr)] string lpName);

        /// <summary>
        /// Win32 LocalFree API
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        protected static extern IntPtr LocalFree(IntPtr hMem);

        /// <summary>
        /// Win32 SetEntriesInAcl API
        /// </summary>
        [DllImport("advapi32")]
        protected static extern uint SetEntriesInAcl(uint cCountOfExplicitEntries, IntPtr pListOfExplicitEntries, IntPtr
            OldAcl, out IntPtr NewAcl);

        /// <summary>
        /// Win32 InitializeSecurityDescriptor API
        /// </summary>
        [DllImport("advapi32", SetLastError = true)]
        protected static extern bool InitializeSecurityDescriptor(IntPtr
           pSecurityDescriptor, uint dwRevision);

        /// <summary>
        /// Win32 SetSecurityDescriptorDacl API
        /// </summary>
        [DllImport("advapi32", SetLastError = true)]
        protected static extern bool SetSecurityDescriptorDacl(IntPtr
           pSecurityDescriptor, bool bDaclPresent, IntPtr pDacl, bool bDaclDefaulted);

        /// <summary>
        /// Win32 AllocateAndInitializeSid API
        /// </summary>
        [DllImport("advapi32", SetLastError = true)]
        protected static extern bool AllocateAndInitializeSid(IntPtr
            pIdentifierAuthority, byte nSubAuthorityCount, uint dwSubAuthority0, uint dwSubAuthority1, uint
           dwSubAuthority2, uint dwSubAuthority3, uint dwSubAuthority4, uint dwSubAuthority5, uint dwSubAuthority6,
            uint dwSubAuthority7, out IntPtr pSid);

        /// <summary>
        /// Win32 FreeSid API
        /// </summary>
        [DllImport("advapi32")]
        protected static extern void FreeSid(IntPtr pSid);

        /// <summary>
        /// Mutex management.
        /// </summary>
        /// <param name="initiallyOwned">When True, Grant ownership of Mutex object to the calling thread.</param>
        /// <param name="name">Mutex object name</param>
        /// <param name="createdNew">When True, Mutex object made to new object, When False, Mutex object already existed.</param>
        /// <returns>Mutex object handle</returns>
        public static Mutex CreateMutexForEveryone(bool initiallyOwned, string name, out bool createdNew)
        {
            // Six-byte identifier authority, copied into unmanaged memory below and passed to
            // AllocateAndInitializeSid with one subauthority of 0.
            byte[] sidWorldBytes = new byte[] { 0, 0, 0, 0, 0, 1 };

            // Both start at zero so the finally block frees them only if the API calls actually
            // produced them.
            IntPtr pSidWorld = IntPtr.Zero;
            IntPtr pAcl = IntPtr.Zero;

            // Buffer sizes match the layouts written below, which follow the pointer size: 6 bytes
            // for the identifier authority, then EXPLICIT_ACCESS, the security descriptor and
            // SECURITY_ATTRIBUTES (length, pointer, flag).
            IntPtr pIdentAuth = Marshal.AllocHGlobal(6);
            // Worked sizes: on a 64-bit process this is 48 bytes, the descriptor 40 and
            // SECURITY_ATTRIBUTES 24; on a 32-bit process they are 32, 20 and 12.
            IntPtr pEa = Marshal.AllocHGlobal(16 + 4 * IntPtr.Size);
            IntPtr pSD = Marshal.AllocHGlobal(5 * IntPtr.Size);
            IntPtr pSa = Marshal.AllocHGlobal(3 * IntPtr.Size);

            Mutex result = null;

            // No step is retried; the first failing call throws, and the finally block still runs.
            try
            {
                Marshal.Copy(sidWorldBytes, 0, pIdentAuth, 6);

                if (!AllocateAndInitializeSid(pIdentAuth, 1, 0, 0, 0, 0, 0, 0, 0, 0, out pSidWorld))
                {
                    // Reset so the finally block does not pass whatever the failed call left in
                    // the out value to FreeSid.
                    pSidWorld = IntPtr.Zero;
                    throw new ApplicationException("AllocateAndInitializeSid failed.(" + GetLastError().ToString() + ")");
                }

                // The trustee fields sit at offsets that grow with the pointer size. On 64-bit
                // they are 16, 24, 28, 32 and 40; on 32-bit they are 12, 16, 20, 24 and 28.
                Marshal.WriteInt32(pEa, 0, 0x1F0001);//EXPLICIT_ACCESS.grfAccessPermissions
                Marshal.WriteInt32(pEa, 4, 2);//EXPLICIT_ACCESS.grfAccessMode 2:SET_ACCESS
                Marshal.WriteInt32(pEa, 8, 0);//EXPLICIT_ACCESS.grfInheritance
                Marshal.WriteIntPtr(pEa, 8 + IntPtr.Size, IntPtr.Zero);//EXPLICIT_ACCESS.Trustee.pMultipleTrustee
                Marshal.WriteInt32(pEa, 8 + 2 * IntPtr.Size, 0);//EXPLICIT_ACCESS.Trustee.MultipleTrusteeOperation
                Marshal.WriteInt32(pEa, 12 + 2 * IntPtr.Size, 0);//EXPLICIT_ACCESS.Trustee.TrusteeForm
                Marshal.WriteInt32(pEa, 16 + 2 * IntPtr.Size, 5);//EXPLICIT_ACCESS.Trustee.TrusteeType
                // The entry refers to the SID, so pSidWorld must stay allocated until
                // SetEntriesInAcl has built the ACL.
                Marshal.WriteIntPtr(pEa, 16 + 3 * IntPtr.Size, pSidWorld);//EXPLICIT_ACCESS.Trustee.ptstrName

                // SetEntriesInAcl returns its error code directly instead of through the last
                // error, with 0 meaning success. The ACL it allocates is released with LocalFree
                // in the finally block.
                uint res = SetEntriesInAcl(1, pEa, IntPtr.Zero, out pAcl);
                if (res != 0)
                {
                    pAcl = IntPtr.Zero;
                    throw new ApplicationException("SetEntriesInAcl failed.(" + res.ToString() + ")");
                }

                if (!InitializeSecurityDescriptor(pSD, 1))
                {
                    throw new ApplicationException("InitializeSecurityDescriptor failed.(" + GetLastError().ToString() + ")");
                }
                // The descriptor only points at pAcl, so the ACL must outlive the CreateMutex
                // call; it is freed only in the finally block.
                if (!SetSecurityDescriptorDacl(pSD, true, pAcl, false))
                {
                    throw new ApplicationException("SetSecurityDescriptorDacl failed.(" + GetLastError().ToString() + ")");
                }

                // nLength matches the 3 * IntPtr.Size buffer allocated above. bInheritHandle is
                // written as 0, so the handle is not inherited by child processes.
                Marshal.WriteInt32(pSa, 0, 3 * IntPtr.Size);//SECURITY_ATTRIBUTES.nLength
                Marshal.WriteIntPtr(pSa, IntPtr.Size, pSD);//SECURITY_ATTRIBUTES.lpSecurityDescriptor
                Marshal.WriteInt32(pSa, 2 * IntPtr.Size, 0);//SECURITY_ATTRIBUTES.bInheritHandle

                // When a mutex with this name already exists, CreateMutex opens it and reports
                // that through the last error instead of failing.
                IntPtr mutexIntPtr = CreateMutex(pSa, initiallyOwned, name);
                if (mutexIntPtr == IntPtr.Zero)
                {
                    throw new ApplicationException("CreateMutex failed.(" + GetLastError().ToString() + ")");
                }

                // CreateMutex is imported with SetLastError, so GetLastWin32Error returns the
                // error saved right after that call. Any value other than 0xb7 counts as a newly
                // created mutex.
                if (Marshal.GetLastWin32Error() == 0xb7)//ERROR_ALREADY_EXISTS
                {
                    createdNew = false;
                }
                else
                {
                    createdNew = true;
                }

                // The SafeWaitHandle is created with ownsHandle true, so disposing the returned
                // Mutex closes the native mutex handle.
                result = new System.Threading.Mutex();
                result.SafeWaitHandle = new SafeWaitHandle(mutexIntPtr, true);
            }
            finally
            {
                // Frees everything in the reverse order of allocation. The ACL and SID are
                // released only when their API calls filled them in.
                Marshal.FreeHGlobal(pSa);
                Marshal.FreeHGlobal(pSD);
                if (pAcl != IntPtr.Zero)
                {
                    LocalFree(pAcl);
                }
                Marshal.FreeHGlobal(pEa);
                if (pSidWorld != IntPtr.Zero)
                {
                    FreeSid(pSidWorld);
                }
                Marshal.FreeHGlobal(pIdentAuth);
            }
            // Reached only on success, so the returned Mutex is never null.
            return result;
        }
    }
}
