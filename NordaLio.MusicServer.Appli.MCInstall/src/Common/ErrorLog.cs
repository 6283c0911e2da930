/*
 * Appends timestamped error lines to guierror.txt beside the executable, writing to Trace instead
 * when the file cannot be opened or written.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;

namespace NordaLio.MusicServer.Appli.MCInstall.Common
{
	public class ErrorLog
	{
		public ErrorLog()
		{
		}

		static public void WriteErrorLog(string error, object o)
		{
			// Adds o's runtime type name in parentheses; a null o throws before logging.
			WriteErrorLog(error+"("+o.GetType().ToString()+")" );
		}

		static public void WriteErrorLog(string error)
		{
			try
			{
				StreamWriter guierr = new StreamWriter( 
					System.Windows.Forms.Application.StartupPath+"\\guierror.txt", true, Encoding.Default);
				guierr.WriteLine( DateTime.Now.ToShortDateString()+" " +DateTime.Now. ToShortTimeString() +" > "+ error); 
				guierr.Close();
			}
			catch
			{
				Trace.WriteLine("ログの書き出しができませんでした。("+error+")");
			}
		}
	}
}
