// Copied from NordaLio.MusicServer.Appli.MCInstall/src/MnControl/ScrollChangeEventArgs.cs by way of NordaLio.MusicServer.Appli.MCIcfSetting/src/MnControl/ScrollChangeEventArgs.cs for MCIcfSetting2 (namespace renamed).
using System;

namespace NordaLio.MusicServer.Appli.MCIcfSetting2.MnControl
{
	/// <summary>
	/// Summary description for ScrollChangeEventArgs.
	/// </summary>
	public class ScrollChangeEventArgs : EventArgs
	{
		/// <summary>
		/// Carries no data; handlers learn only that scrolling changed.
		/// </summary>
		public ScrollChangeEventArgs()
		{
		}
	}
}
