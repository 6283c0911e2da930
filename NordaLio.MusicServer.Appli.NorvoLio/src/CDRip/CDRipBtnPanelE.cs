/*
 * Shows either a start or a stop ripping button, built from the "BtnPanelE" section of CDRip.xml,
 * and paints a one- or two-line caption below it. Status events from the CDRipVirtual passed to
 * the constructor decide which button is visible, then repaint. Progress shows the stop button;
 * Finished, Failed and Aborted bring back the start button. Clicks on either button are raised
 * again as BtnClick with the button's name, and RippingBtnStatusF reads the current state from the
 * start button's visibility.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

using Microsoft.Win32;

using System.Net.Sockets;

using System.Resources;

using NordaLio.MusicServer.Library.McVirtualMan;

using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;

namespace NordaLio.MusicServer.Appli.NorvoLio.CDRip
{
	public class CDRipBtnPanelE : Panel 
	{
		/// <summary>
		/// Builds the buttons from the XML section and owns them; the constructor looks them up by
		/// the part names "RecStart" and "RecStop".
		/// </summary>
		MnPartsManager PartsMan;	

		//button
		private MnButton RecStartBtn;
		private MnButton RecStopBtn;

		CDRipVirtual CDRipV; 

		private Font SmallFont;
		private ToolTip ScreenTool;

		// ---------
		// Constractor
		// ---------
		public CDRipBtnPanelE( CDRipVirtual ripVirtual)
		{
			// These three flags make all painting happen in OnPaint into a back buffer, so the
			// Invalidate calls made on every status change do not flicker.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			FontFamily fontfamily = new FontFamily( "Arial" );
			// GraphicsUnit.Pixel makes this a 14-pixel font whatever the screen DPI, which matters
			// because caption positions below are fixed pixel offsets.
			SmallFont = new Font( fontfamily, 14, FontStyle.Regular, GraphicsUnit.Pixel  );

			//xml読み込み
			try
			{
				//Load XML
				Stream reader = MnResource.GetXml("CDRip.xml");
				// The stream is closed right after this call, so MnPartsManager must finish
				// reading the XML inside its constructor.
				PartsMan = new MnPartsManager(this, reader, "BtnPanelE");
				reader.Close();
			}
			catch
			{
				System.Diagnostics.Trace.WriteLine("XMLファイルのOPENに失敗");
			}

			// A direct cast, so it throws InvalidCastException if the part with this name is not
			// an MnButton.
			RecStartBtn = (MnButton)PartsMan.GetPartsObj("RecStart");
			RecStopBtn = (MnButton)PartsMan.GetPartsObj("RecStop");

			// Delegate 	
			PartsMan.MnButtonClick +=new EventHandler(Btn_MnButtonClickEvent);
			// Both buttons share one back-draw handler, which works out the offset from whichever
			// button is the sender.
			RecStartBtn.BackDraw += new MnButton.BackDrawEventHandler(Btn_BackDraw);
			RecStopBtn.BackDraw += new MnButton.BackDrawEventHandler(Btn_BackDraw);

			// Keeps both buttons out of the keyboard focus order.
			RecStartBtn.TabStop = false;
			RecStopBtn.TabStop = false;


			//CDRip
			CDRipV = ripVirtual;
			// The rip object may raise this event from a worker thread, which is why the handler
			// checks InvokeRequired.
			CDRipV.CDRipStatus += new CDRipVirtual.CDRipStatusEventHandler( CDRipV_CDRipStatus );


			ScreenTool = new ToolTip();
			ScreenTool.SetToolTip( RecStartBtn, MnResource.GetString("Tool_RipStart") );
			ScreenTool.SetToolTip( RecStopBtn, MnResource.GetString("Tool_RipStop") );
		}

		// ---------
		//領域外消去
		// ---------
		protected override void OnPaint(PaintEventArgs e)
		{
			SolidBrush drawtexBrushB = new SolidBrush(ColDef.PANEL_STRING_BLACK);

			// バックの白表示
			WhitePlaneScreen.CntrlWhiteBackDraw( this.Location, this.Size, e.Graphics );

			SizeF strsize;
			string fixStr;
			// Picks the caption from the state last set by CDRipV_CDRipStatus: start caption while
			// the start button is visible, stop caption otherwise.
			if( RecStartBtn.Visible == true )
			{
				fixStr = MnResource.GetString("CDRip_RecStart_small");
				strsize = e.Graphics.MeasureString( fixStr, 
					SmallFont,new SizeF( Width, Height ) );
				int left = RecStartBtn.Left;
				int width = RecStartBtn.Width;
				int widthHalf = width/2;
				int strwidthHalf = (int)strsize.Width/2;

				//２行表示
				string lineStr = MnResource.GetString("RecStart_Line");
				// A resource value of 2 selects the two-line layout and any other number selects
				// one line; Convert.ToInt16 throws if the resource is not numeric.
				int retline = Convert.ToInt16(lineStr);
				if(retline == 2)
				{
					string sPosX = MnResource.GetString("RecStart_LocationX2_1");
					int locationX = Convert.ToInt16(sPosX);				
					string str = MnResource.GetString("RecStart_String1");
					// The first line sits 1 pixel below the button and the second 13 pixels lower.
					// For a button at Y=10 with height 40, the lines land at 51 and 64.
					e.Graphics.DrawString( str, 
						SmallFont, drawtexBrushB, 
						new RectangleF(locationX,	RecStartBtn.Location.Y + RecStartBtn.Height+1,
						Width,Height ) );

					sPosX = MnResource.GetString("RecStart_LocationX2_2");
					locationX = Convert.ToInt16(sPosX);					
					str = MnResource.GetString("RecStart_String2");
					e.Graphics.DrawString( str, 
						SmallFont, drawtexBrushB, 
						new RectangleF(locationX,	RecStartBtn.Location.Y + RecStartBtn.Height+1+13,
						Width,Height ) );
				}
				//1行表示
				else
				{
					string sPosX = MnResource.GetString("RecStart_LocationX1");
					int locationX = Convert.ToInt16(sPosX);
					
					e.Graphics.DrawString( fixStr, 
						SmallFont, drawtexBrushB, 
						new RectangleF( locationX,	RecStartBtn.Location.Y + RecStartBtn.Height+1,
						Width,Height ) );
				}
			}
			else
			{

				// Same layout rules as the start caption, but read from RecStop_* keys; the Y
				// offset still comes from RecStartBtn.
				fixStr = MnResource.GetString("CDRip_RecStop_small");
				strsize = e.Graphics.MeasureString( fixStr, 
					SmallFont,new SizeF( Width, Height ) );
				int left = RecStartBtn.Left;
				int width = RecStartBtn.Width;
				int widthHalf = width/2;
				int strwidthHalf = (int)strsize.Width/2;


				//２行表示
				string lineStr = MnResource.GetString("RecStop_Line");
				int retline = Convert.ToInt16(lineStr);
				if(retline == 2)
				{
					string sPosX = MnResource.GetString("RecStop_LocationX2_1");
					int locationX = Convert.ToInt16(sPosX);				
					string str = MnResource.GetString("RecStop_String1");
					string sPosX2 = MnResource.GetString("RecStop_LocationX2_2");
					int locationX2 = Convert.ToInt16(sPosX2);					
					string str2 = MnResource.GetString("RecStop_String2");
					e.Graphics.DrawString( str, 
						SmallFont, drawtexBrushB, 
						new RectangleF(locationX,	RecStartBtn.Location.Y + RecStartBtn.Height+1,
						Width,Height ) );
					e.Graphics.DrawString( str2, 
						SmallFont, drawtexBrushB, 
						new RectangleF(locationX2,	RecStartBtn.Location.Y + RecStartBtn.Height+1+13,
						Width,Height ) );
				}
				//1行表示
				else
				{
					string sPosX = MnResource.GetString("RecStop_LocationX1");
					int locationX = Convert.ToInt16(sPosX);
					e.Graphics.DrawString( fixStr, 
						SmallFont, drawtexBrushB, 
						new RectangleF(locationX,	RecStartBtn.Location.Y + + RecStartBtn.Height+1,
						Width,Height ) );
				}

			}

			//親のメソッドをよぶ
			base.OnPaint(e);
		}

		/// <summary>
		/// Only passes the resize on to the base class.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			//親のメソッドをよぶ
			base.OnResize(e);
		}


		// ---------
		/// <summary>リッピングステータス</summary>
		// ---------
		private void CDRipV_CDRipStatus( object sender, ConvEventArgs e )
		{
			//※呼んでるスレッドが違う場合は、Invokeで描画処理あるスレッドから呼ぶ
			if(this.InvokeRequired) 
			{ 
				// デリゲートの作成
				CDRipVirtual.CDRipStatusEventHandler dlg = new CDRipVirtual.CDRipStatusEventHandler(CDRipV_CDRipStatus); 
				// デリゲートを実行します
				this.Invoke(dlg, new object[] { sender, e } ); 
				// Invoke blocks until the UI thread has run the handler, and returning here keeps
				// the switch from also running on the calling thread.
				return;
			} 

			// Codes not listed here leave the buttons and the caption unchanged.
			switch( e.Code )
			{
				// While a rip is in progress only the stop button is shown, and Invalidate swaps
				// the caption to match.
				case NotifyConvert.Progress:
						RecStartBtn.Visible = false;
						RecStopBtn.Visible = true;

					//リフレッシュ
					this.Invalidate();

					break;
				//読み込み終了時
				case NotifyConvert.Finished:
						// Finished, Failed and Aborted each restore the start button.
						RecStartBtn.Visible = true;
						RecStopBtn.Visible = false;
					//リフレッシュ
					this.Invalidate();

					break;
				//読み込み中断条件に
				case NotifyConvert.Failed:
						RecStartBtn.Visible = true;
						RecStopBtn.Visible = false;
					//リフレッシュ
					this.Invalidate();

					break;
				//unmountなど
				case NotifyConvert.Aborted:
						RecStartBtn.Visible = true;
						RecStopBtn.Visible = false;
					//リフレッシュ
					this.Invalidate();

					break;

			}
		}




		// ---------
		//ボタンクリック時デリゲート
		// ---------
		private void Btn_MnButtonClickEvent(object sender,EventArgs e)
		{
			// The button's name from the XML is what BtnClick subscribers get to tell start from
			// stop.
			MnButton clickBtn = (MnButton)sender;

			//イベント発行
			OnBtnClick( new RunBtnPanel.BtnClickEventArgs( clickBtn.Name ) );
		}



		// ---------
		// ボタンクリック通知用デリゲート
		// ---------
		public delegate void BtnClickEventHandler(object sender,RunBtnPanel.BtnClickEventArgs e);

		// ---------
		/// <summary>ボタンクリック時のイベント</summary>
		// ---------
		public event BtnClickEventHandler BtnClick;

		// ---------
		/// <summary>ボタンクリックイベントの発火</summary>
		// ---------
		protected void OnBtnClick( RunBtnPanel.BtnClickEventArgs e )
		{
			// With no subscribers the click is dropped.
			if( BtnClick != null ){
				BtnClick(this, e);
			}
		}


		/// <summary>
		/// True while the start button is hidden, meaning a rip has been reported in progress; only
		/// the start button's visibility is checked.
		/// </summary>
		public bool RippingBtnStatusF
		{
			get{
				if( ( RecStartBtn.Visible == true ) )
				{
					return false;
				}
				return true;
			}
		}

		// ---------
		//BackDraw
		// ---------
		private void Btn_BackDraw(object sender,PaintEventArgs e)
		{
			MnButton bBtn = (MnButton)sender;
			// バックの白表示
			Point pos = new Point( this.Location.X+bBtn.Location.X,
				this.Location.Y+bBtn.Location.Y );
			WhitePlaneScreen.CntrlWhiteBackDraw( pos, bBtn.Size, e.Graphics );
		}






	}
}
