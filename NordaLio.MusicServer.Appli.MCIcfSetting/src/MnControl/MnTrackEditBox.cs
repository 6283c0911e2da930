using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.MnControl {
	/// <summary>
	/// Summary description for MnTrackEditBox.
	/// </summary>
	public class MnTrackEditBox : TextBox {
		/// <summary> required designer variable.</summary>
		private System.ComponentModel.Container components = null;



		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if(disposing) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}



		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
		}
		#endregion



		public MnTrackEditBox() : base(){
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.BorderStyle = BorderStyle.None;
		}



		/// <summary>
		/// エディット完了を引数で与えられた結果にして、上位にフィードバックする。
		/// </summary>
		public void EditEnd(Boolean res) {
			// EditEnd always reports the downward direction, whatever the result.
			OnEditFinish(new EditFinishEventArgs(res, this.Text, true));
		}



		//Textbox で、エディット完了 <br></br>
        //var:True-完了   False-不正入力編集中止
		public delegate void EditFinishEventHander(object o, EditFinishEventArgs e);



        //Textbox で、エディット完了　event 1st
		public event EditFinishEventHander EditFinish;



		//Textbox で、エディット完了
        //引数で与えられた結果 res を 引数e に格納して、イベントを実行
        //var:True-完了   False-不正入力編集中止
		public void OnEditFinish(EditFinishEventArgs e) {
			// Without an attached handler, finishing an edit has no effect.
			if(EditFinish != null) {
				EditFinish(this, e);
			}
		}



		/// <summary>
		/// 文字キーが押されたことを検知して、エディット完了処理を発生させます。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnKeyPress(KeyPressEventArgs e) {
			// Enter confirms and Escape cancels, and both report the downward direction. e.Handled
			// is left unset, so the key still reaches the TextBox after the event.
			if(e.KeyChar == '\r') {  //CRキー
				OnEditFinish(new EditFinishEventArgs(true, this.Text, true));
			}
			else if(e.KeyChar == 27) {   //ESCキー
				OnEditFinish(new EditFinishEventArgs(false, this.Text, true));
			}
			base.OnKeyPress(e);
		}



		/// <summary>
		/// 上下カーソルがおされたことを検知して、エディット完了処理を発生させます。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnKeyDown(KeyEventArgs e) {
			// Up and Down both confirm the text. Only the direction flag differs: false for Up,
			// true for Down.
			if(e.KeyCode == Keys.Up) {  //Upキー
				OnEditFinish(new EditFinishEventArgs(true, this.Text, false));
			} else if(e.KeyCode == Keys.Down) {  //Downキー
				OnEditFinish(new EditFinishEventArgs(true, this.Text, true));
			}
			base.OnKeyDown(e);
		}

		/// <summary>
		/// The arguments are read-only after construction, so every handler sees the same result,
		/// text and direction.
		/// </summary>
		public class EditFinishEventArgs : EventArgs {
			private readonly bool Pres;
			private readonly string Ptext;
			private readonly bool Pdown;

			public EditFinishEventArgs(bool res, String t, bool downF) {
				this.Pres = res;
				this.Ptext = t;
				this.Pdown = downF;
			}

			/// <summary>
			/// エディット完了時に格納する結果
			/// 【 var:True-完了   False-入力中止】
			/// </summary>
			public bool result {get {return this.Pres;}}

			/// <summary>
			/// エディット完了時に格納する入力文字列
			/// </summary>
			public String text {get {return this.Ptext;}}


			/// <summary>
			/// エディット完了時に格納する方向指示
			/// 【 var:True- ↓ 下      False- ↑上】
			/// </summary>
			public bool down {get {return this.Pdown;}}
		}
	}
}
