/*
 * Stacks three child panels vertically in a double-buffered panel with shadow strips on the right
 * and bottom. The user can drag the bottom edge of the first or second child to move its boundary
 * with the panel below. OnResize gives the top and middle panels a third of the height each and
 * gives the rest to the bottom one. OnPaint re-stacks the children by their current heights and
 * draws the shadows. A drag starts when a MouseDown falls in the bottom SHADOW_WIDTH pixels of a
 * child, shows a ReverseLine guide while moving, and shifts height between the pair on left-button
 * release. Every press on any child raises MouseAttach first.
 */
#region Using Directives
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using NordaLio.MusicServer.Appli.MCIcfSetting.Common;
using NordaLio.MusicServer.Appli.MCIcfSetting.MnControl.Lib;
using NordaLio.MusicServer.Appli.MCIcfSetting.Resource;
#endregion

namespace NordaLio.MusicServer.Appli.MCIcfSetting.PanelCommon
{
	//##def## Class SlidePanel
	public class SlidePanel : Panel
	{
    /// <summary>
    /// The children are public so callers can place content in them, and their order here is also
    /// their top-to-bottom order.
    /// </summary>
    public SlidePanelBase   TopPanel;
    public SlidePanelBase   DownPanel;
    public SlidePanelBase   PropertyPanel;
    
    /// <summary>
    /// Source picture that every shadow, grip and background piece below is clipped from.
    /// </summary>
    private Image img;
    private MnImageLine     UnderShadow;
    private Image           shadowUnderImage;

    private MnImageLine     RightShadowTop;
    private Image           shadowRightImageTop;
    private MnImageLine     RightShadowDwn;
    private Image           shadowRightImageDwn;
    private MnImageLine     RightShadowProp;
    private Image           shadowRightImageProp;

    private Image           ResizeImage;
    private Image           BackWhite;

    /// <summary>
    /// Drag state shared by both resizable pairs; StartPoint holds screen coordinates from
    /// Cursor.Position and moves forward after each resize.
    /// </summary>
    private bool            MouseIsDown = false;
    private Point           StartPoint;

    private ReverseLine     ResizeLine;
    
    
    public SlidePanel()
    {
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.DoubleBuffer, true);

      TopPanel = new SlidePanelBase();
      TopPanel.BackColor = ColDef.PANEL_BLUE;
      

      this.Controls.Add(TopPanel);
      
      TopPanel.MouseDown += new MouseEventHandler(TopPanel_MouseDown);
      TopPanel.MouseMove += new MouseEventHandler(TopPanel_MouseMove);
      TopPanel.MouseUp += new MouseEventHandler(TopPanel_MouseUp);

      DownPanel = new SlidePanelBase();

      this.Controls.Add(DownPanel);
      
      DownPanel.MouseDown += new MouseEventHandler(DownPanel_MouseDown);
      DownPanel.MouseMove += new MouseEventHandler(DownPanel_MouseMove);
      DownPanel.MouseUp += new MouseEventHandler(DownPanel_MouseUp);

      PropertyPanel = new SlidePanelBase();
      
      this.Controls.Add(PropertyPanel);
      
      // PropertyPanel gets only MouseDown, so it cannot start a resize and only raises
      // MouseAttach.
      PropertyPanel.MouseDown += new MouseEventHandler(PropertyPanel_MouseDown);
      
      img = MnResource.GetPicture("MusicLibrarypng");
      // The bottom piece is SHADOW_WIDTH+18 wide and SHADOW_WIDTH tall, and the right pieces are
      // the transpose.
      shadowUnderImage     =  MnPaintLib.CreateClipImage( img, 218, 473, MCIcfdef.SHADOW_WIDTH + 18, MCIcfdef.SHADOW_WIDTH );
      shadowRightImageTop  =  MnPaintLib.CreateClipImage( img, 236, 401, MCIcfdef.SHADOW_WIDTH, MCIcfdef.SHADOW_WIDTH + 18 );
      shadowRightImageDwn  =  MnPaintLib.CreateClipImage( img, 236, 428, MCIcfdef.SHADOW_WIDTH, MCIcfdef.SHADOW_WIDTH + 18 );
      shadowRightImageProp =  MnPaintLib.CreateClipImage( img, 236, 455, MCIcfdef.SHADOW_WIDTH, MCIcfdef.SHADOW_WIDTH + 18 );
      
