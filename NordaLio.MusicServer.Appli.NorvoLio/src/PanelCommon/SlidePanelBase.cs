/*
 * A Panel that sets the same four paint styles as ShadowPanelBase, so its subclasses paint
 * everything double-buffered.
 */
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.NorvoLio.PanelCommon {
	public class SlidePanelBase : System.Windows.Forms.Panel
	{
		public SlidePanelBase() : base()
		{
			//オーバーロード対策
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.Opaque, true);

		}
	}



}
