/*
 * Wraps a borderless WinForms TextBox inside a custom Control and forwards text, appearance and
 * layout properties to that inner box. Activity on the inner box comes out as events of the
 * wrapper: Enter raises TextBoxEditFinish with true, Escape raises it with false, TextChanged is
 * re-raised as MnTextChangedEvent, and MouseDown is passed on as the wrapper's own mouse-down. A
 * Ctrl flag is set on KeyDown and cleared on any KeyUp, and KeyPress reads it to suppress
 * characters typed while Ctrl is held.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl {
    public class MnTextBox : System.Windows.Forms.Control {
        /// <summary>
        /// Created in the constructor. Every forwarding property below dereferences it.
        /// </summary>
        public System.Windows.Forms.TextBox baseTextBox;
        public System.Drawing.Image backImage;
        /// <summary>
        /// Set by KeyDown whenever the Ctrl modifier is down and cleared by the next KeyUp of any
        /// key. OnKeyPressTextBox reads it.
        /// </summary>
        bool ControlKeyF;

        #region baseTextBox プロパティ

        /// <summary>
        /// The override reads and writes the inner box, so the wrapper's own Control.Text storage
        /// is bypassed.
        /// </summary>
        public override string Text {
            get { return baseTextBox.Text; }
            set { baseTextBox.Text = value; }
        }

        public bool ReadOnly {
            get { return baseTextBox.ReadOnly; }
            set {
                baseTextBox.ReadOnly = value;
            }
        }

        public System.Drawing.Size BaseTextBoxSize {
            get { return baseTextBox.Size; }
            set { baseTextBox.Size = value; }
        }

        public System.Drawing.Color BaseTextBoxBackColor {
            get { return baseTextBox.BackColor; }
            // Sets both colours so that the wrapper area around the inner box matches the box's
            // background.
            set { baseTextBox.BackColor = value; this.BackColor = value; }
        }

        public System.Drawing.Point BaseTextBoxLocation {
            get { return baseTextBox.Location; }
            set { baseTextBox.Location = value; }
        }

        public bool baseTabStop {
            get { return baseTextBox.TabStop; }
            set { baseTextBox.TabStop = value; }
        }

        public System.Drawing.Image BackImage {
            get { return backImage; }
            set { backImage = value; }
        }

        #endregion

        #region 外観プロパティ
        public override System.Drawing.Color ForeColor {
            get { return baseTextBox.ForeColor; }
            set { baseTextBox.ForeColor = value; }
        }

        public override System.Drawing.Font Font {
            get { return baseTextBox.Font; }
            set { baseTextBox.Font = value; }
        }

        public HorizontalAlignment TextAlign {
            get {
                return baseTextBox.TextAlign;
            }
            set {
                baseTextBox.TextAlign = value;
            }
        }
        #endregion
 
        public delegate void TextBoxEditFinishEventHander(object o, TextBoxEditFinishEventArgs e);
        public class TextBoxEditFinishEventArgs : EventArgs {
            private readonly bool Pres;
            /// <summary>
            /// The flag is true when the edit is confirmed and false when it is cancelled, as set
            /// in OnKeyPressTextBox.
            /// </summary>
            public TextBoxEditFinishEventArgs(bool res)
            {
                Pres = res;
            }
            public bool result {
                get {
                    return Pres;
                }
            }
        }
        
        public event TextBoxEditFinishEventHander TextBoxEditFinish;
        
        public event System.EventHandler MnTextChangedEvent;

        /// <summary>
        /// The inner box starts borderless, editable and centre-aligned. Its key, text and mouse
        /// events are all routed to this wrapper's handlers.
        /// </summary>
        public MnTextBox() {
            this.Name = "MnTextBox";

            baseTextBox = new TextBox();
            baseTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            baseTextBox.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
            baseTextBox.ReadOnly = false;
            baseTextBox.TextAlign = HorizontalAlignment.Center;
            baseTextBox.KeyPress += new KeyPressEventHandler(this.OnKeyPressTextBox);
            baseTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.baseTextBox_KeyDown);
            baseTextBox.KeyUp += new KeyEventHandler(this.baseTextBox_KeyUp);
            Controls.Add(baseTextBox);
            baseTextBox.TextChanged += new System.EventHandler(this.OnTextChanged);
            baseTextBox.MouseDown += new MouseEventHandler(this.baseTextBox_MouseDown);
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe) {
            base.OnPaint(pe);
        }

        /// <summary>
        /// Re-raises the inner box's change with the wrapper as sender and the inner event args
        /// unchanged.
        /// </summary>
        protected void OnTextChanged(object sender, System.EventArgs e) {
            if (MnTextChangedEvent != null) {
                MnTextChangedEvent(this, e);
            }
        }

        protected void OnKeyPressTextBox(object sender, System.Windows.Forms.KeyPressEventArgs e) {
            // 改行コードを検出したらTextBoxEditFinishを呼び出す.
            // false は、キャンセルで制御用。true は、確定したとき
            if (e.KeyChar == '\r') {
                    OnEditFinishTextBox(new TextBoxEditFinishEventArgs(true));
            } else if (e.KeyChar == 27) {
                    OnEditFinishTextBox(new TextBoxEditFinishEventArgs(false));
            }
            // Ctrlキーが押されていたら、キーをキャンセルする
            if (ControlKeyF && e.KeyChar != 22 && e.KeyChar != 3) {
                e.Handled = true;
            }
            // tabキーと改行キーはブロックする
            if (e.KeyChar == '\t' || e.KeyChar == '\r') {
                // Enter has already raised TextBoxEditFinish above, so handlers see the text
                // without a line break, and the box never receives one.
                e.Handled = true;

            }
        }

        protected void baseTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            // Marks the key as handled when the box is read-only.
            if (ReadOnly) {
                e.Handled = true;
            }
            if (e.Control) {
                ControlKeyF = true;
            }
        }

        /// <summary>
        /// Any release clears the flag, even while Ctrl is still held. The next KeyDown with Ctrl
        /// sets it again.
        /// </summary>
        protected void baseTextBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
            ControlKeyF = false;
        }

        /// <summary>
        /// Public, so callers can raise the finish event themselves with either result.
        /// </summary>
        public void OnEditFinishTextBox(TextBoxEditFinishEventArgs e) {
            if (TextBoxEditFinish != null) {
                TextBoxEditFinish(this, e);
            }
        }

        protected void baseTextBox_MouseDown(object sender, MouseEventArgs me) {
            // Passes the inner box's MouseEventArgs on unchanged, so its coordinates stay relative
            // to the inner box rather than the wrapper.
            this.OnMouseDown(me);
        }
    }
}
