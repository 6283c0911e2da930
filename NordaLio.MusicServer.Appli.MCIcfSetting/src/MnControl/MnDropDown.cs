/*
 * Shows a text label with an image arrow button. A button click, the Down key or the inner combo
 * box's own DropDown event opens the list of an embedded MnComboBox placed just above the button.
 * Choosing an item resets the button state, copies the item text into Combotext when StrReflect is
 * true, raises MenuSelect with that text and repaints. MouseAttach is raised before the list opens
 * and on any mouse press on the control. Up and Down move the selection, Return closes the list,
 * and leaving the control closes it too. The combo box position and width fields take effect only
 * when ReLocate is called.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.MnControl
{
	/// <summary>
	/// ドロップダウンリスト表示コントロールです。
	/// </summary>
	public class MnDropDown : System.Windows.Forms.Control
	{
		#region メンバ
		//コントロール用
		private MnButton DownButton;
		/// <summary>
		/// リスト項目を変更できるドロップボックスの取得のプロパティです。
		/// </summary>
		public MnComboBox ComboBox;

		//操作スレッド用
		private System.Threading.Thread thread;

		//表示文字列
		private string PCombotext;
		//文字色
		private Color PStringColor;
		//文字表示切り替え
		private bool PStrReflect = true;
		//ドロップボックスの縦座標
		private int PComboLocationY = 8;
		//ドロップボックスの幅
		private int PComboWidth = 100;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// ドロップダウンリストのオブジェクトを初期化します
		/// </summary>
		public MnDropDown()
		{
			//コントロール名の設定
			Name  = "MnDropDown";
			//ダウンリストのItemを、クリックし選択をしたとき
			
			ComboBox = new MnComboBox();
			// The wrapper stays hidden: the label text is drawn by OnPaint, and only the wrapper's
			// inner baseComboBox is dropped down.
			ComboBox.Visible = false;
			// Initial placement uses the default fields (y 8, width 100); the height of 10 is
			// fixed here and in ReLocate.
			ComboBox.Location = new Point(0,ComboLocationY);
			ComboBox.Size = new Size(ComboWidth,10);
			this.Controls.Add(ComboBox);
			// Selecting an item and opening the list are both routed through this control, so it
			// can update its label and raise its own events.
			ComboBox.baseComboBox.SelectedIndexChanged +=new EventHandler(baseComboBox_SelectedIndexChanged);
			ComboBox.baseComboBox.DropDown += new EventHandler(baseComboBox_DropDown);
			

			//ドロップダウンの矢印部のボタンを作成
			DownButton = new MnButton();
			// Kept out of the tab order, so keyboard focus lands on this control, whose OnKeyDown
			// drives the list.
			DownButton.TabStop = false;
			this.Controls.Add(DownButton);
			// MnButtonStartEvent opens the list through DownButton_OnClick.
			DownButton.MnButtonStartEvent +=new EventHandler(DownButton_OnClick);
			
			StringColor =NordaLio.MusicServer.Appli.MCIcfSetting.Common.ColDef.PANEL_STRING_BLACK;

		}
		#endregion

		#region public メソッド

		/// <summary>
		/// ドロップボックスの表示位置の再設定を行うメソッドです。
		/// </summary>
		public void ReLocate()
		{
			// The ComboLocationY and ComboWidth setters only store values, so this call applies
			// them after a change; the height stays 10.
			ComboBox.Location = new Point(0,ComboLocationY);
			ComboBox.Size = new Size(ComboWidth,10);
		}
		#endregion

		#region protected override Method
		/// <summary>
		/// OnPaint イベントハンドラです。
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			//フォーカスがある場合はフォーカス枠を描画
			if (this.Focused)
			{
				// The focus rectangle is drawn 2 pixels inside the client edge; for example, a
				// 120x24 control gets a 116x20 rectangle at (2,2).
				Rectangle r = this.ClientRectangle;
				r.Inflate(-2,-2);
				ControlPaint.DrawFocusRectangle(pe.Graphics, r);
			}
			//文字列の描画
			pe.Graphics.DrawString(Combotext, Font,new SolidBrush(StringColor),10f,5f);
			// Base painting runs after the label, which is drawn at (10,5) in StringColor with the
			// control's Font.
			base.OnPaint(pe);
		}

		/// <summary>
		/// ドロップダウンリストのItemを、クリックしたとき発行されるイベント。
		/// </summary>
		/// <param name="sender">通知元オブジェクト。</param>
		/// <param name="e">SelectedIndex  イベント引数。</param>
		protected void ComboBox_OnSelectedIndexChanged(object sender, EventArgs e)
		{
			// Follows the same steps as baseComboBox_SelectedIndexChanged, but expects a selected
			// item: SelectedItem.ToString() is called without a null check.
			Trace.WriteLine("Select Index");
			DownButton.ButtonStatus = MnButton.BtnStatus.Normal;
			//文字列の移し替え
			if(PStrReflect)
				Combotext = ComboBox.baseComboBox.SelectedItem.ToString();
			OnMenuSelect(new MenuSelectEventArgs(ComboBox.baseComboBox.SelectedItem.ToString()));
			Invalidate();
		}

		/// <summary>
		/// ドロップダウンリストのItemを、クリックしたとき発行されるイベント。
		/// </summary>
		/// <param name="sender">通知元オブジェクト。</param>
		/// <param name="e">SelectedIndex  イベント引数。</param>
		protected void ComboBox_DropDown(object sender, EventArgs e)
		{       
			// Each call starts a new thread that polls the list state and resets the arrow button
			// once the list closes.
			thread = new System.Threading.Thread(new System.Threading.ThreadStart(checkDropeedDown));
			thread.Start();
		}

		/// <summary>
		/// ドロップダウンボタンが押された時のイベントハンドラです。
		/// </summary>
		protected void DownButton_OnClick(object sender, EventArgs e)
		{
			// MouseAttach is raised before the list opens.
			OnMouseAttach(new EventArgs());
			if (ComboBox != null)
			{
				// Takes the button's top-left corner in screen coordinates, moves it up 40 pixels,
				// then converts it into the wrapper's client coordinates, so the list is anchored
				// to the button wherever the wrapper sits. For example, a button at screen
				// (300,500) places baseComboBox at the point matching screen (300,460).
				Point p1= this.DownButton.ClientRectangle.Location;
				Point p2 = this.DownButton.PointToScreen(p1);
				p2.Offset(0,-40);
				ComboBox.baseComboBox.Location = ComboBox.PointToClient(p2);
				ComboBox.baseComboBox.DroppedDown = true;
			}

		}

		/// <summary>
		/// ドロップダウンが終了するのを待ち、終了したなら、ボタンを標準色に戻す
		/// </summary>
		protected void checkDropeedDown()
		{
			// Checks every 100 ms and returns only after DroppedDown turns false, so the button
			// goes back to Normal within about 100 ms of the list closing.
			do{
				System.Threading.Thread.Sleep(100);
			}while(ComboBox.baseComboBox.DroppedDown);
			DownButton.ButtonStatus = MnButton.BtnStatus.Normal;
		}


		/// <summary>
		/// キー操作用メソッド。
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		protected override Boolean IsInputKey(Keys key)
		{
			// Up and Down are claimed as input keys so they reach OnKeyDown instead of moving
			// focus between controls.
			switch (key)
			{
				case Keys.Up:
				case Keys.Down:
					return true;                    
			}
			return base.IsInputKey(key);
		}

		/// <summary>
		/// キー操作用メソッド。
		/// </summary>
		/// <param name="m"></param>
		/// <returns></returns>
		protected override bool ProcessKeyPreview(ref Message m)
		{
			// Raises this control's key events for key messages sent to a child control, so keys
			// pressed while the combo box has focus still reach OnKeyDown.
			ProcessKeyEventArgs(ref m);
			return base.ProcessKeyPreview (ref m);
		}

		/// <summary>
		/// キー操作用メソッド
		/// </summary>
		/// <param name="key"></param>
		protected override void OnKeyDown(KeyEventArgs key)
		{
			base.OnKeyDown (key);
			if (key.KeyCode == Keys.Up)
			{
				// Moves up only from index 1 or higher: at 0, or at -1 with nothing selected, Up
				// does nothing.
				if ((ComboBox.baseComboBox.SelectedIndex + 1) > 1)
				{
					ComboBox.baseComboBox.SelectedIndex = ComboBox.baseComboBox.SelectedIndex - 1;	
					return;
				}
			}
			else if (key.KeyCode == Keys.Down)
			{
				if (ComboBox != null)
				{
					// Opens the list the same way as the arrow button, before stepping the
					// selection.
					Point p1 = this.DownButton.ClientRectangle.Location;
					Point p2 = this.DownButton.PointToScreen(p1);
					p2.Offset(0,-40);
					ComboBox.baseComboBox.Location = ComboBox.PointToClient(p2);
					ComboBox.baseComboBox.DroppedDown = true;
				}
				// Steps down unless already at the last item; for example, with 3 items, index 2
				// stays put and -1 becomes 0.
				if ((ComboBox.baseComboBox.SelectedIndex + 1) < ComboBox.baseComboBox.Items.Count)
				{
					ComboBox.baseComboBox.SelectedIndex = ComboBox.baseComboBox.SelectedIndex + 1;	
					return;
				}
			}
			else if (key.KeyCode == Keys.Return)
			{
				//ドロップダウンを閉じる
				if (ComboBox != null)
					ComboBox.baseComboBox.DroppedDown  = false;

			}

		}

		/// <summary>
		/// フォーカスが外れた場合のメソッド。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLeave(EventArgs e)
		{
			// Losing focus closes an open list and repaints to remove the focus rectangle.
			if (ComboBox != null)
				ComboBox.baseComboBox.DroppedDown = false;
			Invalidate();
		}

		/// <summary>
		/// フォーカスが当たった場合のメソッド。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnEnter(EventArgs e)
		{
			// Repaints so that OnPaint draws the focus rectangle.
			Invalidate();
		}

		/// <summary>
		/// マウス操作用メソッドです。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// MouseAttach fires before base handling raises MouseDown.
			OnMouseAttach(new EventArgs());
			base.OnMouseDown (e);
		}
		#endregion
		
		#region プロパティ及びデリゲートイベント
		/// <summary>
		/// OnMouseAttach イベントのハンドルのデリゲートです。
		/// </summary>
		public event MouseAttachEventHandler MouseAttach;


		/// <summary>
		/// このオブジェクトのOnMouseAttachを呼び出し、オブジェクトのMouseAttachデリゲートを発行します。
		/// </summary>
		/// <param name="e"></param>
		private void OnMouseAttach(EventArgs e)
		{
			if(MouseAttach != null)
			{
				MouseAttach(this, e);
			}
		}

		/// <summary>
		/// ドロップボックスに格納された文字列が選択されたことを通知するデリゲートのハンドルです。
		/// </summary>
		public event MenuSelectEventHandler MenuSelect;

		/// <summary>
		/// このオブジェクトのOnMenuSelectを呼び出し、
		/// オブジェクトのMenuSelectデリゲートを発行します。
		/// </summary>
		/// <param name="e"></param>
		private void OnMenuSelect(MenuSelectEventArgs e)
		{
			if(MenuSelect != null)
			{
				MenuSelect(this, e);
			}
		}

		/// <summary>
		/// ボタン座標のプロパティです。
		/// </summary>
		public System.Drawing.Point DownBtnLocation
		{
			get
			{
				// Position and size pass straight through to the arrow button; nothing else is
				// moved.
				return DownButton.Location;
			}
			set
			{
				DownButton.Location = value;
			}
		}

		/// <summary>
		/// ボタンサイズのプロパティです。
		/// </summary>
		public System.Drawing.Size DownBtnSize
		{
			get
			{
				return DownButton.Size;
			}
			set
			{
				DownButton.Size = value;
			}
		}

		/// <summary>
		/// ノーマル画像の取得、設定のプロパティです。
		/// </summary>
		public Image ImageNormalDown
		{
			get
			{
				// The four image properties pass through to the arrow button's state images.
				return DownButton.NormalImage;
			}
			set
			{
				DownButton.NormalImage = value;
			}
		}

		/// <summary>
		/// 押下中画像の取得、設定のプロパティです。
		/// </summary>
		public Image ImagePushDown
		{
			get
			{
				return DownButton.PushImage;
			}
			set
			{
				DownButton.PushImage = value;
			}
		}

		/// <summary>
		/// ホバー画像の取得、設定のプロパティです。
		/// </summary>
		public Image ImageHoverDown
		{
			get
			{
				return DownButton.HoverImage;
			}
			set
			{
				DownButton.HoverImage = value;
			}
		}

		/// <summary>
		/// 無効画像の取得、設定のプロパティです。
		/// </summary>
		public Image ImageDisableDown
		{
			get
			{
				return DownButton.DisableImage;
			}
			set
			{
				DownButton.DisableImage = value;
			}
		}

		/// <summary>
		/// 表示文字列の取得、設定のプロパティです。
		/// </summary>
		public string Combotext
		{
			get
			{
				return PCombotext;
			}
			set
			{
				// Only stored; the label shows the new text at the next repaint.
				PCombotext = value;
			}
		}

		/// <summary>
		/// 文字色の取得、設定のプロパティです。
		/// </summary>
		public Color StringColor
		{
			get
			{
				return PStringColor;
			}
			set
			{
				PStringColor = value;
			}
		}

		/// <summary>
		/// ドロップダウンが選択されたら文字列のかわりをするかどうかの設定プロパティです。
		/// </summary>
		public bool StrReflect
		{
			get
			{
				// When false, selecting an item still raises MenuSelect but leaves Combotext
				// unchanged.
				return PStrReflect;
			}
			set
			{
				PStrReflect = value;
			}
		}

		/// <summary>
		/// ドロップボックスの縦の座標の取得、設定プロパティです。
		/// </summary>
		public int ComboLocationY
		{
			get
			{
				return PComboLocationY;
			}
			set
			{
				// Stored only; call ReLocate to move the combo box.
				PComboLocationY = value;
			}
		}
		

		/// <summary>
		/// ドロップダウンリストボックスの長さを取得設定するプロパティです。
		/// </summary>
		public int ComboWidth
		{
			get
			{
				return PComboWidth;
			}
			set
			{
				PComboWidth = value;
			}
		}
		#endregion

		#region イベント
		/// <summary>
		/// ドロップダウンリストのItemを、クリックし選択をしたとき
		/// </summary>
		/// <param name="sender">通知元オブジェクト。</param>
		/// <param name="e">SelectedIndex  イベント引数。</param>
		private void baseComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Resets the arrow button first, then returns early when the selection was cleared
			// (SelectedItem null), so MenuSelect is raised only for a real item.
			Trace.WriteLine("Select Index");
			DownButton.ButtonStatus = MnButton.BtnStatus.Normal;
			if (ComboBox.baseComboBox.SelectedItem == null)
				return;
			//文字列の移し替え
			if(PStrReflect)
				Combotext = ComboBox.baseComboBox.SelectedItem.ToString();
			// MenuSelect carries the item's ToString text, not its index.
			OnMenuSelect(new MenuSelectEventArgs(ComboBox.baseComboBox.SelectedItem.ToString()));
			Invalidate();

		}

		/// <summary>
		/// ドロップダウンリストのItemを、クリックしたとき
		/// </summary>
		/// <param name="sender">通知元オブジェクト。</param>
		/// <param name="e">SelectedIndex  イベント引数。</param>
		private void baseComboBox_DropDown(object sender, EventArgs e)
		{
			// Runs when the inner combo box opens its own list; it repeats the arrow-button
			// placement and sets DroppedDown again.
			OnMouseAttach(new EventArgs());
			if (ComboBox != null)
			{
				Point p1= this.DownButton.ClientRectangle.Location;
				Point p2 = this.DownButton.PointToScreen(p1);
				p2.Offset(0,-40);
				ComboBox.baseComboBox.Location = ComboBox.PointToClient(p2);
				ComboBox.baseComboBox.DroppedDown = true;
			}
		}
		#endregion

		#region イベント用クラスEventArgsの定義
		/// <summary>
		/// MenuSelect イベント引数クラスです。
		/// </summary>
		public class MenuSelectEventArgs : EventArgs
		{
			private string menuName;

			/// <summary>
			/// MenuSelect イベント引数クラスのコンストラクタです。
			/// </summary>
			/// <param name="name">選択されたメニュー名。</param>
			public MenuSelectEventArgs(string name)
			{
				this.MenuName = name;
			}

			/// <summary>
			/// メニュー名の取得、設定のプロパティです。
			/// </summary>
			public string MenuName
			{
				get
				{
					return menuName;
				}
				set
				{
					menuName = value;
				}
			}
		}
		#endregion
	
		#region デリゲートの定義
		/// <summary>
		/// MouseAttach イベントのハンドルのデリゲートです。
		/// </summary>
		public delegate void MouseAttachEventHandler(object sender, EventArgs e);

		/// <summary>
		/// ドロップボックスに格納された文字列が選択されたことを通知を扱うするデリゲートのハンドルです。
		/// </summary>
		public delegate void MenuSelectEventHandler(object sender, MenuSelectEventArgs e);
		#endregion
	}
}
