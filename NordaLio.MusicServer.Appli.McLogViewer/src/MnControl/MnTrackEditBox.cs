// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnTrackEditBox.cs (namespace renamed to McLogViewer).
using System;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.McLogViewer.MnControl
{
	/// <summary>
	/// トラック編集用テキストボックスです。
	/// </summary>
	public class MnTrackEditBox : System.Windows.Forms.TextBox
	{
		/// <summary>
		/// 完了イベント委譲
		/// <param name="o">EditFinishEventArgs</param>
		/// <param name="e"/>
		/// </summary>
		public delegate void EditFinishEventHander(object o, EditFinishEventArgs e);
		/// <summary>
		/// 完了イベントインスタンス
		/// </summary>
		public event EditFinishEventHander EditFinish;
		
		// イベントデータ
		/// <summary>
		/// EditFinish イベントデータクラス
		/// </summary>
		public class EditFinishEventArgs : EventArgs
		{
			/// <summary>
			/// 結果　true時Enterキー false時ESCキー
			/// </summary>
			private readonly bool Pres;
			/// <summary>
			/// エディットボックスに保持されていたテキスト
			/// </summary>
			private readonly string Ptext;
			/// <summary>
			/// downF フラグ
			/// </summary>
			private readonly bool Pdown;

			/// <summary>
			/// 完了クラスコンストラクタ
			/// </summary>
			/// <param name="res">結果　true時Enterキー false時ESCキー</param>
			/// <param name="t">エディットボックスに保持されていたテキスト</param>
			/// <param name="downF">downF フラグ</param>
			public EditFinishEventArgs(bool res, string t, bool downF)
			{
				Pres = res;
				Ptext = t;
				Pdown = downF;
			}

			/// <summary>
			/// プロパティ　結果
			/// </summary>
			public bool result
			{
				get
				{
					return Pres;
				}
			}

			/// <summary>
			/// プロパティ　エディットボックスに保持されていたテキスト
			/// </summary>
			public string text
			{
				get
				{
					return Ptext;
				}
			}

			/// <summary>
			/// プロパティ downF
			/// </summary>
			public bool down
			{
				get
				{
					return Pdown;
				}
			}
		};


		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// ctrl押し続けてる
		/// </summary>
		private bool ControlKeyF;

		/// <summary>
		/// 非フォーカス時の背景色
		/// </summary>
		private Color dBackColor;

		/// <summary>
		/// フォーカス時（有効入力時）の背景色
		/// </summary>
		private Color nBackColor;

		/// <summary>
		/// 親のフォーカス状態を参照するフラグ
		/// </summary>
		private bool parentFocusRef;


#region プロパティ
		/// <summary>
		/// プロパティ 非フォーカス時の背景色
		/// </summary>
		public Color DBackColor
		{
			get
			{
				return dBackColor;
			}
			set
			{
				dBackColor = value;
			}
		}

		/// <summary>
		/// プロパティ フォーカス時（有効入力時）の背景色
		/// </summary>
		public Color NBackColor
		{
			get
			{
				return nBackColor;
			}
			set
			{
				nBackColor = value;
			}
		}

		/// <summary>
		/// プロパティ 親のフォーカス状態を参照するフラグ
		/// </summary>
		public bool ParentFocusRef
		{
			get
			{
				return parentFocusRef;
			}
			set
			{
				parentFocusRef = value;
			}
		}

#endregion

#region メソッド
#region コンストラクタ、デストラクタ
		/// <summary>
		/// commandタイルブロック　エディットボックスコントロールコンストラクタ
		/// command / onlyAlbum の編集可能枠として使用されます。
		/// メタデータのレイアウトにより生成と破棄を行います。
		/// </summary>
		public MnTrackEditBox() : base()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			this.InitializeComponent();

            // Multiline with no border is needed for the text to render as this control lays it
            // out.
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;

            // テキストボックスのデフォルトレイアウトを染み出し範囲にしているので改行が表示できるようにしなければいかん
		    this.Multiline = true;

            this.GotFocus += new System.EventHandler(this.MnTrackEditBox_GotFocus);
            this.LostFocus += new System.EventHandler(this.MnTrackEditBox_LostFocus);

            // Lines break only at explicit newlines.
            this.WordWrap = false;

			// 編集中背景色
			this.NBackColor = Color.FromArgb(0xdc, 0xaf, 0x0b);

			// 非編集時背景色
			this.DBackColor = Color.FromArgb(0x8b, 0x9f, 0xc7);

            this.ReadOnlyChanged += new System.EventHandler(this.MnTrackEditBox_ReadOnlyChanged);
		}
		
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && this.components != null) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
#endregion
#region 「デザイナ生成コード」
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
		}
