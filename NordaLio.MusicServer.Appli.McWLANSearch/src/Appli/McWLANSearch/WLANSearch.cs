/*
 * Constructing a WLANSearch shows the WLAN search dialog modally, blocking until it closes.
 */
using NordaLio.MusicServer.Appli.McWLANSearch.Dialog;

namespace NordaLio.MusicServer.Appli.McWLANSearch {
    public class WLANSearch {
        public WLANSearch() {
            WLANSearchDlg wsdlg = new WLANSearchDlg();
            wsdlg.ShowDialog();
        }
    }
}