      // The grip is 22×4 pixels, which is why the paint handlers center it with Width/2 - 11.
      ResizeImage          =  MnPaintLib.CreateClipImage( img, 162, 252, 22, 4 );
      BackWhite            =  MnPaintLib.CreateClipImage( img, 200, 568, 396, 51 );

      ResizeLine = new ReverseLine( Color.Gray, 3 );

      TopPanel.Paint += new PaintEventHandler(TopPanel_Paint);
      DownPanel.Paint += new PaintEventHandler(DownPanel_Paint);
    }
    
    protected override void OnPaint(PaintEventArgs e)
    {
      SolidBrush b = new SolidBrush( ColDef.PANEL_WHITE );
      // The white fill stops short of the right and bottom strips, using the shadow images' sizes
      // so the shadows are not painted over.
      e.Graphics.FillRectangle( b, 0, 0, this.Width - shadowRightImageTop.Width, this.Height - shadowUnderImage.Height );
      
      // Locations are rebuilt from the current heights on every paint, so the three children
      // always sit directly on top of one another.
      TopPanel.Location  = new Point( 0, 0 );
      DownPanel.Location = new Point( 0, TopPanel.Height );
      PropertyPanel.Location = new Point( 0, TopPanel.Height + DownPanel.Height );

      Rectangle r = new Rectangle( new Point( 0, this.Height - shadowUnderImage.Height ), new Size( this.Width, shadowUnderImage.Height ) );
      // The shadow lines are rebuilt each paint because their rectangles depend on the current
      // size.
      UnderShadow = new MnImageLine( shadowUnderImage, new Size( MCIcfdef.SHADOW_WIDTH, MCIcfdef.SHADOW_WIDTH ), r, MnImageLine.DrawDirection.Horizon );
      UnderShadow.LinePaint( e );

      // Each right strip is as tall as its panel plus the shadow width. With TopPanel 100 high and
      // a shadow width W, the strip runs from y=0 with height 100+W.
      r = new Rectangle( new Point( this.Width - shadowRightImageTop.Width, 0 ),
                         new Size( shadowRightImageTop.Width, TopPanel.Height + shadowRightImageTop.Width ) );
      RightShadowTop = new MnImageLine( shadowRightImageTop, new Size( MCIcfdef.SHADOW_WIDTH, MCIcfdef.SHADOW_WIDTH ), r, MnImageLine.DrawDirection.Vertical );
      RightShadowTop.LinePaint( e );

      r = new Rectangle( new Point( this.Width - shadowRightImageDwn.Width, TopPanel.Height ),
                         new Size( shadowRightImageDwn.Width, DownPanel.Height + shadowRightImageDwn.Width ) );
      RightShadowDwn = new MnImageLine( shadowRightImageDwn, new Size( MCIcfdef.SHADOW_WIDTH, MCIcfdef.SHADOW_WIDTH ), r, MnImageLine.DrawDirection.Vertical );
      RightShadowDwn.LinePaint( e );
 
      r = new Rectangle( new Point( this.Width - shadowRightImageProp.Width, TopPanel.Height + DownPanel.Height ),
                         new Size( shadowRightImageProp.Width, PropertyPanel.Height + shadowRightImageProp.Width ) );
      RightShadowProp = new MnImageLine( shadowRightImageProp, new Size( MCIcfdef.SHADOW_WIDTH, MCIcfdef.SHADOW_WIDTH ), r, MnImageLine.DrawDirection.Vertical );
      RightShadowProp.LinePaint( e );

		  base.OnPaint(e);
    }

