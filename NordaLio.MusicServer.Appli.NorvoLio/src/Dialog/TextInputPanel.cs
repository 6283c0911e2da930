/*
 * Shows a single-line text box on a blue, double-buffered panel, framed by an image border cut
 * from a shared resource picture. The static constructor prepares the border image and its size
 * once for every instance. StaticDataMake then sizes the border and text box from the panel width,
 * both at construction and on every resize. OnPaint lets BackDraw subscribers paint the background
 * before the border is drawn over it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	/// <summary>
	/// TextInputPanel の概要の説明です。
	/// </summary>
	public class TextInputPanel : Panel
	{
        /// <summary>
        /// Border drawn behind the text box; StaticDataMake replaces it with a new object whenever
        /// the panel is resized, rather than changing it.
        /// </summary>
        MnImageLine TextBoxBack; //TextBox書き
        public MnTextBox TextBox;  //テキストボックス
        /// <summary>
        /// The border image and its size are static and are set by the static constructor before
        /// any instance exists, so StaticDataMake can use them from the first constructor call.
        /// </summary>
        static Image BoxImage;  //背景
        static private int BoxH;  //リストの外枠用の高さ
        static private int BoxW;  //リストの外枠用の幅

        public TextInputPanel()
		{

            //ダブルバッファリングを有効に
            SetStyle(ControlStyles.AllPaintingInWmPaint,true);
            SetStyle(ControlStyles.UserPaint,true);
            SetStyle(ControlStyles.DoubleBuffer,true);

            this.BackColor = ColDef.BACK_COLOR_BULE;  //背景青

            TextBox = new MnTextBox();
            TextBox.Size = new Size(this.Width - 54,17);
            TextBox.BackColor = Color.White;
            TextBox.Location = new Point(24,26);
            TextBox.TextAlign = HorizontalAlignment.Left; //左詰め
            TextBox.TabStop = false;//Tabキーでのフォーカスを不可に設定する

            this.Controls.Add(TextBox);

            //フォントを設定する
            FontFamily ff = new FontFamily("Arial");
            this.Font = new Font(ff, 14,FontStyle.Regular, GraphicsUnit.Pixel);
            TextBox.Font = this.Font;

            StaticDataMake();//静的なデータを作っておく
		}


        /// <summary>
        /// Paints in layers: first BackDraw subscribers, then the border, then base painting.
        /// Reversing the first two would let the background cover the border.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            OnBackDraw(e);

            TextBoxBack.LinePaint(e);

            base.OnPaint (e);
        }

        protected override void OnResize(EventArgs e)
        {
            StaticDataMake(); //静的なデータを再作成する

            base.OnResize (e);
        }

        //----------------------------------------------------------//
        //　機能　　：背景描画時に発行するイベント
        //　作成日　：2006/3/3
        //----------------------------------------------------------//
        public delegate void BackDrawEventHandler(object sender , PaintEventArgs e);
        public event BackDrawEventHandler BackDraw;
        protected void OnBackDraw(PaintEventArgs e)
        {
            if (BackDraw != null)
            {
                BackDraw(this , e);
            }
        }

        private void StaticDataMake()
        {
            // Example: a 300-pixel-wide panel gives a border rectangle at (22,17) that is 256
            // wide. With a 26-pixel border clip, each stretched piece is (26-2)/3 = 8 wide. If
            // DrawRect matches that rectangle, the text box sits at (25,20) and is 246 wide.
            Rectangle BorderRect = new Rectangle(22,17,this.Width - 44,BoxH);
            TextBoxBack = new MnImageLine(BoxImage,new Size((BoxW-2)/3,BoxH),
                BorderRect,MnImageLine.DrawDirection.Horizon);

            //これにより、枠線はインサートボックスの下側になってもエラーが出ない。
            TextBox.Location = new Point(TextBoxBack.DrawRect.X +3,TextBoxBack.DrawRect.Top +3);
            TextBox.Size = new Size(this.Width - 54,17);
            TextBox.BaseTextBoxSize = new Size(this.Width - 54,17);
        }

        //リストの外枠用の変数--------------------------------
        static TextInputPanel()
        {
            Image tripartitionImg = MnResource.GetPicture("tripartition_png");
            BoxImage = MnPaintLib.CreateClipImage(tripartitionImg,80,0,26,24); //画像切り出しおよび目的の画像を作成
            BoxH = BoxImage.Height;  //画像の高さ
            BoxW = BoxImage.Width;  //画像の幅
        }
    }
}
