/*
 * Appends timestamped error lines to a text file in the application's startup folder. The overload
 * that takes an object adds that object's runtime type name, then hands off to the single-string
 * overload, which does the file write. If the write fails for any reason, the message goes to
 * trace output instead, so callers never see an exception from logging.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCMachineRegist.Common
{
	/// <summary>
	/// エラーログを書き出すクラスです。
	/// </summary>
	public class ErrorLog
	{
		public ErrorLog() : base()
		{
		}

		/// <summary>
		/// エラーログを書き出します
		/// </summary>
		/// <param name="error">エラー文</param>
		/// <param name="o">こけた時にインスタンス化されていたオブジェクト</param>
		public static void WriteErrorLog(string error,Object o)
		{
			// The runtime type name is added in parentheses, for example "Load
			// failed(System.Windows.Forms.Form)"; a null object throws here, before the try block.
			WriteErrorLog(error+"("+o.GetType().ToString()+")");
		}

		public static void WriteErrorLog(string error)
		{
			try
			{
				// Opens in append mode with the system's default ANSI encoding, so each call adds
				// one line to the end of guierror.txt.
				StreamWriter errorOut = new StreamWriter(
					Application.StartupPath + @"\guierror.txt",
					true,Encoding.Default);
				errorOut.WriteLine( 
					DateTime.Now.ToShortDateString() + " " 
					+ DateTime.Now.ToShortTimeString() + " > " + error );
				errorOut.Close();
			}
			catch
			{
				System.Diagnostics.Trace.WriteLine("ログの書き出しができませんでした。(" + error +")");
			}
		}
	}
}
