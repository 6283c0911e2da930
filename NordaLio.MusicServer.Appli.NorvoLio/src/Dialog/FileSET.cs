// Written from its callers (FilePanelM, SettingFILE): the file-import settings the dialog starts from.
namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	public class FileSET
	{
		public bool ImportPri;
		public bool OMGF;
		public bool MP3F;
		public bool WAVEF;
	}
}
