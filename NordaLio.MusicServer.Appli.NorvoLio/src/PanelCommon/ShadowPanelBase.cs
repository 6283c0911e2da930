/*
 * A Panel with user painting, double buffering and opaque mode turned on, so WinForms does no
 * separate background erase.
 */
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.NorvoLio.PanelCommon {
	public class ShadowPanelBase : System.Windows.Forms.Panel {

		public ShadowPanelBase() : base(){
			//オーバーロード対策
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.Opaque, true);
			
		}
	}



}