#endregion
#region EditFinish 操作



		/// <summary>
		/// EditFinishイベントメソッド
		/// </summary>
		/// <param name="res">結果　true時Enterキー false時ESCキー</param>
		public void EditEnd(bool res)
		{
			// Reports the current text the same way as a key press, with down always true.
			OnEditFinish(new EditFinishEventArgs(res, this.Text, true));
		}
		
		/// <summary>
		/// OnEditFinishメソッド
		/// </summary>
		/// <param name="e">EditFinishEventArgs</param>
		public void OnEditFinish(EditFinishEventArgs e)
		{
			// With no subscribers the finish is silently dropped.
			if(EditFinish != null)
			{
				EditFinish(this,e);
			}
		}
#endregion

		/// <summary>
		/// キー入力メソッド
		/// </summary>
		/// <param name="e">KeyPressEventArgs</param>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Enter and Tab both report result true, and Escape reports false; every EditFinish
			// sends down as true and the text as it is before this key is processed.
			if(e.KeyChar == (char)Keys.Enter)
			{
				OnEditFinish(new EditFinishEventArgs(
					true,
					this.Text,
					true)
					);
			}
			else if(e.KeyChar == (char)Keys.Escape)
			{
				OnEditFinish(new EditFinishEventArgs(
					false,
					this.Text,
					true)
					);
			}
			else if(e.KeyChar == (char)Keys.Tab)
			{
				OnEditFinish(new EditFinishEventArgs(
					true,
					this.Text,
					true)
					);
			}
			// 以下のような細工が必要なくらいeditにイベントがいかなくなる
			// Ctrl+V / Ctrl+C / Ctrl+X / Ctrl+Z 以外の Ctrl 入力は無視
			if(ControlKeyF 
				&& ((int)e.KeyChar != 22)
				&& ((int)e.KeyChar != 3)
				&& ((int)e.KeyChar != 24)
				&& ((int)e.KeyChar != 26)
				)
				e.Handled = true;
			
			// EditFinish handlers have already run before the base class handles the key.
			base.OnKeyPress(e);
		}

		/// <summary>
		/// OnKeyDownメソッド
		/// </summary>
		/// <param name="e">KeyEventArgs</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Set by any key pressed while Ctrl is held.
			if(e.Control) ControlKeyF = true;
			base.OnKeyDown(e);
		}

		/// <summary>
		/// OnKeyUpメソッド
		/// </summary>
		/// <param name="e">KeyEventArgs</param>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			// Cleared on any key release, including a letter released while Ctrl stays down; the
			// next Ctrl key press sets it again.
			ControlKeyF = false;
			base.OnKeyUp(e);
		}



        /// <summary>
        /// フォーカス取得時に編集中背景色へ切り替える
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MnTrackEditBox_GotFocus(object sender, System.EventArgs e)
        {
			this.BackColor = this.NBackColor;
        }

        /// <summary>
        /// フォーカス喪失時に背景色を切り替える（親のフォーカス状態も参照）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MnTrackEditBox_LostFocus(object sender, System.EventArgs e)
        {
            // Without ParentFocusRef, losing focus always shows the non-editing colour.
            if(!this.ParentFocusRef)
            {
				this.BackColor = this.DBackColor;
				return;
            }
			// With ParentFocusRef set, the editing colour stays while the parent holds focus;
			// without a parent the non-editing colour is used.
			if(this.Parent != null)
			{
				if(this.Parent.Focused)
				{
					this.BackColor = this.NBackColor;
				}
				else
				{
					this.BackColor = this.DBackColor;
				}
			}
			else
			{
				this.BackColor = this.DBackColor;
			}
        }

        /// <summary>
        /// ReadOnly時以外の書き込み可能色を切り替える処理を追加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MnTrackEditBox_ReadOnlyChanged(object sender, System.EventArgs e)
        {
            // A read-only box shows grey text, and an editable one black.
            if(!this.ReadOnly)
            {
				this.ForeColor = Color.Black;
            }
            else
            {
				this.ForeColor = Color.FromArgb(151, 153, 158);
			}
        }

        /// <summary>
        /// 親の色参照を行うブロックが参照するメソッドフック
        /// </summary>
        public void ParentFocusChange()
        {
            // With ParentFocusRef set, Parent must be non-null here; unlike LostFocus there is no
            // null check. The editing colour shows while either the parent or this box has focus.
            if(!this.ParentFocusRef) return;
				if(this.Parent.Focused)
				{
					this.BackColor = this.NBackColor;
				}
				else
				{
					if(this.Focused)
					{
						this.BackColor = this.NBackColor;
					}
					else
					{
						this.BackColor = this.DBackColor;
					}
				}
        }
#endregion

	}
}
