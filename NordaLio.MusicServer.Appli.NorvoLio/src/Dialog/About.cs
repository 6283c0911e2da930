/*
 * Shows a borderless 400x600 dialog that paints a cropped background image and the running
 * assembly's version, then closes on a plain mouse click. OnKeyDown records which of six keys are
 * down and OnKeyUp clears them all. OnMouseUp checks those flags: Shift+Alt+Up or Tab+Ctrl+PageUp
 * held during a click adds a ShowMemberPanel or ShowMemberPanel2 at the same spot instead of
 * closing.
 */
#region Using

using System;
using System.Reflection;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;

#endregion

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// About の概要の説明です。
	/// </summary>
	public class About : Form
	{
		/// <summary>
		/// Cropped once in the constructor to the 400x600 area at the origin, then redrawn on every
		/// paint.
		/// </summary>
		private System.Drawing.Image aImage;
		private ShowMemberPanel Animation;
		/// <summary>
		/// Set in OnKeyDown and cleared together on any key release and after every mouse release,
		/// so a chord only counts while its keys are still held.
		/// </summary>
		private bool F_SHIFTKEY;
		private bool F_ALTKEY;
		
		private ShowMemberPanel2 Animation2;
		private bool F_TABKEY;
		private bool F_CTRLKEY;
		private bool F_UPKEY;
		private bool F_PAGEUPKEY;

		public About()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			// Painting happens only in OnPaint, and double buffering keeps the full-size image
			// redraw from flickering.
			this.SetStyle(
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.UserPaint |
				ControlStyles.DoubleBuffer,
				true
				);
			
			aImage = MnResource.GetPicture("AboutBack_png");
			aImage = MnPaintLib.CreateClipImage(aImage, 0, 0, 400, 600);
			
			this.Resize +=new EventHandler(About_Resize);
		}

		#region Windows フォーム デザイナで生成されたコード

		private System.ComponentModel.Container components = null;
		protected override void Dispose( bool disposing )
		{
			if(disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		protected override void OnPaint(PaintEventArgs pe)
		{
			// Any exception skips the rest of the drawing, including base.OnPaint.
			try
			{
				pe.Graphics.DrawImage(aImage,0 ,0 , 400 , 600);

				string verStr;
				Font pfont;
				Graphics g = pe.Graphics;
				g.SmoothingMode = SmoothingMode.AntiAlias;
				pfont = new Font("Arial",11f,FontStyle.Regular, GraphicsUnit.Point, (byte)0);

				Assembly myAssembly = Assembly.GetExecutingAssembly();
				Version Ver = myAssembly.GetName().Version;

				verStr = "Ver." + Ver.ToString();
		
				g.DrawString(verStr,pfont, new SolidBrush(ColDef.ABOUTBOX_STR_GRAY),18,168);
				
				base.OnPaint(pe);
			} catch {}
		}


		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(About));
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(400, 600);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.Name = MnResource.GetString("RClickMenu_About");
			this.Text = MnResource.GetString("RClickMenu_About");
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		}
		
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
						// Each panel is created only on its first matching click, and later
						// matches just reset the flags.
						if (F_SHIFTKEY && F_ALTKEY && F_UPKEY)
			{
				if (Animation == null)
				{
					Animation = new ShowMemberPanel();
					Animation.Location = new Point(321,152);
					Animation.Size = new Size(63,46);
					this.Controls.Add(Animation);
				}

				F_SHIFTKEY = false;
				F_ALTKEY = false;
				
				F_TABKEY = false;
				F_CTRLKEY = false;
				F_UPKEY = false;
				F_PAGEUPKEY = false;
				
				return;
			}

			// Keys.Prior is the PageUp key.
			if (F_TABKEY && F_CTRLKEY && F_PAGEUPKEY)
			{
				if (Animation2 == null)
				{
					Animation2 = new ShowMemberPanel2();
					Animation2.Location = new Point(321,152);
					Animation2.Size = new Size(63,46);
					this.Controls.Add(Animation2);
				}

				F_SHIFTKEY = false;
				F_ALTKEY = false;
				
				F_TABKEY = false;
				F_CTRLKEY = false;
				F_UPKEY = false;
				F_PAGEUPKEY = false;
				
				return;
			}

			F_SHIFTKEY = false;
			F_ALTKEY = false;
			
			F_TABKEY = false;
			F_CTRLKEY = false;
			F_UPKEY = false;
			F_PAGEUPKEY = false;

			// A plain click stops each existing panel's Anime2 before closing.
			if (Animation != null)
			{
				Animation.Anime2.Stop();
			}

			if (Animation2 != null)
			{
				Animation2.Anime2.Stop();
			}
			
			this.Close();
		}

		protected override void OnKeyDown(KeyEventArgs key)
		{
			base.OnKeyDown(key);

			if ((key.KeyCode == Keys.Shift)|| (key.KeyCode == Keys.ShiftKey))
			{
				F_SHIFTKEY = true;
			}

			// Set only when Alt is the sole modifier of that key press, for example Alt pressed
			// first.
			if (key.Modifiers == Keys.Alt)
			{
				F_ALTKEY = true;
			}

			
			
			if (key.KeyCode == Keys.Tab)
			{
				F_TABKEY = true;
			}

			if ((key.KeyCode == Keys.Control)|| (key.KeyCode == Keys.ControlKey))
			{
				F_CTRLKEY = true;
			}

			if (key.KeyCode == Keys.Up)
			{
				F_UPKEY = true;
			}

			if (key.KeyCode == Keys.Prior)
			{
				F_PAGEUPKEY = true;
			}
		}

		protected override void OnKeyUp(KeyEventArgs key)
		{
			base.OnKeyUp(key);

			F_SHIFTKEY = false;
			F_ALTKEY = false;
			
			F_TABKEY = false;
			F_CTRLKEY = false;
			F_UPKEY = false;
			F_PAGEUPKEY = false;
		}

		private void About_Resize(object sender, System.EventArgs e)
		{
			// Snaps any resize back to the size that fits the background image.
			this.Size = new Size(400,600);
		}

	}
}
