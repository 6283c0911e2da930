// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnDropDown.cs (namespace renamed to McLogViewer).
/// MnDropDown

using System;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics; 

using NordaLio.MusicServer.Appli.McLogViewer.MnControl.Lib;

namespace NordaLio.MusicServer.Appli.McLogViewer.MnControl
{
/// <summary>
/// DropDown の概要の説明です。
/// </summary>
	public class MnDropDown : Control
	{
		/// <summary>
		/// Shows a label drawn over an optional three-part background, with a hidden ComboBox used
		/// only for its drop-down list. DownButton holds tab focus and opens or closes that list.
		/// </summary>
		public MnButton DownButton;									/// 下矢印がついているボタン
		public ComboBox	ComboBox;									/// コンボボックス

		/// <summary>
		/// Text painted as the label; it is set from the selected item while StrReflect is true.
		/// </summary>
		private string		PCombotext;								/// 文字
		/// <summary>
		/// ComboRePaint places the box at Y 0, so ComboLocation.Y is not applied.
		/// </summary>
		private Point		PComboLocation		= new Point( 0 , 8 );	/// コンボボックス位置
		private Size		PComboSize			= new Size( 100 , 10);	/// コンボボックスサイズ
		private Point		PTexBoxLocation		= new Point( 10,  5);	/// 文字表示位置
		private Size		PTexBoxSize			= new Size( 100 , 20);	/// 文字表示領域

		private bool		PStrReflect			= true;					/// 選択した文字を表示する
		private Color		PStringColor;								/// 表示色

		private Image		PBackImageParts;							/// 背景画像
		private MnImageLine	BackImageLine;								/// 背景画像クラス

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MnDropDown()
		{
			Name			= "MnDropDown";

			ComboBox		= new ComboBox();
			// The ComboBox stays invisible and starts zero wide; only its drop-down list is shown,
			// sized by CalcComboSize or BackImageParts.
			ComboBox.Visible = false;
			ComboBox.Location= new Point( 0 , 0 );							//コンボボックス位置
			ComboBox.Size	= new Size( 0 , 10);							//コンボボックスサイズ
			ComboBox.BackColor	= Color.FromArgb( 198 , 207 , 221 );
			ComboBox.ForeColor	= Color.FromArgb( 60 , 68 , 82 );
			Controls.Add( ComboBox );

			ComboBox.SelectedIndexChanged			+=new System.EventHandler(this.ComboBox_OnSelectedIndexChanged);		//選択変更
			ComboBox.SelectionChangeCommitted		+=new System.EventHandler(this.ComboBox_SelectionChangeCommitted);		//選択変更

			DownButton		= new MnButton();
			// Tab focus goes only to DownButton; its key messages reach this control through
			// ProcessKeyPreview.
			DownButton.TabStop = true;
			this.TabStop = false;
			ComboBox.TabStop = false;
			Controls.Add( DownButton );

			// The button's end event toggles the list through DownButton_OnClick.
			DownButton.MnButtonEndEvent	+=new System.EventHandler(this.DownButton_OnClick);							//選択変更

			
			StringColor		= Color.FromArgb( 229 , 229 , 229 );
		} // MnDropDown

		/// <summary>
		///　コンボボックスの位置とサイズの再描画
		/// </summary>
		public void ComboRePaint()
		{
			// Applies ComboLocation.X and ComboSize to the box. Call it after changing those
			// properties, because their setters only store the values.
			ComboBox.Location = new Point( ComboLocation.X , 0 );							//コンボボックス位置
			ComboBox.Size = new Size( ComboSize.Width , ComboSize.Height );					//コンボボックスサイズ
		} // ComboRePaint

