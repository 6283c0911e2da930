/*
 * Builds paths under the application's startup folder, each ending in a backslash.
 */
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCInstall
{
	/// <summary>
	/// フォルダなどの環境プロパティ群
	/// </summary>
	public class MnEnv
	{
		public MnEnv()
		{
		}

		static public string ProgramPath
		{
			get{return Application.StartupPath + "\\";}
		}

		static public string Database{
			get{return ProgramPath + "Database\\";}
		}
	}
}
