/*
 * Shows a settings dialog with an on/off switch for automatic CDDB access and a button that clears
 * the CDDB cache. The constructor builds the parts from the "CDDBDlg.xml" resource through
 * MnPartsManager, fetches each part by name and sets its text. It reads the switch's starting
 * state from MnEnv.CDDBAutoAccess. All button clicks reach one handler that switches on the
 * button's Name. OK writes the switch state back to MnEnv and then closes; Cancel and Close close
 * without writing. The Resize, Paint, Activated and Deactivate handlers handle layout, the
 * shadowed background panel and the Close button colour.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
    /// <summary>グレースノート設定クラスの定義</summary>
    /// <remarks>
    /// グレースノート設定ダイアログのメインクラス。<br/>
    /// </remarks>
    public class CDDBSetting : NordaLio.MusicServer.Appli.NorvoLio.Screen.DialogScreen2
    {

        #region 変数定義

        /// <summary>デザイナ記述</summary>
        private System.ComponentModel.Container components = null;

        /// <summary>背景パネル</summary>
        private NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib.MnFrameShadow PanelBackGround;

        /// <summary>パーツマネージャ</summary>
        private NordaLio.MusicServer.Appli.NorvoLio.Common.MnPartsManager PartsMan;

        #region パーツ

        /// <summary>OKボタン</summary>
        private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton OKbtn;

        /// <summary>キャンセルボタン</summary>
        private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton Cancelbtn;

        /// <summary>閉じるボタン</summary>
        private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton Closebtn;

        /// <summary>キャッシュ消去ボタン</summary>
        private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton ClearCachebtn;

        /// <summary>利用設定ON/OFFボタン</summary>
        private NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnOnOffButton Connectbtn;

        #endregion //パーツ

        /// <summary>親デバイス</summary>
        private NordaLio.MusicServer.Library.McVirtualMan.VirtualPCManager PCMan;

        #endregion //変数定義

        #region 関数定義

        /// 表示系処理

        /// <summary>コンストラクター</summary>
        /// <remarks>
        /// ダイアログの初期化を行う。<br/>
        /// </remarks>
        public CDDBSetting(NordaLio.MusicServer.Library.McVirtualMan.VirtualPCManager pcman)
        {
            // InitializeComponent runs first, so the 272x182 client size and the Paint handler
            // exist before any parts are built or laid out.
            InitializeComponent();
            //
            PCMan = pcman;

            //メインフォント設定（フォルダ名用）
            System.Drawing.FontFamily FontFamilyArial = new System.Drawing.FontFamily("Arial");
            // The form font is 14-pixel Arial, and the Resize handler measures Connectbtn's text
            // with this.Font, so changing it changes the switch's height.
            Font = new System.Drawing.Font(FontFamilyArial, 14.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);


            // XML読み取り
            System.IO.Stream XmlStream;
            try
            {
                // The stream is closed right after the parts manager is built from it, and parts
                // are then fetched by the names in the "CDDBSetting" section.
                XmlStream = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetXml("CDDBDlg.xml");
                PartsMan = new NordaLio.MusicServer.Appli.NorvoLio.Common.MnPartsManager(this, XmlStream, "CDDBSetting");
                XmlStream.Close();
            }
            catch
            {
                System.Diagnostics.Trace.WriteLine("XMLファイルのOPENに失敗");
            }
            // StaticDataMake runs once here and builds the background panel that SettingCD_Paint
            // draws on every paint.
            StaticDataMake();

            //各部品の初期化
            //Bodyパーツのメッセージ初期化
            OKbtn = (NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton)PartsMan.GetPartsObj("CDDBOK");
            // The part names fetched here ("CDDBOK", "CDDBCancel", "CDDBClose", "CDDBCacheClear")
            // are the same strings that Btn_MnButtonClickEvent switches on.
            OKbtn.ButtonName = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetString("Dlg_OK");

            //Bodyパーツのメッセージ初期化
            Cancelbtn = (NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton)PartsMan.GetPartsObj("CDDBCancel");
            Cancelbtn.ButtonName = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetString("Dlg_Cancel");

            //Bodyパーツのメッセージ初期化
            Closebtn = (NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton)PartsMan.GetPartsObj("CDDBClose");
            Closebtn.BackColor = NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.DLG_BARCOLOR_LGRAY;

            //Bodyパーツのメッセージ初期化
            ClearCachebtn = (NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton)PartsMan.GetPartsObj("CDDBCacheClear");
            ClearCachebtn.ButtonName = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetString("CDDB_CacheClear");

            //Bodyパーツのメッセージ初期化
            Connectbtn = (NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnOnOffButton)PartsMan.GetPartsObj("Connect");
            // OffText and OnText get the same string, so the label stays the same in both states
            // and only the on/off state shows the choice.
            Connectbtn.OffText = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetString("CDDB_Connect");
            Connectbtn.OnText = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetString("CDDB_Connect");
            Connectbtn.BackColor = NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.BACK_COLOR_BULE;
            this.Controls.Add(Connectbtn);
            // BackDraw sends the switch's background painting to Connectbtn_BackDraw, which fills
            // the blue area behind it.
            Connectbtn.BackDraw += new NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnOnOffButton.BackDrawEventHandler(Connectbtn_BackDraw);


            //ボタンクリックイベントの登録
            PartsMan.MnButtonClick += new System.EventHandler(Btn_MnButtonClickEvent);

            //初期ステータスのセット
            MnEnv mnenv = new MnEnv();
            // The starting state comes from the stored setting and is written back only when OK is
            // pressed.
            if ( mnenv.CDDBAutoAccess == true )
            {
                Connectbtn.CheckStatus = NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnOnOffButton.BtnStatus.On;
            }
            else
            {
                Connectbtn.CheckStatus = NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnOnOffButton.BtnStatus.Off;
            }

            // タイトル部分用のタイル画像
            System.Drawing.Image UtilImg = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetPicture("dialog_bar_e_png");
            // Two 150-wide, 22-high clips are cut from the same bar image, one taken at 120 and
            // the other at 96.
            Tileimg = NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib.MnPaintLib.CreateClipImage(UtilImg, 360, 120, 150, 22);
            TileimgA = NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib.MnPaintLib.CreateClipImage(UtilImg, 360, 96, 150, 22);

            String buf = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetString("Gracenote_CDDB_Width");
            // Convert.ToInt16 throws on a resource string that is not numeric or lies outside
            // -32768..32767.
            TitleW = System.Convert.ToInt16(buf);


            // タブインデックスの振り分け
            int iTab = 0;
            // The tab order is the switch (0), clear cache (1), OK (2), Cancel (3) and Close (4).
            Connectbtn.TabIndex = iTab;
            ++iTab;
            ClearCachebtn.TabIndex = iTab;
            ++iTab;
            OKbtn.TabIndex = iTab;
            ++iTab;
            Cancelbtn.TabIndex = iTab;
            ++iTab;
            Closebtn.TabIndex = iTab;
            ++iTab;
            // From here on the Cancelbtn field refers to the Close button object; the tab indices
            // set above stay on each object.
            Cancelbtn = Closebtn;


            // Close
            this.Activated += new EventHandler(CDDBSetting_Activated);
            this.Deactivate += new EventHandler(CDDBSetting_Deactivate);

            // Each resize recomputes the switch's size and the clear-cache button's position.
            this.Resize += new EventHandler(CDDBSetting_Resize);
        }


        /// <summary>オーバーライドされた Dispose()</summary>
        /// <remarks>
        /// クリーンアップを行う。<br/>
        /// </remarks>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base class then does its own
            // cleanup.
            if (disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナ生成コード

        /// <summary>デザイナ サポートに必要なメソッドです。</summary>
        /// <remarks>
        /// デザイナ サポートに必要なメソッドです。<br/>
        /// このメソッドの内容をコード エディタで変更しないでください。<br/>
        /// </remarks>
        private void InitializeComponent()
        {
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(272, 182);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetString("CDRip_Menu_CDDBSet");
            this.Text = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetString("CDRip_Menu_CDDBSet");
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SettingCD_Paint);
        }

        #endregion //Windows フォーム デザイナ生成コード


        /// <summary>静的データ作成</summary>
        /// <remarks>
        /// あらかじめ、静的データを生成し、処理高速化する。<br/>
        /// </remarks>
        protected override void StaticDataMake()
        {
            // The base data is built first, then this dialog's background panel.
            base.StaticDataMake();

            // 背景用
            {
                Image UtilImg1 = NordaLio.MusicServer.Appli.NorvoLio.Resource.MnResource.GetPicture("tripartition_png");
                Image ClipImg1 = NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib.MnPaintLib.CreateClipImage(UtilImg1, 0, 64, 26, 26);
                // With the 272x182 client area, the panel rectangle spans x 11 to 261 and y 33 to
                // 137, which leaves an 11-pixel margin on the left and right.
                Rectangle drawrect = new Rectangle(11, 33, 250, 104);
                PanelBackGround = new NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib.MnFrameShadow(ClipImg1, 8, drawrect);
            }
        }


        /// <summary>ペイント関数</summary>
        /// <remarks>
        /// Paint時の処理。<br/>
        /// </remarks>
        private void SettingCD_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // 背景
            PanelBackGround.ShadowFillPaint(e.Graphics);

        }//SettingCD_Paint()


        /// <summary>ボタンクリック時の処理</summary>
        /// <remarks>
        /// パーツマネージャからコールされるボタンのクリック処理。<br/>
        /// </remarks>
        private void Btn_MnButtonClickEvent(object sender, System.EventArgs e)
        {
            // Buttons are told apart by their Name string, so renaming a part in the XML needs a
            // matching case here.
            switch (((NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnButton)sender).Name)
            {
                #region CDDB Dlg
                // X
                case "CDDBOK":
                    // DialogResult is set before the setting is written and the form closes, so
                    // the caller sees OK.
                    this.DialogResult = DialogResult.OK;
                    WriteSetting();
                    this.Close();
                    break;
                case "CDDBCancel":
                // Cancel and Close share one path that never calls WriteSetting, so any switch
                // change is dropped.
                case "CDDBClose":
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                    break;
                #endregion //CDDB Dlg
                #region CDDBメニューの操作
                // キャッシュの削除
                case "CDDBCacheClear":
                    CDDBCache CacheWindow;
                    DialogResult ret;
                    // A confirmation dialog runs modally, and the cache is cleared through PCMan
                    // only if it returns OK; the settings dialog stays open either way.
                    CacheWindow = new CDDBCache();
                    ret = CacheWindow.ShowDialog();
                    if (DialogResult.OK == ret)
                    {
                        PCMan.CDDBCacheClear();
                    }
                    break;
                #endregion //CDDBメニューの操作
            }//switch
        }


        /// <summary>書き込み設定</summary>
        /// <remarks>
        /// CDDB自動接続の設定を書き込む。<br/>
        /// </remarks>
        private void WriteSetting()
        {
            // The switch state is stored through a new MnEnv, in the same way the constructor read
            // it.
            MnEnv mnenv = new MnEnv();
            if (Connectbtn.CheckStatus == NordaLio.MusicServer.Appli.NorvoLio.MnControl.MnOnOffButton.BtnStatus.On)
            {
                mnenv.CDDBAutoAccess = true;

            }
            else
            {
                mnenv.CDDBAutoAccess = false;
            }
        }//WriteSetting()


        /// <summary>Activate時の処理</summary>
        /// <remarks>
        /// アクティブ時に閉じるボタンの色を戻す処理。<br/>
        /// </remarks>
        private void CDDBSetting_Activated(object sender, EventArgs e)
        {
            // Invalidate repaints the form after the Close button gets back its active colour.
            Closebtn.BackColor = NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.DLG_BARCOLOR_LGRAY;
            Invalidate();
        }


        /// <summary>Deactivate時の処理</summary>
        /// <remarks>
        /// 非アクティブ時にグレー色にする処理。<br/>
        /// </remarks>
        private void CDDBSetting_Deactivate(object sender, EventArgs e)
        {
            // A darker grey marks the dialog as inactive, and Invalidate repaints it.
            Closebtn.BackColor = NordaLio.MusicServer.Appli.NorvoLio.Common.ColDef.DLG_BARCOLOR_LGRAYD;
            Invalidate();
        }


        /// <summary>Resize反映</summary>
        /// <remarks>
        /// CDDB利用設定ボタンのサイズとCDDBキャッシュ消去ボタンの位置を更新。<br/>
        /// </remarks>
        private void CDDBSetting_Resize(object sender, EventArgs e)
        {
            #region 設定ボタン

            // The text is measured with a width limit of 210, so a label that wraps gives a taller
            // height, while the width stays at 230.
            Graphics g = Graphics.FromHwnd(this.Handle);
            SizeF strSize = g.MeasureString(Connectbtn.OnText,
                                            this.Font,
                                            new SizeF(210f, this.Height));
            Connectbtn.StringDistance = 18;
            // The switch's height follows the measured text, and StringDistance is set to 18
            // before the size changes.
            Connectbtn.Size =  new System.Drawing.Size(230, (int)strSize.Height);
            #endregion

            #region CDDBキャッシュクリアボタン

            // The clear-cache button sits at a fixed distance from the bottom-right corner; for a
            // 272x182 form and a 100x30 button it lands at x = 272 - 123 = 149 and y = 182 - 87 =
            // 95.
            ClearCachebtn.Location = new System.Drawing.Point(
                                         this.Width - (ClearCachebtn.Width + 23),
                                         this.Height - (ClearCachebtn.Height + 57));
            #endregion
        }

        /// <summary>コントロールの背景描画イベントハンドラ</summary>
        /// <remarks>
        /// ボタンの位置とサイズに合わせて青色の背景を描画する<br/>
        /// </remarks>
        private void Connectbtn_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // The blue fill is drawn at the switch's current location and size, with the form's
            // Height passed along, so it follows any move done in the Resize handler.
            System.Drawing.Point point = new System.Drawing.Point(Connectbtn.Location.X,
                                                                   Connectbtn.Location.Y);
            CntrlBlueBackDraw(point, Connectbtn.Size, e.Graphics, Height);
        }

        #endregion //関数定義


    }//CDDBSetting
}//Dialog
