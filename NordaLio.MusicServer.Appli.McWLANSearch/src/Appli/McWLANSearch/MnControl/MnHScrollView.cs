/*
 * Scrolls one hosted control sideways: the control sits in an inner MainView panel above a 16 px
 * MnHScrollBar along the bottom edge. The bar's Maximum follows the control's width, and each
 * HScrollChange moves the control left by the reported StartPointX.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.McWLANSearch.MnControl {

	/// <summary>
	/// Scrollable Panel 実装クラス
	/// </summary>
	public class MnHScrollView : System.Windows.Forms.Panel {

		private System.Windows.Forms.Panel MainView;

		private MnHScrollBar HsclBar;
		private int HsclHeight;
		private System.Windows.Forms.Control SclObj;

		private void InitializeComponent() {
			new System.Resources.ResourceManager (typeof(MnScrollView));
			
			HsclBar = new MnHScrollBar();
			MainView = new System.Windows.Forms.Panel();
			MainView.Location = new System.Drawing.Point(145, 17);
			MainView.Name = "MainView";
			MainView.TabIndex = 0;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MnHScrollView(System.Windows.Forms.Control sclmain) : base() {

			InitializeComponent();

			SclObj = sclmain;
			HsclHeight = 16;

			// 追加　以前はデザイナで追加していた。
			this.Controls.Add(this.MainView);
			//

			this.MainView.Size = new System.Drawing.Size(this.Width, this.Height-HsclHeight);
			this.MainView.Location = new System.Drawing.Point(0, 0);
			this.MainView.Height = this.Height-HsclHeight;

			// ScrollObjectにサイズをセットするのは継承先メソッドの役割
			SclObj.Location = new System.Drawing.Point(0, 0);
			// Starting size of the hosted control; SclObjWidth changes its width later.
			SclObj.Size = new System.Drawing.Size(1200, 400);

			this.MainView.Controls.Add(SclObj);
			
			this.BackColor = System.Drawing.Color.Green;

			/* HorizontalScrollBar */
			this.Controls.Add(this.HsclBar);
			HsclBar.Maximum = SclObj.Width;
			HsclBar.Size = new System.Drawing.Size(this.Width, HsclHeight);
			this.HsclBar.Location = new System.Drawing.Point(0, this.Height-HsclHeight);

			HsclBar.HScrollChange += new MnHScrollBar.HScrollChangeEventHandler(this.HsclBar_HScrollChange);
		}

		private void HsclBar_HScrollChange(object sender, MnHScrollBar.HScrollChangeEventArgs e){
			// A negative x inside MainView is what scrolls the view: StartPointX 300 puts the
			// control at −300, showing it from its 300th pixel on.
			SclObj.Location = new System.Drawing.Point(-(e.StartPointX), 0);
		}

		protected override void OnResize(EventArgs eventargs) {
			// Keeps MainView above and the bar as a full-width 16 px strip at the bottom after
			// every resize.
			this.MainView.Size = new System.Drawing.Size(this.Width, this.Height-16);
			HsclBar.Location = new System.Drawing.Point(0, this.Height-16);
			HsclBar.Size = new System.Drawing.Size(this.Width, 16);
			base.OnResize(eventargs);
		}

		/// <summary>
		/// スクロールオブジェクトの更新と、
		/// それに伴ったスクロールバーのサイズ変更を行う。
		/// </summary>
		public int SclObjWidth {
			get {
				return SclObj.Width;
			}
			set {
				SclObj.Width = value;
				// Puts the view back at the left end before the bar's range is updated.
				SclObj.Location = new System.Drawing.Point(0, 0);
				HsclBar.Maximum = SclObj.Width;
			}
		}
	} // end of MnHScrollView

} // end of Mn.Control
