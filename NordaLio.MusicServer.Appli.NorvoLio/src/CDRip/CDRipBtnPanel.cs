/*
 * Builds the button strip of the CD rip screen: four buttons created from the BtnPanel section of
 * the CDRip.xml resource, captions painted beneath them, and a start/stop pair that swaps with the
 * rip status. Clicks on any part are raised again as BtnClick, carrying the clicked button's Name,
 * so a listener tells the buttons apart by name. Status events from the shared CDRipVirtual are
 * passed back to the UI thread before the pair is toggled. Every toggle invalidates the panel, so
 * OnPaint redraws the matching Start or Stop caption.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;

namespace NordaLio.MusicServer.Appli.NorvoLio.CDRip
{
	public class CDRipBtnPanel : System.Windows.Forms.Panel
	{
		/// <summary>
		/// Owns the parts built from the XML layout; the constructor looks up the button fields
		/// from it by name, so it must exist first.
		/// </summary>
		private MnPartsManager PartsMan ;
		
		private MnButton AddBtn;
		private MnButton UndoBtn;
		private MnButton RecStartBtn;
		private MnButton RecStopBtn;

		private CDRipVirtual CDRipV;		//仮想取込みマン

		private Font SmallFont;
		private ToolTip ScreenTool;

		public delegate void BtnClickEventHandler(object sender , RunBtnPanel.BtnClickEventArgs e) ;
		public event BtnClickEventHandler BtnClick;



		public CDRipBtnPanel(CDRipVirtual ripVirtual)
		{
            // With these three styles the panel paints everything itself in OnPaint through an
            // off-screen buffer, avoiding flicker when captions are redrawn on each status change.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer,true);

			FontFamily fontFamily1;
			fontFamily1 = new System.Drawing.FontFamily("Arial");
			// The size is 14 pixels rather than 14 points, because GraphicsUnit.Pixel is given.
			SmallFont = new System.Drawing.Font(fontFamily1, 14, FontStyle.Regular,GraphicsUnit.Pixel);

			
			try{
				Stream xmlStrem = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetXml("CDRip.xml");
				// Creates the controls described under the BtnPanel node and adds them to this
				// panel; the stream is closed only after parsing.
				PartsMan = new MnPartsManager(this , xmlStrem , "BtnPanel");
				xmlStrem.Close();
			}catch{
				Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			// The part names must match those in the XML; RecStartM and RecStopM form a pair, and
			// the status handler keeps only one of them visible.
			AddBtn = (MnButton)PartsMan.GetPartsObj("Add");
			UndoBtn = (MnButton)PartsMan.GetPartsObj("Undo");
			RecStartBtn = (MnButton)PartsMan.GetPartsObj("RecStartM");
			RecStopBtn = (MnButton)PartsMan.GetPartsObj("RecStopM");
			
			// One handler serves all parts and uses the sender's Name to say which part was
			// clicked.
			PartsMan.MnButtonClick +=new System.EventHandler(Btn_MnButtonClickEvent);
			// Each button paints its own background through Btn_BackDraw, so it matches the
			// panel's white background.
			AddBtn.BackDraw +=new MnButton.BackDrawEventHandler(Btn_BackDraw);
			UndoBtn.BackDraw +=new MnButton.BackDrawEventHandler(Btn_BackDraw);
			RecStartBtn.BackDraw +=new MnButton.BackDrawEventHandler(Btn_BackDraw);
			RecStopBtn.BackDraw +=new MnButton.BackDrawEventHandler(Btn_BackDraw);

			AddBtn.TabStop = false;
			UndoBtn.TabStop = false;
			RecStartBtn.TabStop = false;
			RecStopBtn.TabStop = false;

			//仮想取込みマンの使用
			CDRipV = ripVirtual; 
			CDRipV.CDRipStatus +=new CDRipVirtual.CDRipStatusEventHandler(CDRipV_CDRipStatus);
			
			ScreenTool = new ToolTip();
			ScreenTool.SetToolTip(AddBtn,MnResource.GetString("Tool_AddRecCan"));
			ScreenTool.SetToolTip(UndoBtn,MnResource.GetString("Tool_UndoRecCan"));
			ScreenTool.SetToolTip(RecStartBtn,MnResource.GetString("Tool_RipStart"));
			ScreenTool.SetToolTip(RecStopBtn , MnResource.GetString("Tool_RipStop"));
			// Any change of visibility, whether the panel is shown or hidden, resets the pair to
			// the Start state.
			this.VisibleChanged +=new EventHandler(CDRipBtnPanel_VisibleChanged);			

		}

		protected override void OnPaint(PaintEventArgs e)
		{
			SizeF canvalSize;
			Brush fontBrush = new SolidBrush(ColDef.PANEL_STRING_BLACK);
			//背景を書く
			WhitePlaneScreen.CntrlWhiteBackDraw(this.Location , this.Size ,e.Graphics );

			// Caption X positions come from string resources parsed with Convert.ToInt16, so a
			// value that is not a whole number in the Int16 range throws here; the Add caption has
			// a fixed Y of 49.
			string strAdd = MnResource.GetString("CDRip_Add_small");
			canvalSize = e.Graphics.MeasureString(strAdd , SmallFont , new SizeF(this.Width , this.Height));
			string strAddLocationX = MnResource.GetString("Add_LocationX");
			int nAddLocationX = System.Convert.ToInt16(strAddLocationX);
			e.Graphics.DrawString(strAdd , SmallFont , fontBrush , nAddLocationX , 49);

			string strUndo = MnResource.GetString("CDRip_Undo_small");
			canvalSize = e.Graphics.MeasureString(strUndo , SmallFont , new SizeF(this.Width , this.Height));
			string strUndoLocationX = MnResource.GetString("Undo_LocationX");
			int nUndoLocationX = System.Convert.ToInt16(strUndoLocationX);
			// The Undo caption starts 1 pixel below its button, in a box 27 pixels tall.
			e.Graphics.DrawString(strUndo , SmallFont , fontBrush , new RectangleF(nUndoLocationX , UndoBtn.Location.Y + UndoBtn.Height + 1 , Width , 27));

			// Only one of the Start or Stop captions is drawn, chosen by which button is visible.
			if(RecStartBtn.Visible){
				string strRecStart = MnResource.GetString("CDRip_RecStart_small");
				canvalSize = e.Graphics.MeasureString(strRecStart , SmallFont , new SizeF(this.Width , this.Height));
				string strRecStartLine = MnResource.GetString("RecStart_Line");
				int nRecStartLine = System.Convert.ToInt16(strRecStartLine);
				// A line count of 2 splits the caption into two resource strings, with the second
				// drawn 13 pixels lower; e.g. with the button at Y 10 and 36 high, the lines start
				// at Y 47 and 60, and the first box ends 4 pixels above the panel's bottom.
				if(nRecStartLine == 2){
					string strRecStartLocationX = MnResource.GetString("RecStart_LocationX2_1");
					int nRecStartLocationX = System.Convert.ToInt16(strRecStartLocationX);
					string strRecStartString1 = MnResource.GetString("RecStart_String1");
					string strRecStartLocationX2 = MnResource.GetString("RecStart_LocationX2_2");
					int nRecStartLocationX2 = System.Convert.ToInt16(strRecStartLocationX2);
					string strRecStartString2 = MnResource.GetString("RecStart_String2");
					e.Graphics.DrawString(strRecStartString1 , SmallFont , fontBrush , new RectangleF(nRecStartLocationX , RecStartBtn.Location.Y + RecStartBtn.Height + 1 , Width , Height - (RecStartBtn.Location.Y + RecStartBtn.Height + 5)));
					e.Graphics.DrawString(strRecStartString2 , SmallFont , fontBrush , new RectangleF(nRecStartLocationX2 , RecStartBtn.Location.Y + RecStartBtn.Height + 1 + 13 , Width , Height - (RecStartBtn.Location.Y + RecStartBtn.Height + 5)));
				}else{
					string strRecStartLocationX = MnResource.GetString("RecStart_LocationX1");
					int nRecStartLocationX = System.Convert.ToInt16(strRecStartLocationX);
					e.Graphics.DrawString(strRecStart , SmallFont , fontBrush , new RectangleF(nRecStartLocationX , RecStartBtn.Location.Y + RecStartBtn.Height + 1 , Width , Height - (RecStartBtn.Location.Y + RecStartBtn.Height + 5)));
				}
			}else{
				string strRecStop = MnResource.GetString("CDRip_RecStop_small");
				canvalSize = e.Graphics.MeasureString(strRecStop , SmallFont , new SizeF(this.Width , this.Height));
				string strRecStopLine = MnResource.GetString("RecStop_Line");
				int nRecStopLine = System.Convert.ToInt16(strRecStopLine);
				if(nRecStopLine == 2){
					string strRecStopLocationX = MnResource.GetString("RecStop_LocationX2_1");
					int nRecStopLocationX = System.Convert.ToInt16(strRecStopLocationX);
					string strRecStopString1 = MnResource.GetString("RecStop_String1");
					string strRecStopLocationX2 = MnResource.GetString("RecStop_LocationX2_2");
					int nRecStopLocationX2 = System.Convert.ToInt16(strRecStopLocationX2);
					string strRecStopString2 = MnResource.GetString("RecStop_String2");
					e.Graphics.DrawString(strRecStopString1 , SmallFont , fontBrush , new RectangleF(nRecStopLocationX , RecStartBtn.Location.Y + RecStartBtn.Height + 1 , Width , Height - (RecStartBtn.Location.Y + RecStartBtn.Height + 5)));
					e.Graphics.DrawString(strRecStopString2 , SmallFont , fontBrush , new RectangleF(nRecStopLocationX2 , RecStartBtn.Location.Y + RecStartBtn.Height + 1 + 13 , Width , Height - (RecStartBtn.Location.Y + RecStartBtn.Height + 5)));
				}else{
					string strRecStopLocationX = MnResource.GetString("RecStop_LocationX1");
					int nRecStopLocationX = System.Convert.ToInt16(strRecStopLocationX);
					e.Graphics.DrawString(strRecStop , SmallFont , fontBrush , new RectangleF(nRecStopLocationX , RecStartBtn.Location.Y + RecStartBtn.Height + 1 , Width , Height - (RecStartBtn.Location.Y + RecStartBtn.Height + 5)));
				}
			}
			base.OnPaint(e);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
		}

		private void CDRipV_CDRipStatus(object sender , ConvEventArgs e){
			// Status may arrive from another thread; Invoke calls this handler again,
			// synchronously, on the UI thread before any control is touched.
			if(this.InvokeRequired){
				this.Invoke(new CDRipVirtual.CDRipStatusEventHandler(this.CDRipV_CDRipStatus) , new object[]{sender ,e});
				return;
			}
			// Begin swaps to Stop; Succeeded, Finished and Aborted all restore Start; any other
			// code changes nothing.
			switch(e.Code){
				case NotifyConvert.Begin:
					this.RecStartBtn.Visible = false;
					this.RecStopBtn.Visible = true;
					this.Invalidate();
					break;
				case NotifyConvert.Succeeded:
				case NotifyConvert.Finished:
					this.RecStartBtn.Visible = true;
					this.RecStopBtn.Visible = false;
					this.Invalidate();
					break;
				case NotifyConvert.Aborted:
					this.RecStartBtn.Visible = true;
					this.RecStopBtn.Visible = false;
					this.Invalidate();					
					break;
					
			}
		}
		private void Btn_MnButtonClickEvent(object sender,System.EventArgs e){
			// The cast treats every part that raises MnButtonClick as an MnButton; its Name is
			// what BtnClick listeners receive.
			this.OnBtnClick(new RunBtnPanel.BtnClickEventArgs(((MnButton)sender).Name));

		}
		protected void OnBtnClick(RunBtnPanel.BtnClickEventArgs e){
			// With no subscribers the click is dropped.
			if(this.BtnClick != null){
				this.BtnClick(this , e);
			}
		}

		/// <summary>
		/// True while the Stop button is showing, which is after a Begin status and before the next
		/// end status or change of visibility.
		/// </summary>
		public bool RippingBtnStatusF{
			get{
				if(this.RecStartBtn.Visible){
					return false;
				}else{
					return true;
				}
			}
		}		
		private void Btn_BackDraw( object sender, PaintEventArgs e ){
			MnButton		btn;

			btn = (MnButton)sender;
			Point pos;
			Point scrnPos = this.Location;
			// The button's location is relative to this panel, so adding the panel's Location
			// gives the same parent-relative coordinates that OnPaint passes for the panel itself.
			pos = new Point( scrnPos.X + btn.Location.X, this.Location.Y + btn.Location.Y );
			WhitePlaneScreen.CntrlWhiteBackDraw( pos, btn.Size, e.Graphics );

		}

		private void CDRipBtnPanel_VisibleChanged(object sender , EventArgs e){
			// Start is shown even if a rip is still running, until the next Begin status swaps the
			// pair back.
			this.RecStartBtn.Visible = true;
			this.RecStopBtn.Visible = false;
			this.Invalidate();
		}
	}
}
