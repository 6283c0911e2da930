/*
 * Provides a borderless text editor that reports when editing ends and colors itself by focus.
 * Enter and Tab raise EditFinish with result true, Escape with result false, and EditEnd lets a
 * caller raise it directly; each carries the current Text. The background is NBackColor while
 * focused and DBackColor otherwise, and with ParentFocusRef set the parent's focus also counts,
 * through the LostFocus handler and ParentFocusChange.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
	/// <summary>
	/// MnTrackEditBox の概要の説明です。
	/// </summary>
	public class MnTrackEditBox : TextBox
	{
		public delegate void EditFinishEventHander(Object o,EditFinishEventArgs e);

		/// <summary>
		/// 編集終了イベントクラス
		/// </summary>
		public class EditFinishEventArgs : EventArgs 
		{
			/// <summary>
			/// Immutable outcome of an edit; every construction in this class passes true for the
			/// down flag.
			/// </summary>
			private readonly bool Pres;
			private readonly string Ptext;
			private readonly bool Pdown;
		
			/// <summary>
			///  終了分類
			/// </summary>
			/// <param name="res">true: Enter  false: Esc</param>
			public EditFinishEventArgs(bool res,string t,bool downF)
			{
				Pres = res;
				Ptext = t;
				Pdown = downF;
			}

			/// <summary>
			/// 終了分類 (true: Enter  false : Esc)
			/// </summary>
			public bool result
			{
				get
				{
					return(Pres);
				}
			}

			/// <summary>
			/// Editboxの内容
			/// </summary>
			public String text
			{
				get
				{
					return(Ptext);
				}
			}


			/// <summary>
			/// 下に行ったか？
			/// </summary>
			public bool down
			{
				get
				{
					return(Pdown);
				}
			}
		}

		private EditFinishEventHander editFinishHandler;


		/// <summary>
		/// 編集終了イベントハンドラ
		/// </summary>
		public event EditFinishEventHander EditFinish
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
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components;
		

		public MnTrackEditBox()
		{
			InitializeComponent();

			BorderStyle = System.Windows.Forms.BorderStyle.None;

			Multiline = true;

			GotFocus += new EventHandler(MnTrackEditBox_GotFocus);
			LostFocus += new EventHandler(MnTrackEditBox_LostFocus);
			WordWrap = false;

			// Default colors: NBackColor is shown while focused, DBackColor when not.
			NBackColor = Color.FromArgb(220,175,11);
			DBackColor = Color.FromArgb(139,159,199);
		   
			ReadOnlyChanged += new EventHandler(MnTrackEditBox_ReadOnlyChanged);
		}

		#region Component Designer generated code
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion

		/// <summary> 
		/// 使用されているリソースに後始末をします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// 本来の編集終了処理を実行する
		/// </summary>
		/// <param name="res"></param>
		public void EditEnd(bool res)
		{
			OnEditFinish(new EditFinishEventArgs(res,Text,true));
		}


		public void OnEditFinish(EditFinishEventArgs e)
		{
			if(editFinishHandler != null)
			{
				editFinishHandler(this,e);
			}
		}


		protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
		{
			// Char 27 is Escape. The checks are separate ifs and none of these three sets Handled,
			// so the key still reaches the base TextBox after EditFinish handlers run.
			if(e.KeyChar == '\r')
			{
				OnEditFinish(new EditFinishEventArgs(true,Text,true));	
			}

			if(e.KeyChar == 27)
			{
				OnEditFinish(new EditFinishEventArgs(false,Text,true));
			}

			if(e.KeyChar == ('\t'))
			{
				OnEditFinish(new EditFinishEventArgs(true,Text,true));
			}
			
			// While Ctrl is held, every character except codes 22, 3 and 24 is marked Handled, so
			// the base TextBox does not insert it.
			if(ControlKeyF && e.KeyChar != (char) 22 && e.KeyChar != (char) 3 && e.KeyChar != (char) 24) 
			{
				e.Handled = true;
			}
			base.OnKeyPress(e);
		}

		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			if(e.Control)
			{
				ControlKeyF = true;
			}

			base.OnKeyDown(e);
		}


		protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
		{
			// Releasing any key clears the flag, not only releasing Ctrl.
			ControlKeyF = false;
			base.OnKeyUp(e);
		}

		private void MnTrackEditBox_GotFocus(object sender, EventArgs e)
		{
			BackColor = NBackColor;
		}

		private void MnTrackEditBox_LostFocus(object sender, EventArgs e)
		{
			// On losing focus the box keeps NBackColor only when ParentFocusRef is set and the
			// parent exists and has focus; all other paths give DBackColor.
			if(ParentFocusRef)
			{
				if(Parent != null)
				{
					if(Parent.Focused)
					{
						BackColor = NBackColor;
					}
					else
					{
						BackColor = DBackColor;
					}
				}
				else
				{
					BackColor = DBackColor;
				}
			}
			else
			{
				BackColor = DBackColor;
			}
		}
		private void MnTrackEditBox_ReadOnlyChanged(object sender, EventArgs e)
		{
			// Greys the text while ReadOnly, black otherwise.
			if(ReadOnly)
			{
				ForeColor = Color.FromArgb(151,153,158);
			}
			else
			{
				ForeColor = Color.Black;
			}
		}

		public void ParentFocusChange()
		{
			// Requires Parent to be non-null when ParentFocusRef is set. The box stays NBackColor
			// while either the parent or the box itself has focus.
			if(ParentFocusRef)
			{
				if(Parent.Focused)
				{
					BackColor = NBackColor;
				}
				else if(Focused)
				{
					BackColor = NBackColor;
				}
				else
				{
					BackColor = DBackColor;
				}
			}
		}


		private Color dBackColor;
		private Color nBackColor;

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

		private bool ControlKeyF;

		/// <summary>
		/// 親のFocusを参照する
		/// </summary>
		public bool ParentFocusRef
		{
			get
			{
				return(parentFocusRef);
			}
			set
			{
				parentFocusRef = value;
			}
		}


		private bool parentFocusRef;
	}
}