    protected override void OnResize(EventArgs e)
    {
      // Example with Height 300: top and middle get 100 each, and the property panel gets
      // 300-(200+W+3) = 97-W. With Height 301, integer division still gives 100 each and the
      // property panel gets 98-W.
      TopPanel.Size  = new Size( this.Width - MCIcfdef.SHADOW_WIDTH, this.Height / 3 );
      DownPanel.Size = new Size( this.Width - MCIcfdef.SHADOW_WIDTH, this.Height / 3 );
      PropertyPanel.Size = new Size( this.Width - MCIcfdef.SHADOW_WIDTH, this.Height - ( TopPanel.Height + DownPanel.Height + MCIcfdef.SHADOW_WIDTH + 3 ) );
      base.OnResize (e);
    }

    private void TopPanel_MouseDown(object sender, MouseEventArgs e)
    {
      OnMouseAttach( new EventArgs() );

      // The press counts as a grab from Height-(W-1) to Height inclusive. With W=5 and height 100,
      // that is y 96 to 100, the band where the grip is drawn.
      if ( e.Y >= TopPanel.Height - ( MCIcfdef.SHADOW_WIDTH - 1 ) && e.Y <= TopPanel.Height )
      {
        MouseIsDown = true;
      }

      // StartPoint is recorded on every press, so a later drag measures from here.
      StartPoint = Cursor.Position;
      base.OnMouseDown( e );
    }

    private void TopPanel_MouseMove(object sender, MouseEventArgs e)
    {
      Point CurPoint = Cursor.Position;

      if ( MouseIsDown )
      {
        // The guide outlines the top panel at its prospective height. A 20-pixel downward drag on
        // a 100-high panel shows 120.
        ResizeLine.DrawLine( PointToScreen( TopPanel.Location ), new Size( TopPanel.Width, TopPanel.Height + ( CurPoint.Y - StartPoint.Y ) ) );
      }
      base.OnMouseMove (e);
    }

    /// <summary>
    /// Moves the drag distance dy from DownPanel to TopPanel, so their combined height stays the
    /// same. With dy=20, the top panel goes from 100 to 120 and the down panel moves down 20 and
    /// shrinks by 20.
    /// </summary>
    private void TopPanelWinResize()
    {
      Point CurPoint = Cursor.Position;
      // Erases the guide before resizing, if one is drawn.
      if ( ResizeLine.BeforeDraw )
      {
        ResizeLine.ResetLine();
      }

      TopPanel.Height += CurPoint.Y - StartPoint.Y;
      DownPanel.Top   +=  (CurPoint.Y - StartPoint.Y);
      DownPanel.Height += -(CurPoint.Y - StartPoint.Y);
      TopPanel.Invalidate();
      this.Invalidate();
      // Advancing StartPoint means a repeated call applies only the movement made since.
      StartPoint = CurPoint;
    }

    private void TopPanel_MouseUp(object sender, MouseEventArgs e)
    {
      if ( e.Button == MouseButtons.Left && MouseIsDown )
      {
        TopPanelWinResize();
        MouseIsDown = false;
      }
      base.OnMouseUp (e);
    }

    /// <summary>
    /// Mirrors the top-panel handlers for the boundary between DownPanel and PropertyPanel.
    /// </summary>
    private void DownPanel_MouseDown(object sender, MouseEventArgs e)
    {
      OnMouseAttach( new EventArgs() );

      if ( e.Y >= DownPanel.Height - ( MCIcfdef.SHADOW_WIDTH - 1 ) && e.Y <= DownPanel.Height)
      {
        MouseIsDown = true;
      }

      StartPoint = Cursor.Position;
      base.OnMouseDown( e );
    }

    private void DownPanel_MouseUp(object sender, MouseEventArgs e)
    {
      if ( e.Button == MouseButtons.Left && MouseIsDown )
      {
        DownPanelWinResize();
        MouseIsDown = false;
      }
    }

