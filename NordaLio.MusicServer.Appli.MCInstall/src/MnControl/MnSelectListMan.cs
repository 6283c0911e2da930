/*
 * Tracks which rows of a list are selected when the user clicks, shift-clicks, control-clicks or
 * presses shift with an arrow key. Each row's state lives in a caller-owned ArrayList of
 * BitArrays, one per row. Rows are numbered from 1, so row n is element n-1, and the bit at index
 * Mask marks the row as selected. The class keeps a count of selected rows (SelectNum) and an
 * anchor row (LastSelect, where 0 means none). Both must stay in step with the bits, so the
 * selection bit should only be changed through these methods. Every bit change passes through
 * SetStatus, which raises StatusChange for that row.
 */
using System;
using System.Windows.Forms;
using System.Collections;	// ArrayList

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
	public class MnSelectListMan
	{
		// CLASS DEFINITIONS
		// EVET INVOKE ARG CLASS 
		public class StatusChangeEventArgs 
		{
			/// <summary>
			/// Holds the row's own BitArray from the list, so later changes to that row show
			/// through it.
			/// </summary>
			public readonly BitArray status;
			public readonly int line;
			
			public StatusChangeEventArgs( int l, BitArray s )
			{
				line = l;
				status = s;
			}
		}

		// DELEGATE DEFINITIONS.
		public delegate void StatusChangeEventHandler(object o, StatusChangeEventArgs e);

		// EVENT INVOKE
		public event StatusChangeEventHandler StatusChange;

		// -------------------------------------
		// FIELD DEFINITIONS
		int SelectNum;
		int LastSelect;

		int Mask;

		/// <summary>
		/// maskselect is the bit index used as the selection flag in every row; the count and the
		/// anchor both start empty.
		/// </summary>
		public MnSelectListMan( int maskselect)
		{
			this.Mask = maskselect;

			this.SelectNum	= 0;
			this.LastSelect	= 0;
		}


		//--------------------------------
		// 
		// select/highlight logic:
		// MouseDown:
		//	if( select == false && (control==false && shitf==false) ) 
		//	{
		//		select range none.
		//		set last;
		//	}
		//	if shift == true
		//	{
		//		select range last-current;
		//		if selectnum >= 2
		//		{
		//			cancel select range others;
		//		}
		//	}
		//	if control == true
		//	{
		//		if select == false	
		//			set select current;
		//		else
		//			reset select current;
		//	}
		// MouseUp:
		//	if maxline < current/lastline
		//	{
		//		current/lastline = maxline;
		//		do MouseDown;
		//	}
		//	
		// 
		//--------------------------------
		// select by mouse
		public void SelectMouseDown( bool shiftF, bool controlF,  ArrayList linestatus, int line )
		{
			// line is 1-based, and each BitArray needs more than Mask bits.
			BitArray tmpHL = (BitArray)linestatus[line-1];

			// A plain click or a shift-click on an unselected row is handled and then returns
			// early. A click without control on an already selected row changes no bits and only
			// moves the anchor, which happens below.
			if( tmpHL[Mask]==false && controlF==false)
			{
				if( shiftF==false )
				{
					this.NotShiftClick( line,linestatus );
				}
				else
				{
					this.ShiftClick( line,linestatus );
				}
				return;
			}
			else if( controlF==true)
			{
				// Control toggles the row; the count is adjusted before the bit flips so that it
				// matches the new state.
				if( tmpHL[Mask]==true )
				{	this.SelectNum--;	}
				else
				{	this.SelectNum++;	}
				this.SetStatus( line, linestatus, Mask, !tmpHL[Mask] );
			}

			// Reached for control-clicks and for clicks on an already selected row; in both cases
			// the clicked row becomes the anchor.
			this.LastSelect = line;
		}


		/// <summary>
		/// Does nothing, so releasing the mouse leaves the selection unchanged.
		/// </summary>
		public void SelectMouseUp( bool shiftF, bool controlF, ArrayList linestatus, int line )
		{
		}

		public void SelectClear( ArrayList linestatus )
		{
			for( int i=0; i<linestatus.Count; i++)
			{
				// Each row goes through SetStatus, so StatusChange fires once per row, even for
				// rows that were not selected.
				this.SetStatus( i+1, linestatus, this.Mask, false );
			}
			this.SelectNum = 0;
			this.LastSelect = 0;
		}


		// -------------------------------------
		// select by logic
		// controlclick
		private void ControlClick( int line, ArrayList linestatus )
		{
			BitArray tmpHL = (BitArray)linestatus[line-1];

			if( tmpHL[Mask] )
			{
				this.SelectNum--;
				this.SetStatus( line, linestatus, Mask, false );
			}
			else
			{
				this.SelectNum++;
				this.SetStatus( line, linestatus, Mask, true );
			}

			this.LastSelect = line;
		}


		private void NotShiftClick( int line, ArrayList linestatus )
		{
			// Clears every row and then selects only the clicked one, setting the count to 1 and
			// making that row the anchor.
			this.SelectClear( linestatus );

			this.SelectNum = 1;
			this.SetStatus( line, linestatus, Mask, true );
			this.LastSelect = line;
		}

		private void ShiftClick( int line, ArrayList linestatus )
		{
			// If there is an anchor or any selection, the rows from the anchor to the clicked row
			// are selected, inclusive; e.g. anchor 3 and click 7 select rows 3..7.
			if( SelectNum >=1 || LastSelect>0 )
			{
				if( LastSelect < line )
				{
					this.SetSelectForRange( LastSelect, line, true, linestatus );
				}
				else
				{
					this.SetSelectForRange( line, LastSelect, true, linestatus );
				}

				// With more than one row selected, every row outside that range is cleared. For 10
				// rows with anchor 3 and click 7, rows 1..2 and 8..10 are cleared. A range such as
				// 1..0 loops zero times. The anchor is not moved, so repeated shift-clicks all
				// pivot on the same row.
				if( SelectNum >= 2 )
				{
					if( LastSelect < line )
					{
						this.SetSelectForRange( 1, LastSelect-1, false, linestatus );
						this.SetSelectForRange( line+1, linestatus.Count, false, linestatus);
					}
					else
					{
						this.SetSelectForRange( 1, line-1, false, linestatus );
						this.SetSelectForRange( LastSelect+1, linestatus.Count, false, linestatus );
					}
				}
			}
			else	// SelectNum <= 0 && LastSelect==0
			{
				// With no anchor and nothing selected, rows 1 through the clicked row are selected
				// and row 1 becomes the anchor.
				this.SetSelectForRange( 1, line, true, linestatus );
				this.LastSelect = 1;
			}	
		}


		/// <summary>
		/// Only rows whose bit actually changes are touched, and the count moves by one for each,
		/// so it stays accurate. When start is greater than end, nothing happens.
		/// </summary>
		private void SetSelectForRange( int start, int end, bool status, ArrayList linestatus )
		{

			if( status )
			{
				BitArray tmpHL = null;

				for( int i=start; i<=end; i++ )
				{
					tmpHL = (BitArray)linestatus[i-1];
					if( tmpHL[Mask] == false )
					{
						this.SetStatus( i, linestatus, Mask, status );
						this.SelectNum++;
					}
				}
			}
			else
			{
				BitArray tmpHL = null;
				for( int i=start; i<=end; i++ )
				{
					tmpHL = (BitArray)linestatus[i-1];

					if( tmpHL[Mask] ==	 true )
					{
						this.SetStatus( i, linestatus, Mask, false );
						this.SelectNum--;
					}
				}
			}
		}

		/// <summary>
		/// Accepts the two ends in either order.
		/// </summary>
		private void SetSelectForRangeEx( int start, int end, bool status, ArrayList linestatus )
		{
			if( start <= end )
			{
				SetSelectForRange( start, end, status, linestatus );
			}
			else
			{
				SetSelectForRange( end, start, status, linestatus );
			}

		}

		/// <summary>
		/// Clears everything first. With status false the row simply stays cleared, but it still
		/// becomes the anchor.
		/// </summary>
		public void SetStatusLine( int line, bool status, ArrayList linestatus )
		{
			this.SelectClear( linestatus );
			this.SetSelectForRange( line, line, status, linestatus );
			this.LastSelect = line;
		}

		
		//******************************************
		// 自由なカラムのステータスをセットする
		//******************************************
		public void SetStatus( int line, ArrayList linestatus, int maskNo, bool status )
		{
			// Works for any column bit. Changing the Mask bit here directly leaves SelectNum
			// unchanged.
			BitArray tmpHL = (BitArray)linestatus[line-1];
			tmpHL[maskNo] = status;
			this.OnStatusChange( line, linestatus );
		}

		public void ShiftArrowStatusSet( int line, ArrayList linestatus, int oldLine, int newLine )
		{
			// If the old cursor row is as close to the anchor as the new one, or closer, the
			// selection grows over old..new. Otherwise the rows from old up to, but not including,
			// new are cleared. E.g. anchor 5, old 7, new 8 selects 7..8; anchor 5, old 8, new 7
			// clears row 8 only.
			if ( Math.Abs(LastSelect-oldLine) <= Math.Abs(LastSelect-newLine) )
			{
				this.SetSelectForRangeEx( oldLine, newLine, true, linestatus );
			}
			else if( oldLine >= newLine )
			{
				this.SetSelectForRangeEx( oldLine, (newLine+1), false, linestatus );
			}
			else
			{
				this.SetSelectForRangeEx( oldLine, (newLine-1), false, linestatus );
			}

			// Raises one more StatusChange for line after the range updates have raised their own.
			this.OnStatusChange( line, linestatus );
		}

		protected void OnStatusChange( int line, ArrayList linestatus )
		{
			// With no subscribers, the change is not reported anywhere.
			if ( StatusChange != null ) 
			{
				StatusChange( this, 
					new StatusChangeEventArgs( line, (BitArray)linestatus[line-1] ) );
			}
		}
	}
}
