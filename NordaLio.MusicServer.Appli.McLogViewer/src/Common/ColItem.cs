/*
 * Names five colour slots: a background, then foreground and background colours for TEXT and
 * ATTRI.
 */
namespace NordaLio.MusicServer.Appli.McLogViewer.Common {
    public enum ColItem {
        BACKCOL,
        TEXT_FORE,
        TEXT_BACK,
        ATTRI_FORE,
        ATTRI_BACK
    }
}
