/*
 * Places three launcher sub-panels on the parent form at fixed positions and relays their events
 * outward. A button click on any panel becomes a FuncChange event carrying the requested next
 * function with NullMode. A hover detail becomes a BtnDetail event raised with this manager as
 * sender, so listeners subscribe here rather than to the panels. Show and Hide switch all three
 * panels together.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;

namespace NordaLio.MusicServer.Appli.NorvoLio.LaunCher
{
	public class LauncherPanelMan : IPanelMan
	{
		#region Private member
		private Control.ControlCollection ParentControls = null;
		private Form ParentForm = null;

		private AlbumPanel Album = null;
		private LibraryPanel Library = null;
		private EtcPanel Etc = null;

		
		#endregion
		
		#region プロパティ

		#endregion


		#region イベント
		public event FuncChangeEventHandler FuncChange;
		/// <summary>
		/// Raising does nothing when no handler is subscribed.
		/// </summary>
		protected void OnFuncChange(ScreenManager.FuncStatusEventArgs e)
		{
			if (FuncChange != null)
				FuncChange(this, e);
		}
		public delegate void FuncChangeEventHandler(object sender,ScreenManager.FuncStatusEventArgs e);

		public event BtnDetailEventHandler BtnDetail;
		protected void OnBtnDetail(BtnDetailEventArgs e)
		{
			if (BtnDetail != null)
				BtnDetail(this, e);
		}
		public delegate void BtnDetailEventHandler(object sender,BtnDetailEventArgs e);
		/// <summary>
		/// Carries the detail text for the button under the mouse cursor.
		/// </summary>
		public class BtnDetailEventArgs :EventArgs
		{
			private string btnString;
			public BtnDetailEventArgs(string detail)
			{
				BtnString = detail;
			}

			public string BtnString
			{
				get { return btnString; }
				set { btnString = value; }
			}

		}

		#endregion
		#region パブリックメソッド
		/// <summary>
		/// Each panel is created, positioned and wired to the two relay handlers before it is added
		/// to the parent collection.
		/// </summary>
		public LauncherPanelMan(Form parent,Control.ControlCollection controls)
		{
			ParentControls = controls;
			ParentForm = parent;

			//遷移
			Album	= new AlbumPanel();	
			Album.Location = new Point(  9,53);
			Album.Size		 = new Size(230,140);
			Album.BtnClick +=new AlbumPanel.BtnClickEventHandler(Panel_BtnClick);
			Album.BtnDetail +=new AlbumPanel.BtnDetailEventHandler(Panel_BtnDetail);

			Library	= new LibraryPanel();
			Library.Location = new Point(249, 53);
			Library.Size	 = new Size(225,170);
			Library.BtnClick +=new LibraryPanel.BtnClickEventHandler(Panel_BtnClick);
			Library.BtnDetail +=new LibraryPanel.BtnDetailEventHandler(Panel_BtnDetail);

			Etc	= new EtcPanel();
			Etc.Location = new Point( 473,68);
			Etc.Size	 = new Size( 150,170);
			Etc.BtnClick +=new EtcPanel.BtnClickEventHandler(Panel_BtnClick);
			Etc.BtnDetail +=new EtcPanel.BtnDetailEventHandler(Panel_BtnDetail);
			
			// Adding the panels to ParentControls puts them on screen; after that, Show and Hide
			// control whether they are visible.
			ParentControls.Add(Album);
			ParentControls.Add(Library);
			ParentControls.Add(Etc);
		}
		
		#endregion

		#region IPanelMan メンバー
		public void Show()
		{
			Album.Visible	= true;			
			Library.Visible = true;
			Etc.Visible		= true;
		}

		public void Hide()
		{
			Album.Visible	 = false;			
			Library.Visible  = false;
			Etc.Visible		 = false;
		}

		//大きさが変わったら再配置
		public void Resize(EventArgs e)
		{
		}

		//Visual Indicateぶち込まれたとき
		public void IndicatorChange()
		{
		}

		#endregion
		#region Private method
		//マウスカーソルがボタン上にあるときのメッセージ
		private void Panel_BtnDetail(object sender, LauncherPanelMan.BtnDetailEventArgs e)
		{
			// A new args object is built so the relayed event carries the same text but has this
			// manager as sender.
			OnBtnDetail(new BtnDetailEventArgs(e.BtnString));
		}

		//ボタンをおしたときの遷移
		private void Panel_BtnClick(object sender, LibraryPanel.BtnClickEventArgs e)
		{
			// Only the target function is taken from the panel; the mode is always NullMode for
			// launcher navigation.
			ScreenManager.Function func = e.NextFunc;
			ScreenManager.RegistMode mode = ScreenManager.RegistMode.NullMode;
			OnFuncChange(new ScreenManager.FuncStatusEventArgs(func,mode));
		}
		#endregion

	}
}
