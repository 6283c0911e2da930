/*
 * Lays out an MnListView and a vertical scroll bar directly in a supplied control collection,
 * acting as a scroll view without being a control itself. Location, Size, Width, Height, Visible
 * and TabIndex are held in fields or forwarded to the list and bar, and each size change
 * recomputes the list's visible line count and keeps the bar flush with the right edge, over the
 * list. As in MnScrollView, list events move the bar and bar events scroll the list, while
 * MouseAttach and BackDraw from both controls are re-raised with this object as sender.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
	/// <summary>
	/// MnVirtualScrollView の概要の説明です。
	/// </summary>
	public class MnVirtualScrollView
	{
		/// <summary>
		/// リストビュー
		/// </summary>
		public MnListView	TrackList;

		/// <summary>
		/// 縦方向スクロールバー
		/// </summary>
		public MnVScrollBar  VsclBar;	
		private int VsclWidth;


		public delegate void MouseAttachEventHandler(object sender, EventArgs e);
	    private MouseAttachEventHandler mouseAttachHandler;


		public delegate void BackDrawEventHandler(object sender, PaintEventArgs e);
		private BackDrawEventHandler backDrawHandler;

		private int allLine;

		private int lineHeight;

		private MnList.DispMode lineMode;

		/// <summary>
		/// Backing values for Location and Size; the list and bar are positioned from them, not the
		/// reverse.
		/// </summary>
		private Point PMainLocation;
		private Size PMainSize;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MnVirtualScrollView(Control.ControlCollection controls,MnListView tracklist,Point location)
		{
			// TrackList and VsclBar are still null here, so the Location and Size setters only
			// store the values; the list is positioned explicitly below.
			Location  = location;
			Size = new Size(200,100);

			TrackList = tracklist;

			VsclWidth = 14;

			// VsclBar does not exist yet, so AllLine and LineHeight reach the bar only through
			// VScrollParamSet below.
			AllLine = 0;

			LineHeight = 21;
			
			Point Loc = Location;
			TrackList.Location = Loc;
			TrackList.Size = new Size(Width,Height);

			TrackList.LineHeight = LineHeight;

			TrackList.LineMove +=new MnList.LineMoveEventHandler(TrackList_MoveLine);
			TrackList.ListScroll += new MnListView.ListScrollEventHandler(TrackList_ListScroll);
			TrackList.ListNumChange +=new MnListView.ListNumChangeEventHandler(TrackList_ListNumChange);
			// The wheel is read from the list itself, because this object is not a control and has
			// no input events of its own.
			TrackList.MouseWheel += new MouseEventHandler(TrackList_MouseWheel);
			TrackList.MouseAttach += new MnListView.MouseAttachEventHandler(Cntl_MouseAttach);
			TrackList.BackDraw += new MnList.BackDrawEventHandler(Cntl_BackDraw);
			TrackList.KeyDown += new KeyEventHandler(TrackList_KeyDown);


			/// 垂直スクロールバー
			VsclBar = new MnVScrollBar();

			VsclBar.ScrollChange+=new MnVScrollBar.ScrollChangeEventHandler(VsclBar_ScrollChange);
			VsclBar.BarSizeChange+=new MnVScrollBar.BarSizeChangeEventHandler(VsclBar_BarSizeChange);
			VsclBar.MouseAttach += new MnVScrollBar.MouseAttachEventHandler(Cntl_MouseAttach);
			VsclBar.BackDraw += new MnVScrollBar.BackDrawEventHandler(Cntl_BackDraw);

			VScrollParamSet(AllLine,LineHeight);

			VsclBar.Top = 0;
			VsclBar.BarColor = TrackList.BackColor;
			VsclBar.TabStop = false;
			VsclBar.Size = new Size(VsclWidth,Height);
			// The bar overlaps the list's right edge instead of shrinking it: at X 10 with Width
			// 200 and a 14-wide bar it sits at X 196.
			VsclBar.Location = new Point(Location.X + Width - VsclBar.Width ,Location.Y);
			VsclBar.LineHeight = lineHeight;

			// With a null collection neither control is added. The bar is added first, so it lies
			// in front of the list in z-order.
			if(controls != null)
			{
				controls.Add(VsclBar);
				controls.Add(TrackList);
			}

			ScrollBarSizeRef();
		}

		private void VScrollParamSet(int maxline,int lineHeight)
		{
			VsclBar.Max = maxline;
			VsclBar.LineHeight = lineHeight;
		}

		/// <summary>
		/// スクロールバーのサイズを参照する
		/// </summary>
		public void ScrollBarSizeRef()
		{			
			VsclBar.SizeChangeEventThrow();
		}


		public void TrackList_MoveLine(object sender, MnList.LineMoveEventArgs e)
		{
			// 縦スクロールバーnew
			VsclBar.MoveDispLine(e.DispLine);
		}

		public void TrackList_ListScroll(object sender, MnListView.ListScrollEventArgs e)
		{
			// 縦スクロールバーで移動分を参照
			VsclBar.MoveTopLine(e.ScrollDir);

		}

		public void TrackList_ListNumChange(object sender, MnListView.ListNumChangeEventArgs e)
		{
			AllLine = e.DataNum;
		}

		private void TrackList_MouseWheel(object sender, MouseEventArgs e)
		{
			// One line per wheel event in the sign of Delta; zero counts as down.
			if(e.Delta > 0)
			{
				VsclBar.MoveTopLine(MnVScrollBar.ScrollID.LineUp);
			}
			else
			{
				VsclBar.MoveTopLine(MnVScrollBar.ScrollID.LineDown);
			}
		}

		private void TrackList_KeyDown(object sender, KeyEventArgs e)
		{
			// Every key except Tab and F2 brings focus back to the list.
			if(e.KeyCode != Keys.Tab && e.KeyCode != Keys.F2)
			{
				TrackList.Focus();
			}
		}

		public void VsclBar_ScrollChange(object sender, MnVScrollBar.ScrollChangeEventArgs e)
		{
			TrackList.DispLine = VsclBar.DispLine;
			TrackList.ScrollChange(VsclBar.TopLine,VsclBar.DispLastLine);
		}

		public void VsclBar_BarSizeChange(object sender, MnVScrollBar.BarSizeChangeEventArgs e)
		{
			// A BarHeight of zero or less collapses the bar to zero width, and the bar is then
			// re-placed so its right edge stays at Location.X + Width: with X 10 and Width 200 it
			// moves from 196 to 210.
			if(e.BarHeight <= 0)
			{
				VsclBar.Width = 0;
			}
			else
			{
				VsclBar.Width = VsclWidth;
			}

			if(VsclBar != null)
			{
				VsclBar.Location = new Point(Location.X + Width - VsclBar.Width,Location.Y);
			}
		}

		public void Cntl_MouseAttach(object sender, EventArgs e)
		{
			OnMouseAttach(new EventArgs());
		}

		public event MouseAttachEventHandler MouseAttach
		{
			add
			{
				mouseAttachHandler += value;
			}
			remove
			{
				mouseAttachHandler -= value;
			}
		}

		private void OnMouseAttach(EventArgs e)
		{
			if(mouseAttachHandler != null)
			{
				mouseAttachHandler(this,e);
			}
		}

		public void Cntl_BackDraw(object sender, PaintEventArgs e)
		{
			OnBackDraw(e);
		}

		public event BackDrawEventHandler BackDraw
		{
			add
			{
				backDrawHandler += value;
			}
			remove
			{
				backDrawHandler -= value;
			}
		}

		private void OnBackDraw(PaintEventArgs e)
		{
			if(backDrawHandler != null)
			{
				backDrawHandler(this,e);
			}
		}

		public Point Location
		{
			set
			{
				PMainLocation = value;

				if(TrackList != null)
				{
					TrackList.Location = PMainLocation;
				}
				if(VsclBar != null)
				{
					VsclBar.Location = new Point(Location.X + Width - VsclBar.Width,Location.Y);
				}
			}
			get
			{
				return(PMainLocation);
			}
		}

		public Size Size
		{
			get
			{
				return(PMainSize);
			}
			set
			{
				PMainSize = value;

				if(TrackList != null)
				{
					TrackList.Size = value;
					// Integer division gives whole visible lines: a 100-pixel list with 21-pixel
					// lines shows 4. TrackList.LineHeight must be non-zero here.
					TrackList.DispLine = TrackList.Height / TrackList.LineHeight;
					TrackList.Invalidate();
				}
				if(VsclBar != null)
				{
					VsclBar.Height = Height;
					// Positioned by the fixed VsclWidth rather than the bar's current width.
					VsclBar.Location = new Point(Location.X + Width - VSclBarWidth,Location.Y);
				}
			}
		}

		public int Width
		{
			get
			{
				return(PMainSize.Width);
			}
			set
			{
				PMainSize.Width = value;

				if(TrackList != null)
				{
					TrackList.Width = value;
					TrackList.DispLine = TrackList.Height / TrackList.LineHeight;
				}
				if(VsclBar != null)
				{
					VsclBar.Height = Height;
					VsclBar.Location = new Point(Location.X + Width - VSclBarWidth,Location.Y);
				}
			}
		}

		public int Height
		{
			get
			{
				return(PMainSize.Height);
			}
			set
			{
				PMainSize.Height = value;

				if(TrackList != null)
				{
					TrackList.Height = value;
					TrackList.DispLine = TrackList.Height / TrackList.LineHeight;
				}
				if(VsclBar != null)
				{
					VsclBar.Height = Height;
					VsclBar.Location = new Point(Location.X + Width - VSclBarWidth,Location.Y);
				}
			}
		}

		/// <summary>
		/// There is no horizontal bar here; setting the width only resizes the list and puts it
		/// back at Location.
		/// </summary>
		public int SclObjWidth
		{
			get
			{
				return(TrackList.Width);
			}
			set
			{
				TrackList.Width = value;
				TrackList.Location = PMainLocation;
			}
		}

		public int AllLine
		{
			get
			{
				return(allLine);
			}
			set
			{
				allLine = value;
				if(VsclBar != null)
				{
					VsclBar.Max = allLine;
				}
			}
		}

		public int LineHeight
		{
			get
			{
				return(lineHeight);
			}
			set
			{
				lineHeight = value;

				// ラインのデータ
				if(VsclBar != null)
				{
					VsclBar.LineHeight = value;
				}

				if(TrackList != null)
				{
					TrackList.LineHeight = value;
				}
			}
		}

		public int VSclBarWidth
		{
			get
			{
				return(VsclWidth);
			}
		}

		public MnList.DispMode LineMode
		{
			get
			{
				return(lineMode);
			}
			set
			{
				lineMode = value;

				// LINE_FIRST and LINE_SECOND use 16-pixel lines, every other mode 32; going
				// through LineHeight pushes the value to both the bar and the list.
				if((lineMode == MnList.DispMode.LINE_FIRST) || (lineMode == MnList.DispMode.LINE_SECOND))
				{
					LineHeight = 16;
				}
				else
				{
					LineHeight = 32;
				}
			}
		}

		/// <summary>
		/// Forwarded to the list; with no list the getter reports 0.
		/// </summary>
		public int TabIndex
		{
			get
			{
				if(TrackList != null)
				{
					return(TrackList.TabIndex);
				}
				else
				{
					return(0);
				}
			}
			set
			{
				if(TrackList != null)
				{
					TrackList.TabIndex = value;
				}
			}
		}

		public bool TabStop
		{
			get
			{
				if(TrackList != null)
				{
					return(TrackList.TabStop);
				}
				else
				{
					return(false);
				}
			}
			set
			{
			}
		}

		/// <summary>
		/// Read from the list alone but applied to both the list and the bar.
		/// </summary>
		public bool Visible
		{
			get
			{
				if(TrackList != null)
				{
					return(TrackList.Visible);
				}
				else
				{
					return(false);
				}
			}
			set
			{
				if(TrackList != null)
				{
					TrackList.Visible = value;
				}

				if(VsclBar != null)
				{
					VsclBar.Visible = value;
				}
			}
		}
	}
}
