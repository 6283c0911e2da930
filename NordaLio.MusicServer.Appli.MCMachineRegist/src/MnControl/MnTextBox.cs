// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnTextBox.cs (namespace renamed to MCMachineRegist).
#region using

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl
{
    /// <summary>
    /// テキストボックス	<p>
    /// </summary>
    /// 
    public class MnTextBox : System.Windows.Forms.Control
    {
        /// <summary>
        /// テキストボックスの編集結果イベント	<p>
        /// </summary>
        /// <param name="o">処理中のオブジェクト</param>
        /// <param name="e">追加情報</param>
        public delegate void TextBoxEditFinishEventHander( object o, TextBoxEditFinishEventArgs e );

        /// <summary>
        /// MnTextBox追加情報クラス		<p>
        /// </summary>
        /// <remarks>
        /// TextBoxEditFinishEventHanderで追加される情報です。<br>
        /// </remarks>
        /// 
        public class TextBoxEditFinishEventArgs : System.EventArgs
        {
            /// <summary>
            /// Set to true when Enter is pressed and false when Escape is pressed, from
            /// OnKeyPressTextBox.
            /// </summary>
            private readonly bool	Pres;

            /// <summary>
            /// コンストラクタ		<p>
            /// </summary>
            /// <param name="res">OK/NGボタンの結果（Trueならば、OK Falseならば、NG）</param>
            /// <remarks>
            /// TextBoxEditFinishEventHanderで追加される情報です。
            /// </remarks>
            /// 
            public TextBoxEditFinishEventArgs( bool res )
            {
                Pres = res;
            }

            /// <summary>
            /// OK/NGボタンの結果取得	<p>
            /// OK/NGボタンの結果（Trueならば、OK Falseならば、NG）
            /// </summary>
            public bool result
            {
                get
                {
                    return Pres;
                }
            }

        }

        /// <summary>
        /// 編集完了イベント登録用メンバ変数 <p>
        /// </summary>
        private TextBoxEditFinishEventHander	editFinishHandler;
        /// <summary>
        /// 編集完了イベント <p>
        /// </summary>
        public event TextBoxEditFinishEventHander TextBoxEditFinish
        {
            add
            {
                editFinishHandler += value;
            }
            remove
            {
                editFinishHandler -= value;
            }
        }

        /// <summary>
        /// テキスト変更イベント登録用メンバ変数 <p>
        /// </summary>
        private EventHandler	textChangedHandler;
        /// <summary>
        /// テキスト変更イベント <p>
        /// </summary>
        public event EventHandler MnTextChangedEvent
        {
            add
            {
                // Raised from OnTextChanged whenever the inner box's text changes. Subscribers get
                // this wrapper as the sender instead of the inner TextBox.
                textChangedHandler += value;
            }
            remove
            {
                textChangedHandler -= value;
            }
        }
        /// <summary>ベースのテキストボックス</summary>
        public TextBox baseTextBox;					// ベースのテキストボックス
        public Image backImage;						// テキストボックスの下にある背景イメージ
        /// <summary>
        /// Set in KeyDown when Ctrl is held and cleared on any KeyUp. OnKeyPressTextBox reads it to
        /// decide which Ctrl characters to swallow.
        /// </summary>
        private bool ControlKeyF;						// 押された特殊キーの押下状況

        /// <summary>
        /// コンストラクタ		<p>
        /// </summary>
        public MnTextBox()
        {
            Name					= "MnTextBox";

            //------ プロパティの初期化
            baseTextBox					= new System.Windows.Forms.TextBox();
            // The inner box has no border, so the wrapper's own surface shows around it.
            // BaseTextBoxBackColor colours both so they match.
            baseTextBox.BorderStyle		= System.Windows.Forms.BorderStyle.None;
            // Font on this control reads and writes this inner box's font, so this is the font
            // callers see.
            baseTextBox.Font			= new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular ,GraphicsUnit.Point, ((System.Byte)(128)));
            baseTextBox.ReadOnly		= false;
            baseTextBox.TextAlign		= System.Windows.Forms.HorizontalAlignment.Center;

            // キーイベント
            baseTextBox.KeyPress		+= new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPressTextBox);
            // Typing goes to the inner box, so the key handlers are attached to it rather than to
            // the wrapper.
            baseTextBox.KeyDown			+= new System.Windows.Forms.KeyEventHandler(this.baseTextBox_KeyDown);
            baseTextBox.KeyUp			+= new System.Windows.Forms.KeyEventHandler(this.baseTextBox_KeyUp);

            // ベーステキストボックスを追加
            Controls.Add(baseTextBox);

            // Relays the inner box's text changes to MnTextChangedEvent.
            baseTextBox.TextChanged		+= new EventHandler(OnTextChanged);					// 反転用の文字列が変わった

            // Forwards clicks so that MouseDown subscribers on the wrapper see them. The event
            // args are passed unchanged, so their coordinates are relative to the inner box.
            baseTextBox.MouseDown += new MouseEventHandler(baseTextBox_MouseDown);
        }

        /// <summary>
        /// 描画処理 <p>
        /// </summary>
        /// <param name="pe">おまかせ</param>
        protected override void OnPaint( PaintEventArgs pe )
        {
            // 基底処理
            base.OnPaint(pe);

        }
        /// <summary>
        /// OnTextChanged処理 <p>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnTextChanged(object sender, EventArgs e)
        {
            // The EventArgs from the inner box are passed through as they are.
            if (textChangedHandler != null)
            {
                textChangedHandler(this, e);
            }
        }
        /// <summary>
        /// OnKeyPressTextBox <p>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnKeyPressTextBox( object sender, System.Windows.Forms.KeyPressEventArgs e )
        {
            // エンターが押された
            if (e.KeyChar == '\r')
            {
                // Enter finishes editing with a true result, before the later checks mark the key
                // handled.
                OnEditFinishTextBox(new TextBoxEditFinishEventArgs(true));
            }
            // エスケープが押された
            if (e.KeyChar == 27)
            {
                // Escape finishes editing with a false result. Unlike Enter, it is not marked
                // handled here.
                OnEditFinishTextBox(new TextBoxEditFinishEventArgs(false));
            }

            // While Ctrl is held, every typed control character except Ctrl+V (22) and Ctrl+C (3)
            // is marked handled. This keeps it out of the inner box, while paste and copy still
            // work.
            if (ControlKeyF)
            {
                // コントロールが押されている
                // コントロールＶ，Ｃは有効としたいのでスルー
                if (e.KeyChar != 22 && e.KeyChar != 3)	// ^V ^C
                {
                    e.Handled = true;
                }
            }

            // エンター・ＴＡＢは画面的に処理する
            if (e.KeyChar == '\t' || e.KeyChar == '\r')
            {
                // Tab and Enter are kept out of the text. Enter has already raised
                // TextBoxEditFinish above.
                e.Handled = true;
            }
        }
        /// <summary>
        /// baseTextBox_KeyDown <p>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void baseTextBox_KeyDown( object sender, System.Windows.Forms.KeyEventArgs e )
        {
            // リードオンリーは操作不能
            if (ReadOnly == true)
            {
                // When read-only, the key-down is marked handled so the inner box gets no further
                // key-down processing.
                e.Handled = true;
            }
            // コントロールキーが押された
            if (e.Control == true)
            {
                // コントロールが押されている
                ControlKeyF = true;
            }
        }
        /// <summary>
        /// baseTextBox_KeyUp <p>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void baseTextBox_KeyUp( object sender, System.Windows.Forms.KeyEventArgs e )
        {
            // コントロール解除
            ControlKeyF = false;
        }

        /// <summary>
        /// OnEditFinishTextBox <p>
        /// </summary>
        /// <param name="e">追加情報</param>
        public void OnEditFinishTextBox(TextBoxEditFinishEventArgs e)
        {
            // The method is public, so callers can end an edit themselves. With no subscribers,
            // nothing happens.
            if (editFinishHandler != null)
            {
                editFinishHandler(this,e);
            }
        }

        /// <summary>
        /// ベースのテキストボックスのマウスクリックに対応
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="me">おまかせ</param>
        protected void baseTextBox_MouseDown(object sender, MouseEventArgs me)
        {
            OnMouseDown(me);
        }


        /// <summary>
        /// テキストボックスの下に出るバックイメージ処理 <p>
        /// </summary>
        public Image BackImage
        {
            get
            {
                return(backImage);
            }
            set
            {
                backImage		= value;
            }
        }

        /// <summary>
        /// テキストボックスのバックカラー処理 <p>
        /// </summary>
        public Color BaseTextBoxBackColor
        {
            get
            {
                return(baseTextBox.BackColor);
            }
            set
            {
                // Both the inner box and the wrapper take the colour, so the area around the
                // borderless box matches it.
                baseTextBox.BackColor = value;
                BackColor = value;
            }
        }

        /// <summary>
        /// テキストボックスの位置処理 <p>
        /// </summary>
        public Point BaseTextBoxLocation
        {
            get
            {
                return(baseTextBox.Location);
            }
            set
            {
                // The inner box is a child of this control, so the location is in the wrapper's
                // client coordinates.
                baseTextBox.Location = value;
            }
        }

        /// <summary>
        /// テキストボックスのサイズ処理 <p>
        /// </summary>
        public Size BaseTextBoxSize
        {
            get
            {
                return(baseTextBox.Size);
            }
            set
            {
                // The inner box is sized on its own. Nothing in this class fits it to the
                // wrapper's size.
                baseTextBox.Size = value;
            }
        }

        /// <summary>
        /// テキストボックスのフォント処理 <p>
        /// </summary>
        public override Font Font
        {
            get
            {
                // The getter and setter use only the inner box. The base Control font is never set
                // here.
                return(baseTextBox.Font);
            }
            set
            {
                baseTextBox.Font = value;
            }
        }
        /// <summary>
        /// テキストボックスのフォアカラー処理 <p>
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                // Like Font, the colour lives on the inner box only.
                return(baseTextBox.ForeColor);
            }
            set
            {
                baseTextBox.ForeColor = value;
            }
        }

        /// <summary>
        /// テキストボックスのリードオンリー処理	<br>
        /// Trueならば、テキストボックスはリードオンリー	<br>
        /// Falseならば、テキストボックスは入力可
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                // Reads the inner box's state, and baseTextBox_KeyDown checks this value on every
                // key-down.
                return(baseTextBox.ReadOnly);
            }
            set
            {
                baseTextBox.ReadOnly = value;
            }
        }

        /// <summary>
        /// テキストボックスのTabStop処理 <p>
        /// </summary>
        public bool baseTabStop
        {
            get
            {
                // Named separately from TabStop, so the wrapper's own TabStop stays independent of
                // the inner box.
                return baseTextBox.TabStop;
            }
            set
            {
                baseTextBox.TabStop = value;
            }
        }

        /// <summary>
        /// テキストボックスの文字列処理 <p>
        /// </summary>
        public override string Text
        {
            get
            {
                // The value lives only in the inner box. Setting it raises the inner box's
                // TextChanged and therefore MnTextChangedEvent, but not the wrapper's own
                // Control.TextChanged.
                return(baseTextBox.Text);
            }
            set
            {
                baseTextBox.Text = value;
            }
        }

        /// <summary>
        /// テキストボックスの文字置き処理 <p>
        /// </summary>
        public HorizontalAlignment TextAlign
        {
            get
            {
                return(baseTextBox.TextAlign);
            }
            set
            {
                // Alignment is the inner box's, which the constructor sets to centre.
                baseTextBox.TextAlign = value;
            }
        }


    } // MnTextBoxの定義
}
