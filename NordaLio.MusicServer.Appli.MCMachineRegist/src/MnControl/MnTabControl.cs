/*
 * Owner-drawn tab strip: each tab is an image drawn left to right, and the selected tab uses its
 * "ON" image. Each tab owns a Panel from TabObje, and only the selected tab's panel is visible.
 * The selected tab can be changed by clicking, Ctrl+Tab, or the Left/Right arrow keys. Every
 * change goes through OnTab, which invalidates the control, so OnPaint redraws the strip and
 * DrawPanel switches panels. NewImage and NewImageON need at least TabNum entries before the first
 * paint.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using MCMachineRegist.Resource;

namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl
{
	/// <summary>
	/// Summary description for MnTabControl.
	/// </summary>
	public class MnTabControl : Control
	{
		/// <summary>
		/// Zero-based index of the selected tab; it also picks which panel is shown.
		/// </summary>
		private int POnTab = 0;
		private Image[] PNewImage;
		private Image[] PNewImageON;
		private int PTabNum = 0;
		private ArrayList PObj;
		private Point PPanelLocation;
		/// <summary>
		/// Running x offset while tabs are laid out in OnPaint; it is reset on each paint.
		/// </summary>
		private int w = 0;
		private int point = 0;
		/// <summary>
		/// Set while Ctrl is held, so Tab in KeyDown can act as Ctrl+Tab.
		/// </summary>
		private bool ControlKeyF;

		public MnTabControl()
		{
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
			
			this.MouseDown += new MouseEventHandler(this.MnTabControl_MouseDown);
			this.KeyDown +=new KeyEventHandler(MnTabControl_KeyDown);
			this.KeyUp +=new KeyEventHandler(MnTabControl_KeyUp);

		}

		/// <summary>
		/// With widths 80, 60 and 70 and OnTab = 1, tab 0 is drawn at x = 0 and tab 1's ON image at
		/// x = 80. Tab 2 starts at 80 plus the width of tab 1's ON image.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			Graphics g = pe.Graphics;

			w = 0;

			for(int i = 0;i < this.TabNum;i++)
			{
				if(OnTab == i)
				{
					PatternDraw(g,PNewImageON[i],new Rectangle(w,0,PNewImageON[i].Width,PNewImageON[i].Height),
						new Rectangle(0,0,PNewImageON[i].Width,PNewImageON[i].Height));

					w = w + PNewImageON[i].Width;
				}
				else
				{
					PatternDraw(g,PNewImage[i],new Rectangle(w,0,PNewImage[i].Width,PNewImage[i].Height),
						new Rectangle(0,0,PNewImage[i].Width,PNewImage[i].Height));

					w = w + PNewImage[i].Width;
				}
			}

			// Moves every panel to PanelLocation and shows only the selected one.
			this.DrawPanel();
            if(!this.ContainsFocus)
                this.Focus();

			base.OnPaint(pe);
		}

		private void DrawPanel()
		{
			for(int i = 0;i < this.TabObje.Count;i++)
			{
				Panel pa = (Panel)this.TabObje[i];
				this.Controls.Add(pa);
				pa.Location = this.PanelLocation;
				if(i == OnTab)
				{
					pa.Visible = true;
				}
				else
				{
					pa.Visible = false;
				}
			}
		}

		/// <summary>
		/// Fills dst by tiling img. The brush is shifted by dst's offset modulo the tile size so a
		/// tile starts exactly at dst. For example, dst.X = 80 and width 60 give a shift of 20, so
		/// the tiles start at 20, 80, 140…
		/// </summary>
		private bool PatternDraw(Graphics g,Image img,Rectangle dst,Rectangle src)
		{
			TextureBrush titureBrush = new TextureBrush(img,WrapMode.Tile,src);
			titureBrush.TranslateTransform((dst.X%src.Width),(dst.Y%src.Height));
			g.FillRectangle(titureBrush,dst);
			
			return true;
		}

		/// <summary>
		/// The hit test uses only the unselected images' widths, and only the first image's height.
		/// With widths 80, 60 and 70, a click at x = 100 selects tab 1. A click exactly at x = 80
		/// selects tab 0.
		/// </summary>
		private void MnTabControl_MouseDown(object sender,MouseEventArgs e)
		{
			int width = 0;

			for(int i = 0;i < this.TabNum;i++)
			{
				width = width + PNewImage[i].Width;
			}

			if(e.X >= 0 && e.Y <= PNewImage[0].Height && e.X <= width)
			{
				point = 0;
				for(int i = 0;i < this.TabNum;i++)
				{
					point = point + PNewImage[i].Width;
					if(e.X <= point)
					{
						OnTab = i;
						this.Invalidate();
						
						return;
					}
				}
			}
		}

		/// <summary>
		/// 本当に必要かはわからないけど一応キーボードイベント取れるようにしておく。(アクセラレータキー対応用)
		/// </summary>
		protected override bool ProcessKeyPreview(ref Message m)
		{
			// Raises KeyDown and KeyUp for key messages previewed from child controls, so Ctrl+Tab
			// still works while a panel's control has focus.
			ProcessKeyEventArgs( ref m );
			return base.ProcessKeyPreview( ref m );
		}

		private void MnTabControl_KeyDown(object sender,KeyEventArgs e)
		{
			if(e.Control)
			{
				ControlKeyF = true;
			}

			switch(e.KeyCode)
			{
				case Keys.Tab:
					if(ControlKeyF)
					{
						// Wraps past the last tab back to tab 0.
						OnTab++;
						if(OnTab >= this.TabNum)
							OnTab = 0;
						this.Invalidate();
					}
					break;
			}
		}


		private void MnTabControl_KeyUp(object sender,KeyEventArgs e)
		{
			// Any key release clears the flag, not only Ctrl.
			ControlKeyF = false;
		}


		/// <summary>
		/// Returning true marks the key as handled. Up and Down are swallowed with no action, and
		/// other keys fall through to the base class.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			switch(keyData)
			{
				case Keys.Right:
					if(this.Focused == true)
					{
						OnTab++;
						if(OnTab >= this.TabNum)
							OnTab = 0;
						this.Invalidate();
					}
					break;
						
				case Keys.Left:
					if(this.Focused == true)
					{
						OnTab --;
						if(OnTab < 0)
						{
							// Wraps to the last tab: with TabNum = 3, OnTab goes from -1 to 3 to
							// 2.
							OnTab = this.TabNum;
							OnTab --;
						}
						this.Invalidate();
					}
					break;

				case Keys.Up:
					break;
				
				case Keys.Down:
					break;
				
				default:
					return base.ProcessDialogKey(keyData);
			}
			return true;
		}

		public ArrayList TabObje
		{
			get
			{
				return PObj;
			}
			// Each item is cast to Panel, so a non-Panel item throws here. Only the first panel
			// starts visible.
			set
			{
				this.PObj = value;
				for(int i = 0;i < this.PObj.Count;i++)
				{
					Panel pa = (Panel)this.PObj[i];
					this.Controls.Add(pa);
					pa.Location = this.PanelLocation;
					if(i == 0)
					{
						pa.Visible = true;
					}
					else
					{
						pa.Visible = false;
					}
				}

				this.Invalidate();
			}
		}

		public Point PanelLocation
		{
			get
			{
				return PPanelLocation;
			}
			set
			{
				PPanelLocation = value;
				this.Invalidate();
			}
		}

		public int OnTab
		{
			get
			{
				return POnTab;
			}
			// No range check is done; the value is used directly as an image and panel index on
			// the next paint.
			set
			{
				POnTab = value;
				this.Invalidate();
			}
		}

		public Image[] NewImage
		{
			get
			{
				return PNewImage;
			}
			set
			{
				PNewImage = value;
				this.Invalidate();
			}
		}

		public Image[] NewImageON
		{
			get
			{
				return PNewImageON;
			}
			set
			{
				PNewImageON = value;
				this.Invalidate();
			}
		}
		
		public int TabNum
		{
			get
			{
				return PTabNum;
			}
			set
			{
				PTabNum = value;
				this.Invalidate();
			}
		}
	}
}
