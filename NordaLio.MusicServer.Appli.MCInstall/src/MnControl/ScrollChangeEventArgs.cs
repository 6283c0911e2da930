using System;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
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
