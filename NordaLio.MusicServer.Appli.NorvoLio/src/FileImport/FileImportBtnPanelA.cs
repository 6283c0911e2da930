/*
 * Shows a panel with two buttons whose layout comes from the "BtnPanelA" section of an embedded
 * XML resource, and passes their clicks on as one BtnClick event that carries the clicked button's
 * name. The constructor builds the parts manager, takes the two buttons from it, and wires up
 * their background drawing and the shared click handler. OnResize places the buttons. OnPaint then
 * draws a caption under each one, using those positions. Each button's BackDraw handler repaints
 * the panel's white backing behind that button, so the button blends into the panel.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Drawing;

using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;

namespace NordaLio.MusicServer.Appli.NorvoLio.FileImport{
    public class FileImportBtnPanelA:Panel{
        //ﾊﾟｰﾂﾏﾈｰｼﾞｬｰ
        private MnPartsManager PartsMan;

        private ToolTip ScreenTool; // ツール

        //ﾊﾟﾈｪﾙを生成するもの：ﾚｷﾞｽﾄﾘに登録ﾎﾞﾀﾝ
        public MnButton registBtn;

        //ﾊﾟﾈﾙを生成するもの：登録解除ﾎﾞﾀﾝ
        public MnButton unregistBtn;

        public FileImportBtnPanelA(){
            // These three styles make the panel paint itself into an off-screen buffer during
            // WM_PAINT, which cuts flicker when the panel and its buttons are redrawn.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);

            try{
                Stream xmlStream = MnResource.GetXml("FileImport2.xml");
                PartsMan = new MnPartsManager(this, xmlStream, "BtnPanelA");
                xmlStream.Close();
            } catch{
                Trace.WriteLine("XMLファイルのOPENに失敗");
            }
            //ﾊﾟｰﾂﾏﾈｰｼﾞｬｰ登録
            registBtn = (MnButton) PartsMan.GetPartsObj("regist");
            unregistBtn = (MnButton) PartsMan.GetPartsObj("unregist");

            //↓ﾎﾞﾀﾝは常に表示する
            unregistBtn.Visible = true;
            registBtn.Visible = true;

            //↓Buttonの背景書き換えイベント貼り付け
            registBtn.BackDraw +=
                new MnButton.BackDrawEventHandler(registBtn_BackDraw);
            unregistBtn.BackDraw +=
                new MnButton.BackDrawEventHandler(unregistBtn_BackDraw);

            //Button share
            PartsMan.MnButtonClick +=
                new EventHandler(PartsMan_MnButtonClick);


            //Settingの為にtabstopをfalse
            registBtn.TabStop = false;
            unregistBtn.TabStop = false;

            // The tooltip texts come from resource strings, so they follow the resource language.
            ScreenTool = new ToolTip();
            ScreenTool.SetToolTip(registBtn, MnResource.GetString("Tool_RegsterBtn"));
            ScreenTool.SetToolTip(unregistBtn, MnResource.GetString("Tool_RemoveBtn"));

        }

        protected override void OnPaint(PaintEventArgs e){

            //-----文字列
            FontFamily family = new FontFamily("Arial");
            Font font = new Font(family, 14, FontStyle.Regular, GraphicsUnit.Pixel);
            Brush brh = new SolidBrush(ColDef.SETTINGINFO_STRING_BRACK);
            // Passes the panel's Location, which is in parent coordinates, together with its Size.
            // This is the same coordinate space the BackDraw handlers use.
            WhitePlaneScreen.CntrlWhiteBackDraw(Location, Size, e.Graphics);

            // The captions depend only on registBtn being visible, and the constructor makes both
            // buttons visible.
            if(registBtn.Visible){
                //登録ﾎﾞﾀﾝ下の文字列ﾁｪｯｸ表示
                String registText = MnResource.GetString("FileAuto_RegsterBtn_small");
                e.Graphics.MeasureString(registText, font, new SizeF(Width, Height));
                //文字列を書く位置の調整
                String bMoveX = MnResource.GetString("Register_LocationX");
                // The X offset comes from a resource string through Convert.ToInt16, so the string
                // must hold a whole number that fits in a short, or painting throws. The caption
                // box starts 1 pixel below the button's bottom edge and is 27 pixels tall.
                int moveBX = Convert.ToInt16(bMoveX);
                e.Graphics.DrawString(registText, font, brh, new RectangleF(moveBX, registBtn.Location.Y + registBtn.Height + 1, Width, 27));


                //登録解除ﾎﾞﾀﾝ下の文字列ﾁｪｯｸ表示
                String removeText = MnResource.GetString("FileAuto_RemoveBtn_small");
                e.Graphics.MeasureString(removeText, font, new SizeF(Width, Height));
                //文字列を書く位置の調整
                String c_moveX = MnResource.GetString("Remove_LocationX");
                int moveCX = Convert.ToInt16(c_moveX);
                e.Graphics.DrawString(removeText, font, brh, new RectangleF(moveCX, unregistBtn.Location.Y + unregistBtn.Height + 1, Width, 27));

            }
            base.OnPaint(e);

        }

        protected override void OnResize(EventArgs e){

            //Buttonの場所

            //上ﾀﾞｯｼｭﾎﾞｯｸｽ内の場所
            registBtn.Location = new Point((Width - registBtn.Width)/2 - 5, 28);
            // The X position is centred on registBtn.Width, so this button lines up with
            // registBtn. Its Y is registBtn.Bottom + 32, so a 60-tall registBtn at Y 28 puts this
            // button at Y 120.
            unregistBtn.Location = new Point((Width - registBtn.Width)/2 - 5, registBtn.Bottom + 50 - 18);

            base.OnResize(e);

        }

        private void PartsMan_MnButtonClick(object sender, EventArgs e){
            // The sender's Name, "regist" or "unregist", becomes the value that subscribers use to
            // tell the buttons apart.
            OnBtnClick(new RunBtnPanel.BtnClickEventArgs(((MnButton) sender).Name));
        }

        protected void OnBtnClick(RunBtnPanel.BtnClickEventArgs e){
            if(BtnClick != null){
                BtnClick(this, e);
            }
        }

        public delegate void BtnClickEventHandler(object sender, RunBtnPanel.BtnClickEventArgs e);

        // Defining the instance of the event
        public event BtnClickEventHandler BtnClick;

        private void registBtn_BackDraw(object sender, PaintEventArgs e){
            Point loc = Location;
            // Adds the panel's Location to the button's offset to get the button's position in
            // parent coordinates. For example, a panel at (10,20) and a button at (55,28) give
            // (65,48), so the backing drawn here matches the panel's backing at that spot.
            Point panelloc = new Point(loc.X + registBtn.Location.X, Location.Y + registBtn.Location.Y);
            WhitePlaneScreen.CntrlWhiteBackDraw(panelloc, registBtn.Size, e.Graphics);
        }

        private void unregistBtn_BackDraw(object sender, PaintEventArgs e){
            Point loc = Location;
            Point panelloc = new Point(loc.X + unregistBtn.Location.X, Location.Y + unregistBtn.Location.Y);
            WhitePlaneScreen.CntrlWhiteBackDraw(panelloc, unregistBtn.Size, e.Graphics);
        }

    }
}
