using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCIcfSetting2.MnControl
{
	/// <summary>
	/// TrackPlan用の編集ボックス
	/// </summary>
	public class MnTrackEditBox : TextBox
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		///<summary>
		/// コンストラクタ
		/// </summary>
		public MnTrackEditBox()
		{
			// この呼び出しは、Windows.Forms フォーム デザイナで必要です。
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.BorderStyle = System.Windows.Forms.BorderStyle.None;
		}
		#endregion

		/// <summary>
		/// 編集終了イベントの引数クラス
		/// </summary>
		public class EditFinishEventArgs : EventArgs
		{
			/// <summary>
			/// These are set only in the constructor, so the args cannot change between handlers.
			/// </summary>
			private readonly bool  Pres;
			private readonly string Ptext;
			private readonly bool Pdown;

			/// <summary>
			/// 編集終了イベントの引数コンテナクラス
			/// </summary>
			/// <param name="res">編集結果</param>
			/// <param name="t">編集文章</param>
			/// <param name="downF">EnterとEscかで、Editチェックを実行するかどうか</param>
			public EditFinishEventArgs(bool res, string t, bool downF)
			{
				Pres = res;
				Ptext = t;
				Pdown = downF;
			}

			/// <summary>
			/// 編集に成功したら True、失敗したら False
			/// </summary>
			public bool result
			{
				get
				{
					return Pres;
				}
			}

			/// <summary>
			/// 編集したテキスト
			/// </summary>
			public string text
			{
				get
				{
					return Ptext;
				}
			}

			/// <summary>
			/// EnterキーでEndかEndEditか(下に移動するか)
			/// </summary>
			public bool down
			{
				get
				{
					return Pdown;
				}
			}

		}

		/// <summary>
		/// 編集終了イベントのためのデリゲート
		/// </summary>
		public delegate void EditFinishEventHander(object o, EditFinishEventArgs e);

		/// <summary>
		/// 編集終了イベント
		/// </summary>
		public event EditFinishEventHander EditFinish;

		/// <summary>
		/// 文字列の変更に成功したら True、失敗したら False
		/// </summary>
		/// <param name="res">編集に成功したら True、失敗したら False(クラス MnTrackEditBoxの EditFinishEventHander メソッドの内容が実行される)</param>
		public void EditEnd(bool res)
		{
			// This always reports down as true, as Enter does.
			OnEditFinish(new EditFinishEventArgs(res, this.Text, true));
		}


		/// <summary>
		/// 編集した FinishEventArgs クラスで FinishEventHander メソッドを呼び出す (OnEditFinish イベント メソッド)。
		/// </summary>
		public void OnEditFinish(EditFinishEventArgs e)
		{
			// With no subscribers, the finish is silently dropped.
			if(EditFinish != null)
				EditFinish(this, e);
		}

		/// <summary>
		///  Enter キー (キャリッジリターン) または Esc キーが押された時
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Enter commits and Escape cancels; both report down as true and carry the current
			// text. EditFinish handlers run before KeyPress subscribers, and the key is not marked
			// handled.
			if(e.KeyChar =='\x0D')
			{
				OnEditFinish(new EditFinishEventArgs(true, this.Text, true));
			}
			else if(e.KeyChar =='\x1B')
			{
				OnEditFinish(new EditFinishEventArgs(false, this.Text, true));
			}
			base.OnKeyPress(e);
		}

		/// <summary>
		/// 上下に移動キーが押された時
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Up commits with down false, and Down commits with down true. A held key repeats
			// KeyDown, so EditFinish can fire several times in a row.
			if(e.KeyCode == Keys.Up)
			{
				OnEditFinish(new EditFinishEventArgs(true, this.Text, false));
			}
			else if(e.KeyCode == Keys.Down)
			{
				OnEditFinish(new EditFinishEventArgs(true, this.Text, true));
			}
			base.OnKeyDown(e);
		}


	}
}
