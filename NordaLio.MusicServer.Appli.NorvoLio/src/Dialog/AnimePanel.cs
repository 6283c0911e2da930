/*
 * Shows a looping strip animation: the constructor cuts twelve 182×64 frames from one resource
 * image and starts an MnAnimation over them. Each AnimationChange event invalidates the panel, and
 * OnPaint then draws the current frame at the top-left corner.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;


namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
    public class AnimePanel : Panel
    {
        // ビルドインスタンス定義領域

        private MnAnimation Anime;
		private const int kuru2time = 150;

        // サブルーチン定義領域
        public AnimePanel()
            : base()
        {
            // All painting happens in OnPaint into a double buffer, so the repaint after every
            // frame change does not flicker.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

			Image img = MnResource.GetPicture( "connect_png" );

			// Each node's first value grows by 182, the frame width passed below, so the twelve
			// nodes step across the strip (0, 182, … 2002), each held for kuru2time.
			MnAnimation.MnAnimationNode[] dt = {
				new MnAnimation.MnAnimationNode(	0, 0, kuru2time),
				new MnAnimation.MnAnimationNode(  182, 0, kuru2time),
				new MnAnimation.MnAnimationNode(  364, 0, kuru2time),
				new MnAnimation.MnAnimationNode(  546, 0, kuru2time),
				new MnAnimation.MnAnimationNode(  728, 0, kuru2time),
				new MnAnimation.MnAnimationNode(  910, 0, kuru2time),
				new MnAnimation.MnAnimationNode( 1092, 0, kuru2time),
				new MnAnimation.MnAnimationNode( 1274, 0, kuru2time),
				new MnAnimation.MnAnimationNode( 1456, 0, kuru2time),
				new MnAnimation.MnAnimationNode( 1638, 0, kuru2time),
				new MnAnimation.MnAnimationNode( 1820, 0, kuru2time),
				new MnAnimation.MnAnimationNode( 2002, 0, kuru2time)
			};

			// Clips exactly 12 * 182 = 2184 by 64 pixels, the width of all twelve frames.
			Anime = new MnAnimation(
				CMNImageNode.CreateClipImage(img, 0, 0, 12 * 182, 64),
				dt, 182, 64
			);
            // This subscription links frame changes to repaints; without it the panel would keep
            // showing the first frame.
            Anime.AnimationChange += new EventHandler(Anime_AnimationChange);
            Anime.Start( true );
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Anime.Draw(e.Graphics, 0, 0);
        }
        private void Anime_AnimationChange(object sender, EventArgs e)
        {
            this.Invalidate();
        }

    }
}