		/// <summary>
		/// コンボボックスのサイズをボタンに合わせる
		/// </summary>
		/// <param name="ComboStr">メニューアイテム</param>
		/// <returns>コンボボックスの長さ</returns>
		public int CalcComboSize( string[] ComboStr )
		{
			FontFamily	fontfamiry			= new FontFamily("Arial");	//arial font
			Font 		font				= new Font(fontfamiry , 14 , FontStyle.Regular , GraphicsUnit.Pixel );

			// An empty list returns 100 and leaves the box size unchanged.
			if( ComboStr.Length == 0 )
			{
				return	100;
			}

			SizeF		strSize;
			// Reading Handle creates the window handle if it does not exist yet, so measuring
			// works before the control is shown.
			Graphics gr = Graphics.FromHwnd( Handle );
            // Each item is measured in 14-pixel Arial within a 500-pixel-wide layout box, and the
            // widest result is kept.
            strSize = gr.MeasureString(ComboStr[0], font, new System.Drawing.SizeF(500, Height));

			int count = ComboStr.Length;

			float	max = strSize.Width;
			for( int i = 1 ; i < count ; i++ )
			{
                strSize = gr.MeasureString(ComboStr[i], font, new System.Drawing.SizeF(500, Height));
				if( max < strSize.Width ) max = strSize.Width;
			}
			gr.Dispose();

			// With a background image the list matches the control's width, but the widest text
			// width is still returned.
			if( BackImageParts != null )
			{
				ComboBox.Size	= new Size( Width , ComboSize.Height );			//コンボボックスサイズ
				return (int)max;
			}

			// Without a background image the list is at least as wide as the button: text 80 wide
			// with a 120-wide button sets and returns 120.
			if( (int)max < DownButton.Width )
			{
				ComboBox.Size	= new Size( DownButton.Width , ComboSize.Height );	//コンボボックスサイズ
				return DownButton.Width;
			}
			else
			{
				ComboBox.Size	= new Size( (int)max , ComboSize.Height );			//コンボボックスサイズ
				return (int)max;
			}
		} // CalcComboSize

		/// <summary>
		/// ラベルモード文字列描画
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(PaintEventArgs pe)
		{ 
			Graphics	g = pe.Graphics;
			
			{
				// The focus rectangle is inset 2 pixels from the client edge.
				if( Focused ) // コントロールがfocusedの場合
				{
					Rectangle rec = this.ClientRectangle;
					rec.Inflate( -2 , -2 );
					ControlPaint.DrawFocusRectangle( g , rec);
				}
			}

			// Paint order is focus rectangle, then background line, then the label text at
			// TexBoxLocation in StringColor.
			if( BackImageLine != null )
			{
				BackImageLine.LinePaint( pe );
			}
			g.DrawString( Combotext , Font , new SolidBrush( StringColor ) , PTexBoxLocation.X , PTexBoxLocation.Y  );

			base.OnPaint(pe);
		} // OnPaint

		#region DropDown 系 Event定義
		/// <summary>
		/// コンボボックスの現在の選択の変更をキャンセルすることが可能なメッセージ・キューにポスト 。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void ComboBox_OnSelectedIndexChanged( object sender , EventArgs e )
		{
			Trace.WriteLine( "Select Index" );

			// Any index change, whether from keys or the list, resets the button's look and
			// repaints the label.
			DownButton.ButtonStatus = MnButton.BtnStatus.Normal;
			if( PStrReflect == true )
			{
				// Convert.ToString turns a null item (index −1) into an empty string.
				Combotext		= Convert.ToString(ComboBox.SelectedItem);
				selectindex		= ComboBox.SelectedIndex;
			}

			Invalidate();
		} // ComboBox_OnSelectedIndexChanged

		/// <summary>
		/// 下矢印ボタンを押すとコンボボックスのドロップダウンを開閉
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void DownButton_OnClick(	object sender , EventArgs e )
		{
			// MouseAttach is raised before the list opens or closes.
			OnMouseAttach( new EventArgs() );

			if( this.ComboBox != null )
			{
				// A second press closes the list; if an item is selected, it also raises
				// MenuSelect with that item's text and index.
				if( this.ComboBox.DroppedDown )
				{
					if(this.ComboBox.SelectedItem == null)
					{
						this.ComboBox.DroppedDown = false;
						DownButton.ButtonStatus = MnButton.BtnStatus.Normal;

						return;
					}

					string selectString = ComboBox.SelectedItem.ToString();
					int	   selectStringNo = ComboBox.SelectedIndex;

					this.ComboBox.DroppedDown = false;
					OnMenuSelect( new MenuSelectEventArgs( selectString , selectStringNo ));
					DownButton.ButtonStatus = MnButton.BtnStatus.Normal;
				}
				else
				{
					this.ComboBox.DroppedDown = true;
				}
			}
			// Focus returns to the button so arrow keys keep reaching this control.
			this.DownButton.Focus();
		} // DownButton_OnClick

