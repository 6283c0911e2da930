/*
 * Declares native imports for ARP lookup, tick count and memory status. GetPageFile fills a
 * tagMEMORYSTATUS through GlobalMemoryStatus and derives page-file totals from it.
 */
using System;
using System.Runtime.InteropServices;

namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	///		win32api 獲得クラス
	/// </summary>
	public class WinAPI
	{
		[DllImport("iphlpapi.dll", CharSet = CharSet.Ansi, PreserveSig = false)]
		public static extern uint SendARP(uint DestIP, uint SrcIP, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] pMacAddr,
			[In, Out, MarshalAs(UnmanagedType.U4)] ref uint PhyAddrLen);

		[DllImport("Kernel32.dll", CharSet = CharSet.Ansi)]
		public static extern uint GetTickCount();

		public static bool GetPageFile(out uint usePageFile, out uint totalPagFile)
		{
			bool isGet = false;
			tagMEMORYSTATUS mem = new tagMEMORYSTATUS();
			totalPagFile = 0;
			usePageFile = 0;
			try{
                // dwLength must hold the struct size before the call. Marshal.SizeOf gives 32 for
                // its eight uint fields.
                mem.dwLength = (uint)Marshal.SizeOf(mem);
			    GlobalMemoryStatus(ref mem);
			    {
			    	totalPagFile = mem.dwTotalPageFile;
			    	// Used is total minus available, in bytes: 4,000,000,000 total with
			    	// 1,500,000,000 available gives 2,500,000,000.
			    	usePageFile  = mem.dwTotalPageFile - mem.dwAvailPageFile;
			    	isGet = true;
			    }
			}catch (Exception ){
			}
			// False only if the call threw, for example when kernel32 can't be loaded. Both
			// outputs then stay 0.
			return isGet;
		}

		public struct tagMEMORYSTATUS
		{
			public uint dwLength;
			public uint dwMemoryLoad;
			public uint dwTotalPhys;
			public uint dwAvailPhys;
			public uint dwTotalPageFile;
			public uint dwAvailPageFile;
			public uint dwTotalVirtual;
			public uint dwAvailVirtual;
		}

		[DllImport("kernel32.dll")]
		private static extern int GlobalMemoryStatus(ref tagMEMORYSTATUS lpBuffer);
	}

}
