/*
 * Appends timestamped error messages to guierror.txt in the application's startup folder, and
 * sends them to trace output when the file can't be written.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.McWLANSearch.Common

{
	/// <summary>
	/// ErrorLog の概要の説明です。
	/// </summary>
	public class ErrorLog
	{
		public ErrorLog(){}
		/// <summary>
		/// エラーログへエラーを書き出す。
		/// </summary>
		public static void WriteErrorLog(string error,object o){
			// Adds the runtime type name of o in parentheses, e.g. "fail(System.String)".
			WriteErrorLog(error + "(" + o.GetType().ToString() + ")" );

		}
		/// <summary>
		/// エラーログへエラーを書き出す。
		/// </summary>
		public static void WriteErrorLog(string error){
			try{
				// Passing true opens the file in append mode, so earlier entries are kept.
				StreamWriter sw = new StreamWriter(Application.StartupPath +  "\\guierror.txt" ,true,Encoding.Default);
				sw.WriteLine(System.DateTime.Now.ToShortDateString()+ " " + System.DateTime.Now.ToShortTimeString()+ " > " + error);

				sw.Close();
			}
			catch{
						// Any failure to open or write the file ends up here, and the message goes
						// to trace listeners instead.
						Trace.WriteLine("ログの書き出しができませんでした。(" + error + ")");
			}
		}
	}
}
