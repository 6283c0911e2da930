/*
 * A layout helper, not a control itself, that places a supplied MnListView and a new vertical
 * MnVScrollBar directly into a caller's control collection and keeps its own location and size as
 * plain fields. Setting Location, Size, Width or Height moves the bar so it is flush with the
 * right edge of that stored rectangle and as tall as it; the list is moved only by Location and
 * SclObjWidth. The list's line moves, scroll requests, wheel input and data-count changes drive
 * the bar, and the bar's ScrollChange sets the list's display line and visible range. There is no
 * horizontal bar.
 */
namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl
{
	using System;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;

	/// <summary>
	/// 仮想のスクロールビューです。
	/// 生のMnScroolViewと同じように使うことができますが、渡されるControlCollectionには
	/// MnVScrollBarとMnListViewのみが追加されます。
	/// MnScrollViewと異なり、Point型でLocationが、Size型でSizeが渡されるのではなく、直接
	/// 属性が渡されます。<br>そのため、後でプロパティを変更を行いたい場合は、MnVirtualScrollViewクラスのオブジェクトを
	/// 操作すると、実際のオブジェクトに変更されます。仮想クラスはMnVScrollBarとMnListView
	/// だけのアクセスのレイヤを挟んでいるだけであり、変更は即座に反映されます。
	/// </summary>
	public class MnVirtualScrollView 
	{
		public  MnVScrollBar				VsclBar;
		private int							VsclWidth;
		public  MnListView					TrackList;

		private int							allLine;
		private int							lineHeight;		// １行の高さ
		private MnList.DispMode				lineMode;		// 表示状態(MNLIST_DISP_LINE or MNLIST_DISP_LINE_SECOND)

		///--------------------
		/// 仮想属性
		///--------------------
		private Point						PMainLocation;
		/// <summary>
		/// Together with PMainLocation, this forms the rectangle that places the bar; no control in
		/// the collection takes this size directly.
		/// </summary>
		private Size						PMainSize;

		/// <summary>
		/// 通知用のデリゲートです。
		/// </summary>
		public delegate void MouseAttachEventHandler(object sender, System.EventArgs e);

		/// <summary>
		/// マウスが押された際に発生するイベントです。
		/// </summary>
		public event MouseAttachEventHandler		MouseAttach;

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public MnVirtualScrollView(System.Windows.Forms.Control.ControlCollection controls,
			MnListView tracklist, Point location )
		{
			// TrackList and VsclBar are still null here, so the Location and Size setters only
			// store the rectangle.
			Location = location;
			Size     = new Size(200,100);

			TrackList = tracklist;

			VsclWidth = 14;
			AllLine    = 0;
			// Unlike MnScrollView, this LineHeight setter also pushes the value to the list.
			LineHeight = 20;

			TrackList.Location = Location;
			TrackList.LineHeight		= LineHeight;
			TrackList.Size	= new Size(538,113);
			TrackList.LineMove			+= new MnList.LineMoveEventHandler(this.TrackList_MoveLine);
			TrackList.ListScroll		+= new MnListView.ListScrollEventHandler(this.TrackList_ListScroll);
			TrackList.ListNumChange		+= new MnListView.ListNumChangeEventHandler(this.TrackList_ListNumChange);
			// The wheel is taken from the list itself, so scrolling works only while the list
			// receives wheel input.
			TrackList.MouseWheel		+= new MouseEventHandler(this.TrackList_MouseWheel);
			TrackList.MouseAttach		+= new MnListView.MouseAttachEventHandler(Cntl_MouseAttach);

			////------------------------
			//// Vスクロールバー
			////------------------------
			VsclBar = new MnVScrollBar();
			VsclBar.ScrollChange += new MnVScrollBar.ScrollChangeEventHandler(this.VsclBar_ScrollChange);
			VsclBar.BarSizeChange += new MnVScrollBar.BarSizeChangeEventHandler(this.VsclBar_BarSizeChange);
			VScrollParamSet(AllLine, LineHeight);
			VsclBar.Top = 0;
			VsclBar.BarColor = TrackList.BackColor;
			VsclBar.TabStop = false;

			VsclBar.Size  = new Size(VsclWidth, this.Height);
			// The bar sits at the right edge of the rectangle: Location (10,20), Width 200 and bar
			// width 14 place it at (196,20).
			VsclBar.Location =  new Point(Location.X + Width - VsclBar.Width, Location.Y);
			VsclBar.LineHeight = lineHeight;

			//---------------------------
			// コレクションに追加
			//---------------------------
			controls.Add(VsclBar);
			// VsclBar is added first, so it is in front where the two overlap; with the default
			// 200-wide rectangle and 538-wide list, the bar at X+186 lies over the list.
			controls.Add(TrackList);
		}

		private void VScrollParamSet(int maxline, int lineHeight)
		{
			VsclBar.Max = maxline;
			VsclBar.LineHeight = lineHeight;
		}

		public void TrackList_MoveLine(object sender, MnList.LineMoveEventArgs e)
		{
			VsclBar.MoveDispLine(e.DispLine);
		}

		public void TrackList_ListScroll(object sender, MnListView.ListScrollEventArgs e)
		{
			VsclBar.MoveTopLine(e.ScrollDir);
		}
		
		public void TrackList_ListNumChange(object sender, MnListView.ListNumChangeEventArgs e)
		{
			AllLine = e.DataNum;
		}

		////---------------------------
		////マウスホイール
		////---------------------------
		void TrackList_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Delta > 0)
			{
				VsclBar.MoveTopLine(MnVScrollBar.ScrollID.LineUp);
			}
			else
			{
				VsclBar.MoveTopLine(MnVScrollBar.ScrollID.LineDown);
			}
		}

		public void VsclBar_ScrollChange(object sender, MnVScrollBar.ScrollChangeEventArgs e)
		{
			TrackList.DispLine = VsclBar.DispLine;
			TrackList.ScrollChange(VsclBar.TopLine, VsclBar.DispLastLine);
		}

		public void VsclBar_BarSizeChange(object sender, MnVScrollBar.BarSizeChangeEventArgs e)
		{
			// A non-positive thumb height collapses the bar to zero width, which puts it at
			// Location.X + Width.
			if (e.BarHeight <= 0)
			{
				VsclBar.Width = 0;
			}
			else
			{
				VsclBar.Width = this.VsclWidth;
			}

			if(VsclBar != null)
			{
				// This uses the bar's current width, while the rectangle setters use the nominal
				// VSclBarWidth, so a later Location or Size change moves a collapsed bar back to
				// the nominal offset.
				VsclBar.Location =  new Point(Location.X + Width - VsclBar.Width, Location.Y);
			}
		}

		public void Cntl_MouseAttach(object sender, System.EventArgs e)
		{
			OnMouseAttach(new System.EventArgs());
		}

		void OnMouseAttach(System.EventArgs e)
		{
			////マウス押下
			if (MouseAttach != null) 
			{
				// The sender is this helper, not the list that reported the press.
				MouseAttach(this, e);
			}
		}

		///
		///----------------------------------------
		/// 以下は、仮想プロパティへのアクセサ
		///----------------------------------------
		///
		public Point Location
		{
			get{ return PMainLocation; }
			set
			{
				PMainLocation = value;

				//------------------------------------
				//-- レイアウトの新規設定
				//------------------------------------
				if (TrackList != null)
				{
					TrackList.Location = PMainLocation;
				}
				if(VsclBar != null)
				{
					// The bar's X is derived from Width, so a Location change alone still keeps
					// the bar at the rectangle's right edge.
					VsclBar.Location = new Point(Location.X + Width - VSclBarWidth, Location.Y);
				}
			}
		}

		public Size Size
		{
			get{ return PMainSize; }
			set
			{
				PMainSize = value;

				if(VsclBar != null)
				{
					// The bar's height always follows the rectangle's height, while its width is
					// left unchanged.
					VsclBar.Height = Height;
					VsclBar.Location = new Point(Location.X + Width - VSclBarWidth, Location.Y);
				}
			}
		}

		/// <summary>
		/// MainViewの横幅です。
		/// </summary>
		public int Width
		{
			get{ return PMainSize.Width; }
			set
			{
				PMainSize.Width = value;

				if(VsclBar != null)
				{
					VsclBar.Height = Height;
					VsclBar.Location = new Point(Location.X + Width - VSclBarWidth, Location.Y);
				}
			}
		}

		/// <summary>
		/// MainViewの高さです。
		/// </summary>
		public int Height
		{
			get{ return PMainSize.Height; }
			set
			{
				PMainSize.Height = value;

				if(VsclBar != null)
				{
					VsclBar.Height = Height;
					VsclBar.Location = new Point(Location.X + Width - VSclBarWidth, Location.Y);
				}
			}
		}



		public int SclObjWidth
		{
			get{return TrackList.Width;}
			set{
				TrackList.Width = value;
				// After a width change the list is put back at the virtual location.
				TrackList.Location = this.PMainLocation;
			}
		}

		public int AllLine
		{
			get{return allLine;}
			set{
				allLine = value;
				if(VsclBar != null)
				{
					VsclBar.Max = allLine;
				}
			}
		}

		public int LineHeight
		{
			get{return lineHeight;}
			set{
				lineHeight = value;
				if(VsclBar != null)
				{
					VsclBar.LineHeight = value;
				}
				if(TrackList != null)
				{
					TrackList.LineHeight    = value;
				}
			}
		}

		/// <summary>
		/// VスクロールバーのWidthプロパティにアクセスするときは、VSclBarWidthプロパティを
		/// ご利用ください。
		/// </summary>
		public int VSclBarWidth
		{
			// Returns the nominal width of 14, not the bar's current Width, which is 0 while the
			// bar is collapsed.
			get{return VsclWidth;}
		}

		public MnList.DispMode LineMode
		{
			get{return lineMode;}
			set{
				lineMode = value;
				// LINE_FIRST and LINE_SECOND give 16-pixel lines and any other mode gives 32; the
				// value goes through LineHeight, so both the bar and the list follow.
				switch (lineMode)
				{
					case MnList.DispMode.LINE_FIRST:
					case MnList.DispMode.LINE_SECOND:
						LineHeight = 16;
						break;
					default:
						LineHeight = 32;
						break;
				}
			}
		}

		/// <summary>
		/// タブオーダープロパティです。
		/// </summary>
		public int TabIndex
		{
			// Tab order is delegated to the list; without a list, a set is ignored and the getter
			// returns 0.
			set
			{
				if(TrackList != null)
				{
					TrackList.TabIndex = value;
				}
			}

			get
			{
				if(TrackList != null)
				{
					return TrackList.TabIndex;
				}
				return 0;
			}
		}

		/// <summary>
		/// タブストッププロパティです。
		/// </summary>
		public bool TabStop
		{
			// This is delegated to the list as well; without a list, a set is ignored and the
			// getter returns false.
			set
			{
				if(TrackList != null)
				{
					TrackList.TabStop = value;
				}
			}

			get
			{
				if(TrackList != null)
				{
					return TrackList.TabStop;
				}
				return false;
			}
		}
	}
}
