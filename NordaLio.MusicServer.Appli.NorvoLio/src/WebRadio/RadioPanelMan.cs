/*
 * Manages the web radio screen: builds a function-selector strip, a run-button strip and a station
 * panel, shows, hides and sizes them as one group, and relays their clicks. Status, play-time and
 * buffering notifications from the WebRadioVirtual wrapper are brought onto the UI thread where
 * needed and turned into play-button state, waiting-dialog checks and station panel refreshes.
 * Function changes leave through the FuncStatus event, raised by the selector strip and by Ctrl
 * shortcuts. Form closing and deactivation reach the wrapper and station panel through handlers
 * registered in the constructor.
 */
namespace NordaLio.MusicServer.Appli.NorvoLio.WebRadio
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Runtime.CompilerServices;
  using NordaLio.MusicServer.Appli.NorvoLio.Common;
  using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
  using NordaLio.MusicServer.Library.McVirtualMan;
 
  public class RadioPanelMan : IPanelMan
  {
    /// <summary>
    /// Margins in pixels around the station panel; TOPMARGIN is also its Y position, and
    /// ParentForm_Resize subtracts these from the form size.
    /// </summary>
    private static int LEFTMARGIN  = 16;
    private static int RIGHTMARGIN = 16;
    private static int BOTTOMMARGIN = 35;
    private static int TOPMARGIN = 109;

    /// <summary>
    /// Extra width given to the station panel in ParentForm_Resize beyond the space between the
    /// side margins.
    /// </summary>
    private static int SHADOWWIDTH = 12;

    private Control.ControlCollection ParentControls;
    private Form                      ParentForm;

    private MFuncPanel                FuncSel;
    private RunBtnPanelW               RunPanel;

    private StationPanel              StationPanel;
   

    /// <summary>
    /// Wraps the VirtualWebRadio passed to the constructor and is shared with the station panel.
    /// </summary>
    private WebRadioVirtual MLibV;

    public delegate void FuncStatusEventHandler(object sender, ScreenManager.FuncStatusEventArgs e );
    /// <summary>
    /// Backing delegate for the FuncStatus event; null until something subscribes.
    /// </summary>
    private FuncStatusEventHandler funcStatusHandler;

    /// <summary>
    /// Only StationPanel is ever assigned in this class; any other value passed through CurPanelID
    /// clears the station panel's ActiveF.
    /// </summary>
    private enum PanelID
    {
      StationPanel,
      ProgramPanel
    }
    /// <summary>
    /// Written through CurPanelID so that StationPanel.ActiveF stays in step.
    /// </summary>
    private PanelID     curPanelID;
   
    /// <summary>
    /// Order matters: MLibV must exist before the station panel is built on it, and the station
    /// panel must exist before CurPanelID is set, because the setter writes StationPanel.ActiveF.
    /// </summary>
    public RadioPanelMan(Form parent, Control.ControlCollection controls, VirtualWebRadio wradio, VirtualPCManager pcman)
    {
      ParentControls                            = controls;
      ParentForm                                = parent;
      ParentForm.Closing+=new System.ComponentModel.CancelEventHandler(ParentForm_Closing);
      ParentForm.Deactivate+=new EventHandler(ParentForm_Deactivate);
     

      MLibV      = new WebRadioVirtual(wradio);

      /***** FuncSelBtn *****/
      FuncSel = new MFuncPanel();
      FuncSel.Location = new Point(8, 32);
      FuncSel.Size     = new Size(412, 32);
      FuncSel.BtnClick+=new MFuncPanel.BtnClickEventHandler(FuncSel_BtnClick);
      ParentControls.Add(FuncSel);
      FuncSel.Function = ScreenManager.Function.WebRadio;
     
      /***** RunBtn *****/
      RunPanel = new RunBtnPanelW();
      RunPanel.Location = new Point(8, 61);
      RunPanel.Size     = new Size(121, 36);
      RunPanel.BtnClick+=new RunBtnPanelW.BtnClickEventHandler(RunPanel_BtnClick);
      ParentControls.Add(RunPanel);

      /***** StationPanel *****/
      StationPanel = new StationPanel(MLibV, parent, pcman);
      // Only the location is set here; the size comes from Resize or ParentForm_Resize.
      StationPanel.Location    = new Point(LEFTMARGIN, TOPMARGIN);
      StationPanel.MouseAttach+=new SlidePanelTrans.MouseAttachEventHandler(Panel_MouseAttach);
      StationPanel.SlidePanelEnter += new SlidePanelTrans.SlidePanelEnterEventHandler(StationPanel_SlidePanelEnter);
      CurPanelID               = PanelID.StationPanel;
     

      /***** MLib Event *****/
      MLibV.WebStatusChangeEvent += new WebRadioVirtual.PPCollection_StatusChangeUpData( MLibV_WebStatusChangeEvent);
      // The status and timer handlers move themselves onto the UI thread; the buffering handler
      // calls the station panel directly.
      MLibV.WebPlayTimerEvent    += new WebRadioVirtual.PPCollection_WebPlayTimerUpData(MLibV_WebPlayTimerEvent);
      MLibV.WebBuffringEvent     += new WebRadioVirtual.PPCollection_BuffringUpData(MLibV_WebBuffringEvent);
    }
    /// <summary>
    /// Closing is never cancelled here; it only tells the wrapper that web radio is closing.
    /// </summary>
    private void ParentForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      MLibV.WebRadioClosing();

    }
    

    /********* Show ********/
    public void Show()
    {
      /***** Select Panel *****/
      CurPanelID = CurPanelID;
      // The preceding self-assignment of CurPanelID reruns its setter to reapply
      // StationPanel.ActiveF; the three parts are then shown together.
      FuncSel.Visible   = true;
      RunPanel.Visible  = true;
      StationPanel.Visible  = true;

      // Waiting dialogs are allowed only while the screen is shown; Hide turns this off before its
      // final WaitingDialogChk call.
      StationPanel.WaitingDialogOK = true;

      StationPanel.ResetData();
    }

    /// <summary>
    /// Hides the three parts, disables waiting dialogs, reports Paused to the station panel, then
    /// calls StopClick on the wrapper.
    /// </summary>
    public void Hide()
    {
      FuncSel.Visible   = false;
      RunPanel.Visible  = false;
      StationPanel.Visible  = false;
      StationPanel.WaitingDialogOK = false;
      StationPanel.WaitingDialogChk(PlayStatus.Paused);
      MLibV.StopClick();
    }

    /// <summary>
    /// Sizes the station panel to half of (form width minus 30) by form height minus 130; an
    /// 830x600 form gives 400x470. ParentForm_Resize uses a different formula.
    /// </summary>
    public void Resize(EventArgs e)
    {
      /***** Parts Location *****/
      if(StationPanel != null){
        StationPanel.Size = new Size((ParentForm.Width-30)/2, ParentForm.Height - 130);
      }
    }

    /*****************************************************************************************************
    * 名称       ：IndicatorChange
    *****************************************************************************************************/
    public void IndicatorChange()
    {
      /***** Select Panel *****/
      CurPanelID = PanelID.StationPanel;
    }

    /*****************************************************************************************************
    * 名称       ：Panel_MouseAttach
    * 機能概要   ： フォーカス移動
    *****************************************************************************************************/

    public void Panel_MouseAttach(Object sender, EventArgs e)
    {
      /***** Select Panel *****/
      if(sender == StationPanel){
        CurPanelID = PanelID.StationPanel;
      }
    }

    /// <summary>
    /// Toggles the station panel's property display and returns the new state, read back through
    /// PropertyDispF.
    /// </summary>
    public bool PropertyClick()
    {
      PropertyDispF = !PropertyDispF;
      return PropertyDispF;
    }

    /*****************************************************************************************************
    * 名称       ：ChangeFunc
    * 機能概要   ：ファンクション変更
    *****************************************************************************************************/
    public void ChangeFunc(ScreenManager.Function func)
    {

    }


   



  
