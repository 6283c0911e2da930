/*
 * Composite spin control that shows one string from a list, with up and down buttons and a context
 * menu. A hidden, disabled DomainUpDown holds the items and the selected index. Buttons, arrow
 * keys and menu clicks move that index, and its SelectedItemChanged copies the item text into the
 * MnTextBox. The text box's MnTextChangedEvent in turn raises MnSelectedIndexChanged. Most
 * appearance properties forward to the two buttons or the text box, and Loop decides whether
 * stepping wraps at the ends.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
	/// <summary>
	/// MnStringUpDown の概要の説明です。
	/// </summary>

	public class MnStringUpDown : Control
	{
		private	MnButton 			baseMnButtonUp;
		private	MnButton 			baseMnButtonDown;
		private	MnTextBox		    baseMnTextBox;
							
		/// <summary>
		/// Holds the items and the selection. It is kept invisible and disabled, and only its
		/// index, items and change event are used.
		/// </summary>
		public	DomainUpDown		baseDomainUpDown;
		
		private	bool				loop;
		/// <summary>
		/// Written by the SelectedIndex setter, but the getter reads baseDomainUpDown instead.
		/// </summary>
		private	int					selectedIndex;
		/// <summary>
		/// Its items must line up by index with the DomainUpDown items. Right-click checks
		/// MenuItems[SelectedIndex], and a menu click selects menu.Index.
		/// </summary>
		public	ContextMenu			baseContextMenu;

		public	event EventHandler	MnSelectedIndexChanged;

		public MnStringUpDown()
		{
			Name = "MnStringUpDown";
			baseMnButtonUp							= new MnButton();
			baseMnButtonDown						= new MnButton();

			Controls.Add(baseMnButtonUp);
			Controls.Add(baseMnButtonDown);
			baseMnButtonUp.MnButtonStartEvent 		+= new EventHandler(baseMnButtonUp_OnClick);
			baseMnButtonUp.MnButtonDownHoldEvent 	+= new EventHandler(baseMnButtonUp_OnDownHold);
			baseMnButtonUp.MnButtonRightClickEvent 	+= new EventHandler(baseMnButtonUp_OnRightClick);

			baseMnButtonDown.MnButtonStartEvent 		+= new EventHandler(baseMnButtonDown_OnClick);
			baseMnButtonDown.MnButtonDownHoldEvent 		+= new EventHandler(baseMnButtonDown_OnDownHold);
			baseMnButtonDown.MnButtonRightClickEvent 	+= new EventHandler(baseMnButtonDown_OnRightClick);

			//domainupdownはイベント処理をもっているので保持する
			baseDomainUpDown                                = new DomainUpDown();
			baseDomainUpDown.Visible                        = false;
			baseDomainUpDown.Enabled                        = false;
			Controls.Add(baseDomainUpDown);

			//ListBoxもしくはDoaminUpDownのItemに「－」を入れてエラーを解消（未チェック）3/15
			baseDomainUpDown.Items.Add( "-" );

			baseDomainUpDown.SelectedItemChanged		+= new EventHandler(baseDomainUpDown_OnSelectedItemChanged);

			//3/15 描画を見直し字下げも対応
			baseMnTextBox								= new MnTextBox();
			baseMnTextBox.Location						= new Point(0,0);
			Controls.Add(baseMnTextBox);
			// MnSelectedIndexChanged is raised from text changes, so it follows the text shown in
			// the box rather than the index alone.
			baseMnTextBox.MnTextChangedEvent			+= new System.EventHandler(this.MnStringUpDown_OnSelectedIndexChanged);
			baseMnTextBox.MouseDown						+= new System.Windows.Forms.MouseEventHandler(this.baseMntextBox_MouseDown);
			baseMnTextBox.MouseLeave					+= new System.EventHandler(this.baseMntextBox_MouseLeave);

			baseMnTextBox.MouseDown                     += new System.Windows.Forms.MouseEventHandler(this.mouseEventHandler);

			baseContextMenu							= new ContextMenu();


			//色設定
			TextBoxBackColor						= Color.FromArgb(  99, 109, 181);

			//フォント設定
			Font									= new Font("MS UI Gothic", 13, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(128)));

			ForeColor								= Color.FromArgb( 255, 255, 255);
			
			// Both values are forwarded to both buttons and govern their hold-repeat behaviour.
			StartTime								= 300;
			IntervalTime							= 50;
			Loop									= true;
			// Selects the "-" item and shows it in the text box.
			SelectedIndex							= 0;
			
			baseMnButtonDown.TabStop				= false;
			baseMnButtonUp.TabStop					= false;
			baseMnTextBox.TabStop					= false;
			baseMnTextBox.baseTabStop				= false;

			baseMnTextBox.Show();
		}

		//3/15確認用
		private void mouseEventHandler( object sender, System.Windows.Forms.MouseEventArgs me )
		{
			Trace.WriteLine("Mouse Down");
		}

		protected void baseMntextBox_MouseLeave( object sender, EventArgs me )
		{
			Trace.WriteLine( "Mouse Leave_TARO" );
		}

		//3/15確認用
		protected void baseMntextBox_MouseDown( object sender, System.Windows.Forms.MouseEventArgs me )
		{
			// Clicking the text box moves focus to this control, so OnKeyDown receives the arrow
			// keys.
			Focus();
		}
		

		/// <summary>
		/// An arrow key shows the matching button as pushed and steps like a click. Up moves to a
		/// higher index. OnKeyUp returns the button to Normal.
		/// </summary>
		protected override void OnKeyDown( KeyEventArgs key )
		{
			//Upキーを押すとDown → Up に変わる 3/15 確認用
			if( key.KeyCode == Keys.Up )
			{
				Trace.WriteLine( "↑Key Down_TARO" );
				baseMnButtonUp.ButtonStatus = MnButton.BtnStatus.Push;
				baseMnButtonUp_OnClick( this ,new EventArgs() );
			}

			if( key.KeyCode == Keys.Down )
			{
				Trace.WriteLine( "↓Key Down_TARO" );
				baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Push;
				baseMnButtonDown_OnClick( this, new EventArgs() );
			}
		}

		protected override void OnKeyUp( KeyEventArgs key )
		{
			if( key.KeyCode == Keys.Up )
			{
				baseMnButtonUp.ButtonStatus = MnButton.BtnStatus.Normal;
				Trace.WriteLine( "↑Key Up_TARO" );
			}

			if( key.KeyCode == Keys.Down )
			{
				baseMnButtonDown.ButtonStatus = MnButton.BtnStatus.Normal;
				Trace.WriteLine( "↓Key Up_TARO" );
			}

		}

		protected override void OnMouseEnter( EventArgs me )
		{
			Trace.WriteLine( "Mouse Enter_TARO" );
		}

		protected override void OnMouseUp( MouseEventArgs me )
		{
			Trace.WriteLine( "Mouse Up_TARO" );
		}

		protected override void OnMouseDown( MouseEventArgs me )
		{
			Trace.WriteLine( "Mouse Down_TARO" );
		}


		protected override void OnPaint(PaintEventArgs pe)
		{
			// A focus rectangle is drawn only while the control has focus. OnEnter and OnLeave
			// invalidate the control so it is added or removed.
			if( Focused == true )
			{
				//フォーカス矩形を表示する
				ControlPaint.DrawFocusRectangle(pe.Graphics, ClientRectangle);
				Trace.WriteLine( "Focus_TARO" );
			}
			
			base.OnPaint(pe);
		}

		/// <summary>
		/// Returning true makes the arrow keys reach OnKeyDown instead of being used for focus
		/// navigation.
		/// </summary>
		protected override bool IsInputKey(Keys key)
		{
			switch(key)
			{
				case Keys.Up :
				case Keys.Down :		
				case Keys.Left :
				case Keys.Right :
					return true;	
				default :
					return base.IsInputKey(key);
			}
		}


		protected override bool ProcessKeyPreview(ref Message m)
		{
			// Raises this control's key events for key messages previewed from its child controls.
			ProcessKeyEventArgs( ref m );
			
			return base.ProcessKeyPreview( ref m );
		}


		protected override void OnEnter( EventArgs e )
		{	
			Invalidate();
			Trace.WriteLine( "Enter_TARO" );
		}

		protected override void OnLeave( EventArgs e )
		{
			Invalidate();
			Trace.WriteLine( "Leave_TARO" );
		}

		protected	void baseMnButtonUp_OnClick( Object sender, EventArgs e )
		{
			// At the last index with loop on, the index wraps to 0. Below the last index, it moves
			// up by one. At the last index with loop off, nothing changes. For example, with 3
			// items and index 2, loop gives 0.
			if( baseDomainUpDown.SelectedIndex == ( baseDomainUpDown.Items.Count - 1 ) && loop == true )
			{	
				baseDomainUpDown.SelectedIndex = 0;
			}
			else
			if( baseDomainUpDown.SelectedIndex < ( baseDomainUpDown.Items.Count - 1 ) )
			{
				baseDomainUpDown.SelectedIndex++;
			}
		}
		
		/// <summary>
		/// Called while the button is held, and takes the same step as a click.
		/// </summary>
		protected	void baseMnButtonUp_OnDownHold( Object sender, EventArgs e )
		{
			if( baseDomainUpDown.SelectedIndex == ( baseDomainUpDown.Items.Count - 1 ) && loop == true )
			{	
				baseDomainUpDown.SelectedIndex = 0;
			}
			else
			if( baseDomainUpDown.SelectedIndex < ( baseDomainUpDown.Items.Count - 1 ) )
			{
				baseDomainUpDown.SelectedIndex++;
			}
		}
		
		protected	void baseMnButtonUp_OnRightClick( Object sender, EventArgs e )
 		{
			//check項目をクリア
			{
				int i;
				// All checks are cleared, then the item at the current index is checked. The menu
				// must have an item at SelectedIndex. The menu is shown at the down button's
				// location.
				int j = baseContextMenu.MenuItems.Count;

				for(i = 0; i < j ; i++)
				{
					baseContextMenu.MenuItems[i].Checked = false;
				}
			}
			//check項目をOnに
			baseContextMenu.MenuItems[ baseDomainUpDown.SelectedIndex ].Checked = true;

			//seamlessrec 03/07/22		予約録画時のコンテキストメニュー表示制限による強制終了
			if( baseContextMenu != null )
			{
				baseContextMenu.Show( this, baseMnButtonDown.Location );
			}
			//seamlessrec END
		}


		protected	void baseMnButtonDown_OnClick( Object sender, EventArgs e )
		{
			// At index 0 with loop on, the index wraps to the last item. Above 0, it moves down by
			// one.
			if( baseDomainUpDown.SelectedIndex == 0 && loop == true )
			{
				baseDomainUpDown.SelectedIndex = baseDomainUpDown.Items.Count - 1;
			}
			else
			if( baseDomainUpDown.SelectedIndex > 0 )
			{
				baseDomainUpDown.SelectedIndex--;
			}
		}
		
		/// <summary>
		/// Called while the button is held, and takes the same step as a click.
		/// </summary>
		protected	void baseMnButtonDown_OnDownHold( Object sender, EventArgs e )
		{
			if( baseDomainUpDown.SelectedIndex == 0 && loop == true )
			{
				baseDomainUpDown.SelectedIndex = baseDomainUpDown.Items.Count - 1;
			}
			else
			if( baseDomainUpDown.SelectedIndex > 0 )
			{
				baseDomainUpDown.SelectedIndex--;
			}
		}

		protected	void baseMnButtonDown_OnRightClick( Object sender, EventArgs e )
 		{
			//check項目をクリア
			{
				int i;
				// Same as the up button's right-click: clears the checks, checks the current index
				// and shows the menu at the down button.
				int j = baseContextMenu.MenuItems.Count;

				for(i = 0; i < j ; i++)
				{
					baseContextMenu.MenuItems[i].Checked = false;
				}
			}
			//check項目をOnに
			baseContextMenu.MenuItems[ baseDomainUpDown.SelectedIndex ].Checked = true;
			
			if( baseContextMenu != null )
			{
				baseContextMenu.Show( this, baseMnButtonDown.Location );
			}
		}

		protected	void baseDomainUpDown_OnSelectedItemChanged( Object sender, EventArgs e )
		{
			// Copying the item text here drives the text-change path that raises
			// MnSelectedIndexChanged.
			baseMnTextBox.Text = baseDomainUpDown.SelectedItem.ToString();
		}

		protected	void MnStringUpDown_OnSelectedIndexChanged( Object sender, EventArgs e )
		{
			if( this.MnSelectedIndexChanged != null ) this.MnSelectedIndexChanged(this,e);
		}


		/// <summary>
		/// Only wires the click. The caller must also add the item to baseContextMenu at the
		/// position matching its list item.
		/// </summary>
		public void InitMenuItem( MenuItem e )
		{
			e.Click += new EventHandler( menuItem_SelectedMenu );
		}	

		protected	void menuItem_SelectedMenu( Object sender, EventArgs e )
		{
			// MnSelectedIndexChanged is raised after SelectedIndex changes. The text box raises it
			// when its text changes; otherwise it is raised here once.
			string oldText = baseMnTextBox.Text;
			UpDateText( (MenuItem)sender );
			if( baseMnTextBox.Text == oldText && this.MnSelectedIndexChanged != null ) this.MnSelectedIndexChanged(this,e);
		}	

		protected	void UpDateText( MenuItem menu )
		{
			// The menu item's position in its parent menu becomes the selected index.
			baseDomainUpDown.SelectedIndex = menu.Index;
		}

		public 	ArrayList Items
		{
			get
			{
				// Reading gives null. Writing appends to the existing items, including "-", rather
				// than replacing them.
				return null;
			}
			set
			{
				baseDomainUpDown.Items.AddRange( value );
			}
		}

		public 	bool Loop
		{
			get
			{
				return loop;
			}
			set
			{
				loop = value;
			}
		}

		public 	int SelectedIndex
		{
			get
			{
				return baseDomainUpDown.SelectedIndex;
			}
			set
			{
				// The text is also set directly here. If SelectedItem is null, it falls back to
				// Items[value] when value is in range.
				baseDomainUpDown.SelectedIndex = value;

				selectedIndex = value;

				if( baseMnTextBox != null )
				{
					if( baseDomainUpDown.SelectedItem != null )
					{
						baseMnTextBox.Text = baseDomainUpDown.SelectedItem.ToString();
					}
					else
					{
						if( value >= 0 && baseDomainUpDown.Items.Count > value )
						{
							baseMnTextBox.Text = (string)baseDomainUpDown.Items[value];
						}
					}
				}
			}
		}
		public 	int IntervalTime
		{
			get
			{
				// The getter reads only the up button, while the setter writes both buttons.
				// StartTime works the same way.
				return baseMnButtonUp.IntervalTime;
			}
			set
			{
				baseMnButtonUp.IntervalTime		= value;
				baseMnButtonDown.IntervalTime	= value;
			}
		}

		public 	int StartTime
		{
			get
			{
				return baseMnButtonUp.StartTime;
			}
			set
			{
				baseMnButtonUp.StartTime		= value;
				baseMnButtonDown.StartTime		= value;
			}
		}


		public Point UpBtnLocation
		{
			get
			{
				return baseMnButtonUp.Location;
			}
			set
			{
				baseMnButtonUp.Location = value;
			}
		}

		public Size UpBtnSize
		{
			get
			{
				return baseMnButtonUp.Size;
			}
			set
			{
				baseMnButtonUp.Size = value;
			}
		}

		public Image ImageNormalUp
		{
			get
			{
				return baseMnButtonUp.NormalImage;
			}
			set
			{
				baseMnButtonUp.NormalImage = value;
			}
		}
		
		public Image ImagePushUp
		{
			get
			{
				return baseMnButtonUp.PushImage;
			}
			set
			{
				baseMnButtonUp.PushImage = value;
			}
		}

		public Image ImageDisableUp
		{
			get
			{
				return baseMnButtonUp.DisableImage;
			}
			set
			{
				baseMnButtonUp.DisableImage = value;
			}
		}

		public Image ImageHoverUp
		{
			get
			{
				return baseMnButtonUp.HoverImage;
			}
			set
			{
				baseMnButtonUp.HoverImage = value;
			}
		}

		public Point DownBtnLocation
		{
			get
			{
				return baseMnButtonDown.Location;
			}
			set
			{
				baseMnButtonDown.Location = value;
			}
		}

		public Size DownBtnSize
		{
			get
			{
				return baseMnButtonDown.Size;
			}
			set
			{
				baseMnButtonDown.Size = value;
			}
		}

		public Image ImageNormalDown
		{
			get
			{
				return baseMnButtonDown.NormalImage;
			}
			set
			{
				baseMnButtonDown.NormalImage = value;
			}
		}
		
		public Image ImagePushDown
		{
			get
			{
				return baseMnButtonDown.PushImage;
			}
			set
			{
				baseMnButtonDown.PushImage = value;
			}
		}
		
		public Image ImageDisableDown
		{
			get
			{
				return baseMnButtonDown.DisableImage;
			}
			set
			{
				baseMnButtonDown.DisableImage = value;
			}
		}

		public Image ImageHoverDown
		{
			get
			{
				return baseMnButtonDown.HoverImage;
			}
			set
			{
				baseMnButtonDown.HoverImage = value;
			}
		}
		

		/// <summary>
		/// The background image belongs to the text box, not to this control.
		/// </summary>
		public	override Image BackgroundImage
		{
			get
			{
				return baseMnTextBox.BackgroundImage;
			}
			set
			{
				baseMnTextBox.BackgroundImage = value;
			}
		}

		/// <summary>
		/// The null checks cover reads and writes made before baseMnTextBox is assigned in the
		/// constructor. ForeColor works the same way.
		/// </summary>
		public	override Font Font
		{
			get
			{
				if( baseMnTextBox != null )
				{
					return baseMnTextBox.Font;
				}
				else
				{
					return null;
				}
			}
			set
			{
				if( baseMnTextBox != null )
				{
					baseMnTextBox.Font = value;
				}
			}
		}

		public	override Color ForeColor
		{
			get
			{
				if( baseMnTextBox != null )
				{
					return baseMnTextBox.ForeColor;
				}
				else
				{
					return Color.Empty;
				}
			}
			set
			{
				if( baseMnTextBox != null )
				{
					baseMnTextBox.ForeColor = value;
				}
			}
		}

		/// <summary>
		/// Sets the size of the MnTextBox control itself. TextBoxSize sets its inner
		/// BaseTextBoxSize instead.
		/// </summary>
		public Size MnTextBoxSize
		{
			get
			{
				return baseMnTextBox.Size;
			}
			set
			{
				baseMnTextBox.Size = value;
			}
		}

		public bool ReadOnly
		{
			get
			{
				return baseMnTextBox.ReadOnly;
			}
			set
			{
				baseMnTextBox.ReadOnly = value;
			}
		}

		public HorizontalAlignment TextAlign
		{
			get
			{
				return baseMnTextBox.TextAlign;
			}
			set
			{
				baseMnTextBox.TextAlign = value;
			}
		}

		/// <summary>
		/// TextBoxBackColor, TextBoxLocation and TextBoxSize forward to the MnTextBox's Base
		/// properties.
		/// </summary>
		public Color TextBoxBackColor
		{
			get
			{
				return baseMnTextBox.BaseTextBoxBackColor;
			}
			set
			{
				baseMnTextBox.BaseTextBoxBackColor = value;
			}
		}
		
		public Point TextBoxLocation
		{
			get
			{
				return baseMnTextBox.BaseTextBoxLocation;
			}
			set
			{
				baseMnTextBox.BaseTextBoxLocation = value;
			}
		}

		public Size TextBoxSize
		{
			get
			{
				return baseMnTextBox.BaseTextBoxSize;
			}
			set
			{
				baseMnTextBox.BaseTextBoxSize = value;
			}
		}
	}
}
