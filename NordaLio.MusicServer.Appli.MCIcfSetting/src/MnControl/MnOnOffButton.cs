/*
 * A WinForms control that works as a two-state toggle and paints the image and text set for its
 * current state, plus a focus rectangle while focused. A left mouse press or a Return key press
 * raises MnButtonStartEvent and then flips CheckStatus. The CheckStatus setter raises
 * MnChangeStatusEvent only when the value really changes, and the control's own handler for that
 * event invalidates it so OnPaint shows the new state. Releasing the mouse raises MnButtonEndEvent
 * and the click path raises MnButtonClickEvent, while releasing Return raises the click event and
 * then the end event.
 */
#define TRACE
using System;
using System.Windows.Forms;
using System.Drawing;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.MnControl {
	/// <summary>
	///		MnOnOffButton の概要の説明です。
	/// </summary>
	public class MnOnOffButton : Control {
		/// <summary>
		/// ON状態で使われるImage
		/// </summary>
		private Image onImage;
		/// <summary>
		/// OFF状態のImage
		/// </summary>
		private Image offImage;
		/// <summary>
		/// ON状態の文字列
		/// </summary>
		private string onText;
		/// <summary>
		/// OFF状態の文字列
		/// </summary>
		private string offText;
		/// <summary>
		/// ON/OFFステータスの状態
		/// </summary>
		private BtnStatus btnStatus = BtnStatus.Off;
		/// <summary>
		/// 画像から文字までの距離
		/// </summary>
		private int stringDistance = 16;

		/// <summary>
		/// Two states only; OnPaint falls back to the On image and text for any other value cast
		/// into this enum.
		/// </summary>
		public enum BtnStatus {
			/// <summary>
			/// ON状態
			/// </summary>
			On = 0,
			/// <summary>
			/// OFF状態
			/// </summary>
			Off = 1,
		}
		/// <summary>
		/// ON/OFFステータスが変化した時に発生する
		/// </summary>
		public event EventHandler MnChangeStatusEvent;

		/// <summary>
		/// Start fires on press before the state flips, End on release, and Click on a completed
		/// click or a released Return key.
		/// </summary>
		public event EventHandler MnButtonStartEvent;
		public event EventHandler MnButtonEndEvent;
		public event EventHandler MnButtonClickEvent;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MnOnOffButton() {
			Name = "MnOnOffButton";
			// The default size of 16 by 16 equals the default StringDistance of 16.
			this.Size = new Size( 16, 16 );

			// 画像の代入
			this.OnImage = null;
			// Both images start null, so until they are set OnPaint draws neither image nor text.
			this.OffImage = null;

			// 文字列の代入
			this.OnText = "";
			this.OffText = "";

			// 変化通知イベント自己内で処理
			this.MnChangeStatusEvent += new EventHandler( btnChangeStatus );

			// ロストフォーカス時によばれる
			this.LostFocus += new EventHandler( MnOnOffButton_lostFocus );
			// Enterキー処理のフォーカスセット時によばれる
			this.Enter += new EventHandler( MnOnOffButton_Enter );
		}

		/// <summary>
		/// 描画メソッド
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint( PaintEventArgs pe ) {
			Image tmpimage;
			string tmptext;
			// 状態チェック
			switch ( btnStatus ) {
				case BtnStatus.On:
					tmpimage = OnImage;
					tmptext = OnText;
					break;
				case BtnStatus.Off:
					tmpimage = OffImage;
					tmptext = OffText;
					break;
				default:
					System.Diagnostics.Trace.WriteLine( "MnButtonの状態がおかしい!" );
					tmpimage = OnImage;
					tmptext = OnText;
					break;
			}
			// Text is drawn only together with an image; a null image for the current state leaves
			// just the focus rectangle.
			if ( tmpimage != null ) {
				int dx, dy;
				// イメージの表示
				dx = this.ClientRectangle.X + StringDistance;
				dy = this.ClientRectangle.Y;
				pe.Graphics.DrawImageUnscaled( tmpimage, this.ClientRectangle );

				//文字の表示
				pe.Graphics.DrawString( tmptext, this.Font, new SolidBrush( Color.Black ), dx, dy );
			}

			// The focus rectangle covers the whole client area; the LostFocus and Enter handlers
			// invalidate so it appears and disappears.
			if ( this.Focused == true ) {
				ControlPaint.DrawFocusRectangle( pe.Graphics, this.ClientRectangle );
			}

			// Base OnPaint runs last, so Paint subscribers draw on top of the control's own
			// drawing.
			base.OnPaint( pe );
		}

		/// <summary>
		/// キーを押した時の処理
		/// </summary>
		/// <param name="ke"></param>
		protected override void OnKeyDown( KeyEventArgs ke ) {
			// Only Return reacts; it toggles on key down, and the click and end events follow on
			// key up.
			if ( ke.KeyCode == Keys.Return ) {
				this.Focus();
				OnMnButtonStartEvent( new EventArgs() );
				if ( CheckStatus == BtnStatus.Off ) {
					CheckStatus = BtnStatus.On;
				} else {
					// The second check leaves any value other than On or Off unchanged.
					if ( CheckStatus == BtnStatus.On ) {
						CheckStatus = BtnStatus.Off;
					}
				}
			}

		}
		protected override void OnKeyUp( KeyEventArgs ke ) {
			base.OnKeyUp( ke );
			if ( ke.KeyCode == Keys.Return ) {
				// On the keyboard path, Click is raised before End.
				OnMnButtonClickEvent( new EventArgs() );
				OnMnButtonEndEvent( new EventArgs() );
			}
		}
		/// <summary>
		/// ロストフォーカス時に呼ばれる
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MnOnOffButton_lostFocus( Object sender, System.EventArgs e ) {
			// Repaint so the focus rectangle drawn in OnPaint is removed.
			this.Invalidate();
		}

		/// <summary>
		/// Enterキー処理のフォーカスセット時に呼ばれる
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MnOnOffButton_Enter( Object sender, System.EventArgs e ) {
			// Repaint so the focus rectangle is drawn now that the control has focus.
			this.Invalidate();
		}

		/// <summary>
		/// マウスを押した時の処理
		/// </summary>
		/// <param name="me"></param>
		protected override void OnMouseDown( MouseEventArgs me ) {
			base.OnMouseDown( me );
			// Any mouse button takes focus, but only the left button raises Start and toggles.
			this.Focus();
			if ( me.Button == MouseButtons.Left ) {
				OnMnButtonStartEvent( new EventArgs() );
				if ( CheckStatus == BtnStatus.Off ) {
					CheckStatus = BtnStatus.On;
				} else {
					if ( CheckStatus == BtnStatus.On ) {
						CheckStatus = BtnStatus.Off;
					}
				}

			}
		}
		protected override void OnMouseUp( MouseEventArgs me ) {
			base.OnMouseUp( me );
			if ( me.Button == MouseButtons.Left ) {
				OnMnButtonEndEvent( new EventArgs() );
			}
		}

		protected override void OnClick( EventArgs e ) {
			base.OnClick( e );
			OnMnButtonClickEvent( new EventArgs() );
		}

		/// <summary>
		/// MnChangeStatusEvent carries the handler added in the constructor, so raising it normally
		/// calls btnChangeStatus and repaints.
		/// </summary>
		protected void OnMnChangeStatus( EventArgs e ) {
			if ( this.MnChangeStatusEvent != null ) {
				MnChangeStatusEvent( this, e );
			}
		}
		protected void OnMnButtonStartEvent( EventArgs e ) {
			if ( this.MnButtonStartEvent != null ) {
				MnButtonStartEvent( this, e );
			}
		}
		protected void OnMnButtonEndEvent( EventArgs e ) {
			if ( this.MnButtonEndEvent != null ) {
				MnButtonEndEvent( this, e );
			}
		}
		protected void OnMnButtonClickEvent( EventArgs e ) {
			if ( this.MnButtonClickEvent != null ) {
				MnButtonClickEvent( this, e );
			}
		}

		/// <summary>
		/// 状態が変化した時に再描画する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnChangeStatus( object sender, EventArgs e ) {
			this.Invalidate();
		}

		#region MnOnOffButtonのプロパティ
		/// <summary>
		/// Changing an image or text does not invalidate; the change shows at the next repaint,
		/// e.g. after the next state change.
		/// </summary>
		public Image OnImage {
			get {
				return this.onImage;
			}
			set {
				onImage = value;
			}
		}
		public Image OffImage {
			get {
				return this.offImage;
			}
			set {
				offImage = value;
			}
		}
		public string OnText {
			get {
				return this.onText;
			}
			set {
				onText = value;
			}
		}
		public string OffText {
			get {
				return this.offText;
			}
			set {
				offText = value;
			}
		}
		public int StringDistance {
			get {
				return this.stringDistance;
			}
			set {
				stringDistance = value;
			}
		}
		public BtnStatus CheckStatus {
			get {
				return this.btnStatus;
			}
			set {
				// Assigning the current value does nothing, so no event fires and nothing
				// repaints.
				if ( btnStatus != value ) {
					btnStatus = value;
					OnMnChangeStatus( new EventArgs() );
				}
			}
		}
		#endregion
	}
}