		/// <summary>
		/// ドロップダウンが閉じるまでループ
		/// </summary>
		protected void checkDropeedDown()
		{
			while(ComboBox.DroppedDown);

			DownButton.ButtonStatus = MnButton.BtnStatus.Normal;
		} // checkDropeedDown


		/// <summary>
		/// コントロールが指定されたキーを入力キーとして処理するかどうかを決定
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		protected override bool IsInputKey(System.Windows.Forms.Keys key)
		{
			// Up and Down are reported as input keys so they reach OnKeyDown instead of moving
			// focus.
			switch( key )
			{
				case System.Windows.Forms.Keys.Up:
				case System.Windows.Forms.Keys.Down:
					return true;

				case System.Windows.Forms.Keys.Right:
				default:
					return base.IsInputKey( key );
			}
		} // IsInputKey

		/// <summary>
		/// メッセージ処理前にキー操作をプレビュー
		/// </summary>
		/// <param name="m"></param>
		/// <returns></returns>
		protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m)
		{
			//
			// キー入力の伝達情報を返す
			//
			ProcessKeyEventArgs(ref m);

			// ProcessKeyEventArgs raises this control's own key events for messages from the
			// focused child button. The base call then lets the parent preview them.
			return base.ProcessKeyPreview (ref m);
		} // ProcessKeyPreview

