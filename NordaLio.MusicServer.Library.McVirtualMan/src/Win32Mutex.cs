/*
 * Creates a named Win32 mutex whose security descriptor carries a DACL with one access entry for a
 * group SID, and returns it as a managed Mutex. The SID is built from a six-byte identifier
 * authority with one subauthority. The SID fills an EXPLICIT_ACCESS entry, which SetEntriesInAcl
 * turns into a new ACL. The ACL is then placed into a security descriptor, and the descriptor into
 * security attributes. CreateMutex receives those attributes, and its handle is wrapped. Each
 * failing step throws ApplicationException with the Win32 error code.
 */
using System;
using System.Threading;
using System.Security;          // アクセス権
using System.Security.Permissions;
using System.Runtime.InteropServices;   // impotr DLL (LocalFree)
using Microsoft.Win32;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	/// Mutex に、アクセス権を与えたものです。
	/// ここでは全てのユーザがアクセス可能としています。
	/// </summary>
	public class Win32Mutex {
		/// <summary>
		/// Used only to put the error code into the exception messages.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="GetLastError")]
		protected static extern uint GetLastError();

		[DllImport("kernel32.dll", EntryPoint="CreateMutex",SetLastError=true,CharSet=CharSet.Unicode)]
		protected static extern IntPtr CreateMutex(
					IntPtr lpMutexAttributes,               // SD
					bool bInitialOwner,                     // initial owner
					[MarshalAs(UnmanagedType.LPWStr)] string lpName            // object name
				);

		[DllImport("kernel32.dll", EntryPoint="LocalFree",SetLastError=true)]
		protected static extern IntPtr LocalFree(IntPtr hMem);

		[DllImport("advapi32.dll", EntryPoint="SetEntriesInAcl")]
		static protected extern uint SetEntriesInAcl(
					uint cCountOfExplicitEntries,           // アクセス制御ACEの数
					IntPtr pListOfExplicitEntries,              // アクセス制御ACE
					IntPtr OldAcl,                              // 変更前のアクセス制御リストへのポインタ
					out IntPtr NewAcl                       // 変更後のアクセス制御リストへのポインタ
				);

		[DllImport("advapi32.dll", EntryPoint="InitializeSecurityDescriptor",SetLastError=true)]
		protected static extern bool InitializeSecurityDescriptor(
					IntPtr pSecurityDescriptor,     // セキュリティ記述子
					uint dwRevision                 // バージョン番号
				);

		[DllImport("advapi32.dll", EntryPoint="SetSecurityDescriptorDacl",SetLastError=true)]
		protected static extern bool SetSecurityDescriptorDacl(
					IntPtr pSecurityDescriptor,     // セキュリティ記述子へのポインタ
					bool bDaclPresent,              // DACLファイルの有無
					IntPtr pDacl,                   // DACL
					bool bDaclDefaulted             // DACLのデフォルト判定
				);

		[DllImport("advapi32.dll", EntryPoint="AllocateAndInitializeSid",SetLastError=true)]
		protected static extern bool AllocateAndInitializeSid(
					IntPtr pIdentifierAuthority,    // 割り当てる許可情報へのポインタ
					byte nSubAuthorityCount,        // サブ許可の存在とカウント
					uint dwSubAuthority0,           // サブ許可値
					uint dwSubAuthority1,           // サブ許可値
					uint dwSubAuthority2,           // サブ許可値
					uint dwSubAuthority3,           // サブ許可値
					uint dwSubAuthority4,           // サブ許可値
					uint dwSubAuthority5,           // サブ許可値
					uint dwSubAuthority6,           // サブ許可値
					uint dwSubAuthority7,           // サブ許可値
					out IntPtr pSid                 // 割り当てられた SIDへのポインタを指すアドレス
				);

		[DllImport("advapi32.dll", EntryPoint="FreeSid")]
		static protected extern void FreeSid(
					IntPtr pSid                     // 解放する SIDへのポインタ
				);

		/// <summary>
		/// createdNew reports whether the named mutex already existed. Whether the mutex is new or
		/// existing, the returned Mutex owns its handle.
		/// </summary>
		public static Mutex CreateMutexForEveryone( bool initiallyOwned, string name, out bool createdNew )
		{
			// These six bytes are copied into unmanaged memory and passed as the identifier
			// authority for AllocateAndInitializeSid.
			byte[]              vviIA = { 0, 0, 0, 0, 0 , 1};
			IntPtr              vviWorldSID = IntPtr.Zero;
			IntPtr              vviNewAcl = IntPtr.Zero;
			IntPtr              vbIA;
			IntPtr              vvSD;
			IntPtr              vvEA;
			IntPtr              vvSA;

			Mutex               retMutex;

			// Unmanaged buffers are laid out by hand with offsets that follow the pointer size. All
			// of them are freed in finally, even when a step throws.
			vbIA = Marshal.AllocHGlobal( Marshal.SizeOf( typeof( Byte ) )*6 );
			// Three 32-bit fields, a pointer, three more 32-bit fields and a second pointer, with
			// alignment padding: 32 bytes with 4-byte pointers and 48 bytes with 8-byte pointers.
			vvEA = Marshal.AllocHGlobal( 16 + 4 * IntPtr.Size );     // EXPLICIT_ACCESS
			vvSD = Marshal.AllocHGlobal( 5 * IntPtr.Size );     // SECURITY_DESCRIPTOR
			vvSA = Marshal.AllocHGlobal( 3 * IntPtr.Size );     // SECURITY_ATTRIBUTES
			retMutex = null;

			try {
				Marshal.Copy( vviIA, 0, vbIA, 6 );
				// 完全な権利を持ったグループを作成
				bool   status;
				// A count of 1 means only the first subauthority value is used; the other seven
				// zeros are ignored.
				status = AllocateAndInitializeSid(
					vbIA,                       // 割り当てる許可情報へのポインタ
					1,                          // サブ許可の存在とカウント
					0,                          // SubAuthority
					0,                          // SubAuthority
					0,                          // SubAuthority
					0,                          // SubAuthority
					0,                          // SubAuthority
					0,                          // SubAuthority
					0,                          // SubAuthority
					0,                          // SubAuthority
					out vviWorldSID              // グループ SIDをもつポインタが指す変数のアドレス
					);
				if ( !status )
				{
					// Zeroing the pointer keeps the finally block from calling FreeSid on a SID
					// that was never allocated.
					vviWorldSID = IntPtr.Zero;
					throw new System.ApplicationException( "AllocateAndInitializeSid failed.("+GetLastError().ToString()+")" );
				}
				// EXPLICIT_ACCESS構造体の生成
				Marshal.WriteInt32( vvEA, 0, 0x001F0001 );     // アクセス権
				Marshal.WriteInt32( vvEA, 4, 2 );              // アクセスモード
				Marshal.WriteInt32( vvEA, 8, 0 );
				// The pointer slot sits at 8 + IntPtr.Size, which is offset 12 with 4-byte
				// pointers and offset 16 with 8-byte pointers after padding.
				Marshal.WriteIntPtr( vvEA, 8 + IntPtr.Size, IntPtr.Zero );
				// TRUSTEE構造体の生成
				Marshal.WriteInt32( vvEA, 8 + 2 * IntPtr.Size, 0 );
				Marshal.WriteInt32( vvEA, 12 + 2 * IntPtr.Size, 0 );
				Marshal.WriteInt32( vvEA, 16 + 2 * IntPtr.Size, 5 );             // TRUSTEE_IS_WELL_KNOWN_GROUP
				// The SID goes into the trustee's name pointer, at offset 28 with 4-byte pointers
				// or 40 with 8-byte pointers.
				Marshal.WriteIntPtr( vvEA, 16 + 3 * IntPtr.Size, vviWorldSID );

				uint  vbvRet;
				// DACLの生成
				vbvRet = SetEntriesInAcl(
					1,              // EA 情報の数
					vvEA,           // 制限するアクセス情報を示すポインタ
					IntPtr.Zero,    // 変更前の ACL
					out vviNewAcl  // 更新された ACL
					);
				// SetEntriesInAcl returns its error code directly, and 0 means success. The
				// message therefore reports the return value instead of GetLastError.
				if ( vbvRet!=0 )
				{
					// Cleared so that the finally block does not call LocalFree on an ACL that was
					// never created.
					vviNewAcl = IntPtr.Zero;
					throw new System.ApplicationException( "SetEntriesInAcl failed.("+vbvRet.ToString()+")" );
				}

				// SECURITY_DESCRIPTOR構造体の生成
				if(!InitializeSecurityDescriptor(vvSD,1)){
					throw new System.ApplicationException( "InitializeSecurityDescriptor failed.("+GetLastError().ToString()+")" );
				}
				// The new ACL is set as a present, non-defaulted DACL.
				if (!SetSecurityDescriptorDacl(vvSD,true,vviNewAcl,false)){
					throw new System.ApplicationException( "SetSecurityDescriptorDacl failed.("+GetLastError().ToString()+")" );
				}

				// SECURITY_ATTRIBUTES構造体の生成
				Marshal.WriteInt32( vvSA, 0, 3 * IntPtr.Size );
				Marshal.WriteIntPtr( vvSA, IntPtr.Size, vvSD );
				Marshal.WriteInt32( vvSA, 2 * IntPtr.Size, 0 );

				// Mutexの生成
				IntPtr mutexHandle;
				mutexHandle = CreateMutex( vvSA, initiallyOwned, name );
				if (mutexHandle == IntPtr.Zero ) {
					throw new System.ApplicationException( "CreateMutex failed.("+GetLastError().ToString()+")" );
				}
				// CreateMutex returns a valid handle even when the name already exists.
				// SetLastError=true lets GetLastWin32Error read the code 183 that reports this
				// case.
				if (Marshal.GetLastWin32Error() == 183) {    // ERROR_ALREADY_EXISTS
					createdNew = false;
				} else {
					createdNew = true;
				}
				retMutex = new Mutex();
				// ownsHandle is true, so disposing the returned Mutex closes the native handle.
				retMutex.SafeWaitHandle = new Microsoft.Win32.SafeHandles.SafeWaitHandle(mutexHandle,true);
			}
			finally {
				Marshal.FreeHGlobal(vvSA);
				Marshal.FreeHGlobal(vvSD);
				if (vviNewAcl!=IntPtr.Zero) LocalFree(vviNewAcl);
				Marshal.FreeHGlobal(vvEA);
				if (vviWorldSID!=IntPtr.Zero) FreeSid(vviWorldSID);
				Marshal.FreeHGlobal(vbIA);
			}
			// Reached only when every step succeeded, so the returned Mutex is never null.
			return( retMutex );
		}
	}
}