    private void DownPanel_MouseMove(object sender, MouseEventArgs e)
    {
      Point CurPoint    = Cursor.Position;
      if (MouseIsDown)
      {
        ResizeLine.DrawLine( PointToScreen( DownPanel.Location ), new Size( DownPanel.Width, DownPanel.Height + ( CurPoint.Y - StartPoint.Y ) ) );
      }
    }

    /// <summary>
    /// Shifts dy from PropertyPanel to DownPanel the same way TopPanelWinResize does for the upper
    /// pair.
    /// </summary>
    private void DownPanelWinResize()
    {
      Point CurPoint = Cursor.Position;
      DownPanel.Height += CurPoint.Y - StartPoint.Y;
      PropertyPanel.Top   +=  (CurPoint.Y - StartPoint.Y);
      PropertyPanel.Height += -(CurPoint.Y - StartPoint.Y);
      DownPanel.Invalidate();
      this.Invalidate();
      StartPoint = CurPoint;
    }

    /// <summary>
    /// Draws the grip centered in the grab band. The method is virtual so subclasses can replace
    /// the drawing.
    /// </summary>
    protected virtual void TopPanel_Paint(object sender, PaintEventArgs e)
    {
      e.Graphics.DrawImage( ResizeImage, new Point( TopPanel.Width / 2 - 11 ,  TopPanel.Height - ( MCIcfdef.SHADOW_WIDTH - 1 ) ) );
    }
    
    protected virtual void DownPanel_Paint(object sender, PaintEventArgs e)
    {
      // Background starts at (1,1), then BackWhite (396×51) is placed against the bottom edge and
      // the grip is drawn last, on top of it.
      SolidBrush b = new SolidBrush( ColDef.DB_BACK );
      e.Graphics.FillRectangle( b, 1, 1, DownPanel.Width, DownPanel.Height );

      e.Graphics.DrawImage( BackWhite, new Point( 0, DownPanel.Height - BackWhite.Height ) );
      e.Graphics.DrawImage( ResizeImage, new Point( DownPanel.Width / 2 - 11 ,  DownPanel.Height - ( MCIcfdef.SHADOW_WIDTH - 1 ) ) );
    }

    private void PropertyPanel_MouseDown(object sender, MouseEventArgs e)
    {
      OnMouseAttach( new EventArgs() );
    }

    /// <summary>
    /// Has the EventHandler shape, so other controls' events can be forwarded into MouseAttach.
    /// </summary>
    public void Panel_MouseAttach( object sender, EventArgs e )
    {
      OnMouseAttach( new EventArgs() );
    }
    
		 

    public delegate void MouseAttachEventHandler( object sender, EventArgs e );

    private MouseAttachEventHandler mouseAttachHandler = null;
    /// <summary>
    /// Handlers are combined and removed under a lock on this instance, and OnMouseAttach calls
    /// them with this panel as sender. With no subscribers it does nothing.
    /// </summary>
    public event MouseAttachEventHandler MouseAttach
    {
      add {
          lock (this)
          {
              mouseAttachHandler = (MouseAttachEventHandler)System.Delegate.Combine(mouseAttachHandler, value);
          }
      }
      remove {
          lock (this)
          {
              mouseAttachHandler = (MouseAttachEventHandler)System.Delegate.Remove(mouseAttachHandler, value);
          }
      }
    }
    protected void OnMouseAttach(EventArgs e)
    {
        if (mouseAttachHandler != null)
            mouseAttachHandler(this, e);
    }
	}
	//##enddef##

  public class SlidePanelBase : Panel
  {
    /// <summary>
    /// Children get the same buffered, user-painted styles, so their Paint handlers draw without
    /// flicker.
    /// </summary>
    public SlidePanelBase()
    {
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.DoubleBuffer, true);
    }
  }
}
