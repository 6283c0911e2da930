/*
 * Runs the CD-rip screen. The constructor builds a mode selector, a run-button panel, and two sets
 * of CD, HD and centre-button panels, one set for Easy mode and one for Manual. Show and the
 * CurMode setter make only the set for the current mode visible. Run-button clicks, centre-button
 * clicks and shortcut keys are routed to whichever panel should act, and status events from CDRipV
 * and MLibV are turned into RunPanel.ChangeStatus calls. The shared state is curMode plus
 * curPanelID, which marks the active side, and the CurPanelID setter keeps each pair's ActiveF
 * flags in step. FuncStatus asks the screen manager to switch function or mode.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.CDRip;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;

namespace NordaLio.MusicServer.Appli.NorvoLio.CDRip
{
	/// <summary>
	/// CDRipPanelMan の概要の説明です。
	/// </summary>

	public class CDRipPanelMan : IPanelMan
	{
		//パネルの背景画像のバンドサイズ
		static int LEFTMARGIN = 16;
		static int RIGHTMARGIN = 5;
		static int BOTTOMMARGIN = 49;
		static int TOPMARGIN = 80;
		/// <summary>
		/// Gap between the CD and HD panels that the button panel sits in. Resize subtracts it with
		/// the other margins and the shadow before splitting the remaining width.
		/// </summary>
		static int CENTERMARGIN = 97;
		/// <summary>
		/// CDPANELW and HDPANELW are used only as a 400:271 ratio in Resize, not as pixel widths.
		/// </summary>
		static int CDPANELW = 400;
		static int HDPANELW = 271;
		static int SHADOWWIDTH = 12;
		/// <summary>
		/// Both centre-button left offsets are 0, so the button panel starts one pixel inside the
		/// CD panel's right edge.
		/// </summary>
		static int CENTERBTNLEFTMARGINE = 0;
		static int CENTERBTNLEFTMARGIN = 0;
		static int CENTERBTNHEIGHT = 204;
		static int CENTERBTNHEIGHTE = 48;
		static int HEADERHEIGHT = 68;
		static int BACKBOTTOMHEIGHT = 32;
		/// <summary>
		/// These titles are read from MnResource once, when the type is initialised, and are not
		/// fetched again afterwards.
		/// </summary>
		static string MESSAGETITLE = MnResource.GetString("Message");
		static string ERRORTITLE = MnResource.GetString("CDRip_ErrTitle");
		static string WARNINGTITLE = MnResource.GetString("Warning_title");
		static string INFOTITLE = MnResource.GetString("Information_title");
		static string OKBTN = MnResource.GetString("Dlg_OK");
		static string CANCELBTN = MnResource.GetString("Dlg_Cancel");

		public delegate void FuncStatusEventHandler(object sender, ScreenManager.FuncStatusEventArgs e);	// 機能遷移イベントハンドラの型
		public event FuncStatusEventHandler FuncStatus;										// 機能遷移イベントハンドラ

		/// <summary>
		/// Only ModeSel, RunPanel, BtnPanelE and BtnPanel are added to this collection in the
		/// constructor.
		/// </summary>
		private Control.ControlCollection ParentControls;
		private System.Windows.Forms.Form ParentForm;

		private ModeSelPanel ModeSel;
		private CDRipHDPanelE HDPanelE;
		private CDRipHDPanel HDPanel;
		private CDRipCDPanel CDPanel;
		private CDRipCDPanelE CDPanelE;
		private CDRipBtnPanel BtnPanel;
		private CDRipBtnPanelE BtnPanelE;
		private RunBtnPanel RunPanel;
		private CDRipVirtual CDRipV;
		private MLibVirtual MLibV;
		/// <summary>
		/// Backing fields for CurMode and CurPanelID. Some handlers write curPanelID directly,
		/// which skips the setter's ActiveF updates.
		/// </summary>
		private ScreenManager.RegistMode curMode;
		private PanelID curPanelID;
		private int limitWidth;

		/// <summary>
		/// Each value names both a side (CD or HD) and a mode. Only the two values for the current
		/// mode are acted on by the CurPanelID setter.
		/// </summary>
		enum PanelID
		{
			CDEasy =0,
			HDEasy = 1,
			CDManual =2,
			HDManual = 3,
		}

		/// <summary>
		/// Wiring order matters: CDRipV must be assigned before any panel is built, and the
		/// DriveChange chain is set up last because it needs both HD panels.
		/// </summary>
		public CDRipPanelMan(System.Windows.Forms.Form parent, Control.ControlCollection controls, CDRipVirtual pccdV, ScreenManager.RegistMode mode)
		{
			this.ParentControls = controls;
			this.ParentForm = parent;
			// Reading Handle forces the form's window to be created before any child panel exists.
			IntPtr window = parent.Handle;
			// ModeSel and the panels are still null here, so the CurMode setter only stores the
			// mode.
			this.CurMode = mode;


			// MLibV wraps the library object held by pccdV. Its StatusChg updates RunPanel in the
			// same way that CDRipV's does.
			MLibV = new MLibVirtual(pccdV.Mlib);
            MLibV.StatusChg += new MLibVirtual.StatusChgEventHandler(MLibV_StatusChg);

            // モード変更パネル
			ModeSel = new ModeSelPanel(ScreenManager.Function.CDRip);
			ModeSel.Location = new Point(8,32);
			ModeSel.Size = new Size(422,36); 
			ModeSel.ModeChange +=new ModeSelPanel.ModeChangeEventHandler(ModeSel_ModeChange);
			ParentControls.Add(ModeSel);

			// run ボタン
			RunPanel = new RunBtnPanel();
			RunPanel.Location = new Point(454,32);
			RunPanel.Size = new Size(340,36); 
			RunPanel.BtnClick += new RunBtnPanel.BtnClickEventHandler(RunPanel_BtnClick);
			RunPanel.SlideUpdate += new RunBtnPanel.SliderVerEventHandler(RunPanel_SlideUpdate);
			ParentControls.Add(RunPanel);

			CDRipV = pccdV;
			CDRipV.StatusChg += new CDRipVirtual.StatusChgEventHandler(CDRipV_StatusChg);
				
			// with Easy
			CDPanelE = new CDRipCDPanelE(CDRipV, parent);
			CDPanelE.Location = new Point(LEFTMARGIN, TOPMARGIN);
			CDPanelE.Size = new Size(412, 278);
			CDPanelE.Visible = false;
			CDPanelE.TimeUpdate += new CDRipCDPanelE.TimeUpdateEventHandler(this.CDPanel_TimeUpdate);
			CDPanelE.MouseAttach += new SlidePanelTrans.MouseAttachEventHandler(this.Panel_MouseAttach);
			CDPanelE.PlayStop += new CDRipCDPanelE.PlayStopEventHandler(this.CDPanelE_PlayStop);
			CDPanelE.SlidePanelEnter +=new SlidePanelTrans.SlidePanelEnterEventHandler(this.CDPanelE_SlidePanelEnter);
			CDPanelE.PanelUpdate +=new CDRipCDPanelE.PanelUpdateEventHandler(this.CDPanel_PanelUpdate);
			CDPanelE.DriveChange +=new EventHandler(this.CDPanel_DriveChange);

			// CD-Ripボタン  入力値を計算入力
			BtnPanelE = new CDRipBtnPanelE(CDRipV);
			BtnPanelE.Location = new Point(440, 194);
			BtnPanelE.Size = new Size(83, 100);
			BtnPanelE.Visible = false;
			// The Easy button panel shares RunPanel_BtnClick with the run buttons. In Easy mode
			// that forwards to CDPanelE.RunButtonClick.
			BtnPanelE.BtnClick += new CDRipBtnPanelE.BtnClickEventHandler(this.RunPanel_BtnClick);
			ParentControls.Add(BtnPanelE);

			// EAsy HD		
			HDPanelE = new CDRipHDPanelE(CDRipV, parent);
			HDPanelE.Location = new Point(510, TOPMARGIN);
			HDPanelE.Size = new Size(270, 270);
			HDPanelE.Visible = false;
			HDPanelE.MouseAttach += new SlidePanelTrans.MouseAttachEventHandler(this.Panel_MouseAttach);
		
			// with manual
			CDPanel = new CDRipCDPanel(CDRipV, parent);
			CDPanel.Location = new Point(LEFTMARGIN, TOPMARGIN);
			CDPanel.Size = new Size(402, 470);
			CDPanel.Visible = false;
			CDPanel.TimeUpdate += new CDRipCDPanel.TimeUpdateEventHandler(this.CDPanel_TimeUpdate);
			CDPanel.MouseAttach += new SlidePanelTrans.MouseAttachEventHandler(this.Panel_MouseAttach);
			CDPanel.PlayStop += new CDRipCDPanel.PlayStopEventHandler(this.CDPanel_PlayStop);
			CDPanel.SlidePanelEnter +=new SlidePanelTrans.SlidePanelEnterEventHandler(this.CDPanel_SlidePanelEnter);
			CDPanel.PanelUpdate +=new CDRipCDPanel.PanelUpdateEventHandler(this.CDPanel_PanelUpdate);
			CDPanel.StopRequest +=new CDRipCDPanel.StopRequestEventHandler(this.CDPanel_StopRequest);
			CDPanel.DriveChange +=new EventHandler(this.CDPanel_DriveChange);

			// CD-Ripボタン  入力値を計算入力
			BtnPanel = new CDRipBtnPanel(CDRipV);
			BtnPanel.Location = new Point(425, 200);
			BtnPanel.Size = new Size(83, 250);
			BtnPanel.Visible = false;
			// The Manual button panel uses a separate handler that drives both the HD panel and
			// the CD panel.
			BtnPanel.BtnClick += new CDRipBtnPanel.BtnClickEventHandler(this.BtnPanel_BtnClick);
			ParentControls.Add(BtnPanel);

			// Manual HD		
			HDPanel = new CDRipHDPanel(CDRipV, parent,MLibV);
			HDPanel.Location = new Point(510, TOPMARGIN);
			HDPanel.Size = new Size(270, 470);
			HDPanel.Visible = false;
			HDPanel.TimeUpdate += new CDRipHDPanel.TimeUpdateEventHandler(this.HDPanel_TimeUpdate);
			HDPanel.MouseAttach += new SlidePanelTrans.MouseAttachEventHandler(this.Panel_MouseAttach);
			HDPanel.PlayStop += new CDRipHDPanel.PlayStopEventHandler(this.HDPanel_PlayStop);
			HDPanel.SlidePanelEnter +=new SlidePanelTrans.SlidePanelEnterEventHandler(this.HDPanel_SlidePanelEnter);
			HDPanel.StopRequest +=new CDRipHDPanel.StopRequestEventHandler(this.HDPanel_StopRequest);

			// The panels' windows are made here, on the thread that builds the screen, inside the
			// form's: a handler's InvokeRequired then sends an event from a worker thread there, even
			// before the panel is shown.
			window = CDPanelE.TopPanel.Handle;
			window = HDPanelE.TopPanel.Handle;
			window = CDPanel.TopPanel.Handle;
			window = HDPanel.TopPanel.Handle;

			// CDドライブ変更イベントのチェーンの設定
			DriveChange += new EventHandler(HDPanelE.CDPanelMan_DriveChange);
			DriveChange += new EventHandler(HDPanel.CDPanelMan_DriveChange);
		}

		#region public section
		/// <summary>
		/// 表示
		/// </summary>
		public void Show()
		{
			// Visibility of the ModeSel and RunPanel controls does not depend on mode. RunPanel
			// starts out as Stopped at 0.
			ModeSel.Visible = true;
			RunPanel.Visible = true;
			RunPanel.ChangeStatus(PlayStatus.Stopped, 0, true);
			// Exactly one set of three panels is made visible and the other set is hidden. CurMode
			// must already be correct before this runs.
			if (CurMode ==  ScreenManager.RegistMode.Easy)
			{
				HDPanelE.Visible = true;
				CDPanelE.Visible = true;
				BtnPanelE.Visible = true;
				CDPanel.Visible = false;
				HDPanel.Visible = false;
				BtnPanel.Visible = false;
			}
			else
			{
				CDPanel.Visible = true;
				HDPanel.Visible = true;
				BtnPanel.Visible = true;
				HDPanelE.Visible = false;
				CDPanelE.Visible = false;
				BtnPanelE.Visible = false;
			}
		}

		/// <summary>
		/// 非表示
		/// </summary>
		public void Hide()
		{
			// Both branches hide all six panels, so the screen ends up fully hidden whatever the
			// mode.
			ModeSel.Visible = false;
			RunPanel.Visible = false;
			if (CurMode == ScreenManager.RegistMode.Easy)
			{
				HDPanelE.Visible = false;
				CDPanelE.Visible = false;
				BtnPanelE.Visible = false;
				CDPanel.Visible = false;
				HDPanel.Visible = false;
				BtnPanel.Visible = false;
			}
			else
			{
				CDPanel.Visible = false;
				HDPanel.Visible = false;
				BtnPanel.Visible = false;
				HDPanelE.Visible = false;
				CDPanelE.Visible = false;
				BtnPanelE.Visible = false;
			}
		}

		/// <summary>
		/// リサイズ処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void ParentForm_Resize(object sender, System.EventArgs e)
		{
			// Layout is suspended while every size and position is recomputed, so intermediate
			// values do not trigger re-layout.
			ParentForm.SuspendLayout();

			//算出
			RunPanel.Left = ParentForm.Width - RunPanel.Width - 9;
			int panelWidth;		
			// Worked example for width 800: 800-16-5-97-12 = 670, and 670*400/671 truncates to
			// 399, so CDPanelE is 412 wide. Height 600 gives 600-80-49+12+1 = 484.
			panelWidth = (ParentForm.Width - LEFTMARGIN - RIGHTMARGIN - CENTERMARGIN - SHADOWWIDTH) * CDPANELW / (CDPANELW + HDPANELW);		//サイズ算出
			CDPanelE.Size = new Size(panelWidth + SHADOWWIDTH + 1,ParentForm.Height - TOPMARGIN - BOTTOMMARGIN +  SHADOWWIDTH + 1);
			// This reads CDPanelE.Size, so it must come after the line above. Height 600 puts the
			// button panel at y = 68 + (600-68-32-48)/2 - 2 = 292.
			BtnPanelE.Location = new Point(CDPanelE.Left + CDPanelE.Size.Width + CENTERBTNLEFTMARGINE -1, HEADERHEIGHT +(ParentForm.Height - HEADERHEIGHT - BACKBOTTOMHEIGHT - CENTERBTNHEIGHTE)/2 -2);
			HDPanelE.Location = new Point(LEFTMARGIN + panelWidth + CENTERMARGIN, TOPMARGIN);
			// panelWidth is reused: 670*271/671 truncates to 270, so HDPanelE is 284 wide and its
			// Left is 16+399+97 = 512. Because each width is truncated, the two can sum to one
			// less than 670.
			panelWidth = (ParentForm.Width - LEFTMARGIN - RIGHTMARGIN - CENTERMARGIN - SHADOWWIDTH) * HDPANELW / (CDPANELW + HDPANELW);		//サイズ算出
			HDPanelE.Size = new Size(panelWidth + SHADOWWIDTH + 2, ParentForm.Height - TOPMARGIN - BOTTOMMARGIN + SHADOWWIDTH + 1);	// + 1

			panelWidth = (ParentForm.Width - LEFTMARGIN - RIGHTMARGIN - CENTERMARGIN - SHADOWWIDTH) * CDPANELW / (CDPANELW + HDPANELW);		//サイズ算出
			CDPanel.Size = new Size(panelWidth + SHADOWWIDTH + 1, ParentForm.Height +  SHADOWWIDTH - TOPMARGIN - BOTTOMMARGIN + 1);	// + 2
			// The Manual centre panel is taller (204), so for height 600 its y is 68 +
			// (600-68-32-204)/2 - 2 = 214.
			BtnPanel.Location = new Point(CDPanel.Left + CDPanel.Size.Width + CENTERBTNLEFTMARGIN -1 , HEADERHEIGHT + (ParentForm.Height - HEADERHEIGHT - BACKBOTTOMHEIGHT - CENTERBTNHEIGHT)/2 -2); // + 16
			HDPanel.Location = new Point(LEFTMARGIN + panelWidth + CENTERMARGIN,TOPMARGIN);
			panelWidth = (ParentForm.Width - LEFTMARGIN - RIGHTMARGIN - CENTERMARGIN - SHADOWWIDTH) * HDPANELW / (CDPANELW + HDPANELW);		//サイズ算出
			HDPanel.Size = new Size(panelWidth + SHADOWWIDTH + 2, ParentForm.Height +  SHADOWWIDTH - TOPMARGIN - BOTTOMMARGIN  + 1); // + 1

			//最後に設定
			ParentForm.ResumeLayout();

			// The button panels are repainted after layout resumes, so they draw with their new
			// positions.
			BtnPanel.Invalidate();	
			BtnPanelE.Invalidate();
		}

		
		/// <summary>
		/// モードを切り替える
		/// </summary>
		public void IndicatorChange()
		{
			// Toggles between the CD side and the HD side within the current mode. If curPanelID
			// belongs to the other mode, the result is the CD side of this mode. The setter then
			// updates ActiveF.
			if (CurMode ==  ScreenManager.RegistMode.Easy)
			{
				if (CurPanelID == PanelID.CDEasy)
				{
					CurPanelID = PanelID.HDEasy;
				}
				else
				{
					CurPanelID = PanelID.CDEasy;
				}				
			}
			else
			{
				if (CurPanelID == PanelID.CDManual)
				{
					CurPanelID = PanelID.HDManual;
				}
				else
				{
					CurPanelID = PanelID.CDManual;
				}			
			}
		}
		

		/// <summary>
		/// プロパティボタンが押下されたときの処理
		/// </summary>
		public bool PropertyClick()
		{
			// The flag is toggled only in Manual mode. In Easy mode the current value is returned
			// unchanged.
			if (CurMode == ScreenManager.RegistMode.Manual)
			{
				PropertyDispF = !PropertyDispF;
				CDPanel.Invalidate();
			}
			return PropertyDispF;
		}

		/// <summary>
		/// マウスが入ったときのイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void Panel_MouseAttach(object sender, EventArgs e)
		{
			// Identifies the panel by reference. A sender that matches none of the four leaves
			// curPanelID unchanged.
			if (sender == CDPanelE)
			{
				CurPanelID = PanelID.CDEasy;
			}
			else if (sender == HDPanelE)
			{
				CurPanelID = PanelID.HDEasy;
			}
			else if (sender == CDPanel)
			{
				CurPanelID = PanelID.CDManual;
			}
			else if (sender == HDPanel)
			{
				CurPanelID = PanelID.HDManual;
			}
		}
		
		/// <summary>
		/// リストウィンドウの経過時間更新処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HDPanel_TimeUpdate(object sender, MLibVirtual.TimeUpdateEventArgs e)
		{
			// Percent is computed with integer division. For example, Current 45 and TrackTime 180
			// give 25. A TrackTime of 0 keeps it at 0, which avoids dividing by zero.
			int per = 0;

			if (e.TrackTime != 0)
			{
				per = e.Current * 100 / e.TrackTime;
			}
            // Paused, FastForward and Rewind are all shown as Paused. Every other status of the
            // library's current collection is shown as Playing.
            switch (CDRipV.Mlib.CurrentTrackCollection.Status)
			{
				case PlayStatus.Paused:
				case PlayStatus.FastForward:
				case PlayStatus.Rewind:
					RunPanel.ChangeStatus(PlayStatus.Paused, per, true);
					break;
				default:
					RunPanel.ChangeStatus(PlayStatus.Playing, per, true);
					break;
			}				
		}
		
		/// <summary>
		/// CDウィンドウの経過時間更新処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CDPanel_TimeUpdate(object sender, CDRipVirtual.TimeUpdateEventArgs e)
		{
			// Raised by both CD panels. Unlike the HD handler, a Stopped disc is shown as Stopped,
			// not as Playing.
			int per = 0;

			if (e.TrackTime == 0)
			{
				per = 0;
			}
			else
			{
				per = e.Current * 100 / e.TrackTime;
			}
				
			switch (CDRipV.Disc.Tracks.Status)			
			{
				case PlayStatus.Paused:
				case PlayStatus.FastForward:
				case PlayStatus.Rewind:
					RunPanel.ChangeStatus(PlayStatus.Paused, per, true);
					break;
				default:					
					if (CDRipV.Disc.Tracks.Status == PlayStatus.Stopped)
					{
						RunPanel.ChangeStatus(PlayStatus.Stopped, per, true);
					}
					else
					{
						RunPanel.ChangeStatus(PlayStatus.Playing, per, true);
					}
					break;
			}				
		}

		/// <summary>
		/// ランパネルのボタンが押下されたときの処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RunPanel_BtnClick(object sender, RunBtnPanel.BtnClickEventArgs e)
		{
			// Two gates apply before any routing. Nothing happens while HDPanel cannot operate,
			// and Play is ignored while either the library or the disc is already Playing.
			if(!this.HDPanel.CanOperation){
				return;
			}
			//CDが再生中なら停止してから再生のボタンがおされたらなにもしない
			if(
				CDRipV.Mlib.CurrentTrackCollection != null && 
				CDRipV.Mlib.CurrentTrackCollection.Status == PlayStatus.Playing &&
				e.BtnName == "Play"
				)
			{					
				return;
			}
			if(
				CDRipV.Disc				!= null && 
				CDRipV.Disc.Tracks		!= null && 
				CDRipV.Disc.Tracks.Status == PlayStatus.Playing &&
				e.BtnName == "Play"
				)
			{					
				return;
			}

			// Easy mode has a single CD panel, so every button goes there.
			if (CurMode == ScreenManager.RegistMode.Easy)
			{			
				this.CDPanelE.RunButtonClick(sender, e);		
			}
			else
			{
				//リッピング中はなにもしない
				if(CDRipV.IsRipping) return;

				// Built ahead of time so the source that is not targeted can be stopped before the
				// other one starts.
				RunBtnPanel.BtnClickEventArgs	stopArgs = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("Stop");
                // When the CD side is active, the library still receives the click if it is Paused
                // and Play is pressed, or if it is not Stopped and any other button is pressed.
                // For example, with the library Paused and the CD side active, Play resumes the
                // library and not the disc.
                if (curPanelID == PanelID.CDManual)
				{
                    if (CDRipV.Mlib.CurrentTrackCollection != null && CDRipV.Mlib.CurrentTrackCollection.Status == PlayStatus.Paused &&
                        e.BtnName == "Play" ||
                        CDRipV.Mlib.CurrentTrackCollection != null && 
						CDRipV.Mlib.CurrentTrackCollection.Status != PlayStatus.Stopped &&
                        e.BtnName != "Play")
					{
						this.HDPanel.RunButtonClick(sender, e);
					}
					else
					{						
						// Otherwise the click goes to the CD panel. If the library is not Stopped
						// and Play is pressed with a disc loaded, the library is first sent Stop,
						// so only one source plays.
						if(
							CDRipV.Mlib.CurrentTrackCollection		!= null && 
							CDRipV.Mlib.CurrentTrackCollection.Status != PlayStatus.Stopped &&
							e.BtnName == "Play" && CDRipV.Disc != null && CDRipV.Disc.Tracks != null)
						{
							//CDが再生中なら停止した上で再生
							this.HDPanel.RunButtonClick(sender, stopArgs);
						}
						this.CDPanel.RunButtonClick(sender, e);
					}							
				}
				else
				{
					// This mirrors the CD-side branch with the roles swapped: the disc gets the
					// click when it is Paused and Play is pressed, or when it is not Stopped and
					// another button is pressed. Otherwise the library plays, after any running
					// disc has been stopped.
					if (
						CDRipV.Disc != null && 
						CDRipV.Disc.Tracks != null && 
						CDRipV.Disc.Tracks.Status == PlayStatus.Paused   &&
						e.BtnName == "Play" ||
						CDRipV.Disc != null && 
						CDRipV.Disc.Tracks != null &&
						CDRipV.Disc.Tracks.Status != PlayStatus.Stopped &&
 						e.BtnName != "Play")
					{
						this.CDPanel.RunButtonClick(sender, e);
					}
					else
					{
						if(
							CDRipV.Disc				!= null && 
							CDRipV.Disc.Tracks		!= null && 
							CDRipV.Disc.Tracks.Status != PlayStatus.Stopped &&
							e.BtnName == "Play"
							)
						{
							//ライブラリが再生中なら停止した上で再生
							this.CDPanel.RunButtonClick(sender, stopArgs);
						}
						this.HDPanel.RunButtonClick(sender, e);
					}
				}	
			}
		}

		/// <summary>
		/// ボタンパネルのボタンが押下されたときの処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnPanel_BtnClick(object sender, RunBtnPanel.BtnClickEventArgs e)
		{
			// The HD panel acts first, using the CD panel's selected track line. The CD panel then
			// receives the same arguments. Easy mode ignores these clicks.
			if(!this.HDPanel.CanOperation){
				return;
			}
			if (CurMode == ScreenManager.RegistMode.Manual)
			{
				this.HDPanel.CenterButtonClick(sender, e, this.CDPanel.SelectTrackLine);

				this.CDPanel.RunButtonClick(sender, e);
			}			
		}

		/// <summary>
		/// モード変更イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ModeSel_ModeChange(object sender, ModeSelPanel.ModeChangeEventArgs e)
		{
			//リッピング中の場合はダイアログを出して注意をうながす
			if(CDRipV.IsRipping)
			{
                string		warnText = MnResource.GetString("CDRip_ErrRipping");
                string		caption = MnResource.GetString("CDRip_ErrTitle");
                string		OKString = MnResource.GetString("Dlg_OK");
                string		CancelString = MnResource.GetString("Dlg_Cancel");
				DialogResult result;
				MessageBoxDlg mbdlg = new MessageBoxDlg(INFOTITLE , warnText,  "I",  System.Windows.Forms.DialogResult.OK, OKBTN , System.Windows.Forms.DialogResult.Cancel, CANCELBTN);
				result = mbdlg.ShowDialog();
				if(result == System.Windows.Forms.DialogResult.Cancel)
				{
					return;
				}
			}

			// Back does not change CurMode. Instead it undoes all tracks on HDPanel, and Back is
			// still passed on in the FuncStatus event.
			if (e.NextMode != ScreenManager.RegistMode.Back)
			{
				CurMode = e.NextMode;
			}
			else
			{
				this.HDPanel.UndoAllTracks();
			}
			OnFuncStatus(new ScreenManager.FuncStatusEventArgs(ScreenManager.Function.CDRip, e.NextMode));
		}

		private void FuncSel_BtnClick(object sender, AFuncPanel.BtnClickEventArgs e)
		{
			// Uses the same operability gate as the run buttons, then asks for the chosen function
			// with the mode kept as it is.
			if(!this.HDPanel.CanOperation){
				return;
			}
			ScreenManager.Function func = e.NextFunc;
			OnFuncStatus(new ScreenManager.FuncStatusEventArgs(func, CurMode));

		}

		/// <summary>
		/// スライドバー押下イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RunPanel_SlideUpdate(object sender, RunBtnPanel.SliderVerEventArgs e)
		{
			// The disc is checked before the library. In both cases the seek goes through
			// CDRipV.Seek with the slider percent.
			if(CDRipV.Tracks != null)
			{
				if(CDRipV.Tracks.Status == PlayStatus.Playing || CDRipV.Tracks.Status == PlayStatus.Paused){
					CDRipV.Seek(e.Percent);
					return;
				}
			}
			
			if(CDRipV.Mlib.CurrentTrackCollection != null)
			{
                if (CDRipV.Mlib.CurrentTrackCollection.Status == PlayStatus.Playing || CDRipV.Mlib.CurrentTrackCollection.Status == PlayStatus.Paused)
				{
					CDRipV.Seek(e.Percent);
					return;
				}
			}

			// When neither source is Playing or Paused, the slider is reset to Stopped at 0, with
			// false as the third argument.
			RunPanel.ChangeStatus(PlayStatus.Stopped, 0, false);		
		}

		protected void OnFuncStatus(ScreenManager.FuncStatusEventArgs e)
		{
			// Skipped when nothing has subscribed.
			if(FuncStatus != null)
				FuncStatus(this, e);
		}
		#endregion

		/// <summary>
		/// Subscribed by both HD panels in the constructor and raised only from
		/// CDPanel_DriveChange.
		/// </summary>
		public event EventHandler DriveChange;


		public void ReceiveShortcutKey(bool controlKeyF, bool shiftKeyF, KeyEventArgs e)
		{
			// Everything below, including forwarding the key to the panels, is skipped while
			// HDPanel cannot operate.
			if(!HDPanel.CanOperation)		return;

			if(e.Control)
			{
				switch(e.KeyCode)
				{
					// These Ctrl combinations are consumed without effect, so they fall through to
					// the key forwarding at the end.
					case Keys.Up:
					case Keys.F:
					case Keys.G:
					case Keys.H:
					case Keys.J:
					case Keys.K:
					case Keys.N:
					case Keys.Q:
					case Keys.T:
					case Keys.Oemcomma:
						//すべて無視
						break;

					//ポーズ
					case Keys.P:
						// Ctrl+Shift+P sends Pause and Ctrl+P sends Play, both through
						// RunPanel_BtnClick, so that method's gates and routing apply.
						if(e.Shift)
						{
							RunBtnPanel.BtnClickEventArgs newargs = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("Pause");
							RunPanel_BtnClick(ParentForm, newargs);
						}
						else
						{
							RunBtnPanel.BtnClickEventArgs newargs = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("Play");
							RunPanel_BtnClick(ParentForm, newargs);
						}
						break;

					//停止
					case Keys.S:
						// Both modes send the same Stop click, and RunPanel_BtnClick then picks
						// the target panel by mode.
						if (CurMode ==  ScreenManager.RegistMode.Easy)
						{
							RunBtnPanel.BtnClickEventArgs newargs = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("Stop");
							RunPanel_BtnClick(ParentForm, newargs);
						}
						else
						{
							RunBtnPanel.BtnClickEventArgs newargs = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("Stop");
							RunPanel_BtnClick(ParentForm, newargs);
						}
						break;

					//前トラック
					case Keys.OemMinus:
						RunBtnPanel.BtnClickEventArgs newargs1 = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("Prev");
						RunPanel_BtnClick(ParentForm, newargs1);
						break;

					//次トラック
					case Keys.Oemplus:
						RunBtnPanel.BtnClickEventArgs newargs2 = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("Next");
						RunPanel_BtnClick(ParentForm, newargs2);
						break;

					//REW
					case Keys.Left:
						// The Down press is sent only while RewBtn's ButtonStatus is not High. The
						// Rewind display, with -2, is set on every key-down.
						if(RunPanel.RewBtn.ButtonStatus != MnButton.BtnStatus.High)
						{
							RunBtnPanel.BtnClickEventArgs status = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("Rew", RunBtnPanel.BtnStatus.Down);
							RunPanel_BtnClick(ParentForm, status);
						}
						RunPanel.ChangeStatus(PlayStatus.Rewind, -2, true);
						break;

					//FF
					case Keys.Right:
						if(RunPanel.FFBtn.ButtonStatus != MnButton.BtnStatus.High)
						{
							RunBtnPanel.BtnClickEventArgs status = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("FF", RunBtnPanel.BtnStatus.Down);
							RunPanel_BtnClick(ParentForm, status);
						}
						RunPanel.ChangeStatus(PlayStatus.FastForward, -2, true);
						break;

					//マイライブラリなど
					case Keys.L:
						// Ctrl+L asks the screen manager for the Back function and keeps the
						// current mode.
						ScreenManager.Function func = ScreenManager.Function.Back;
						OnFuncStatus(new ScreenManager.FuncStatusEventArgs(func, CurMode));
						break;

					//edit(E)asy mode
					case Keys.E:
						// Switching to the mode that is already current does nothing. Otherwise
						// the mode is set before FuncStatus reports it.
						if(CurMode == ScreenManager.RegistMode.Easy)
						{
							break;
						}
						CurMode = ScreenManager.RegistMode.Easy;
						OnFuncStatus(new ScreenManager.FuncStatusEventArgs(ScreenManager.Function.CDRip, CurMode));
						break;

					//edit with (M)anual mode
					case Keys.M:
						if(CurMode == ScreenManager.RegistMode.Manual)
						{
							break;
						}
						CurMode = ScreenManager.RegistMode.Manual;
						OnFuncStatus(new ScreenManager.FuncStatusEventArgs(ScreenManager.Function.CDRip, CurMode));
						break;
						
					//(R)ip:スタート
					case Keys.R:
						// The action follows the ripping flag of the visible button panel. Manual
						// mode sends RecStartM or RecStopM straight to HDPanel.CenterButtonClick.
						// Easy mode sends RecStart or RecStop through RunPanel_BtnClick, and from
						// there to CDPanelE.
						if(this.CurMode == ScreenManager.RegistMode.Manual)
						{
							if(!BtnPanel.RippingBtnStatusF)
							{
								RunBtnPanel.BtnClickEventArgs args = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("RecStartM");
								this.HDPanel.CenterButtonClick(args, args, this.CDPanel.SelectTrackLine);
							}
							else
							{
								RunBtnPanel.BtnClickEventArgs args = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("RecStopM");
								this.HDPanel.CenterButtonClick(ParentForm, args, this.CDPanel.SelectTrackLine);
							}
						}
						else
						{
							if(!BtnPanelE.RippingBtnStatusF)
							{
								RunBtnPanel.BtnClickEventArgs args = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("RecStart");
								this.RunPanel_BtnClick(args, args);
							}
							else
							{
								RunBtnPanel.BtnClickEventArgs args = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("RecStop");
								this.RunPanel_BtnClick(ParentForm, args);
							}
						}						
						break;

					//(U)ndo
					case Keys.U:
						// Undo and Insert exist only in Manual mode. They go to the HD panel along
						// with the CD panel's selected line.
						if(this.CurMode == ScreenManager.RegistMode.Manual)
						{
							RunBtnPanel.BtnClickEventArgs args = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("Undo");
							this.HDPanel.CenterButtonClick(ParentForm, args, this.CDPanel.SelectTrackLine);
						}
						break;

					//(I)nsert
					case Keys.I:
						if(this.CurMode == ScreenManager.RegistMode.Manual)
						{
							RunBtnPanel.BtnClickEventArgs args = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("Add");
							this.HDPanel.CenterButtonClick(ParentForm, args, this.CDPanel.SelectTrackLine);
						}
						break;

					//(O)pencd
					case Keys.O:
						// Eject goes through RunPanel_BtnClick, so it is subject to the same gates
						// and mode routing as the run buttons.
						RunBtnPanel.BtnClickEventArgs newargs3 = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("Eject");
						RunPanel_BtnClick(ParentForm, newargs3);
						break;

					default:					
						break;
				}
			}

			// Delete is handled whether or not Ctrl is held, and always targets the Manual HD
			// panel.
			if(e.KeyCode == Keys.Delete)
			{
				this.HDPanel.Delete();
			}

			// Every key reaches these three panels whatever the mode. HDPanelE is not among them.
			this.CDPanel.RceiveParentKey(controlKeyF, shiftKeyF, e);
			this.CDPanelE.RceiveParentKey(controlKeyF, shiftKeyF, e);
			this.HDPanel.RceiveParentKey(controlKeyF, shiftKeyF, e);
		}

		public void ReceiveShortcutKeyUp(bool controlKeyF, bool shiftKeyF, KeyEventArgs e)
		{
			// A key-up with Ctrl no longer held, or a release of Right or Left, sends an Up press
			// for both FF and Rew and clears both status displays. A plain key-up without Ctrl
			// therefore ends both.
			if(!HDPanel.CanOperation)		return;

			//キーダウンしたらキーアップしていようがしていまいが発生するのはここ
			//Shiftキー後が切れていたら必ず下のキーアップイベントが発生する
			if(e.KeyCode == Keys.Right || !e.Control)
			{
				RunBtnPanel.BtnClickEventArgs newargs = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("FF", RunBtnPanel.BtnStatus.Up);
				RunPanel_BtnClick(ParentForm, newargs);
				RunPanel.ChangeStatus(PlayStatus.FastForward, -2, false);
			}
			if(e.KeyCode == Keys.Left || !e.Control)
			{
				RunBtnPanel.BtnClickEventArgs newargs = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("Rew",  RunBtnPanel.BtnStatus.Up);
				RunPanel_BtnClick(ParentForm, newargs);
				RunPanel.ChangeStatus(PlayStatus.Rewind, -2,  false);
			}

			// Key-ups are forwarded to the same three panels as key-downs.
			this.CDPanel.RceiveParentKey(controlKeyF, shiftKeyF, e);
			this.CDPanelE.RceiveParentKey(controlKeyF, shiftKeyF, e);
			this.HDPanel.RceiveParentKey(controlKeyF, shiftKeyF, e);
		}

		private void CDPanelE_PlayStop(object sender, CDRipCDPanelE.PlayStopEventArgs e)
		{			
			// Each PlayStop handler resets RunPanel to Stopped at 0, whichever panel raised the
			// event.
			RunPanel.ChangeStatus(PlayStatus.Stopped, 0, true);		
		}

		/// <summary>
		/// 再生開始/停止イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CDPanel_PlayStop(object sender, CDRipCDPanel.PlayStopEventArgs e)
		{			
			RunPanel.ChangeStatus(PlayStatus.Stopped, 0, true);		
		}

		private void HDPanel_PlayStop(object sender, CDRipHDPanel.PlayStopEventArgs e)
		{			
			RunPanel.ChangeStatus(PlayStatus.Stopped, 0, true);		
		}

		/// <summary>
		/// スクロールしてパネルがアクティブになったイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CDPanelE_SlidePanelEnter(object sender, System.EventArgs e)
		{		
			// Returns early if the panel is already active. Otherwise the pair's ActiveF flags are
			// swapped directly. Unlike the Manual handlers, this one leaves curPanelID unchanged.
			if(CDPanelE.ActiveF){return;}
			CDPanelE.ActiveF = true;
			HDPanelE.ActiveF = false;
		}
		
		/// <summary>
		/// スクロールしてパネルがアクティブになったイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CDPanel_SlidePanelEnter(object sender, System.EventArgs e)
		{		
			// ActiveF is set on the Manual pair, and curPanelID is written by mode without going
			// through the CurPanelID setter.
			if(CDPanel.ActiveF){return;}
			CDPanel.ActiveF = true;
			HDPanel.ActiveF = false;
			if (CurMode ==  ScreenManager.RegistMode.Easy)
			{
				curPanelID = PanelID.CDEasy;
			}
			else
			{
				curPanelID = PanelID.CDManual;
			}
		}
		
		/// <summary>
		/// スクロールしてパネルがアクティブになったイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HDPanel_SlidePanelEnter(object sender, EventArgs e)
		{		
			// This mirrors the CD handler for the HD side and writes curPanelID directly.
			if(HDPanel.ActiveF)
			{
				return;
			}
			HDPanel.ActiveF = true;
			CDPanel.ActiveF = false;
			if (CurMode ==  ScreenManager.RegistMode.Easy)
			{
				curPanelID = PanelID.HDEasy;
			}
			else
			{
				curPanelID = PanelID.HDManual;
			}
		}
		
		/// <summary>
		/// CDがかわったりとかしてCDの内容が差し障ったりしたら
		/// HDパネルのほうに警告があるかどうかをかく
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CDPanel_PanelUpdate(object sender, EventArgs e)
		{
			// Raised by both CD panels. Both HD panels recompute their totals and repaint,
			// whichever mode is visible.
			HDPanel.CulcTotalData();
			HDPanelE.CulcTotalData();

			HDPanel.Invalidate();
			HDPanelE.Invalidate();
		}

		private void CDPanel_StopRequest(object sender, EventArgs e)
		{
            // The CD panel asks for the library to stop. Stop is sent only when a current
            // collection exists and is not already Stopped.
            if (
                    CDRipV.Mlib.CurrentTrackCollection != null &&
                    CDRipV.Mlib.CurrentTrackCollection.Status != PlayStatus.Stopped)
			{
				RunBtnPanel.BtnClickEventArgs newargs = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("Stop");
				HDPanel.RunButtonClick(sender, newargs);	
			}
		}

		private void HDPanel_StopRequest(object sender, EventArgs e)
		{
			// This mirrors the handler above: the disc is sent Stop only when it has tracks and is
			// not Stopped.
			if(
				CDRipV.Disc				!= null && 
				CDRipV.Disc.Tracks		!= null && 
				CDRipV.Disc.Tracks.Status != PlayStatus.Stopped
				)
			{
				RunBtnPanel.BtnClickEventArgs newargs = new NordaLio.MusicServer.Appli.NorvoLio.PanelCommon.RunBtnPanel.BtnClickEventArgs("Stop");
				CDPanel.RunButtonClick(sender, newargs);	
			}
		}


		/// <summary>
		/// MLibVイベント受信時処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// コントロール更新をうまくうけとれず、まあしょうがないので
		private void MLibV_StatusChg(object sender, MLibVirtual.StatusChgEventArgs e)
		{
            int param;
			// Events can come from another thread. Invoke re-enters this handler on RunPanel's
			// thread with the same arguments, and the original call returns.
			if(RunPanel.InvokeRequired)
			{
				RunPanel.Invoke(new NordaLio.MusicServer.Appli.NorvoLio.MusicLib.MLibVirtual.StatusChgEventHandler(MLibV_StatusChg), new object[]{sender,e});
				return;					
			}
				
			// Status changes are dropped while the screen is hidden.
			if(! RunPanel.Visible)
			{
				return;
			}

			// ランパネルに動いているトラックを渡す処理
			param = e.Param;
            // While the library is Recording or Stopped, Param is replaced. Any negative value
            // then becomes -2. For example, Param 3 while Playing passes 3, and Param 3 while
            // Stopped passes -2.
            if (MLibV.Mlib.CurrentTrackCollection != null)
            {
                if (MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Recording ||
                    MLibV.Mlib.CurrentTrackCollection.Status == PlayStatus.Stopped)
                {
                    param = -1;
                }
            }
            if (param < 0)
            {
                param = -2;
            }

            RunPanel.ChangeStatus(e.Status, param, true);		//ステータス処理		
		}		

		/// <summary>
		/// メンバカンション
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// コントロール更新をうまくうけとれず、まあしょうがないので
		private void CDRipV_StatusChg(object sender, CDRipVirtual.StatusChgEventArgs e)
		{
			int param;
			// Same marshalling and visibility rule as the library handler. Here only negative
			// Param values are replaced by -2.
			if(RunPanel.InvokeRequired)
			{
				RunPanel.Invoke(new NordaLio.MusicServer.Appli.NorvoLio.CDRip.CDRipVirtual.StatusChgEventHandler(CDRipV_StatusChg), new object[]{sender,e});
				return;					
			}
				
			if(! RunPanel.Visible)
			{
				return;
			}

			// ランパネルに動いているトラックを渡す処理
			param = e.Param;
			if (param < 0)
			{
				param = -2;
			}
				
			RunPanel.ChangeStatus(e.Status, param, true);		//ステータス処理		
		}		


		private void CDPanel_DriveChange(object sender, EventArgs e)
		{
			// DriveChange is subscribed in the constructor before either CD panel can raise this,
			// so it is not null here.
			this.DriveChange(sender,e);
		}

		#region プロパティ
		/// <summary>
		/// 現在のモード
		/// </summary>
		public ScreenManager.RegistMode CurMode
		{
			set
			{				
				// Storing the mode comes first, because the branches below and the CurPanelID
				// setter read CurMode.
				curMode = value;
				if (ModeSel != null)
				{
					ModeSel.Mode = curMode;
				}				
				// HDPanelE is null only during the constructor's own assignment. The panels are
				// created together, so this check covers all four. The button panels are switched
				// only by Show.
				if (HDPanelE != null)
				{
					if (CurMode ==  ScreenManager.RegistMode.Easy)
					{
						HDPanelE.Visible = true;
						CDPanelE.Visible = true;
						HDPanel.Visible = false;
						CDPanel.Visible = false;
						// On each mode switch, focus returns to the CD side.
						CurPanelID = PanelID.CDEasy;
					}
					else
					{
						HDPanelE.Visible = false;
						CDPanelE.Visible = false;
						HDPanel.Visible = true;
						CDPanel.Visible = true;
						CurPanelID = PanelID.CDManual;
					}
				}			
			}
			get{ return curMode; }
		}

		/// <summary>
		/// モード毎のパネル情報
		/// </summary>
		private PanelID CurPanelID
		{
			set
			{				
				// Only the current mode's pair is updated, and exactly one panel of that pair ends
				// up active. The other mode's ActiveF flags are left as they were.
				curPanelID = value;
				if (CurMode ==  ScreenManager.RegistMode.Easy)
				{
					if (curPanelID == PanelID.CDEasy)
					{
						HDPanelE.ActiveF = false;
						CDPanelE.ActiveF = true;
					}
					else
					{
						HDPanelE.ActiveF = true;
						CDPanelE.ActiveF = false;
					}
				}
				else
				{
					if (curPanelID == PanelID.CDManual)
					{
						HDPanel.ActiveF = false;
						CDPanel.ActiveF = true;
					}
					else
					{
						HDPanel.ActiveF = true;
						CDPanel.ActiveF = false;
					}			
				}
			}
			get{ return curPanelID; }
		}


		/// <summary>
		/// プロパティの表示状態
		/// </summary>
		public bool PropertyDispF
		{
			get
			{
				// Read from the CD panel but written to both Manual panels, which keeps them in
				// step.
				return CDPanel.PropertyDispF;
			}
			set
			{
				CDPanel.PropertyDispF = value;
				HDPanel.PropertyDispF = value;
			}
		}


		/// <summary>
		/// プロパティ折りたたみ応相談
		/// </summary>
		public int LimitHeigt
		{
			get
			{
				// Returns the larger LimitHeigt of the visible pair. For example, 300 against 250
				// gives 300, and a tie returns the HD value.
				if (CurMode ==  ScreenManager.RegistMode.Easy)
				{
					if (CDPanelE.LimitHeigt > HDPanelE.LimitHeigt)
					{
						return CDPanelE.LimitHeigt;
					}
					else
					{
						return HDPanelE.LimitHeigt;
					}
				}
				else
				{
					if (CDPanel.LimitHeigt > HDPanel.LimitHeigt)
					{
						return CDPanel.LimitHeigt;
					}
					else
					{
						return HDPanel.LimitHeigt;
					}
				}
			}
		}
	
		/// <summary>
		/// プロパティ折りたたみ応相談
		/// </summary>
		public int LimitWidth
		{
			get
			{
				// Only stores the value. Resize computes widths from the form size without it.
				return limitWidth;
			}
			set
			{
				limitWidth = value;
			}
		}

				
		/// <summary>
		/// プロパティ折りたたみ応相談
		/// </summary>
		public int PropertyH
		{
			get
			{
				// Always compares the Manual panels, whatever the current mode, and returns the
				// larger PropHideHeight.
				if ( CDPanel.PropHideHeight > HDPanel.PropHideHeight)
				{
					return CDPanel.PropHideHeight;
				}
				else
				{
					return HDPanel.PropHideHeight;
				}
			}
		}
		#endregion
	}
}