		/// <summary>
		/// キー押下
		/// </summary>
		/// <param name="key"></param>
		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs key)
		{
			switch (key.KeyCode)
			{
				case System.Windows.Forms.Keys.Up:
					// Up moves only when the index is 1 or more, so it stops at the first item.
					if(ComboBox.SelectedIndex + 1 >1)
						ComboBox.SelectedIndex--;
					break;

				case System.Windows.Forms.Keys.Down:
					//
					// Comboがされていなく、DropDownが開いていない場合
					//
					if( ComboBox != null && !ComboBox.DroppedDown )
					{
						//
						// ドロップダウンを開く
						//
						ComboBox.DroppedDown = true;
					}

					// Down opens the list first, then moves unless at the last item: with 3 items
					// index 2 stays, while −1 becomes 0.
					if(ComboBox.SelectedIndex + 1 < ComboBox.Items.Count)
						ComboBox.SelectedIndex++;
					break;
			}
			base.OnKeyDown(key);
		} // OnKeyDown

		/// <summary>
		/// キー解放
		/// </summary>
		/// <param name="key"></param>
		protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs key)
		{
			switch (key.KeyCode)
			{
				case System.Windows.Forms.Keys.Escape:
					// Escape closes an open list when the key is released.
					if(ComboBox.DroppedDown == true)
					{
						ComboBox.DroppedDown = false;
					}
					break;
			}
		} // OnKeyUp

		/// <summary>
		/// ロスト・フォーカス
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLeave(EventArgs e)
		{
			if( ComboBox != null )
			{
				// Leaving closes the list and repaints to clear the focus rectangle; OnEnter
				// repaints to draw it.
				ComboBox.DroppedDown = false;
			}

			Invalidate();
			base.OnLeave(e);
		} // OnLeave

		/// <summary>
		/// ゲット・フォーカス
		/// </summary>
		/// <param name="e"></param>
		protected override void OnEnter(EventArgs e)
		{
			Invalidate();
			base.OnEnter(e);
		} // OnEnter

		/// <summary>
		/// マウス押下
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			// A mouse press on the control itself also raises MouseAttach.
			OnMouseAttach( new EventArgs() );

			base.OnMouseDown(e);
		} // OnMouseDown

		#endregion

		#region DropDown 内部クラス定義
		//=====================================================================
		// 外部定義
		//=====================================================================

		/// <summary>
		/// 選択した文字と番号を渡す
		/// </summary>
		public class MenuSelectEventArgs : EventArgs
		{
			/// <summary>
			/// Event data for MenuSelect: the chosen item's text and its index in ComboBox.Items.
			/// </summary>
			private int			menuNumber;
			private string		menuName;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="name"></param>
			/// <param name="number"></param>
			public MenuSelectEventArgs( string name , int number )
			{
				MenuName	= name;
				MenuNumber	= number;
			} // MenuSelectEventArgs

			/// <summary>
			/// 選択した文字
			/// </summary>
			public string MenuName
			{
				get { return menuName ;}
				set { menuName = value; }
			}
			
			/// <summary>
			/// 選択した番号
			/// </summary>
			public int MenuNumber
			{
				get { return menuNumber ;}
				set { menuNumber = value; }
			}
		}

		//=====================================================================
		// マウス侵入
		//=====================================================================
		/// <summary>
		/// マウスアタッチイベントハンドラ
		/// </summary>
		public delegate void MouseAttachEventHandler( object sender , EventArgs e );


		/// <summary>
		/// Backing delegate for MouseAttach; the add and remove accessors combine handlers onto it.
		/// </summary>
		private MouseAttachEventHandler MouseAttachEventHandlerEvent;


		/// <summary>
		/// マウスアタッチイベントハンドラ
		/// </summary>
		public event MouseAttachEventHandler MouseAttach
		{
			add
			{
				MouseAttachEventHandlerEvent += value;
			}
			remove
			{
				MouseAttachEventHandlerEvent -= value;
			}
		} // MouseAttach

		// マウスアタッチイベント起動
		private void OnMouseAttach(EventArgs e)
		{
			// The delegate is null when nobody has subscribed, and raising then does nothing.
			if(MouseAttachEventHandlerEvent != null)
			{
				MouseAttachEventHandlerEvent(this, e);
			}
		} // OnMouseAttach

		//=====================================================================
		// メニュー選択
		//=====================================================================
		/// <summary>
		/// メニュー選択デリゲート
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public delegate void	MenuSelectEventHandler( object sender , MenuSelectEventArgs e );


		private MenuSelectEventHandler MenuSelectEventHandlerEvent;


		/// <summary>
		/// メニュー選択デリゲート
		/// </summary>
		public event MenuSelectEventHandler MenuSelect
		{
			add
			{
				MenuSelectEventHandlerEvent += value;
			}
			remove
			{
				MenuSelectEventHandlerEvent -= value;
			}
		} // MenuSelect

		// メニュー選択イベント起動
		private void OnMenuSelect(MenuSelectEventArgs e)
		{
			if(MenuSelectEventHandlerEvent != null)
			{
				MenuSelectEventHandlerEvent(this, e);
			}
		} // OnMenuSelect

		/// <summary>
		/// コンボボックス選択変更
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ComboBox_SelectionChangeCommitted( object sender , System.EventArgs e )
		{
			// Reports a pick the user commits in the list, as DownButton_OnClick does, and resets
			// the button's look.
			OnMenuSelect( new MenuSelectEventArgs( ComboBox.SelectedItem.ToString() , ComboBox.SelectedIndex ));
			DownButton.ButtonStatus = MnButton.BtnStatus.Normal;
		} // ComboBox_SelectionChangeCommitted

		#endregion

		#region プロパティ
		/// <summary>
		/// 下矢印ボタンの位置
		/// </summary>
		public Point DownBtnLocation
		{
			// The button properties pass straight through to DownButton.
			get{ return DownButton.Location;}
			set{ DownButton.Location = value;}
		}

		/// <summary>
		/// 下矢印ボタンの大きさ
		/// </summary>
		public Size DownBtnSize
		{
			get{ return DownButton.Size;}
			set{ DownButton.Size = value;}
		}

		/// <summary>
		/// 下矢印ボタンの通常時背景
		/// </summary>
		public Image ImageNormalDown
		{
			get{ return DownButton.NormalImage;}
			set{ DownButton.NormalImage = value;}
		}

		/// <summary>
		/// 下矢印ボタンの押下時背景
		/// </summary>
		public Image ImagePushDown
		{
			get{ return DownButton.PushImage;}
			set{ DownButton.PushImage = value;}
		}

		/// <summary>
		/// 下矢印ボタンのホバー背景
		/// </summary>
		public Image ImageHoverDown
		{
			get{ return DownButton.HoverImage;}
			set{ DownButton.HoverImage = value;}
		}

		/// <summary>
		/// 下矢印ボタンの無効背景
		/// </summary>
		public Image ImageDisableDown
		{
			get{ return DownButton.DisableImage;}
			set{ DownButton.DisableImage = value;}
		}

		/// <summary>
		/// 下矢印ボタンのフォーカス背景
		/// </summary>
		public Image ImageFocusDown
		{
			get{ return DownButton.FocusImage;}
			set{ DownButton.FocusImage = value;}
		}

		/// <summary>
		/// 文字列
		/// </summary>
		public string Combotext
		{
			get { return PCombotext;}
			set { PCombotext = value;}
		}

		/// <summary>
		/// 文字列色
		/// </summary>
		public Color StringColor
		{
			get{ return PStringColor;}
			set{ PStringColor = value;}
		}

		/// <summary>
		/// 選択した文字列を表示
		/// </summary>
		public bool StrReflect
		{
			get{ return PStrReflect;}
			set{ PStrReflect = value;}
		}

		/// <summary>
		/// コンボボックスの位置
		/// </summary>
		public Point ComboLocation
		{
			get{ return PComboLocation;}
			set{ PComboLocation = value;}
		}

		/// <summary>
		/// コンボボックスの大きさ
		/// </summary>
		public Size ComboSize
		{
			get{ return PComboSize;}
			set{ PComboSize = value;}
		}

		/// <summary>
		/// 文字列表示位置
		/// </summary>
		public Point TexBoxLocation
		{
			get{ return PTexBoxLocation;}
			set{ PTexBoxLocation = value;}
		}

		/// <summary>
		/// 文字列表示サイズ
		/// </summary>
		public Size TexBoxSize
		{
			get{ return PTexBoxSize;}
			set{ PTexBoxSize = value;}
		}

		/// <summary>
		/// 背景画像
		/// </summary>
		public Image BackImageParts
		{
			get { return PBackImageParts;}
			set
			{
				PBackImageParts	= value;
				// The background line is fixed to the control's size at the moment the image is
				// set. Each part is one third of (image width − 2), so a 32-pixel-wide image gives
				// 10-pixel parts.
				Rectangle	viewrect = new Rectangle( 0 , 0 , Width , Height );
				BackImageLine	= new MnImageLine( PBackImageParts , new Size( ( PBackImageParts.Width - 2 ) / 3 , PBackImageParts.Height ) , viewrect , MnImageLine.DrawDirection.Horizon );

				// The list is widened to the control here but never narrowed.
				if( viewrect.Width > ComboBox.Width )
				{
					ComboBox.Size = new Size( viewrect.Width , ComboSize.Height );
				}
			}
		}

		/// <summary>
		/// メニューアイテム
		/// </summary>
		public string[] MenuItems
		{
			set
			{
				// Items are appended to any already in the list, and the list is then resized to
				// fit the widest.
				for( int i = 0 ; i < value.Length ; i++ )
				{
					ComboBox.Items.Add( value[i].ToString() );
				}

				CalcComboSize( value );
			}
		}

		public int SelectIndex
		{
			// Index recorded by the last selection change while StrReflect was true; it is 0
			// before any selection.
			get{ return selectindex; }
		}

		private int selectindex;
		#endregion
	}
}//namespace MN
