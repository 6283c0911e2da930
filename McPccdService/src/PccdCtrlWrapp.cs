/*
 * Wraps a COM control object for a disc drive so that each call returns a plain value instead of
 * throwing. Every method checks for the object, makes the call inside a catch-all, and falls back
 * to a fixed result on failure: -1 for numbers, false for flags, an empty string for names and 0
 * for a genre id. The bool-returning methods report whether the call completed, not what the drive
 * answered.
 */
using System.Runtime.InteropServices;
using IPccdCtrl		= McPccdCtrlLib.IPccdCtrl;
using PccdCtrl		= McPccdCtrlLib.PccdCtrlClass;


namespace McPccdService
{
	/// <summary>
	/// PccdCtrlWrapp の概要の説明です。
	/// </summary>
	internal class PccdCtrlWrapp
	{
		private IPccdCtrl CtrlCOM;

		public PccdCtrlWrapp()
		{
			
			// The constructor has no catch, so if the COM class cannot be created the exception
			// reaches whoever constructs the wrapper.
			CtrlCOM = new PccdCtrl();
		}

		~PccdCtrlWrapp()
		{
			// Releases the runtime callable wrapper when the garbage collector finalizes this
			// object; there is no Dispose, so the release happens only at collection time.
			if(CtrlCOM != null && Marshal.IsComObject(CtrlCOM)){
				Marshal.ReleaseComObject(CtrlCOM);
			}
		}

		public short GetDriveNo()
		{
			short driveNo = -1;
			try{
				if(CtrlCOM != null){
					driveNo = CtrlCOM.GetDriveNo();
				}
			}catch{}

			return driveNo;
		}

		public bool IsMediaIn()
		{
			bool IsMediaIn = false;
			try{
				if(CtrlCOM != null){
					IsMediaIn = CtrlCOM.IsMediaIn();
				}
			}catch{}

			return IsMediaIn;
		}

		public void SetDriveNo(short driveNo)
		{
			try{
				if(CtrlCOM != null){
					CtrlCOM.SetDriveNo(driveNo);
				}
			}catch{}
		}

		public void ClearID()
		{
			try{
				if(CtrlCOM != null){
					CtrlCOM.ClearID();
				}
			}catch{}
		}

		public bool SetEjectLock(bool locked)
		{
			bool ret = false;
			try{
				if(CtrlCOM != null){
					CtrlCOM.SetEjectLock(locked);
					// True means only that SetEjectLock returned without an exception.
					ret = true;
				}
			}catch{}

			return ret;
		}

		public bool GetDiscName(out string name, byte lang)
		{
			bool ret = false;
			name = "";

			try{
				if(CtrlCOM != null){
					name = CtrlCOM.GetDiscName(lang);
					ret = true;
				}
			}catch{}

			return ret;
		}

		public bool GetArtistName(out string name, byte lang, byte track)
		{
			bool ret = false;
			name = "";

			try{
				if(CtrlCOM != null){
					name = CtrlCOM.GetArtistName(lang,track);
					ret = true;
				}
			}catch{}

			return ret;
		}

		public bool GetGenre(out byte genreId, out string name, byte lang, byte track)
		{
			bool ret = false;
			name = "";
			genreId = 0;

			try{
				if(CtrlCOM != null){
					genreId = CtrlCOM.GetGenre(lang,track, out name);
					ret = true;
				}
			}catch{}

			return ret;
		}

		public bool GetTrackName(out string name, byte lang, byte track)
		{
			bool ret = false;
			name = "";
			try{
				if(CtrlCOM != null){
					name = CtrlCOM.GetTrackName(lang,track);
					ret = true;
				}
			}catch{}

			return ret;
		}

		public bool Eject()
		{
			bool ret = false;
			try{
				if(CtrlCOM != null){
					CtrlCOM.Eject();
					ret = true;
				}
			}catch{
			}

			return ret;
		}

		public int GetTrackStart(byte track)
		{
			int ret = -1;
			try{
				if(CtrlCOM != null){
					ret = CtrlCOM.GetTrackStart(track);
				}
			}catch{}

			return ret;
		}
	}
}
