/*
 * Draws a custom dialog panel in one of three layouts: a single panel with a title bar, a single
 * panel without one, or a double panel whose left and right halves each have their own title bar,
 * background and title. Each StaticDataMake overload cuts tiles from the shared "tripartition_png"
 * sheet and builds the title bars and shadowed backgrounds from the panel's current size. OnResize
 * rebuilds this geometry using the layout flags that the constructor stored, and OnPaint draws it.
 * A BackDraw handler runs first, so it paints underneath everything else.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	public class DlgPanel : Panel
	{
		/// <summary>
		/// Title bar of the single-panel layout; stays null when the panel is built without a title
		/// bar, which is why OnPaint checks it.
		/// </summary>
		private MnImageLine TopBar;

		private Rectangle BackRect;
		private MnFrameShadow BackGround;
		private MnFrameShadow BackGroundR;
		private MnFrameShadow BackGroundL;

		private MnImageLine TopBarL;
		private MnImageLine TopBarR;
		Image TitleCenterImageL;
		Image TitleCenterImageR;

		Image[] UserProfilebutton;

		/// <summary>
		/// Pixel widths of the two halves in the double-panel layout; -1 until the two-argument
		/// constructor sets them.
		/// </summary>
		private int LeftSize = -1;
		private int RightSize = -1;

		private bool DoublePanel;
		private bool TitleBer = true;

		private string panelTitle;
		private string panelTitle2;
		/// <summary>
		/// Title offsets; -1 means centre automatically, any other value is used as given.
		/// </summary>
		private float panellocateX = -1;
		private float panellocateY = -1;
		private Color paneltitlecolor = ColDef.DLG_Title_BLACK;

	
		private Font paneltitlefont = new Font(new FontFamily("Arial"), 14, FontStyle.Regular, GraphicsUnit.Pixel);

		
		private int userprofilecount = 0;
		private string userprofilestring = "User Profile ";
		private bool shadowon = true;

		public DlgPanel()
		{
			StaticDataMake();
		}
		public DlgPanel(int LeftWindow, int RightWindow)
		{
			StaticDataMake(LeftWindow, RightWindow);
		}
		public DlgPanel(bool Titleber)
		{
			StaticDataMake(Titleber);
		}
		/// <summary>
		/// Builds the single-panel layout with a title bar: a 23 px high bar across the full width,
		/// then a background that starts at y 23 and fills the remaining height.
		/// </summary>
		private void StaticDataMake()
		{
			DoublePanel = false;
			Image bi;
			Rectangle ri;
			Image panelImages = MnResource.GetPicture("tripartition_png");
			bi = MnPaintLib.CreateClipImage(panelImages, 0, 0, 25, 23);
			ri = new Rectangle(0, 0,
				this.Width, bi.Height);
			TopBar = new MnImageLine(
				bi,
				new Size(8, bi.Height),
				ri, MnImageLine.DrawDirection.Horizon);
			bi = MnPaintLib.CreateClipImage(panelImages, 0, 64, 26, 26);
			ri = new Rectangle(0, 23,
				this.Width, this.Height - 23);
			BackGround = new MnFrameShadow(
				bi, 8, ri);
			BackRect = BackGround.DrawRect;
		}
		/// <summary>
		/// Builds the single-panel layout; with no title bar the background starts at y 0 and
		/// covers the whole panel.
		/// </summary>
		private void StaticDataMake(bool titleber)
		{
			this.TitleBer = titleber;
			this.DoublePanel = false;
			Image bi;
			Rectangle ri;
			Image panelImages = MnResource.GetPicture("tripartition_png");
			if (this.TitleBer)
			{
				bi = MnPaintLib.CreateClipImage(panelImages, 0, 0, 26, 23);
				ri = new Rectangle(0, 0,
					this.Width, bi.Height);
				TopBar = new MnImageLine(
					bi,
					new Size(8, bi.Height),
					ri, MnImageLine.DrawDirection.Horizon);
				bi = MnPaintLib.CreateClipImage(panelImages, 0, 64, 26, 26);
				ri = new Rectangle(0, 23,
					this.Width, this.Height - 23);
				BackGround = new MnFrameShadow(
					bi, 8, ri);
			}
			else
			{
				bi = MnPaintLib.CreateClipImage(panelImages, 0, 64, 26, 26);
				ri = new Rectangle(0, 0,
					this.Width, this.Height);
				BackGround = new MnFrameShadow(
					bi, 8, ri);
			}


		}
		/// <summary>
		/// Builds the double-panel layout: the left title bar spans 0 to LelfWindow and the right
		/// one starts at LelfWindow with width RightWindow, so both share one seam. Their
		/// backgrounds start below the 23 px bar, and the right one uses a tile cut from x 32 of
		/// the sheet.
		/// </summary>
		private void StaticDataMake(int LelfWindow, int RightWindow)
		{

			this.DoublePanel = true;
			this.LeftSize = LelfWindow;
			this.RightSize = RightWindow;
			Image bi, ai;
			Rectangle ri, bri, cri;
			Image panelImages = MnResource.GetPicture("tripartition_png");
			bi = MnPaintLib.CreateClipImage(panelImages, 0, 0, 26, 23);
			ri = new Rectangle(0, 0,
				LelfWindow, bi.Height);
			TopBarL = new MnImageLine(
				bi,
				new Size(8, bi.Height),
				ri, MnImageLine.DrawDirection.Horizon);
			bri = new Rectangle(LelfWindow, 0, RightWindow, bi.Height);
			TopBarR = new MnImageLine(
				bi,
				new Size(8, bi.Height),
				bri, MnImageLine.DrawDirection.Horizon);
			TitleCenterImageL = MnPaintLib.CreateClipImage(panelImages, 27, 0, 8, 23);
			TitleCenterImageR = MnPaintLib.CreateClipImage(panelImages, 36, 0, 8, 23);
			ai = MnPaintLib.CreateClipImage(panelImages, 0, 64, 26, 26);
			// Making the left background 2 px wider than its half lets it reach under the seam
			// with the right background.
			cri = new Rectangle(0, 23,
				LelfWindow + 2, Height - 23);
			BackGroundL = new MnFrameShadow(
				ai, 8, cri);
			ai = MnPaintLib.CreateClipImage(panelImages, 32, 64, 26, 26);
			cri = new Rectangle(LelfWindow, 23,
				RightWindow, Height - 23);
			BackGroundR = new MnFrameShadow(
				ai, 8, cri);
		}
		/// <summary>
		/// All rectangles come from Width and Height at build time, so every resize rebuilds them
		/// through the overload that matches the stored flags. A TitleBerOn change therefore takes
		/// effect at the next resize.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			if (!this.DoublePanel)
			{
				if (TitleBer)
				{
					StaticDataMake();
				}
				else
				{
					StaticDataMake(false);
				}
			}
			else
			{
				StaticDataMake(LeftSize, RightSize);
			}
			base.OnResize(e);
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			OnBackDraw(e);


			float i;
			float j;

			if (!this.DoublePanel)
			{

				if (this.ShadowOn)
				{
					BackGround.ShadowFillPaint(e.Graphics);
				}

				if (TitleBer)
				{
			
					if (TopBar != null)
					{
						TopBar.LinePaint(e);
					}
					// Automatic centring example: a panel 300 wide with a 100 px title gives x =
					// 100; a text height of 16 gives y = (20 - 16) / 2 + 2 = 4.
					SizeF sf = e.Graphics.MeasureString(PanelTitle, this.Font, new SizeF(this.Width, this.Height));
					if (PanelTitleLocateX == -1.0)
					{
						i = (this.Width - sf.Width) / 2;
					}
					else
					{
						i = PanelTitleLocateX;
					}
					if (PanelTitleLocateY == -1.0)
					{
						j = (20 - sf.Height) / 2 + 2;
					}
					else
					{
						j = PanelTitleLocateY;
					}
					e.Graphics.DrawString(PanelTitle, PanelTitleFont, new SolidBrush(PanelTitleColor), i, j);
				}


				// The single layout stops here; everything below draws the double layout.
				base.OnPaint(e);
				return;
			}
			if (this.ShadowOn)
			{

				BackGroundL.ShadowFillPaint(e.Graphics);
				BackGroundR.ShadowFillPaint(e.Graphics);
			}
			TopBarL.LinePaint(e);
			SizeF panel1 = e.Graphics.MeasureString(PanelTitle, this.Font, new SizeF(this.LeftSize, this.Height));
			if (PanelTitleLocateX == -1.0)
			{
				i = (this.LeftSize - panel1.Width) / 2;
			}
			else
			{
				i = PanelTitleLocateX;
			}
			if (PanelTitleLocateY == -1.0)
			{
				j = (20 - panel1.Height) / 2 + 2;
			}
			else
			{
				j = PanelTitleLocateY;
			}
			e.Graphics.DrawString(PanelTitle, PanelTitleFont, new SolidBrush(PanelTitleColor), i, j);
			TopBarR.LinePaint(e);
			// The two 8 px seam images sit either side of TopBarL's right edge, which is x =
			// LeftSize.
			e.Graphics.DrawImage(TitleCenterImageL, TopBarL.DrawRect.Right - 8, TopBarL.DrawRect.Top);
			e.Graphics.DrawImage(TitleCenterImageR, TopBarL.DrawRect.Right, TopBarL.DrawRect.Top);
			SizeF panel2 = e.Graphics.MeasureString(PanelTitle2, this.Font, new SizeF(this.RightSize, this.Height));
			if (PanelTitleLocateX == -1.0)
			{
				// The second title is centred within the right half. For example, LeftSize 200,
				// RightSize 300 and a 100 px title give x = 200 + 100 = 300. A manual X is applied
				// as an offset from the seam.
				i = this.LeftSize + (this.RightSize - panel2.Width) / 2;
			}
			else
			{
				i = this.LeftSize + PanelTitleLocateX;
			}
			if (PanelTitleLocateY == -1.0)
			{
				j = (20 - panel2.Height) / 2 + 2;
			}
			else
			{
				j = PanelTitleLocateY;
			}
			e.Graphics.DrawString(PanelTitle2, PanelTitleFont, new SolidBrush(PanelTitleColor), i, j);





			// Profile buttons are cut again on every paint. When there is exactly one profile, the
			// first button comes from "icon_png"; otherwise all of them come from
			// "user_profile_png", in 23 px steps.
			if (UserProfileCount > 0)
			{
				Image tImage1 = MnResource.GetPicture("user_profile_png");
				Image tImage2 = MnResource.GetPicture("icon_png");
				UserProfilebutton = new Image[5];

				if (UserProfileCount == 1)
				{
					UserProfilebutton[0] = MnPaintLib.CreateClipImage(tImage2, 0, 160, 127, 22);
				}
				else
				{
					UserProfilebutton[0] = MnPaintLib.CreateClipImage(tImage1, 0, 0, 127, 22);
				}
				UserProfilebutton[1] = MnPaintLib.CreateClipImage(tImage1, 0, 23, 127, 22);
				UserProfilebutton[2] = MnPaintLib.CreateClipImage(tImage1, 0, 46, 127, 22);
				UserProfilebutton[3] = MnPaintLib.CreateClipImage(tImage1, 0, 69, 127, 22);
				UserProfilebutton[4] = MnPaintLib.CreateClipImage(tImage1, 0, 92, 127, 22);
				for (int k = 0; k < UserProfileCount; k++)
				{
					// Buttons are stacked 32 px apart from y 30; for example, k = 2 is drawn at y
					// 94.
					e.Graphics.DrawImage(UserProfilebutton[k], 9, (k * 32) + 30);
				}
			}


			base.OnPaint(e);
		}

		protected void OnBackDraw(PaintEventArgs e)
		{
			if (this.BackDraw != null)
			{
				BackDraw(this, e);
			}

		}
		public event BackDrawEventHandler BackDraw;
		/// <summary>
		/// 背景色を描く時のイベント
		/// </summary>
		public delegate void BackDrawEventHandler(object sender, PaintEventArgs e);

		/// <summary>
		/// Title setters invalidate the panel so the change is repainted at once.
		/// </summary>
		public string PanelTitle
		{
			set
			{
				panelTitle = value;
				this.Invalidate();
			}
			get
			{
				return panelTitle;
			}

		}
		public string PanelTitle2
		{
			set
			{
				panelTitle2 = value;
				this.Invalidate();
			}
			get
			{
				return panelTitle2;
			}

		}
		public float PanelTitleLocateX
		{
			set
			{
				panellocateX = value;
				this.Invalidate();
			}
			get
			{
				return panellocateX;
			}

		}
		public float PanelTitleLocateY
		{
			set
			{
				panellocateY = value;
				this.Invalidate();
			}
			get
			{
				return panellocateY;
			}

		}
		public Color PanelTitleColor
		{
			set
			{
				paneltitlecolor = value;
				this.Invalidate();
			}
			get
			{
				return paneltitlecolor;
			}

		}
		public Font PanelTitleFont
		{
			set
			{
				paneltitlefont = value;
				this.Invalidate();
			}
			get
			{
				return paneltitlefont;
			}

		}
		/// <summary>
		/// Unlike the title properties, this setter and those below do not invalidate; their change
		/// appears at the next repaint, or at the next resize for TitleBerOn.
		/// </summary>
		public int UserProfileCount
		{
			set
			{
				userprofilecount = value;
			}
			get
			{
				return userprofilecount;
			}
		}
		public string UserProfileString
		{
			set
			{
				userprofilestring = value;
			}
			get
			{
				return userprofilestring;
			}
		}

		public bool ShadowOn
		{
			set
			{
				shadowon = value;
			}
			get
			{
				return shadowon;
			}
		}
		public bool TitleBerOn
		{
			set
			{
				TitleBer = value;
			}
			get
			{
				return TitleBer;
			}
		}


	}
}
