// Stands in for the CD-drive control COM server (type library McPccdCtrlLib, which exists nowhere):
// its interface with the members 015 calls and a managed PccdCtrlClass over the disc-folder drive of
// stubs/CdDrive. One drive, number 0, selected at first. Track N+1 gives the lead-out address.
// CD-text comes back as the drive holds it in the asked code: 0 ASCII, 2 Shift-JIS.
using System;
using System.Reflection;
using System.Text;
using Stubs.CdDrive;

namespace McPccdCtrlLib
{
	public interface IPccdCtrl
	{
		short GetDriveNo();
		void SetDriveNo(short driveNo);
		void ClearID();
		bool IsMediaIn();
		int GetTrackStart(byte track);
		string GetDiscName(byte lang);
		string GetTrackName(byte lang, byte track);
		string GetArtistName(byte lang, byte track);
		byte GetGenre(byte lang, byte track, out string name);
		void Eject();
		void SetEjectLock(bool locked);
	}

	public class PccdCtrlClass : IPccdCtrl
	{
		// the product key is the service's own constant
		readonly Drive drive = new Drive((string)typeof(PccdCtrlClass).Assembly.GetType("McPccdService.SocketThread").GetField("RegKeyName", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
		short selected = 0;

		Drive D { get { if (selected < 0) throw new InvalidOperationException("no drive selected"); return drive; } }

		public short GetDriveNo() { return selected; }
		public void SetDriveNo(short driveNo) { if (driveNo != 0) throw new ArgumentException("no such drive"); selected = driveNo; }
		public void ClearID() { selected = -1; }
		public bool IsMediaIn() { return D.HasDisc; }
		public int GetTrackStart(byte track) { return D.Toc()[track - 1]; }
		public string GetDiscName(byte lang) { return Text(lang, 0, 0); }
		public string GetTrackName(byte lang, byte track) { return Text(lang, track, 0); }
		public string GetArtistName(byte lang, byte track) { return Text(lang, track, 1); }
		public byte GetGenre(byte lang, byte track, out string name) { name = Text(lang, track, 2); return (byte)Drive.GenreCode(name); }
		public void Eject() { D.Eject(); }
		public void SetEjectLock(bool locked) { D.Locked = locked; }

		string Text(byte lang, int track, int field)
		{
			string s = D.Text(track, field);
			if (s == null) throw new InvalidOperationException("no CD-Text");
			if (lang != 0 && lang != 2) throw new ArgumentException("lang");
			Encoding e = lang == 0 ? Encoding.ASCII : Encoding.GetEncoding(932);
			return e.GetString(e.GetBytes(s));
		}
	}
}
