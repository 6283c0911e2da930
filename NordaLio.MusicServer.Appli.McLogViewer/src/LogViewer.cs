using System.Windows.Forms;
using NordaLio.MusicServer.Appli.McLogViewer.Dialog;


namespace NordaLio.MusicServer.Appli.McLogViewer
{
    public class LogViewer
    {
        /// <summary>
        /// Constructing this shows the log dialog and returns only after it closes.
        /// </summary>
        public LogViewer()
        {
            // Dialogを起動
            LogDlg temp = new LogDlg();
            temp.ShowDialog();
            // Dispose writes the window position; left to the finalizer it runs as Mono shuts down and cannot write.
            temp.Dispose();
        }
    }
}
