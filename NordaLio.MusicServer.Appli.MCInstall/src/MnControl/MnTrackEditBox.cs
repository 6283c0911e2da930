/*
 * Borderless text box that reports the end of an edit through EditFinish, carrying whether the
 * edit is accepted, the current text and a direction flag. Enter accepts, Escape cancels, Up and
 * Down accept with the flag set to false or true respectively, and EditEnd lets the owner end the
 * edit with its own result.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
    /// <summary>
    /// MnTrackEditBox の概要の説明です。
    /// </summary>
    public class MnTrackEditBox : System.Windows.Forms.TextBox
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.Container components = null;

        public delegate void EditFinishEventHander(object o, EditFinishEventArgs e);
        public event EditFinishEventHander EditFinish;

        public MnTrackEditBox()
        {
            // この呼び出しは、Windows.Forms フォーム デザイナで必要です。
            InitializeComponent();
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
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
        }
        #endregion
        /// <summary>
        /// Ends the edit from outside with the given result; the direction flag is always true
        /// here.
        /// </summary>
        public void EditEnd(bool res)
        {
            OnEditFinish(new EditFinishEventArgs(res, this.Text, true));
        }

        public void OnEditFinish(EditFinishEventArgs e)
        {
            // With no subscriber, nothing happens.
            EditFinish?.Invoke(this,e);
        }
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // The event is raised before the base key handling, so the text passed is the text as
            // it stood before this key.
            if(e.KeyChar == '\r')
            {
                this.OnEditFinish(new EditFinishEventArgs(true, this.Text, true));
            }
            else if(e.KeyChar == 27)
            {
                // Escape (character code 27) cancels with result false, but the text is still
                // passed.
                this.OnEditFinish(new EditFinishEventArgs(false, this.Text, true));
            }
            base.OnKeyPress (e);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if(e.KeyCode == Keys.Up)
            {
                // Up accepts with down false and Down accepts with down true. Afterwards the key
                // still goes to the base TextBox.
                this.OnEditFinish(new EditFinishEventArgs(true, this.Text, false));                
            }
            else if(e.KeyCode == Keys.Down)
            {
                this.OnEditFinish(new EditFinishEventArgs(true, this.Text, true));
            }
            base.OnKeyDown(e);
        }
        /// <summary>
        /// Read-only result of an edit: result is accept or cancel, text is the box text at that
        /// moment, and down is the direction flag.
        /// </summary>
        public class EditFinishEventArgs : EventArgs
        {
            private readonly bool Pres;
            private readonly string Ptext;
            private readonly bool Pdown;
            public EditFinishEventArgs(bool res, string t, bool downF)
            {
                Pres = res;
                Ptext = t;
                Pdown = downF;
            }
            public bool result
            {
                get{ return Pres;}
            }
            public string text
            {
               get{ return Ptext;}
            }
            public bool down
            {
                get{ return Pdown;}
            }
        }
    }
}
