/*
 * A Windows Forms control that draws one string at a settable offset, cutting it off with an
 * ellipsis when it does not fit. Each paint first raises BackDraw so that subscribers can draw
 * underneath the text. On each mouse move it measures the string and turns on a tooltip with the
 * full text only when the text is wider than the control less 16 pixels. The text, brush, font and
 * offset are public fields, so setting them does not repaint the control by itself.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
	/// <summary>
	/// DrawString の概要の説明です。
	/// </summary>
	public class MnDrawString : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary> 描画するテキスト </summary>
		public string              Stringtext = null;
		/// <summary> ツールチップ </summary>
		private ToolTip            StringToolTip;
		/// <summary> 文字の描画色 </summary>
		public System.Drawing.Brush WriteBrush = null;
		/// <summary> 文字を描画するフォント </summary>
		public System.Drawing.Font  WriteFont = null;
		/// <summary> 文字を描画する位置 </summary>
		public System.Drawing.Point StringPointt = new Point(0,0);

		/// <summary> コンストラクタ </summary>
		public MnDrawString()
		{
			// この呼び出しはデザイナで必要です。
			InitializeComponent();

			// 画面描画のスタイルを変更
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			// Together with DoubleBuffer, this lets OnPaint draw the whole control in one buffered
			// pass without flicker.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);

			// The control never takes keyboard focus.
			this.SetStyle(ControlStyles.Selectable, false);

			Stringtext = "";
			StringToolTip = new ToolTip();
			// The control starts at zero size and shows nothing until a parent sizes it.
			this.Size = new System.Drawing.Size(0, 0);
			WriteBrush = new SolidBrush(System.Drawing.Color.Black);
			// This copies the Font the control has now, so a later change to Font does not update
			// WriteFont.
			WriteFont = Font;
		}

		/// <summary> 使用されているリソースに後処理を行います。</summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナで生成されたコード 
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

        /// <summary> 再描画 </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			// 背景描画
			OnBackDraw(pe);

			// 文字を描画
			var mStringFromat = new StringFormat();
			mStringFromat.Trimming = StringTrimming.EllipsisCharacter;
			// The layout box starts at StringPointt and spans the full control size, and
			// EllipsisCharacter ends any overflowing text with an ellipsis.
			pe.Graphics.DrawString(Stringtext, WriteFont, WriteBrush,new Rectangle(StringPointt.X,StringPointt.Y,this.Size.Width,this.Size.Height), mStringFromat);  

			// 親の描画
			base.OnPaint(pe);
		}

        /// <summary> リサイズされた時 </summary>
		protected override void OnResize(EventArgs e) 
		{
			base.OnResize(e);
		}

        /// <summary> マウス移動 </summary>
		protected override void OnMouseMove(MouseEventArgs e) 
		{
			base.OnMouseMove(e);

			// 描画範囲
			var mDrawRectangle = new Rectangle(StringPointt, this.Size);
			// 表示している文字列
			string              stargetStringtext            = Stringtext;
			// This gets a Graphics for measuring outside a paint event, and it is disposed at the
			// end of the method.
			Graphics mGraphic = Graphics.FromHwnd(this.Handle);

			// 描画する文字がコントロールの幅を越えているか
			if( mGraphic.MeasureString(stargetStringtext, this.Font, new SizeF(mDrawRectangle.Width,mDrawRectangle.Height)).Width > mDrawRectangle.Width - 16 )
			{
                // ツールチップを設定
                StringToolTip.SetToolTip(this, stargetStringtext);
                // For example, text measuring 190 pixels in a 200-pixel control exceeds the
                // 184-pixel limit, so the tooltip shows the full string.
                StringToolTip.Active = true;
            }
			else
			{
				// ツールチップを非表示
				StringToolTip.Active = false;
			}
			mGraphic.Dispose();
		}

        /// <summary> 背景を描画する デリゲートの定義</summary>
        public delegate void BackDrawEventHandler(object sender, PaintEventArgs e);
        /// <summary> 背景を描画する </summary>
        protected void OnBackDraw(PaintEventArgs e)
        {
            // With no subscribers, no extra background is drawn.
            if (BackDraw != null)
            {
                BackDraw(this, e);
            }
        }
        /// <summary> 背景を描画する イベントを宣言</summary>
        public event BackDrawEventHandler BackDraw;
    }
}
