/*
 * A panel that hosts the "Add" button built by MnPartsManager from the "BtnPanel" section of
 * MusicLibrary.xml. It paints a white background, keeps the button centred horizontally and draws
 * a caption under it. Button clicks arrive in Btn_MnButtonClickEvent and are raised again as
 * BtnClick carrying the button's Name, so subscribers tell buttons apart by name.
 */
using System;
using System.IO;
using NordaLio.MusicServer.Library;
using NordaLio.MusicServer.Library.McVirtualMan;
using System.Windows.Forms;
using System.Drawing;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;

namespace NordaLio.MusicServer.Appli.NorvoLio.MusicLib
{
	/// <summary>
	/// MusicLibBtn に乗るボタン全般の処理
	/// </summary>
	public class MusicLibBtnPanel : System.Windows.Forms.Panel
	{
		/// <summary>
		// MnPartsManager : コントロールのパーツ管理
		/// </summary>
		private MnPartsManager PartsMan;
		/// <summary>
		/// Looked up under the part name "Add"; OnResize, OnPaint and the back-draw handler all
		/// rely on it.
		/// </summary>
		MnButton AddBtn=null;

		// 入れ物
		private MLibVirtual MLibV=null;
		// Font
		private Font SmallFont;
		private ToolTip ScreenTool = null;

		#region << 通常のイベント　株フックの部分　>> ////////////////////////////
		public delegate void BtnClickEventHandler(object sender, RunBtnPanel.BtnClickEventArgs e);

		/// <summary>
		/// Private backing delegate; the BtnClick add and remove accessors forward to it.
		/// </summary>
		private event BtnClickEventHandler BtnClickEvent = null;

		/// <summary>ボタンがクリックされた時</summary>
		public event BtnClickEventHandler BtnClick
		{
			add	 {	BtnClickEvent += value;  }
			remove {	BtnClickEvent -= value; }
		}
		#endregion

		public MusicLibBtnPanel( MLibVirtual mlib )
		{
			// 描画系
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint |
				ControlStyles.DoubleBuffer, true);

			MLibV = mlib;

			FontFamily family = new FontFamily( "Arial" );
			SmallFont = new Font( family, 14, FontStyle.Regular, GraphicsUnit.Pixel );

			// ボタンとかの作成
			try
			{
				Stream		stm = MnResource.GetXml("MusicLibrary.xml");
				// A loading failure is only written to the trace output.
				PartsMan = new MnPartsManager( this, stm, "BtnPanel" );
				stm.Close();
			}
			catch
			{
				System.Diagnostics.Trace.WriteLine( "XMLファイルのOPENに失敗" );
			}
			
			// コントロールのイベントを割り当て
			AddBtn = (MnButton)PartsMan.GetPartsObj("Add");
			PartsMan.MnButtonClick += new System.EventHandler(Btn_MnButtonClickEvent);
				
			// ボタンにフォーカスが来ないように
			AddBtn.TabStop = false;
			
			// The button asks this panel to paint its background, so it blends with the panel's
			// white area.
			AddBtn.BackDraw += new MnButton.BackDrawEventHandler(AddBtn_BackDraw);

			// ツールチップの作成
			ScreenTool = new ToolTip();
			ScreenTool.SetToolTip( AddBtn, MnResource.GetString ("Tool_AddPlaylist" ) );
		}

		/// <summary>
		/// 描画
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
			Brush tate_back = new SolidBrush( ColDef.PANEL_STRING_BLACK );
		
			// 全体を同じ白にする
			WhitePlaneScreen.CntrlWhiteBackDraw( this.Location, this.Size, e.Graphics );

			string str;
			// プレイリストに追加
			str = MnResource.GetString( "CDRip_Add_small" );
			string tmp = MnResource.GetString( "MusicLibAdd_LocationX" );
			// The caption's x offset comes from a string resource converted with ToInt16. The text
			// goes in a rectangle that starts just below the button and is 27 px high and as wide
			// as the panel.
			int addstr_LocationX = System.Convert.ToInt16(tmp);
			e.Graphics.DrawString( str, SmallFont, tate_back,
				new RectangleF( addstr_LocationX, AddBtn.Location.Y + AddBtn.Height, this.Width, 27 ) );

			// 当たり前の描画
			base.OnPaint(e);
		}

		/// <summary>
		/// 追加ボタンを中央に配置する
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize(EventArgs e)
		{
			// Centres on x only, with y fixed at 0: a 200 px panel and a 60 px button give x = 70.
			AddBtn.Location = new Point( (this.Width - AddBtn.Width)/2 , 0 );

			base.OnResize (e);
		}


		/// <summary>
		/// コントロールのイベントから呼ばれる関数
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Btn_MnButtonClickEvent( object sender, EventArgs e )
		{
			// Every part reports through this single handler; the sender's Name becomes the event
			// argument.
			OnBtnClick( new RunBtnPanel.BtnClickEventArgs( ((MnButton)sender).Name ) );		
		}


		/// <summary>
		/// 各ボタンが押された時のイベント呼び出し
		/// </summary>
		protected void OnBtnClick(RunBtnPanel.BtnClickEventArgs e)
		{
			// With no subscribers a click does nothing.
			if( BtnClickEvent != null )
			{
				BtnClickEvent(this, e);
			}
		}
		/// <summary>
		/// ボタンの背景画像を白エリア仕様に
		/// </summary>
		private void AddBtn_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Point p;
			//Btnの親Panel（本パネル）からの座標調整
			p = new Point( this.Location.X + AddBtn.Location.X ,this.Location.Y + AddBtn.Location.Y );
			WhitePlaneScreen.CntrlWhiteBackDraw( p, AddBtn.Size,e.Graphics );
		}

	}
}
