/*
 * Lets callers in different processes take turns through one named mutex whose Global\ prefix puts
 * it in the namespace shared across sessions. The static constructor creates or opens it once per
 * process through CreateMutexForEveryone. That method builds by hand a DACL granting the Everyone
 * group full mutex access, wraps it in a security descriptor and security attributes, and passes
 * them to CreateMutex. Every instance method forwards to that one static Mutex, so instances carry
 * no state. A thread must call ReleseMutex once for each successful WaitOne.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	/// ミューテックスのクラス。
	/// </summary>
	public class MusicLibMutex
	{
		//ミューテックス名
		public const string ImportMutexName = @"Global\McrewServerFileImportMutex";
		//ファイル取り込みミューテックス
		private static Mutex ImportMutex;

		//Interop AdvApi32のDllImport
		[DllImport("kernel32.dll")]
		protected static extern uint GetLastError();

		[DllImport("kernel32.dll",
			 SetLastError=true,
			 CallingConvention=CallingConvention.Winapi,
			 CharSet=CharSet.Unicode)]
		protected static extern IntPtr CreateMutex(
			IntPtr lpMutexAttributes, //[in] ミューテックスのセキュリティ属性へのポインタ
			[In, MarshalAs(UnmanagedType.Bool)]
			bool bInitialOwner,       //[in] 初所有の呼び出しオブジェクト
			[In, MarshalAs(UnmanagedType.LPWStr)]
			string lpName             //[in] ミューテックスオブジェクトの名前
			);

		[DllImport("kernel32.dll", SetLastError=true)]
		protected static extern IntPtr LocalFree(IntPtr hMem);

		[DllImport("advapi32.dll")]
		protected static extern uint SetEntriesInAcl(
							uint cCountOfExplicitEntries, //[in] 第2引数に指定する配列の要素数
							IntPtr  pListOfExplicitEntries, //[in] EXPLICIT_ACCESS構造体の配列へのポインタ
							IntPtr  OldAcl,                 //[in] 変更前のACLへのポインタ
							out IntPtr NewAcl                 //[out] 変更後のACLへのポインタ
							);
                                                              
		[DllImport("advapi32.dll", SetLastError=true)]
		protected static extern bool InitializeSecurityDescriptor(
							IntPtr pSecurityDescriptor, //[out] 初期化するセキュリティ記述子を取得する構造体へのポインタ
							uint dwRevision             //[in] セキュリティ記述子構造体のリビジョン番号
							);

		[DllImport("advapi32.dll", SetLastError=true)]
		protected static extern bool SetSecurityDescriptorDacl(
							IntPtr pSecurityDescriptor, //[in/out] セキュリティ記述子を保持する構造体へのポインタ
							bool bDaclPresent,          //[in] 任意指定アクセス制御リスト(DACL)フラグ
							IntPtr pDacl,               //[in] DACL 構造体へのポインタ
							bool bDaclDefaulted         //[in] 保守用属性フラグ
							);

		[DllImport("advapi32.dll", SetLastError=true)]
		protected static extern bool AllocateAndInitializeSid(
							IntPtr pIdentifierAuthority, //[in] SIDID(識別値)によるポインタ
							byte nSubAuthorityCount,     //[in] サブ数
							uint dwSubAuthority0,        //[in] サブ識別値0
							uint dwSubAuthority1,        //[in] サブ識別値1
							uint dwSubAuthority2,        //[in] サブ識別値2
							uint dwSubAuthority3,        //[in] サブ識別値3
							uint dwSubAuthority4,        //[in] サブ識別値4
							uint dwSubAuthority5,        //[in] サブ識別値5
							uint dwSubAuthority6,        //[in] サブ識別値6
							uint dwSubAuthority7,        //[in] サブ識別値7
							out IntPtr pSid               //[out] SIDにより割り当てられたメモリ
							);

		[DllImport("advapi32.dll")]
		protected static extern void FreeSid(
							IntPtr pSid   //[in] SIDおを指すへのポインタ
							);




		/// <summary>
		/// Returns a Mutex wrapping the native handle and reports through createdNew whether the
		/// name was new. Any failed Win32 step throws ApplicationException carrying its error code,
		/// and the finally block frees every native buffer either way.
		/// </summary>
		protected static Mutex CreateMutexForEveryone(bool initiallyOwned, string name, out bool createdNew)
		{
			uint error;
			//Everyoneに与えるためのSIDと認証メンバーを作成
			byte[] SIDAuthWorld = new byte[6] {0, 0, 0, 0, 0, 1};
			
			IntPtr ptrEveryoneSid       = IntPtr.Zero;
			IntPtr ptrAcl               = IntPtr.Zero;
			IntPtr ptrSidAuthWorld      = Marshal.AllocHGlobal(6);
			// Sized for EXPLICIT_ACCESS with its embedded TRUSTEE: three 32-bit fields, padding to
			// pointer alignment, then two pointers and three ints. That is 32 bytes with 4-byte
			// pointers and 48 with 8-byte pointers, matching the offsets written below.
			IntPtr ptrExplicitEntries   = Marshal.AllocHGlobal(16 + 4 * IntPtr.Size);
			// Five pointer sizes hold SECURITY_DESCRIPTOR: 20 bytes with 4-byte pointers, 40 with
			// 8-byte pointers.
			IntPtr ptrSecurityDiscriptor= Marshal.AllocHGlobal(5 * IntPtr.Size);
			// SECURITY_ATTRIBUTES is a length, a pointer and a BOOL, padded to 12 or 24 bytes.
			IntPtr ptrSecurityAttributes= Marshal.AllocHGlobal(3 * IntPtr.Size);
	
			Mutex mutex = null;
			const uint ERROR_SUCCESS = 0;                       //成功
			const int STANDARD_RIGHTS_REQUIRED = 0x000F0000;    //標準必須アクセス権
			const int SYNCHRONIZE      = 0x00100000;            //同期オブジェクトアクセス権
			const int MUTEX_ALL_ACCESS = 0x001F0001;            //ミューテックスの全てのアクセス権
			const int ERROR_ALREADY_EXISTS = 183;               //既にあるのでエラー
			const int SECURITY_WORLD_RID   = 0x00000000;        //Everyoneに与えられる相対識別子
			const int SET_ACCESS                     = 2;       //指定したアクセス権を設定する
			const int NO_INHERITANCE                 = 0;       //ACEが置かれたオブジェクトにインヘリットされない
			const int TRUSTEE_IS_WELL_KNOWN_GROUP    = 5;       //受託者が既知のグループ
			const int SECURITY_DESCRIPTOR_REVISION   = 1;       //セキュリティ記述子のリビジョン番号
			try
			{
				//SIDを割り当てる
				Marshal.Copy(SIDAuthWorld, 0, ptrSidAuthWorld, 6);
				if(!AllocateAndInitializeSid(ptrSidAuthWorld,1,SECURITY_WORLD_RID,0,0,0,0,0,0,0,out ptrEveryoneSid))
				{
					// Reset so the finally block does not pass a failed result to FreeSid.
					ptrEveryoneSid = IntPtr.Zero;
					throw new ApplicationException("AllocateAndInitializeSid failed.(" + GetLastError().ToString() + ")");
				}
				//ACE構造体を初期化
				Marshal.WriteInt32(ptrExplicitEntries,  0, STANDARD_RIGHTS_REQUIRED|SYNCHRONIZE|MUTEX_ALL_ACCESS); //EXPLICIT_ACCESS grfAccessPermissions メンバにアクセス権を格納する。
				Marshal.WriteInt32(ptrExplicitEntries,  4, SET_ACCESS);                       //EXPLICIT_ACCESS grfAccessMode メンバにアクセス権の設定を格納する
				Marshal.WriteInt32(ptrExplicitEntries,  8, NO_INHERITANCE);                   //EXPLICIT_ACCESS grfInheritance メンバにACEが置かれたオブジェクトにインヘリットされないことを格納する
				// Pointer fields start at 8 + IntPtr.Size: 12 with 4-byte pointers, 16 with 8-byte
				// ones, where the wider layout adds 4 padding bytes after the third int.
				Marshal.WriteIntPtr(ptrExplicitEntries, 8 + IntPtr.Size, IntPtr.Zero);        //TRUSTEE pMultipleTrustee メンバ
				Marshal.WriteInt32(ptrExplicitEntries,  8 + 2 * IntPtr.Size, 0);              //TRUSTEE MultipleTrusteeOperation メンバ
				Marshal.WriteInt32(ptrExplicitEntries, 12 + 2 * IntPtr.Size, 0);              //TRUSTEE TrusteeForm メンバ（SIDで指定）
				Marshal.WriteInt32(ptrExplicitEntries, 16 + 2 * IntPtr.Size, TRUSTEE_IS_WELL_KNOWN_GROUP); //TRUSTEE TrusteeType メンバ
				Marshal.WriteIntPtr(ptrExplicitEntries,16 + 3 * IntPtr.Size, ptrEveryoneSid); //TRUSTEE ptstrName メンバにEveryoneのSIDを格納する
       
				//ACE構造体から新しいACでリストを作る
				if((error = SetEntriesInAcl(1, ptrExplicitEntries, (IntPtr)0, out ptrAcl)) != ERROR_SUCCESS)
				{
					// Reset so the finally block does not hand a failed result to LocalFree.
					ptrAcl = IntPtr.Zero;
					throw new ApplicationException("SetEntriesInAcl failed.(" + error.ToString() + ")");
				}
    
				//新しいセキュリティデスクリプタを作る
				if(!InitializeSecurityDescriptor(ptrSecurityDiscriptor, SECURITY_DESCRIPTOR_REVISION))
				{
					throw new ApplicationException("InitializeSecurityDescriptor failed.(" + GetLastError().ToString() + ")");
				}

				//新規のDACLをセキュリティデスクリプタに付加する
				if(!SetSecurityDescriptorDacl(ptrSecurityDiscriptor, true, ptrAcl, false))
				{
					throw new ApplicationException("SetSecurityDescriptorDacl failed.(" + GetLastError().ToString() + ")");
				}

				//セキュリティ属性にレングスをセットする
				Marshal.WriteInt32(ptrSecurityAttributes, 0, 3 * IntPtr.Size);
				//セキュリティ属性にセキュリティデスクリプタをセットする
				Marshal.WriteIntPtr(ptrSecurityAttributes, IntPtr.Size, ptrSecurityDiscriptor);
				//セキュリティ属性に継承可能性のフラグをセットする
				Marshal.WriteInt32(ptrSecurityAttributes, 2 * IntPtr.Size, 0);

				// Passes null for no name only if the caller does; here the fixed global name is
				// used, so all processes reach the same kernel object.
				IntPtr handle = CreateMutex(ptrSecurityAttributes, initiallyOwned, name);
				if (handle == IntPtr.Zero) 
				{
					throw new ApplicationException("CreateMutex failed.(" + GetLastError().ToString() + ")");
				}
				// CreateMutex is declared with SetLastError=true, so GetLastWin32Error reads the
				// code it left. ERROR_ALREADY_EXISTS means an existing mutex of that name was
				// opened rather than created, and the handle is still valid.
				if (Marshal.GetLastWin32Error() == ERROR_ALREADY_EXISTS) 
				{
					createdNew = false;
				}
				else 
				{
					createdNew = true;
				}
				mutex = new Mutex();
				// The Mutex from new Mutex() takes this native handle as its wait handle;
				// ownsHandle true makes the SafeWaitHandle close it when released.
				mutex.SafeWaitHandle = new SafeWaitHandle(handle, true);
			}
			finally 
			{
				Marshal.FreeHGlobal(ptrSecurityAttributes);
				Marshal.FreeHGlobal(ptrSecurityDiscriptor);
				if (ptrAcl != IntPtr.Zero) 
				{
					// The ACL from SetEntriesInAcl is released with LocalFree and the SID with
					// FreeSid, the calls their allocators require, while the AllocHGlobal buffers
					// go back through FreeHGlobal.
					LocalFree(ptrAcl);
				}
				Marshal.FreeHGlobal(ptrExplicitEntries);
				if (ptrEveryoneSid != IntPtr.Zero) 
				{
					FreeSid(ptrEveryoneSid);
				}
				Marshal.FreeHGlobal(ptrSidAuthWorld);
			}
			return mutex;
		}

		///constructor
		static MusicLibMutex()
		{
			bool create;
			// initiallyOwned is false, so creating the mutex does not take it and callers acquire
			// it only through WaitOne; if this throws, the type fails to initialize and every
			// later use of the class fails.
			ImportMutex = CreateMutexForEveryone(false, ImportMutexName, out create);
			// create == trueなら新規作成、falseならオープンだった。
			if (create)
				Trace.WriteLine("Create Import mutex.");
			else
                Trace.WriteLine("Open Import mutex.");
		}

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public MusicLibMutex()
		{
		}

		/// <summary>
		/// 他のスレッドが終了するまでブロックする。
		/// </summary>
		public bool WaitOne()
		{
			// Blocks without limit; true means this thread now holds the mutex and must later call
			// ReleseMutex. A mutex left held by a thread that ended surfaces here as
			// AbandonedMutexException.
			return ImportMutex.WaitOne();
		}

		/// <summary>
		/// 他のスレッドが終了するまでブロックする。
		/// </summary>
		public bool WaitOne(TimeSpan timeout, bool exitContext)
		{
			// false means the timeout passed without taking the mutex, and ReleseMutex must then
			// not be called.
			return ImportMutex.WaitOne(timeout, exitContext);
		}

		/// <summary>
		/// 他のスレッドが終了するまでブロックする。
		/// </summary>
		public bool WaitOne(int millisecondsTimeout, bool exitContext)
		{
			return ImportMutex.WaitOne(millisecondsTimeout, exitContext);
		}

		/// <summary>
		/// Releaseする。
		/// </summary>
		public void ReleseMutex()
		{
			// Only the thread holding the mutex may release it; Mutex.ReleaseMutex throws
			// ApplicationException otherwise.
			ImportMutex.ReleaseMutex();
		}
	}
}
