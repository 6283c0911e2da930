/*
 * Shows a function bar with music-library, web-radio and back buttons laid out from the "MFunc"
 * section of Launcher.xml, drawn over a tiled background strip. A static constructor cuts the
 * background image from a resource picture once for all instances. Each instance builds an
 * MnImageLine from that image and rebuilds it on every resize so it spans the current width.
 * Clicks reach one handler through the parts manager, which maps the button Name to a
 * ScreenManager.Function and raises BtnClick. The Function property lets the caller mark the
 * active function by highlighting its button.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using NordaLio.MusicServer.Appli.NorvoLio;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.NorvoLio.PanelCommon
{
    public class MFuncPanel : System.Windows.Forms.Panel
    {
        //****************************************************************
        // Private Members
        //****************************************************************
        private MnPartsManager PartsMan;

        private MnButton        MusicLibBtn;
        private MnButton        WebRadioBtn;
        private MnButton        BackBtn;

        private ToolTip         ScreenTool;

        private MnImageLine     BackBar;

        private static Image    BackImage;
        private static int      BackImageH;
        private static int      BackImageW;

        //============================================================
        // Constructor
        //============================================================
        static MFuncPanel()
        {
            // Runs once per type, so every panel shares the same clipped BackImage; its height
            // sets the height of the background strip.
            Image ResImage = MnResource.GetPicture("backgorund_png");

            BackImage = MnPaintLib.CreateClipImage(
                ResImage,
                96, 192, 16, 36);
            
            BackImageH = BackImage.Height;
            BackImageW = BackImage.Width;
        }

        public MFuncPanel()
        {
            // These three styles make all painting go through OnPaint into an off-screen buffer,
            // which avoids flicker when the background strip is redrawn.
            SetStyle(ControlStyles.AllPaintingInWmPaint,true);
            SetStyle(ControlStyles.UserPaint,true);
            SetStyle(ControlStyles.DoubleBuffer,true);

            //////////////////////
            // Background Make
            //////////////////////
            BackGroundMake();

            try 
            {
                //Open XML File,Make MnPartsManager class
                Stream xmlStrm = MnResource.GetXml("Launcher.xml");
                PartsMan = new MnPartsManager(this as Control, xmlStrm, "MFunc");
                xmlStrm.Close();
            }
            catch 
            {
                Trace.WriteLine("XMLファイルのOPENに失敗");
            }

            MusicLibBtn = PartsMan.GetPartsObj("FuncLib") as MnButton;
            WebRadioBtn = PartsMan.GetPartsObj("FuncRadio") as MnButton;
            BackBtn = PartsMan.GetPartsObj("MBack") as MnButton;

            // One subscription on the parts manager replaces per-button wiring; the handler tells
            // buttons apart by the sender's Name.
            PartsMan.MnButtonClick += new EventHandler(Btn_MnButtonClickEvent);

            // Tab navigation skips the three buttons.
            MusicLibBtn.TabStop = false;
            WebRadioBtn.TabStop = false;
            BackBtn.TabStop = false;

            //ScreenToolの設定
            ScreenTool = new ToolTip();

            // A single ToolTip instance holds the text for all three buttons, each text read from
            // the string resources.
            ScreenTool.SetToolTip(
                this.MusicLibBtn,
                MnResource.GetString("Tool_MusicLib"));

            ScreenTool.SetToolTip(
                this.WebRadioBtn,
                MnResource.GetString("Tool_WebRadio"));

            ScreenTool.SetToolTip(
                this.BackBtn,
                MnResource.GetString("Tool_Back"));
        }

        //*********************************
        //	オーバーライドメソッド
        //*********************************
        protected override void OnPaint( PaintEventArgs e )
        {
            // The strip is painted before base.OnPaint, which raises the Paint event, so anything
            // drawn by Paint handlers lands on top of it.
            BackBar.LinePaint(e);
            base.OnPaint (e);
        }

        //Background Makeメソッド
        private void BackGroundMake()
        {
            // Uses the panel's width at call time; during construction that is the default size,
            // which is why OnResize calls this again.
            Rectangle rectBack = new Rectangle(0,0,this.Width,MFuncPanel.BackImageH);
            
            //背景の設定
            BackBar = new MnImageLine(
                MFuncPanel.BackImage,
                new Size(4, MFuncPanel.BackImageH),
                rectBack,
                MnImageLine .DrawDirection.Horizon);
        }

        //*********************************
        //サイズ変更イベントで発生する
        //*********************************
        protected override void OnResize(EventArgs e)
        {
            // Rebuilt on each resize so the strip's rectangle matches the new width; the old
            // MnImageLine is simply replaced.
            BackGroundMake();
            base.OnResize(e);
        }

        //*********************************
        //InitアイコンMnButtonクリアイベント
        //*********************************
        private void Btn_MnButtonClickEvent(object sender,EventArgs e)
        {
            ScreenManager.Function nextFunc = ScreenManager.Function.NoFunc;

            switch(((MnButton)sender).Name)
            {
                case "FuncLib":
                    nextFunc = ScreenManager.Function.MusicLib;
                    break;
                case "FuncRadio":
                    nextFunc = ScreenManager.Function.WebRadio ;
                    break;
                case "MBack":
                    nextFunc = ScreenManager.Function.Back;
                    break;
            }

            // Any other Name leaves NoFunc and raises nothing.
            if( nextFunc != ScreenManager.Function.NoFunc )
            {
                OnBtnClick(new BtnClickEventArgs(nextFunc));
            }
        }

        //============================================================
        // デリゲート/イベント
        //============================================================
        //デリゲートの定義
        public delegate void BtnClickEventHandler(object sender,BtnClickEventArgs e);

        //お知らせイベントの定義
        public event BtnClickEventHandler BtnClick;
		
        /// <summary>
        /// Carries the function chosen by a click; a click on "FuncRadio" arrives as NextFunc ==
        /// WebRadio.
        /// </summary>
        public class BtnClickEventArgs : EventArgs 
        {
            private ScreenManager.Function nextFunc;

            public BtnClickEventArgs(ScreenManager.Function func)
            {
                NextFunc = func;
            }

            public ScreenManager.Function NextFunc
            {
                get{return nextFunc;}
                set{nextFunc = value ;}
            }
        }

        protected void OnBtnClick(BtnClickEventArgs e)
        {
            // The null check skips raising when nobody has subscribed.
            if (BtnClick != null) BtnClick(this,e);
        }   

        //============================================================
        // プロパティ
        //============================================================
        //選択中の機能のボタンをハイライトする
        public ScreenManager.Function Function
        {
            get{return func;}
            set
            {
                func = value;
                // Only MusicLib highlights the library button; every other value, including Back
                // or NoFunc, highlights the web-radio button. For example setting WebRadio gives
                // library Normal, radio High. BackBtn's status is never changed here.
                if(func == ScreenManager.Function.MusicLib )
                {
                    this.MusicLibBtn.ButtonStatus = MnButton.BtnStatus.High;
                    this.WebRadioBtn.ButtonStatus = MnButton.BtnStatus.Normal;
                }
                else
                {
                    this.MusicLibBtn.ButtonStatus = MnButton.BtnStatus.Normal;
                    this.WebRadioBtn.ButtonStatus = MnButton.BtnStatus.High;
                }
            }
        }
        /// <summary>
        /// Holds the last value assigned through Function; the getter returns it without reading
        /// the buttons.
        /// </summary>
        private ScreenManager.Function func;
    }
}
