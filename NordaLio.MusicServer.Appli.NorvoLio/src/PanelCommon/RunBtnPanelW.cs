/*
 * Draws a playback bar with Play, Stop, Prev and Next buttons over a tiled background and, while
 * playing, the elapsed time. The buttons come from the RunBtnWeb layout in an XML resource and are
 * found by name, so the names must match exactly, surrounding spaces included. Presses reach the
 * owner through one BtnClick event: Play and Stop fire on click, and Prev and Next fire when the
 * press starts. The owner sets PlayBtnStatus and Playtime, OnPaint turns these into the Play
 * highlight and the time text, and OnResize keeps the buttons pinned to the right edge.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.LaunCher;

namespace NordaLio.MusicServer.Appli.NorvoLio.PanelCommon
{
	public class RunBtnPanelW : System.Windows.Forms.Panel
	{
		#region メンバー
		
		#region コンポーネント
		private MnPartsManager PartsMan;
		private MnButton StopBtn;
		private MnButton PlayBtn;
		private MnButton PrevBtn;
		private MnButton NextBtn;
		private ToolTip ScreenTool;

		private MnImageLine BackBar;
		#endregion

		#region デリゲート
		#endregion

		#region 静的メンバー
		/// <summary>
		/// Shared by every instance and built once in the static constructor, so a resize rebuilds
		/// only the bar and not the image.
		/// </summary>
		private static Image BackImage;
		private static int BackImageH;
		private static int BackImageW;
		#endregion
		#region 定数
		#endregion
		#endregion

		#region イベント
		public event BtnClickEventHandler BtnClick;
		protected void OnBtnClick(BtnClickEventArgs e)
		{
			if (BtnClick != null)
				BtnClick(this, e);
		}
		public delegate void BtnClickEventHandler(object sender,BtnClickEventArgs e);
		public class BtnClickEventArgs :EventArgs
		{
			private string btnName;
			private BtnStatus bStatus;
			public BtnClickEventArgs(string name)
			{
				BtnName = name;
				BStatus = BtnStatus.Up;
			}
			public BtnClickEventArgs(string name,BtnStatus st)
			{
				BtnName = name;
				BStatus = st;
			}

			public string BtnName
			{
				get { return btnName; }
				set { btnName = value; }
			}

			 public BtnStatus BStatus
			 {
				 get {return bStatus;}
				 set {bStatus = value;}
			 }
		}
		#endregion

		#region パブリックメソッド
		public RunBtnPanelW()
		{
			// Double-buffered user painting lets OnPaint draw the background and text without
			// flicker.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);

			// Runs before the buttons are looked up so that BackBar exists by the first paint.
			BackGroundMake();

			try 
			{
				System.IO.Stream st = MnResource.GetXml("Launcher.xml");
				PartsMan = new MnPartsManager(this, st, "RunBtnWeb");
				st.Close();
			} 
			catch 
			{
				System.Diagnostics.Trace.WriteLine("XMLファイルのOPENに失敗");
			}
			PartsMan.MnButtonClick += new System.EventHandler(Btn_MnButtonClickEvent);

			PlayBtn = (MnButton)PartsMan.GetPartsObj(" Play ");
			playBtnStatus = false;
			PlayBtn.TabStop = false;

			StopBtn = (MnButton)PartsMan.GetPartsObj(" Stop ");
			StopBtn.TabStop = false;

			PrevBtn = (MnButton)PartsMan.GetPartsObj(" Prev ");
			PrevBtn.MnButtonStartEvent += new System.EventHandler(NextPrevBtn_MnButtonStartEvent);
			PrevBtn.TabStop = false;

			NextBtn = (MnButton)PartsMan.GetPartsObj(" Next ");
			NextBtn.MnButtonStartEvent += new System.EventHandler(NextPrevBtn_MnButtonStartEvent);
			NextBtn.TabStop = false;

			// A Playtime of -1 means no time text is drawn; the setter also queues a repaint.
			Playtime = -1;
			ScreenTool = new ToolTip();
			ScreenTool.SetToolTip(StopBtn,MnResource.GetString("Tool_Stop"));
			ScreenTool.SetToolTip(PlayBtn,MnResource.GetString("Tool_Play"));
			ScreenTool.SetToolTip(PrevBtn,MnResource.GetString("Tool_Prev"));
			ScreenTool.SetToolTip(NextBtn,MnResource.GetString("Tool_Next"));
		}

		static RunBtnPanelW()
		{
			Image backimg = MnResource.GetPicture("backgorund_png");
			BackImage = MnPaintLib.CreateClipImage(backimg,112,221,16,36);
			BackImageH = BackImage.Height;
			BackImageW = BackImage.Width;
		}
		#endregion

		/// <summary>
		/// The bar is painted before base.OnPaint, and the text after it, so the text lands on top.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			BackBar.LinePaint(e);
			if(playBtnStatus)PlayBtn.ButtonStatus = MnButton.BtnStatus.High;
			else
			{
				PlayBtn.ButtonStatus = MnButton.BtnStatus.Normal;
				// When not playing, playtime is reset to -1 here, so a stale value is not drawn
				// once the play highlight goes off.
				playtime = -1;
			}

			base.OnPaint(e);
			if(playtime >= 0)
			{
				FontFamily font=new FontFamily("Arial");
				StringFormat f = new StringFormat();
				f.FormatFlags = StringFormatFlags.NoWrap;
				f.LineAlignment = StringAlignment.Near;
				f.Alignment = StringAlignment.Near;
				Font fnt =  new Font(font, (float) 14 , FontStyle.Regular, GraphicsUnit.Pixel);
				string time;
				// At 60,000,000 ms the minutes reach 1000 and would overflow the three-digit
				// field, so a fixed resource string is shown instead. For example, 59,999,999 ms
				// still fits as 999:59.
				if(playtime >= 60000000 || playtime < 0)
				{
					time = MnResource.GetString("WebRadio_OverTime6000000");
				}
				else time = msec2time(playtime);
				string timeview = MnResource.GetString("WebRadio_Erapsed_Time");
				timeview = timeview + " " + time;
				SolidBrush brush = new SolidBrush(ColDef.PANEL_STRING_WHITE);
				e.Graphics.DrawString(timeview,fnt,brush,new Rectangle(5,10,this.Width-65,50),f);
				// The brush, font, format and family are created on every paint and disposed here.
				brush.Dispose();
				fnt.Dispose();
				f.Dispose();
				font.Dispose();
			}
		}

		protected override void OnResize(EventArgs e)
		{
			// The bar is rebuilt for the new width first. The right-edge offsets then keep the
			// four buttons together, in the same order, at any width.
			BackGroundMake();
			PlayBtn.Location 	= new Point(this.Width-127,3);
			StopBtn.Location 	= new Point(this.Width-87,4);
			PrevBtn.Location 	= new Point(this.Width-55,4);
			NextBtn.Location 	= new Point(this.Width-30,4);

			base.OnResize(e);
		}

		/// <summary>
		/// Splits milliseconds into zero-padded minutes and seconds and drops any remainder below
		/// one second. For 125,999 ms, sec is 125, min is 2 and sec becomes 5, giving 002:05.
		/// </summary>
		public string msec2time(long msec)
		{
			long min = 0;
			long sec = 0;

			sec = msec/1000;		//ミリ秒を秒へ変換
			min = sec/60;			//秒を分へ変換
			sec = sec - (min * 60);		//分より変換された秒を秒から引く

			return min.ToString().PadLeft(3,'0') + ":" + sec.ToString().PadLeft(2,'0');
		}
		#region プライベートメソッド

		private void BackGroundMake()
		{
			//グラディエーション背景バー
			Rectangle bounds = new Rectangle(0,
				0,
				this.Width,BackImageH);

			// Rebuilds the bar at the current width from the shared image.
			BackBar = new MnImageLine(BackImage,
				new Size(4,BackImageH),
				bounds,
				MnImageLine.DrawDirection.Horizon);
		}
		#region イベント取得用
		//マウスでクリックしたボタンを検知
		private void Btn_MnButtonClickEvent(object sender, System.EventArgs e)
		{
			bool retbool = false;
			MnButton btn = (MnButton)sender;
			// Only Play and Stop are reported on click; Prev and Next report on press instead.
			switch(btn.Name)
			{
				case " Play " :
					retbool = true;
					break;
				case " Stop " :
					retbool = true;
					break;
				default :
					break;
			}
			if(retbool)OnBtnClick(new BtnClickEventArgs(btn.Name));
		}
		//スタートのイベントを拾ってくる
		private void Btn_MnButtonStartEvent(object sender, System.EventArgs e)
		{
			MnButton btn = (MnButton)sender;
			OnBtnClick(new BtnClickEventArgs(btn.Name,BtnStatus.Down));			
		}
		//releaseのイベントを拾ってくる
		private void Btn_MnButtonEndEvent(object sender, System.EventArgs e)
		{
			MnButton btn = (MnButton)sender;
			OnBtnClick(new BtnClickEventArgs(btn.Name,BtnStatus.Up));		
		}
		#endregion
		#endregion
		#region プロパティ
		public bool PlayBtnStatus
		{
			get{return playBtnStatus;}
			set{
				playBtnStatus = value;

			}
		}
		public bool playBtnStatus;

		/// <summary>
		/// Down marks a press still held and Up marks a release or a normal click; the one-argument
		/// args constructor defaults to Up.
		/// </summary>
		public enum BtnStatus:int
		{
			Down,	//流したままにしてあるボタン
			Up		//長押し後のリリース or 通常クリック後
		}

		public long Playtime
		{
			get{return playtime;}
			set
			{
				playtime = value;
				this.Invalidate();
			}
		}
		public long playtime;
		#endregion
		/// <summary>
		/// Hooked to the press-start event of Prev and Next, so these report as soon as the button
		/// goes down, with status Up from the one-argument constructor.
		/// </summary>
		private void NextPrevBtn_MnButtonStartEvent(object sender, EventArgs e)
		{
			bool retbool = false;
			MnButton btn = (MnButton)sender;
			switch(btn.Name)
			{
				case " Next " :
				case " Prev " :
					retbool = true;
					break;
				default :
					break;
			}
			if(retbool)OnBtnClick(new BtnClickEventArgs(btn.Name));
		}
	}
}
