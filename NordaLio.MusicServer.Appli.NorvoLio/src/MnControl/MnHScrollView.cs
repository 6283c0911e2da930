/*
 * Hosts one control inside a panel above a custom horizontal scroll bar and shifts that control
 * left as the bar moves. The bar's Maximum follows the hosted control's width.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
	/// <summary>
	/// スクロールビュー
	/// </summary>
	public class MnHScrollView : Panel
	{		
		//-------コントロールのインスタンス定義--------	
		private Panel MainView;
		private MnHScrollBar HsclBar;

		//-----------変数定義------------			
		// スクロールバーの幅・高さ
		int HsclHeight;//水平方向のスクロールバーの高さを宣言

		//表示コントロール
		Control SclObj;

		private void InitializeComponent()
		{
			ResourceManager resources = new System.Resources.ResourceManager(typeof(MnScrollView));
			this.HsclBar = new MnHScrollBar();
			this.MainView = new Panel();
			this.MainView.Location = new System.Drawing.Point(145, 17);
			this.MainView.Name = "MainView";
			this.MainView.TabIndex = 0;
		}

		public MnHScrollView( Control sclmain )
		{
			InitializeComponent();

			SclObj	= sclmain;

			HsclHeight = 16;

			this.Controls.Add( MainView );
			// These sizes use the panel's size at construction time; OnResize keeps them current
			// afterwards.
			this.MainView.Size = new System.Drawing.Size( this.Width, this.Height - HsclHeight );			
			this.MainView.Location = new System.Drawing.Point(0,0);			
			this.MainView.Height = this.Height - HsclHeight;
			this.SclObj.Location = new System.Drawing.Point(0,0);
			// The hosted control is forced to 1200 × 400, and the bar's Maximum is taken from that
			// width.
			this.SclObj.Size = new System.Drawing.Size( 1200, 400 );
			this.MainView.Controls.Add(this.SclObj);

			// 左下地帯の色
			this.BackColor = Color.Green;

			// 水平方向スクロールバー設定
			this.Controls.Add( HsclBar );	// 水平方向スクロールバーを追加宣言
			HsclBar.Maximum	= SclObj.Width;
			HsclBar.Size = new System.Drawing.Size( this.Width, HsclHeight );
			HsclBar.Location = new System.Drawing.Point( 0,this.Height - HsclHeight );
			HsclBar.HScrollChange += new MnHScrollBar.HScrollChangeEventHandler(HsclBar_HScrollChange);
		}

		//Cintrolのサイズと連動する水平方向スクロールバー
		private void HsclBar_HScrollChange(object sender, MnHScrollBar.HScrollChangeEventArgs e)
		{
			// ビューを ひとマス 移動させる
			SclObj.Location = new System.Drawing.Point(-e.StartPointX,0);
		}

		/// <summary>
		/// Lays out the panel and the bar again, with the bar 16 pixels high along the bottom edge,
		/// so the layout follows resizes after construction.
		/// </summary>
		protected override void OnResize(EventArgs eventargs)
		{
			this.MainView.Size = new System.Drawing.Size( this.Width, this.Height - 16 );
			this.HsclBar.Location = new System.Drawing.Point( 0, this.Height - 16 );
			this.HsclBar.Size = new System.Drawing.Size( this.Width, 16 );

			base.OnResize( eventargs );
		}

		public int SclObjWidth
		{
			get
			{
				return SclObj.Width;
			}set
			{
				SclObj.Width	= value;
				// The view returns to its left edge and the bar's range is reset to the new width.
				SclObj.Location	= new Point( 0, 0 );
				HsclBar.Maximum	= SclObj.Width;
			}
		}
	}
}
