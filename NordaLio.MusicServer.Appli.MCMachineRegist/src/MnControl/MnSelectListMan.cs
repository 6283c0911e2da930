// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnSelectListMan.cs (namespace renamed to MCMachineRegist).
using System;
using System.Collections ;
using System.Windows.Forms ;

namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl
{
	/// <summary>
	/// MnSelectListMan の概要の説明です。
	/// </summary>
	public class MnSelectListMan
	{
		//デリゲートの設定
		public delegate void StatusChangeEventHandler (object  o,
			StatusChangeEventArgs e );

		//イベント引数
		public class StatusChangeEventArgs
		{
			public readonly BitArray status;
			public readonly int line;

			public StatusChangeEventArgs ( int l , BitArray s)
			{
				line	=	l;
				status=	s;
			}
		}

		//選択順マスク番号 
		private int SelectNum;
		//ラストのインデックス番号 
		private int LastSelect;
		//選択状態を示すビット番号
		private int Mask;

		//ステータスが変化したら通知されるイベント
		private StatusChangeEventHandler statusChangeHandler;
		public event StatusChangeEventHandler StatusChange
		{
			add
			{
				statusChangeHandler += value;
			}
			remove
			{
				statusChangeHandler -= value;
			}
		}

		//コンストラクタ
		public MnSelectListMan(int maskselect)
		{
			// Mask is the bit index inside each row's BitArray that marks the row as selected.
			// Every selection method in this class reads and writes only this bit; SetStatus alone
			// can write another index through maskNo.
			Mask = maskselect;
			SelectNum = 0;
			LastSelect = 0;
		}

		//マウスダウンした時の処理
		public void SelectMouseDown (bool shiftF,	bool controlF ,ArrayList linestatus,int line)
		{
			// Passes selectOneF as false, so the Shift and Ctrl flags alone choose the behaviour.
			SelectMouseDown(shiftF, controlF, linestatus, line,false);
		}

		/// <summary>
		/// Rows are 1-based, because line is read as linestatus[line-1]. An empty list returns at
		/// once, and a line outside 1..Count throws from the ArrayList indexer.
		/// </summary>
		public void SelectMouseDown (bool shiftF,	bool controlF ,ArrayList linestatus,int line, bool selectOneF)
		{
			if(linestatus.Count<=0)
				return;

			BitArray ba =(BitArray)(linestatus[line-1]);

			// selectOneF forces a single-row selection, whatever the modifier flags say.
			if( selectOneF == true){	//選択状態を1に固定するなら
				SelectClear(linestatus);
				SetStatus(line, linestatus, Mask, true);
			}
			else if( controlF == false){ //Ctrlが押されていない
				// A plain click replaces the selection with this row. Shift extends the selection
				// from the LastSelect anchor.
				if( shiftF == false){ //shiftも押されていないし、ctrlも押されてない。
					NotShiftClick(line,linestatus);
				}else{//shitfは押されている。
					ShiftClick(line,linestatus);
				}
			}else{//ctrlを押されている場合。
				if( shiftF == false){//ctrlのみ押されている
					// Ctrl toggles the one row. Ctrl+Shift adds a range and keeps rows that are
					// already selected.
					ControlClick(line, linestatus);
				}else{//コントロールとシフトが同時に押されている
					CtrlShiftClick(line,linestatus);
				}
				//最後に押されたIndexを保存
				LastSelect = line;
			}
		}

		//マウスアップした時の処理（現状、特に何もしない）
		public void SelectMouseUp (bool shiftF,	bool controlF ,ArrayList linestatus,int line)
		{
		}

		//全消し
		public void SelectClear(ArrayList linestatus)
		{
			//ステータスを未指定にする。
			for( int i = 0; i < linestatus.Count; i ++ ) {
				// SetStatus takes a 1-based line, hence i+1. Each row written here raises
				// StatusChange.
				SetStatus(i+1, linestatus, Mask, false);
			}
			SelectNum = 0;
			LastSelect = 0;
		}

		#region Private関数
		//ctrlが押されたときの動作
		private void ControlClick(int line, ArrayList linestatus)
		{
			BitArray ba =(BitArray)(linestatus[line-1]);
			
			// This toggles the row and keeps SelectNum in step. For example, if row 3 is selected,
			// it is cleared and the count drops by one.
			if( ba[Mask] == true ) {
				SelectNum --;
				SetStatus(line, linestatus, Mask, false);
			}else{
				SelectNum ++;
				SetStatus(line, linestatus, Mask, true);
			}

			//最後に押されたIndexを保存
			LastSelect = line;
		}

		//ただクリックされた時の動作
		private void NotShiftClick(int line, ArrayList linestatus)
		{
			//マウスが押された場合は 全消しし、現在行を選択
			SelectClear(linestatus);
			SelectNum = 1;
			// SetStatusLine clears the list again and then selects only this row, which leaves
			// SelectNum at 1.
			SetStatusLine(line, true, linestatus);

			//最後に押されたIndex保存
			LastSelect = line;
		}

		//シフトで連続クリック
		private void ShiftClick(int line, ArrayList linestatus)
		{
			// LastSelect is the anchor, and this method does not move it, so repeated Shift-clicks
			// all extend from the same row. Example: with the anchor at 2, clicking row 5 selects
			// rows 2 to 5. Then, because SelectNum is now at least 2, row 1 and rows 6 to Count
			// are cleared.
			if(SelectNum >= 1 || LastSelect >0 ) {
				if( LastSelect < line) {
					SetSelectForRange(LastSelect,  line, true , linestatus);
				}else{
					SetSelectForRange(line, LastSelect, true, linestatus);
				}

				if(SelectNum >= 2 ) {
					if( LastSelect < line) {
						SetSelectForRange(1, LastSelect -1, false, linestatus);
						SetSelectForRange(line+1, linestatus.Count, false, linestatus);
					}else{
						SetSelectForRange(1, line-1, false, linestatus);
						SetSelectForRange(LastSelect+1,  linestatus.Count, false, linestatus);
					}
				}
			}else{
				//何もしていない時
				SetSelectForRange(1, line, true, linestatus);
				// With no anchor, the range starts at row 1 and row 1 becomes the anchor.
				LastSelect = 1;
			}
		}

		//sfitとctrlが連続クリックされている場合。
		private void CtrlShiftClick(int line, ArrayList linestatus)
		{
			// Works like ShiftClick, but rows outside the range are left as they are, so the range
			// is added to the current selection.
			if(SelectNum >= 1 ||
				LastSelect > 0 ) {
				if( LastSelect < line) {
					SetSelectForRange(LastSelect, line, true, linestatus);
				}else{
					SetSelectForRange(line, LastSelect, true, linestatus);
				}
			}else{
				//何もしていない時
				SetSelectForRange(1, line, true, linestatus);
				LastSelect = 1;
			}
		}

		//スタートからエンドまでにマスクをかける
		private void SetSelectForRange (int start, int end,	bool status , ArrayList linestatus )
		{
			// Only rows whose bit actually changes are written and counted. This keeps SelectNum
			// equal to the number of marked rows, and rows already in the requested state raise no
			// event.
			if (status==true)//選択される時
			{
				for (int i=start;i<=end;i++)
				{
					BitArray ba = (BitArray)(linestatus[i-1]);
					if (ba[Mask]==false)
					{
						SetStatus(i, linestatus, Mask, status);
						SelectNum ++;
					}
				}
			}
			else
			{
				for (int i=start;i<=end;i++)
				{
					BitArray ba = (BitArray)(linestatus[i-1]);
					if (ba[Mask]==true)
					{
						SetStatus(i, linestatus, Mask, false);
						SelectNum --;
					}
				}
			}
		}
		
		//引数を任意に大きい小さいを指定できるSetSelectForRange
		private void SetSelectForRangeEx (int start, int end,	bool status , ArrayList linestatus )
		{
			// Orders the bounds so callers may pass a descending pair. For example, (7,4) becomes
			// (4,7).
			if (start > end)
				SetSelectForRange(end, start, status, linestatus);
			else
				SetSelectForRange(start, end, status, linestatus);			
		}


		#endregion

		#region パブリック関数
		//ある行だけを指定のステータスにする
		public void SetStatusLine (int line , bool status ,ArrayList linestatus )
		{
			// Everything is cleared first, so status false leaves no row selected.
			SelectClear(linestatus);
			SetSelectForRange(line, line, status, linestatus);
			LastSelect = line;
		}

		//ステータスを書き換え
		public void SetStatus (int line, ArrayList	linestatus, int maskNo, bool status )
		{
			// 1以上かつ 0以上指定できるかチェック
			if (line >= 1  && linestatus.Count>0)
			{
				BitArray ba =	(BitArray)(linestatus[line-1]);
				ba[maskNo] =	status;
				OnStatusChange(line,linestatus);
			}
		}

		//カーソル下移動時の設定 引数は行番号と動かす前と後の行番号
		public void ShiftArrowStatusSet(int line, ArrayList linestatus, int oldLine, int newLine)
		{
			// Int32.GetHashCode returns the value itself, so this compares each row's distance
			// from the anchor. If the new row is at least as far from the anchor, rows from old to
			// new are selected. Otherwise the cursor is moving back toward the anchor, and rows
			// from old up to, but not including, new are cleared. Example: with the anchor at 3,
			// moving from 5 to 6 selects 5 and 6. Moving from 6 to 5 clears row 6 only.
			if( Math.Abs((LastSelect).GetHashCode() - oldLine) <= Math.Abs((LastSelect).GetHashCode() - newLine))
			{
				SetSelectForRangeEx(oldLine, newLine, true, linestatus);
			}
			else
			{
				//アイテムがlastSelectに近づいている
				if( oldLine >= newLine )
					SetSelectForRangeEx(oldLine, newLine+1, false, linestatus);
				else
					SetSelectForRangeEx(oldLine, newLine-1, false, linestatus);
			}

			OnStatusChange(line, linestatus);
		}
		#endregion

		#region メインローカル関数
		protected void OnStatusChange ( int line ,ArrayList linestatus )
		{
			if (statusChangeHandler!=null)
			{
				// The event args hold the list's own BitArray object for the row, not a copy.
				statusChangeHandler(this, new StatusChangeEventArgs( line, (BitArray)linestatus[line-1] ));
			}		
		}
		#endregion
	}
}
