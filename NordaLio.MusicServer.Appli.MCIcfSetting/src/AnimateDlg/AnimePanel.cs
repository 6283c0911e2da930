/*
 * Plays a looping strip animation on a flicker-free panel. The constructor cuts twelve frames of
 * 182×64 pixels from one resource picture, builds a node for each, hooks the change event and
 * starts the animation. Each AnimationChange then invalidates the panel, and OnPaint draws the
 * animation at the top-left corner.
 */
#region Using Directives
using System;
using System.Drawing;
using System.Windows.Forms;

using NordaLio.MusicServer.Appli.MCIcfSetting.Common;
using NordaLio.MusicServer.Appli.MCIcfSetting.MnControl.Lib;
using NordaLio.MusicServer.Appli.MCIcfSetting.Resource;

#endregion

namespace NordaLio.MusicServer.Appli.MCIcfSetting.AnimateDlg
{
	//##def## Class AnimePanel
	public class AnimePanel : Panel
	{
    //##var_def##
    const int         kuru2time = 150;

    /// <summary>
    /// Created in the constructor, so OnPaint can use it without a null check.
    /// </summary>
    private MnAnimation       Anime;

    public AnimePanel()
    {
      // These three styles together send all painting through OnPaint into an off-screen buffer,
      // so the frequent repaints from the animation do not flicker.
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.DoubleBuffer, true);

      Image            animeImage;

      animeImage = MnResource.GetPicture("connectpng");

      // Node n gets n*182 as its first value, so node 3 gives 546, and each uses kuru2time (150)
      // as its third.
      MnAnimation.MnAnimationNode[] Nodes =
        new MnAnimation.MnAnimationNode[] {
            new MnAnimation.MnAnimationNode( 0 * 182, 0,   kuru2time ),
            new MnAnimation.MnAnimationNode( 1 * 182, 0,   kuru2time ),
            new MnAnimation.MnAnimationNode( 2 * 182, 0,   kuru2time ),
            new MnAnimation.MnAnimationNode( 3 * 182, 0,   kuru2time ),
            new MnAnimation.MnAnimationNode( 4 * 182, 0,   kuru2time ),
            new MnAnimation.MnAnimationNode( 5 * 182, 0,   kuru2time ),
            new MnAnimation.MnAnimationNode( 6 * 182, 0,   kuru2time ),
            new MnAnimation.MnAnimationNode( 7 * 182, 0,   kuru2time ),
            new MnAnimation.MnAnimationNode( 8 * 182, 0,   kuru2time ),
            new MnAnimation.MnAnimationNode( 9 * 182, 0,   kuru2time ),
            new MnAnimation.MnAnimationNode( 10* 182, 0,   kuru2time ),
            new MnAnimation.MnAnimationNode( 11* 182, 0,   kuru2time ),
        };

      // The clip is 12*182 = 2184 pixels wide, exactly twelve frames, and 182 and 64 are passed
      // again as the frame size.
      Anime = new MnAnimation( CMNImageNode.CreateClipImage( animeImage, 0, 0, 12 * 182,  64 ),  Nodes, 182, 64 );
      
      // The handler is attached before Start, so the first change already triggers a repaint.
      Anime.AnimationChange +=new EventHandler( Anime_AnimationChange );
      Anime.Start(true);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
	   base.OnPaint(e);
       Anime.Draw( e.Graphics, 0, 0 );
    }

    private void Anime_AnimationChange(object sender, EventArgs e)
    {
        // Invalidate only queues a repaint, and the drawing itself happens in OnPaint.
        this.Invalidate();
    }
	}
	//##enddef##	 
}
