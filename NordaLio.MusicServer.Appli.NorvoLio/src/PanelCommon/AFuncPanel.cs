/*
 * Shows a panel with three buttons laid out from the "AFunc" section of the Launcher.xml resource,
 * and turns a click on any of them into a BtnClick event carrying the ScreenManager.Function to
 * switch to. The constructor builds an MnPartsManager over the XML, looks the buttons up by id and
 * wires each click to one shared handler. That handler maps the clicked button's Name to CDRip,
 * FileImport or Back and passes it through OnBtnClick to subscribers.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using NordaLio.MusicServer.Appli.NorvoLio;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.NorvoLio.PanelCommon
{
    public class AFuncPanel : System.Windows.Forms.Panel
    {
        private MnPartsManager PartsMan;

        private MnButton    CDRipBtn;
        private MnButton    FileBtn;
        private MnButton    BackBtn;

        public AFuncPanel()
        {
            try 
            {
                //Open XML File,Make MnPartsManager class
                Stream xmlStrm = MnResource.GetXml("Launcher.xml");
                // The parts manager gets this panel as its parent control and the section name
                // "AFunc"; the stream is closed right after, so anything read from it happens
                // during construction.
                PartsMan = new MnPartsManager(this as Control, xmlStrm, "AFunc");
                xmlStrm.Close();
            }
            catch 
            {
                Trace.WriteLine("XMLファイルのOPENに失敗");
            }

            // The ids looked up here are the same strings the click handler switches on, so
            // renaming one in the XML means changing both places.
            CDRipBtn = PartsMan.GetPartsObj("FuncCD") as MnButton;
            FileBtn = PartsMan.GetPartsObj("FuncFile") as MnButton;
            BackBtn = PartsMan.GetPartsObj("ABack") as MnButton;

            // All three buttons share one handler, which tells them apart by the sender's Name.
            CDRipBtn.MnButtonClickEvent += new EventHandler(Btn_MnButtonClickEvent);
            FileBtn.MnButtonClickEvent += new EventHandler(Btn_MnButtonClickEvent);
            BackBtn.MnButtonClickEvent += new EventHandler(Btn_MnButtonClickEvent);
        }

        //*********************************
        //	オーバーライドメソッド
        //*********************************
        protected override void OnPaint( PaintEventArgs e )
        {
            base.OnPaint (e);
        }

        //*********************************
        //サイズ変更イベントで発生する
        //*********************************
        protected override void OnResize(EventArgs e)
        {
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
                case "FuncCD":
                    nextFunc = ScreenManager.Function.CDRip;
                    break;
                case "FuncFile":
                    nextFunc = ScreenManager.Function.FileImport;
                    break;
                case "ABack":
                    nextFunc = ScreenManager.Function.Back;
                    break;
            }

            // A sender whose Name matches none of the cases leaves NoFunc, and no event is raised.
            if(nextFunc != ScreenManager.Function.NoFunc)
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
        /// Carries the screen function chosen by a click to BtnClick subscribers; for example a
        /// click on "FuncFile" arrives as NextFunc == FileImport.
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
            // With no subscribers BtnClick is null, so the check keeps a click from throwing.
            if (BtnClick != null) BtnClick(this,e);
        }   
    }
}
