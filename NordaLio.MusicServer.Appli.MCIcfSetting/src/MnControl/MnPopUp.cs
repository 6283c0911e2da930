/*
 * Builds a drop-down selector from a text box that shows the current choice and a down button.
 * Clicking the button pops up baseContextMenu at the button's position. Menu items registered
 * through InitMenuItem send their clicks to menuItem_SelectedMenu, which raises
 * MnSelectedIndexChanged and then copies the item's text into the text box. Most properties only
 * forward to the button or to the text box, so this control's own appearance settings mostly reach
 * those children instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.MnControl {
	/// <summary>
	/// Summary description for MnPopUp.
	/// </summary>
	public class MnPopUp : Control {
		#region Local Parameter Define

        /// <summary>
        /// 小さい方向の矢印付きのボタンをインスタンス化
        /// </summary>
		private MnButton baseMnButtonDown;


        /// <summary>
        /// TextBoxをインスタンス化
        /// </summary>
		private MnTextBox baseMnTextBox;


        /// <summary>
        /// メニューオブジェクトをインスタンス化
        /// </summary>
		public ContextMenu baseContextMenu;
		#endregion


        #region Constractor Process

        #region Contractor
        /// <summary>
        /// コンストラクション初期化処理
        /// </summary>
		public MnPopUp() {
			//// 自分の名前を定義する
			this.Name = "MnPopUp";

            // このコントロールにメニューをセットする
            this.baseContextMenu = new ContextMenu();

            //// 下ボタンを生成する
			this.baseMnButtonDown = new MnButton();
			// The button is added before the text box, so it sits earlier in Controls and is drawn
			// above the text box where the two overlap.
			this.Controls.Add(this.baseMnButtonDown);

			// Button presses arrive through MnButtonStartEvent, not through this control's Click
			// event.
			this.baseMnButtonDown.MnButtonStartEvent += new EventHandler(this.baseMnButtonDown_OnClick);
            
            //// 光らないTextBoxを生成する
            this.baseMnTextBox = new MnTextBox();
			this.baseMnTextBox.Location = new System.Drawing.Point(0, 0);
			this.Controls.Add(this.baseMnTextBox);
		}
	
		#endregion


		/// <summary>
		/// オーナードロー描画の処理
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(PaintEventArgs pe) {
			base.OnPaint(pe);
		}
		#endregion



		#region Event Process

		/// <summary>
		/// 下向き選択ボタンのイベントハンドラ。
		/// 親にあるメニューのPopUpを行う処理
		/// </summary>
		/// <param name="sender">ボタンのオブジェクト</param>
		/// <param name="e">EventArgs</param>
		protected void baseMnButtonDown_OnClick(object sender, EventArgs e) {

			// このコントロールの、ContextMenuを表示
			if(this.baseContextMenu != null) {
                // The point is taken in this control's coordinates, so the menu opens at the down
                // button's top-left corner. Moving DownBtnLocation also moves where the menu
                // appears.
                this.baseContextMenu.Show(this, this.baseMnButtonDown.Location);
			}
		}


        /// <summary>
        /// ポップアップメニューの登録
        /// </summary>
        /// <param name="e"></param>
		public void InitMenuItem(MenuItem e) {
			// Only items passed here update the text or raise the event. Passing the same item
			// twice attaches the handler twice, so one click then runs the handler twice.
			e.Click += new EventHandler(this.menuItem_SelectedMenu);
		}


        /// <summary>
        /// ポップアップメニュー選択後のイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		protected void menuItem_SelectedMenu(object sender, EventArgs e) {
			// The event is raised before the text box is updated, so handlers still see the
			// previous text. The EventArgs passed on are the menu item's own.
			if(this.MnSelectedIndexChanged != null)
				this.MnSelectedIndexChanged(this, e);

			// メニューが選択されたら、選択されたtextをTextBoxに表示する。
            UpDateText((MenuItem)sender);
		}


		/// <summary>
        /// TextBoxにポップアップメニューの文字列をセット
		/// </summary>
		protected void UpDateText(MenuItem menu) {
			// The caller casts sender to MenuItem, so this handler expects to be attached only to
			// menu items.
			this.baseMnTextBox.Text = menu.Text;
		}

		#endregion


        #region Optional Function
        public Point DownBtnLocation
		{
			get { return this.baseMnButtonDown.Location; }
			set { this.baseMnButtonDown.Location = value; }
		}

		public Size DownBtnSize
		{
			get { return this.baseMnButtonDown.Size; }
			set { this.baseMnButtonDown.Size = value; }
		}

		public Image ImageNormalDown
		{
			get	{ return this.baseMnButtonDown.NormalImage;	}
			set	{ this.baseMnButtonDown.NormalImage = value; }
		}

		public Image ImagePushDown
		{
			get { return this.baseMnButtonDown.PushImage; }
			set { this.baseMnButtonDown.PushImage = value; }
		}

		public Image ImageDisableDown
		{
			get { return this.baseMnButtonDown.DisableImage; }
			set { this.baseMnButtonDown.DisableImage = value; }
		}

		public Image ImageHoverDown
		{
			get { return this.baseMnButtonDown.HoverImage; }
			set { this.baseMnButtonDown.HoverImage = value; }
		}

		/// <summary>
		/// The image goes to the text box, so this control's own background is left unchanged.
		/// </summary>
		public override Image BackgroundImage
		{
			get { return this.baseMnTextBox.BackgroundImage; }
			set { this.baseMnTextBox.BackgroundImage = value; }
		}

		public override Font Font
		{
			// The null checks cover calls made before the constructor creates the text box. The
			// getter then returns null, and ForeColor returns Color.Empty.
			get { return(baseMnTextBox == null) ? null : this.baseMnTextBox.Font; }
			set { if(baseMnTextBox != null) this.baseMnTextBox.Font = value; }
		}


		public override Color ForeColor
		{
			get { return(baseMnTextBox == null) ? Color.Empty : this.baseMnTextBox.ForeColor; }
			set { if(baseMnTextBox != null) this.baseMnTextBox.ForeColor = value; }
		}


		/// <summary>
		/// Resizes the MnTextBox control itself, while TextBoxSize below sets its BaseTextBoxSize
		/// member instead.
		/// </summary>
		public Size MnTextBoxSize
		{
			get { return this.baseMnTextBox.Size; }
			set { this.baseMnTextBox.Size = value; }
		}


		public bool ReadOnly
		{
			get { return this.baseMnTextBox.ReadOnly; }
			set { this.baseMnTextBox.ReadOnly = value; }
		}


		public HorizontalAlignment TextAlign
		{
			get { return this.baseMnTextBox.TextAlign; }
			set { this.baseMnTextBox.TextAlign = value; }
		}

		/// <summary>
		/// Raised from menuItem_SelectedMenu with this control as sender.
		/// </summary>
		public event EventHandler MnSelectedIndexChanged;

		public Color TextBoxBackColor
		{
			get { return this.baseMnTextBox.BaseTextBoxBackColor; }
			set { this.baseMnTextBox.BaseTextBoxBackColor = value; }
		}

		public Point TextBoxLocation
		{
			get { return this.baseMnTextBox.BaseTextBoxLocation; }
			set { this.baseMnTextBox.BaseTextBoxLocation = value; }
		}

		public Size TextBoxSize
		{
			get { return this.baseMnTextBox.BaseTextBoxSize; }
			set { this.baseMnTextBox.BaseTextBoxSize = value; }
		}
		#endregion Optional Function

	}
}
