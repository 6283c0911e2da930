/*
 * Keeps the selection state of list rows in one bit, Mask, of each row's BitArray. The BitArrays
 * are held in an ArrayList where index 0 is row 1, and click, Ctrl-click, Shift-click and
 * Shift-arrow rules are applied to them. SelectNum counts the selected rows and LastSelect is the
 * anchor for Shift ranges; both are updated alongside the bits, so the count stays correct only
 * while selection bits are changed through this class. Every bit change goes through SetStatus,
 * which raises StatusChange for that row: the range helpers raise one event per row that actually
 * flips, while SelectClear raises one for every row.
 */
#define TRACE
using System;
using System.Collections;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.MnControl {
	/// <summary>
	/// SelectListsの選択管理
	/// </summary>
	/// <remarks>
	/// Shift、Ctrlの機能付き、さらに「1：前方シフト」、「2：後方シフト」セレクト
	/// 参照先：基本設計書
	///  MCIcfSetting_GUI-beta_260.doc
	///  MCIcfSetting_GUI-beta_260-1.doc
	/// </remarks>
	public class MnSelectListMan {
		// 選択されているものの数
		private int SelectNum;
		// 最後に選択して確定したもの
		private int LastSelect;
		// 管理対象のビット
		private int Mask;

		/// <summary>
		/// MnSelectListMan.ステータスが変更された時に発生するイベントの引数
		/// </summary>
		public class StatusChangeEventArgs {
			/// <summary>
			/// ステータスデータ
			/// </summary>
			public readonly BitArray status;
			/// <summary>
			/// ステータスが変更された行
			/// </summary>
			public readonly int line;
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="l">ステータスが変更された行</param>
			/// <param name="s">変更後のステータスデータ</param>
			public StatusChangeEventArgs( int l, BitArray s ) {
				line = l;
				status = s;
			}
		}
		/// <summary>
		/// ステータス変更イベントハンドラのデリゲート宣言
		/// </summary>
		public delegate void StatusChangeEventHandler( object o, StatusChangeEventArgs e );
		/// <summary>
		/// ステータス変更イベントハンドラ
		/// </summary>
		public event StatusChangeEventHandler StatusChange;

		/// <summary>
		/// MnSelectListManのコンストラクタ 
		/// </summary>
		/// <remarks>
		/// 管理するビット位置の指定
		/// </remarks>
		/// <param name="maskselect">管理するビット位置</param>
		public MnSelectListMan( int maskselect ) {
			// Mask is the bit index that every internal call tests and sets; another bit changes
			// only when a caller passes a different index to SetStatus.
			this.Mask = maskselect;
			SelectNum = 0;
			LastSelect = 0;
		}
		/// <summary>
		/// Mouse Down時の選択状態管理
		/// </summary>
		/// <param name="shiftF">状態管理を行うタイミングでShiftKey押下状態</param>
		/// <param name="controlF">状態管理を行うタイミングでCtrlKey押下状態</param>
		/// <param name="linestatus">各行の状態を保持しているWorkBufferへの参照</param>
		/// <param name="line">操作があった行(１始まり)</param>
		public void SelectMouseDown( bool shiftF, bool controlF, ArrayList linestatus, int line ) {
			// Three cases: an unselected row without Ctrl goes to a plain or Shift click; with
			// Ctrl, the row's bit is inverted and the count adjusted; an already selected row
			// without Ctrl keeps its bits and only becomes the anchor.
			BitArray tmp = (BitArray)linestatus[ line - 1 ];
			if ( ( tmp[Mask] == false ) && ( controlF == false ) ) {
				if ( shiftF == false ) {		// シフトなし
					NotShiftClick( line, linestatus );
					// Returns here so LastSelect is not overwritten: NotShiftClick sets it itself,
					// and ShiftClick keeps the old anchor.
					return;
				} else {						// シフトあり
					ShiftClick( line, linestatus );
					return;
				}
			} else {
				if ( controlF == true )		// Ctrlキー押されている→
				{
					if ( tmp[Mask] == true ) {
						SelectNum--;
					} else {
						SelectNum++;
					}
					// tmp[Mask] is read before SetStatus writes the bit, so the row is inverted.
					SetStatus( line, linestatus, Mask, !tmp[Mask] );
				}
			}
			// Reached by Ctrl-clicks and by clicks on an already selected row; both make this row
			// the new Shift anchor.
			LastSelect = line;
		}
		/// <summary>Mouse Up時の処理（処理なし）</summary>
		/// <param name="shiftF">状態管理を行うタイミングでShiftKey押下状態</param>
		/// <param name="controlF">状態管理を行うタイミングでCtrlKey押下状態</param>
		/// <param name="linestatus">各行の状態を保持しているWorkBufferへの参照</param>
		/// <param name="line">操作があった行(１始まり)</param>
		public void SelectMouseUp( bool shiftF, bool controlF, ArrayList linestatus, int line ) {
		}

		/// <summary>全選択クリア</summary>
		/// <param name="linestatus">各行の状態を保持しているWorkBufferへの参照</param>
		public void SelectClear( ArrayList linestatus ) {
			// Every row is cleared and raises StatusChange, even a row whose bit was already
			// clear.
			for ( int i = 0; i < linestatus.Count; i++ ) {
				SetStatus( i + 1, linestatus, Mask, false );
			}
			SelectNum = 0;
			LastSelect = 0;
		}

		/// <summary>
		/// コントロールキーを押しての処理
		/// </summary>
		/// <param name="line">操作された行(１始まり)</param>
		/// <param name="linestatus">各行の状態を保持しているWorkBufferへの参照</param>
		//********************************************************
		private void ControlClick( int line, ArrayList linestatus ) {
			BitArray tmp = (BitArray)linestatus[ line - 1 ];
			if ( tmp[Mask] == true ) {
				SelectNum--;
				SetStatus( line, linestatus, Mask, false );
			} else {
				SelectNum++;
				SetStatus( line, linestatus, Mask, true );
			}

			LastSelect = line;
		}
		/// <summary>
		/// シフトを押さない場合の処理
		/// </summary>
		/// <param name="line">操作された行(１始まり)</param>
		/// <param name="linestatus">各行の状態を保持しているWorkBufferへの参照</param>
		//*******************************************************
		private void NotShiftClick( int line, ArrayList linestatus ) {
			// SetStatus does not touch SelectNum, so the count is set to 1 directly after
			// clearing.
			SelectClear( linestatus );
			this.SelectNum = 1;
			SetStatus( line, linestatus, Mask, true );
			LastSelect = line;
		}

		/// <summary>
		/// シフトを押しての処理
		/// </summary>
		/// <param name="line">操作された行(１始まり)</param>
		/// <param name="linestatus">各行の状態を保持しているWorkBufferへの参照</param>
		//*******************************************************
		private void ShiftClick( int line, ArrayList linestatus ) {
			// With an anchor, every row between it and the clicked row is selected, both ends
			// included; for example, anchor 3 and a click on row 6 in a 10-row list select rows 3
			// to 6.
			if ( ( this.SelectNum >= 1 ) || ( LastSelect > 0 ) ) {
				if ( LastSelect < line ) {
					this.SetSelectForRange( LastSelect, line, true, linestatus );
				} else {
					this.SetSelectForRange( line, LastSelect, true, linestatus );
				}
				// Once two or more rows are selected, rows outside the range are cleared, which is
				// rows 1–2 and 7–10 in that example. The anchor is kept, so a later Shift-click
				// measures from the same row.
				if ( SelectNum >= 2 ) {
					if ( LastSelect < line ) {
						this.SetSelectForRange( 1, LastSelect - 1, false, linestatus );
						this.SetSelectForRange( line + 1, linestatus.Count, false, linestatus );
					} else {
						this.SetSelectForRange( 1, line - 1, false, linestatus );
						this.SetSelectForRange( LastSelect + 1, linestatus.Count, false, linestatus );
					}
				}
			} else {
				// With no anchor and no selection, rows 1 through the clicked row are selected and
				// row 1 becomes the anchor.
				this.SetSelectForRange( 1, line, true, linestatus );
				LastSelect = 1;
			}
		}
		/// <summary>
		/// 選択/非選択の指定された範囲を指定された選択状態に変更する
		/// </summary>
		/// <remarks>
		/// ただし、選択状態がおかしいと（選択状態が２カ所以上存在するなど）
		/// 選択状態数の保持がなされないので、使うときは注意
		/// （呼び出し後選択状態数について状態確認・数量変更などを行うこと）</remarks>
		/// <param name="start">開始位置</param>
		/// <param name="end">終了位置</param>
		/// <param name="status">true:選択 false：非選択</param>
		/// <param name="linestatus">管理用配列</param>
		//*******************************************************
		private void SetSelectForRange( int start, int end, bool status, ArrayList linestatus ) {
			BitArray tmp;
			// Only rows whose bit differs from status are changed, and SelectNum moves by one for
			// each, so a correct count stays correct. An empty range, such as 1..0 when the anchor
			// is row 1, changes nothing.
			if ( status == true ) {
				for ( int i = start; i <= end; i++ ) {
					tmp = (BitArray)linestatus[ i - 1 ];
					if ( tmp[Mask] == false ) {
						SetStatus( i, linestatus, Mask, status );
						SelectNum++;
					}
				}
			} else {
				for ( int i = start; i <= end; i++ ) {
					tmp = (BitArray)linestatus[ i - 1 ];
					if ( tmp[Mask] == true ) {
						SetStatus( i, linestatus, Mask, false );
						SelectNum--;
					}
				}
			}
		}
		/// <summary>
		/// StartとEndの大きさが不定な時の処理
		/// </summary>
		/// <param name="start">開始位置</param>
		/// <param name="end">終了位置</param>
		/// <param name="status">true:選択 false：非選択</param>
		/// <param name="linestatus">管理用配列</param>
		//*******************************************************
		private void SetSelectForRangeEx( int start, int end, bool status, ArrayList linestatus ) {
			// The bounds are swapped when needed so either order works; for example, 8 and 7
			// become the range 7..8.
			if ( start <= end ) {
				SetSelectForRange( start, end, status, linestatus );
			} else {
				SetSelectForRange( end, start, status, linestatus );
			}

		}

		/// <summary>
		/// 指定行を指定した選択状態に変更する
		/// </summary>
		/// <param name="line">変更する行(１始まり)</param>
		/// <param name="status">選択状態</param>
		/// <param name="linestatus">管理用配列</param>
		//*******************************************************
		public void SetStatusLine( int line, bool status, ArrayList linestatus ) {
			// Clears everything and then sets the one row; with status false the list ends fully
			// unselected, but the row still becomes the anchor.
			this.SelectClear( linestatus );
			this.SetSelectForRange( line, line, status, linestatus );
			this.LastSelect = line;
		}

		/// <summary>
		/// 指定行の選択状態を指定した状態に変更する
		/// </summary>
		/// <param name="line">変更する行(１始まり)</param>
		/// <param name="status">選択状態</param>
		/// <param name="linestatus">各行の状態を保持しているWorkBufferへの参照</param>
		//*******************************************************
		public void SetStatus( int line, ArrayList linestatus, int maskNo, bool status ) {

			// Writes into the BitArray held by the caller's list, so that buffer changes in place;
			// SelectNum is not adjusted here.
			BitArray tmpset = (BitArray)linestatus[ line - 1 ];
			tmpset[maskNo] = status;
			OnStatusChange( line, linestatus );
		}
		/// <summary>
		/// Shift＋↑，↓の時選択状態
		/// </summary>
		/// <param name="line">カーソルがある行(１始まり)</param>
		/// <param name="oldLine">矢印を押す前の行位置(１始まり)</param>
		/// <param name="newLine">矢印を押した後の行位置(１始まり)</param>
		/// <param name="linestatus">各行の状態を保持しているWorkBufferへの参照</param>
		//*******************************************************
		public void ShiftArrowStatusSet( int line, ArrayList linestatus, int oldLine, int newLine ) {
			// If the old row is no farther from the anchor than the new row, the cursor moved away
			// and rows old..new are selected. Otherwise it moved back toward the anchor, and the
			// rows it left are cleared, stopping one short of the new row. For example, with
			// anchor 5, old 8 and new 7, 3 > 2, so only row 8 is cleared. With anchor 5, old 7 and
			// new 8, 2 <= 3, so rows 7–8 are selected.
			if ( Math.Abs( LastSelect - oldLine ) <= Math.Abs( LastSelect - newLine ) ) {
				this.SetSelectForRangeEx( oldLine, newLine, true, linestatus );
			} else {
				if ( oldLine >= newLine ) {
					this.SetSelectForRangeEx( oldLine, newLine + 1, false, linestatus );
				} else {
					this.SetSelectForRangeEx( oldLine, newLine - 1, false, linestatus );
				}
			}
			// One more event is raised for the cursor row, whether or not its bit changed.
			this.OnStatusChange( line, linestatus );
		}

		/// <summary>
		/// ステータス変化時に呼び出される可能性のあるイベントハンドラを呼び出し
		/// </summary>
		//*******************************************************
		protected void OnStatusChange( int line, ArrayList linestatus ) {
			if ( StatusChange != null ) {
				// The event carries the row's own BitArray from the list, not a copy, so it also
				// reflects later changes to that row.
				StatusChange( this, new StatusChangeEventArgs( line, (BitArray)linestatus[ line - 1 ] ) );
			}
		}

	}
}
