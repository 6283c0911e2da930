/*
 * Contract for a panel that can be shown, hidden, and told that an indicator has changed.
 */
namespace NordaLio.MusicServer.Appli.McLogViewer.Common {
    public interface IPanelMan {
        void Show();
        void Hide();
        void IndicatorChange();
    }
}
