using System;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.MnControl {
	/// <summary>
	/// Summary description for MnHScrollView.
	/// </summary>
	public class MnHScrollView : Panel {

		#region Class Value ///////////////////////////////////////
		/// <summary> MainView オブジェクト</summary>
		private Panel MainView;
		/// <summary> 表示リスト </summary>
		private MnHScrollBar HsclBar;
		/// <summary> 下部 ホリゾンタルスクロールバーの 縦幅</summary>
		private int HsclHeight;

		/// <summary> マスターオブジェクト </summary>
		private Control SclObj;
		#endregion ///////////////////////////////////////



		#region 初期化、クリアー、開放 ///////////////////////////////////////
		/// <summary>
		/// デザイン上のコントロール初期化
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MnScrollView));
			//
			// HsclBar
			//
			this.HsclBar = new MnHScrollBar();
			this.MainView = new Panel();
			this.MainView.Location = new Point(145, 17);
			this.MainView.Name = "MainView";
			this.MainView.TabIndex = 0;
		}



		/// <summary>
		/// コンストラクタ、親自身とスクロールオブジェクトの初期化
		/// </summary>
		/// <param name="sclmain"></param>
		public MnHScrollView(Control sclmain): base() {
			// InitializeComponent creates both HsclBar and MainView. It must run before either is
			// used below.
			this.InitializeComponent();
			this.SclObj = sclmain;
			this.HsclHeight = 16;

			// MainView の 親への取付、サイズ、Bar分だけ下を上げる
			this.Controls.Add(this.MainView);
			// These sizes come from the panel's default size. OnResize replaces them when the
			// panel is resized.
			this.MainView.Size = new Size(this.Width, this.Height - this.HsclHeight);
			this.MainView.Location = new Point(0, 0);
			this.MainView.Height = this.Height - this.HsclHeight;	// 下部ホリゾンタル用Barのため

			// 子の SclObj を MainView に取り付ける
			this.SclObj.Location = new Point(0, 0);
			// A width of 1200 sets the horizontal scroll range through HsclBar.Maximum.
			// SclObjWidth changes both together.
			this.SclObj.Size = new Size(1200, 400);						// スクロールバー領域の上まで

			this.MainView.Controls.Add(this.SclObj);
			this.BackColor = Color.Green;


			// Horizontal スクロールバー 初期化 と Event1st
			this.Controls.Add(this.HsclBar);
			// スクロールバー（移動体）をディスプレイするサイズ（大きさ）。
			//     ・・・リストAreaと同じとする。 = MainViewと同じ　1202
			this.HsclBar.Maximum = this.SclObj.Width;		
			// The bar spans the full width because this view has no vertical bar.
			this.HsclBar.Size = new Size(this.Width, this.HsclHeight);
			this.HsclBar.Location = new Point(0, this.Height - this.HsclHeight);
			// Event1st
			this.HsclBar.HScrollChange += new MnHScrollBar.HScrollChangeEventHandler(this.HsclBar_HScrollChange);
		}
		#endregion ///////////////////////////////////////



		#region 各デリゲート定義＋イベントハンドラ ///////////////////////////////////////
		/// <summary>
		/// このオブジェクト側 Hバーを動かしたときの処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HsclBar_HScrollChange(object sender, MnHScrollBar.HScrollChangeEventArgs e) {
			// マイナスの値でX方向移動
			this.SclObj.Location = new Point(-e.StartPointX, 0);
		}



		/// <summary>
		/// このオブジェクトのサイズが変化したときの処理。
		/// </summary>
		/// <param name="eventargs"></param>
		protected override void OnResize(EventArgs eventargs) {	
			// Mainviewのサイズ再設定
			this.MainView.Size = new Size(this.Width, this.Height - 16);
			// The literal 16 here must stay equal to HsclHeight, which the constructor uses for
			// the same bar.
			this.HsclBar.Location = new Point(0, this.Height - 16);
			this.HsclBar.Size = new Size(this.Width, 16);

			base.OnResize(eventargs);
		}
		#endregion ///////////////////////////////////////



		#region プロパティー定義 ///////////////////////////////////////
		/// <summary>
		/// 親子間のマスター、スレーブ横幅。</summary>
		public int SclObjWidth {
			get{return this.SclObj.Width;}
			set{ 
				this.SclObj.Width = value; 
				// The content goes back to x=0, its leftmost position, because the bar's maximum
				// changes with the new width.
				this.SclObj.Location = new Point(0, 0);
				this.HsclBar.Maximum = this.SclObj.Width;
			}
		}
		#endregion ///////////////////////////////////////
	}
}
