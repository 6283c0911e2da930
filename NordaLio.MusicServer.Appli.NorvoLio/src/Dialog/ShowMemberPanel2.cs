/*
 * Panel that plays a strip animation. The constructor cuts an 11-frame, 63x46 strip from the
 * relations_png picture, gives it to MnAnimation2 and starts it. Each AnimationChange event
 * invalidates the panel, and OnPaint then draws the current frame at the top-left corner.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	public class ShowMemberPanel2 : Panel
	{
		/// <summary>
		/// This value is passed as the third argument of every animation node.
		/// </summary>
		private const int kuru2time = 500;
		public MnAnimation2 Anime2;

		public ShowMemberPanel2()
		{
			// With these three styles the panel paints itself in OnPaint into an off-screen
			// buffer, so the frequent repaints do not flicker.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			
			Image AlbumInfo;
			AlbumInfo = MnResource.GetPicture("relations_png");
			// Node X offsets step by 63, the frame width passed below. The last node starts at 630
			// and ends at 693, the clipped strip width, so the 11 nodes cover the strip exactly.
			MnAnimation2.MnAnimationNode2[] Node = 
				new MnAnimation2.MnAnimationNode2[]
				{
					new MnAnimation2.MnAnimationNode2(0,    0, kuru2time),
					new MnAnimation2.MnAnimationNode2(63,   0, kuru2time),
					new MnAnimation2.MnAnimationNode2(126,  0, kuru2time),
					new MnAnimation2.MnAnimationNode2(189,  0, kuru2time),
					new MnAnimation2.MnAnimationNode2(252,  0, kuru2time),
					new MnAnimation2.MnAnimationNode2(315,  0, kuru2time),
					new MnAnimation2.MnAnimationNode2(378,  0, kuru2time),
					new MnAnimation2.MnAnimationNode2(441,  0, kuru2time),
					new MnAnimation2.MnAnimationNode2(504,  0, kuru2time),
					new MnAnimation2.MnAnimationNode2(567,  0, kuru2time),
					new MnAnimation2.MnAnimationNode2(630,  0, kuru2time),

				};

			Anime2 =
				new MnAnimation2(
					MnControl.Lib.CMNImageNode.CreateClipImage(AlbumInfo, 0, 0, 693,  46),
					Node,
					63,
					46);
			Anime2.AnimationChange
				+= new EventHandler(Anime2_AnimationChange);
			Anime2.Start(true);

		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Anime2.Draw(e.Graphics, 0, 0);
		}

		private void Anime2_AnimationChange(object sender, EventArgs e)
		{
			// Only asks for a repaint; the drawing itself happens in OnPaint.
			this.Invalidate();
		}

	}
}