//---------------------------------------------------------------------------------
    /***** Button *****/
  /*****************************************************************************************************
  * 名称       ：FuncSel_BtnClick
  * 機能概要   ： 機能切り替え
  *****************************************************************************************************/
    private void FuncSel_BtnClick(object sender, MFuncPanel.BtnClickEventArgs e)
    {
      ScreenManager.Function tempFunc;
      tempFunc = e.NextFunc;
      // Passes the chosen function on unchanged with NullMode; the switch itself is left to
      // FuncStatus subscribers.
      OnFuncStatus(new ScreenManager.FuncStatusEventArgs(tempFunc,ScreenManager.RegistMode.NullMode));
   
    }

    /*****************************************************************************************************
    * 名称       ：OnFuncStatus
    * 機能概要   ：FuncStatusのイベントに値を返す
    *****************************************************************************************************/
    protected void OnFuncStatus(ScreenManager.FuncStatusEventArgs e)
    {
      // Does nothing when no subscriber is attached.
      if(funcStatusHandler != null){
        funcStatusHandler(this, e);
      }
    }

  /*****************************************************************************************************
  * 名称       ：RunPanel_BtnClick
  *****************************************************************************************************/
    private void RunPanel_BtnClick(object sender, RunBtnPanelW.BtnClickEventArgs e)
    {      
      // Every button goes to the station panel first. Afterwards only a Play click with a selected
      // station (index 0 or more) lights the play button here. The name compare is exact, spaces
      // included, matching the strings ReceiveShortcutKey builds.
      StationPanel.RunButtonClick(sender, e);
      if ((e.BtnName == " Play " )&&( StationPanel.StationPanel_SelectStation >= 0))
      {
            RunPanel.playBtnStatus = true;
            RunPanel.Invalidate();
      }
    }

    public event FuncStatusEventHandler FuncStatus
    {
      // Synchronized add and remove lock on this instance, so subscriptions from different threads
      // do not interleave.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        funcStatusHandler += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        funcStatusHandler -= value;
      }
    }
   
    /// <summary>
    /// Stretches the run strip to form width minus 18, and the station panel to the space between
    /// the margins plus the shadow. Example: an 800x600 form gives a run strip 782 wide and a
    /// station panel of 768+12 = 780 by 600-109-35 = 456.
    /// </summary>
    public void ParentForm_Resize(object sender, EventArgs e)
    {
      ParentForm.SuspendLayout();

      RunPanel.Width   = (ParentForm.Width - 18);

      int listH = ParentForm.Width - LEFTMARGIN - RIGHTMARGIN;    
        
      if(StationPanel != null){
        StationPanel.Size = new Size(listH+SHADOWWIDTH, ParentForm.Height - TOPMARGIN - BOTTOMMARGIN);
      }
      ParentForm.ResumeLayout();
    }
    private PanelID CurPanelID
    {
      get
      {
        return curPanelID;
      }
      set
      {
        curPanelID = value;
        // Only StationPanel activates the station panel; every other id clears ActiveF.
        switch(curPanelID){
          case PanelID.StationPanel:
            StationPanel.ActiveF         = true;
            break;
          default:
            StationPanel.ActiveF         = false;            
            break;
        }
      }
    }

    /// <summary>
    /// Stored on the station panel itself; this class keeps no copy.
    /// </summary>
    public bool PropertyDispF
    {
      get
      {
        return StationPanel.PropertyDispF;
      }
      set
      {
        StationPanel.PropertyDispF = value;
      }
    }
 
    /// <summary>
    /// Runs the status handling on the UI thread: when called from another thread it re-enters
    /// itself through Invoke, which waits until the UI thread has run it. Paused, Stopped and the
    /// two errors turn the play button off, while Playing and TrackChangePlaying turn it on. Most
    /// other cases reload program data for the selected station, update the waiting dialog and
    /// repaint the lower panel. Unlisted statuses are ignored.
    /// </summary>
    private void MLibV_WebStatusChangeEvent(NordaLio.MusicServer.Library.McVirtualMan.PlayStatus status)
    {
        // Raised on the playback threads; the panels are drawn on the UI thread only.
        if (RunPanel.InvokeRequired)
        {
            RunPanel.Invoke(new WebRadioVirtual.PPCollection_StatusChangeUpData(MLibV_WebStatusChangeEvent), new object[] { status });
            return;
        }
        switch (status)
        {
            case PlayStatus.ASXReadingEnd://更新終了通知
                StationPanel.WaitingDialogChk(status);
                break;
            case PlayStatus.AMSStop://ステーション情報データ更新通知
                StationPanel.WaitingDialogChk(status);
                // Program data is reloaded for whichever station index is currently selected.
                StationPanel.ResetProgramData(StationPanel.StationPanel_SelectStation);
                break;
            case PlayStatus.ASXReadingStart://初期化開始通知
                StationPanel.ResetProgramData(StationPanel.StationPanel_SelectStation);
                break;
            case PlayStatus.TrackChangePlaying://ステーション情報の変更チェック終了通知
                StationPanel.WaitingDialogChk(status);
                StationPanel.ResetProgramData(StationPanel.StationPanel_SelectStation);
                StationPanel.UpDateData();
                StationPanel.DownPanel.Invalidate();
                RunPanel.playBtnStatus = true;
                RunPanel.Invalidate();
                break;
            case PlayStatus.Playing://再生通知              
                StationPanel.WaitingDialogChk(status);
                RunPanel.playBtnStatus = true;
                RunPanel.Invalidate();
                StationPanel.DownPanel.Invalidate();
                break;
            case PlayStatus.Paused://一時停止通知
                RunPanel.playBtnStatus = false;                
                RunPanel.Invalidate();
                StationPanel.ResetProgramData(StationPanel.StationPanel_SelectStation);
                StationPanel.WaitingDialogChk(status);
                StationPanel.UpDateData();
                StationPanel.DownPanel.Invalidate();
                break;
            case PlayStatus.BufferingEnd://バッファリング完了通知
                StationPanel.ResetProgramData(StationPanel.StationPanel_SelectStation);
                StationPanel.WaitingDialogChk(status);
                StationPanel.UpDateData();
                StationPanel.DownPanel.Invalidate();
                break;
            case PlayStatus.Opening://再終了通知
                StationPanel.WaitingDialogChk(status);
                StationPanel.UpDateData();
                StationPanel.DownPanel.Invalidate();
                break;
            // Stopped and both error statuses share one path: play button off, program data reset,
            // dialog check, data update and repaint.
            case PlayStatus.Stopped://停止通知        
            case PlayStatus.ASXError://ステーション情報データ更新失敗
            case PlayStatus.WmfError://ステーション情報ののチェック失敗
                RunPanel.playBtnStatus = false;                
                RunPanel.Invalidate();
                StationPanel.ResetProgramData(StationPanel.StationPanel_SelectStation);
                StationPanel.WaitingDialogChk(status);
                StationPanel.UpDateData();
                StationPanel.DownPanel.Invalidate();
                break;
            case PlayStatus.Disconnect://エラー表示終了通知
                StationPanel.WaitingDialogChk(status);                
                break;
            case PlayStatus.Buffering:// 初期化バッファエラー
                StationPanel.WaitingDialogChk(status);
                StationPanel.ResetProgramData(StationPanel.StationPanel_SelectStation);
                break;
            case PlayStatus.Reconnect://更新中ダイアログ表示通知
                StationPanel.WaitingDialogChk(status);
                break;

            case PlayStatus.Closed:// goalがget通知
                StationPanel.ResetProgramData(StationPanel.StationPanel_SelectStation);
                StationPanel.UpDateData();
                StationPanel.DownPanel.Invalidate();
                break;
            case PlayStatus.TrackChange://再生状態情報通知
                StationPanel.ResetProgramData(StationPanel.StationPanel_SelectStation);
                StationPanel.UpDateData();
                StationPanel.DownPanel.Invalidate();
                break;

            default:
                break;
        }

    }
    /// <summary>
    /// Same thread handling as the status handler; the time is handed to the run strip unchanged.
    /// </summary>
    private void MLibV_WebPlayTimerEvent(long time)
    {
      if (RunPanel.InvokeRequired)
      {
        RunPanel.Invoke(new WebRadioVirtual.PPCollection_WebPlayTimerUpData(MLibV_WebPlayTimerEvent), new object[] { time });
        return;
      }
      RunPanel.Playtime = time;
    }  

    /// <summary>
    /// Feeds buffering into the same waiting-dialog check as the Buffering status, but without that
    /// case's program-data reset, and without switching threads itself.
    /// </summary>
    private void MLibV_WebBuffringEvent()
    {
      StationPanel.WaitingDialogChk(PlayStatus.Buffering);
    }
    private void StatioPanel_DataReset() 
    {
      StationPanel.ResetData();
    }
    /// <summary>
    /// Read straight from the station panel.
    /// </summary>
    public int LimitHeigt
    {
      get
      {
        return StationPanel.LimitHeigt;
      }
    }
   
    /// <summary>
    /// Ctrl state comes from e.Control. Ctrl+P, S, minus and plus replay run-strip clicks under the
    /// same button names, so they pass through RunPanel_BtnClick's station check. Ctrl+L raises
    /// FuncStatus for web radio in Back mode, Ctrl+M for the music library, and Ctrl+C copies
    /// station data. Delete is checked outside the Ctrl switch, so it works with or without Ctrl.
    /// </summary>
    public void ReceiveShortcutKey(bool controlKeyF, bool shiftKeyF, KeyEventArgs e)
    {
      if ( e.Control )
      {
        switch ( e.KeyCode )
        {
          case Keys.P:
            {                 
                  RunBtnPanelW.BtnClickEventArgs tempE;          
                  tempE = new RunBtnPanelW.BtnClickEventArgs(" Play ");
                  RunPanel_BtnClick(ParentForm,  tempE);
            }
            break;
          case Keys.L:
            {
               
                  ScreenManager.RegistMode mode;
                  mode = ScreenManager.RegistMode.Back;
                  OnFuncStatus( new ScreenManager.FuncStatusEventArgs( ScreenManager.Function.WebRadio, mode ) );
              
            }
            break;
          case Keys.M:
            {
                  ScreenManager.Function tempFunc;
                  tempFunc = ScreenManager.Function.MusicLib;
                  OnFuncStatus( new ScreenManager.FuncStatusEventArgs( tempFunc, ScreenManager.RegistMode.NullMode ) );
             
            }
            break;
          case Keys.S:
            RunBtnPanelW.BtnClickEventArgs tempE2 = new RunBtnPanelW.BtnClickEventArgs(" Stop ");
            RunPanel_BtnClick(ParentForm, tempE2);
            break;
          case Keys.OemMinus:
            RunBtnPanelW.BtnClickEventArgs tempE3 = new RunBtnPanelW.BtnClickEventArgs(" Prev ");
            RunPanel_BtnClick(ParentForm, tempE3);
            break;
          case Keys.Oemplus:
            RunBtnPanelW.BtnClickEventArgs tempE4 = new RunBtnPanelW.BtnClickEventArgs(" Next ");
            RunPanel_BtnClick(ParentForm, tempE4);
            break;
          case Keys.C:
            StationPanel.CopyData();
            break;
        }
      }
      if ( e.KeyCode == Keys.Delete )
      {
          StationPanel.Delete();
      }
    }

    /// <summary>
    /// Forwards the station panel's PropHideHeight.
    /// </summary>
    public int PropertyH
    {
      get
      {
        return StationPanel.PropHideHeight;
      }
    }

    private void StationPanel_SlidePanelEnter(object sender, EventArgs e)
    {
      if(StationPanel.ActiveF)
          return;
    }

  /*****************************************************************************************************
  * 名称       ：ParentForm_Deactivate
  * 機能概要   ：ドラッグ終了のお知らせ
  *****************************************************************************************************/
    private void ParentForm_Deactivate(object sender, EventArgs e)
  {
    // Form deactivation is handed straight to the station panel.
    StationPanel.ParentForm_Deactivate();
  }
      }
}
