/*
 * Event data carrying a single string, held in the public field str.
 */
using System;

namespace NordaLio.MusicServer.Appli.MCInstall.Install
{
	public class InstEventArgs : EventArgs
	{
		public string str;

		public InstEventArgs(string str)
		{
			this.str = str;
		}
	}
}
