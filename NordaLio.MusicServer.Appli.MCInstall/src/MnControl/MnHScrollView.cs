/*
 * Hosts a single control inside an inner panel and scrolls it sideways with a custom horizontal
 * scroll bar along the bottom edge. The constructor gives the hosted control a fixed size, sets
 * the bar's maximum to the control's width, and subscribes to the bar's change event. The handler
 * moves the control left by the bar's reported start X. OnResize lays out the inner panel and the
 * bar again, using a 16-pixel bar height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
	public class MnHScrollView : System.Windows.Forms.Panel
	{						
		private Control		SclObj ;
		private int 		HsclHeight;
		private System.Windows.Forms.Panel MainView;
		private MnHScrollBar HsclBar;

		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MnScrollView));
			this.HsclBar = new MnHScrollBar();
			this.MainView = new System.Windows.Forms.Panel();
			this.MainView.Location = new System.Drawing.Point(145, 17);
			this.MainView.Name = "MainView";
			this.MainView.TabIndex = 0;
		}
		
		
		public MnHScrollView(Control sclmain)
		{
			InitializeComponent(); 

			SclObj	     = sclmain;		//コントロールの保存

			HsclHeight   = 16;			//横スクロールバーの高さ

			//Main表示領域の設定
			this.Controls.Add(this.MainView);
			// Width and Height are still the panel's defaults here, so OnResize corrects these
			// sizes once the parent sizes the panel.
			this.MainView.Size = new System.Drawing.Size(this.Width, this.Height -HsclHeight);
			this.MainView.Location = new System.Drawing.Point(0,0);
			this.MainView.Height = this.Height - HsclHeight;

			//リストの設定
			SclObj.Location = new Point(0, 0);
			SclObj.Size     = new Size(1200, 400);
			this.MainView.Controls.Add(SclObj);
			this.BackColor = System.Drawing.Color.Green ;

			//スクロールバーの設定
			//横スクロールバーの設定
			this.Controls.Add(HsclBar);
			// The bar's range equals the content width, so it covers every pixel column of the
			// hosted control.
			HsclBar.Maximum = SclObj.Width;
			HsclBar.Size = new Size(this.Width , HsclHeight);
			HsclBar.Location = new System.Drawing.Point(0, this.Height - HsclHeight);
			//横スクロールバーのイベントハンドラ
			HsclBar.HScrollChange +=new MnHScrollBar.HScrollChangeEventHandler(HsclBar_HScrollChange);
		}

		private void HsclBar_HScrollChange(object sender, MnHScrollBar.HScrollChangeEventArgs e)
		{
			// A negative X shifts the content left: StartPointX 300 places the control's left edge
			// at -300, so column 300 appears at the view's left edge.
			SclObj.Location = new Point(-e.StartPointX, 0);
		}

		//*******************************************************************
		//コントロールのサイズサイズ　変更時の処理
		//*******************************************************************
		protected override void OnResize(EventArgs eventargs)
		{
			//メイン表示領域
			MainView.Size = new System.Drawing.Size(this.Width, this.Height -16);
			//横スクロールバー
			HsclBar.Location = new System.Drawing.Point(0, this.Height-16);
			HsclBar.Size = new System.Drawing.Size(this.Width, 16);

			base.OnResize(eventargs);
		}
		//***************************************************
		//横スクロールバーの　制御関係
		//***************************************************
		// リストのサイズ
		public int SclObjWidth
		{
			get { return SclObj.Width; }
			set 
			{ 
				SclObj.Width = value;
				// The offset returns to zero so the content is not left shifted by a position from
				// the old range while the bar's maximum changes.
				SclObj.Location = new Point(0, 0);
				HsclBar.Maximum = SclObj.Width;
			}
		}
	}
}
