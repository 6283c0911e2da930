using System;
using System.Collections;
using System.Diagnostics;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
	// ◇マウスによる選択のコントロールを実行するクラス。
	public class MnSelectListMan
	{
		private int              SelectNum;							// 選択された行数（初期状態ではゼロ）
		private int              LastSelect;						// 最後に選択された行番号（0 to n-1）
		private int              Mask;									// データ格納用ビットマスク

		public event StatusChangeEventHandler StatusChange;

		public class StatusChangeEventArgs {
			public readonly BitArray  status;			// 各行の選択状態を示すコレクション
			public readonly int       line;					// ステータスが変化した行
			public StatusChangeEventArgs(int l, BitArray s) {
				line   = l;
				status = s;
			}
		}

		public delegate void StatusChangeEventHandler(object o, StatusChangeEventArgs e);

		// ◇ コンストラクタ
		public MnSelectListMan(int maskselect)
		{
			Mask       = maskselect;
			SelectNum  = 0;
			LastSelect = 0;
		}

		/// <summary>
		/// マウスのダウンイベント
		/// </summary>
		public void SelectMouseDown(bool shiftF, bool controlF, ArrayList linestatus, int line)
		{
			SelectMouseDown(shiftF, controlF, linestatus, line, false);
		}

		/// <summary>
		/// マウスのダウンイベント。
		/// </summary>
		public void SelectMouseDown(bool shiftF, bool controlF, ArrayList linestatus, int line, bool selectOneF)
		{
#if DEBUG
			Debug.WriteLine("SelectControl.SelectMouceDown() shiftF = " + shiftF.ToString()
											+ " controlF = " + controlF.ToString());
#endif
			if (linestatus.Count <= 0)
				return;

			BitArray  stm = (BitArray)linestatus[line-1];

		  if (selectOneF) {							// 単純に選択した行を選択状態にする
				SelectClear(linestatus);
				SetStatus(line, linestatus, Mask, true);
				SelectNum  = 1;
				LastSelect = line;
				return;
			}

			if (controlF == false) {			// コントロールキー を押しているか？
				if (shiftF == false) {			// シフトキーも押されていないか？
					NotShiftClick(line, linestatus);
				} else {										// シフトのみが押されていた場合
					ShiftClick(line, linestatus);
				}
				return;
			} else {											// コントロールキーが押されていた場合
				if (shiftF == false) {			// シフトキーが押されていなかったならば
					// Ctrlキーのみが押されていた場合
					if (stm[Mask]) {
						SelectNum --;
					} else {
						SelectNum ++;
					}
					SetStatus(line, linestatus, Mask, !stm[Mask]);
				} else {										// 両方のキーが押されていた場合
					CtrlShiftClick(line, linestatus);
				}
			}
			LastSelect = line;
		}

		/// <summary>
		/// マウス や十字キーのアップイベント
		/// </summary>
		public void SelectMouseUp(bool shiftF, bool controlF, ArrayList linestatus, int line)
		{
		}

		/// <summary>
		/// リストビューの選択状態を解除する
		/// </summary>
		public void SelectClear(ArrayList linestatus)
		{
			for (int i = 0; i<linestatus.Count; i++) {
				SetStatus(i+1, linestatus, Mask, false);
			}
			SelectNum  = 0;
			LastSelect = 0;
		}

		/// <summary>
		/// カーソル（マウスでクリックした行）の選択状態をトグルする。
		/// </summary>
		private void ControlClick(int line, ArrayList linestatus)
		{
			BitArray  ba  = (BitArray)linestatus[line-1];

			if (ba[Mask]) {
				SelectNum --;
				SetStatus(line, linestatus, Mask, false);
			} else {
				SelectNum ++;
				SetStatus(line, linestatus, Mask, true);
			}
			LastSelect = line;
		}

		/// <summary>
		/// 行のクリック。
		/// </summary>
		private void NotShiftClick(int line, ArrayList linestatus)
		{
			SelectClear(linestatus);
			SelectNum = 1;
			SetStatusLine(line, true, linestatus);
			LastSelect = line;
		}

		/// <summary>
		/// シフト＋行のクリック
		/// </summary>
		private void ShiftClick(int line, ArrayList linestatus)
		{
			if (SelectNum >=1 || LastSelect > 0) {		// 選択されている行があるならば
				if (LastSelect < line) {								// 下方向への選択であるならば
					SetSelectForRange(LastSelect, line, true, linestatus);			// すべての行を選択する
				} else {																				// 上方向への選択ならば
					SetSelectForRange(line, LastSelect, true, linestatus);			// すべての行を選択する
				}

				if (SelectNum >= 2) {									// 選択されている行が２行以上ならば
					if (LastSelect < line) {						// 下方向への選択であるならば
						SetSelectForRange(1, LastSelect-1, false, linestatus);																// カーソルの前行から先頭行までの選択状態を解除する
						SetSelectForRange(line+1, linestatus.Count, false, linestatus);							// 当該行の下行から最終行までの選択状態を解除する
					} else {																				// 上方向への選択であるならば
						SetSelectForRange(1, line-1, false, linestatus);																					// 当該行から先頭行までの選択を解除
						SetSelectForRange(LastSelect+1, linestatus.Count, false, linestatus);
					}
				}
			} else {																		// 選択されている行が無いならば
				SetSelectForRange(1, line, true, linestatus);						// 先頭から当該行までを選択する
				LastSelect = 1;
			}
		}
		
		/// <summary>
		/// Ctrl＋Shiftがクリックされた場合の選択を行う
		/// </summary>
		private void CtrlShiftClick(int line, ArrayList linestatus)
		{
			if (SelectNum >=1 || LastSelect > 0) {		// 選択されている行があるならば
				if (LastSelect < line) {								// 下方向への選択であるならば
					SetSelectForRange(LastSelect, line, true, linestatus);			// すべての行を選択する
				} else {																				// 上方向への選択ならば
					SetSelectForRange(line, LastSelect, true, linestatus);			// すべての行を選択する
				}
			} else {																			// 選択されている行が無いならば
				SetSelectForRange(1, line, true, linestatus);							// 先頭から当該行までを選択する
				LastSelect = 1;
			}
		}

		/// <summary>
		/// 指定した範囲内を指定した選択状態にする
		/// </summary>
		private void SetSelectForRange(int start, int end, bool status, ArrayList linestatus)
		{
			try {
            if (linestatus.Count <= 0)					// リストビューにデータが1つも無いならば
                return;											// メソッドを抜ける

				if (end > linestatus.Count) {								// コレクションの最大値を超えているならば
					end = linestatus.Count;										// 終端を最大にする
				}
				if (status) {
					for (int i=start; i<=end; i++) {
						BitArray  stm = (BitArray)linestatus[i-1];					// 各行のビットセット
				    if (stm[Mask] == false) {
							SetStatus(i, linestatus, Mask, status);
							SelectNum ++;
				    }
 					}
				} else {
					for (int i=start; i<=end; i++) {
						BitArray  stm = (BitArray)linestatus[i-1];					// 各行のビットセット
						if (stm[Mask] == true) {
							SetStatus(i, linestatus, Mask, false);
							SelectNum --;
						}
					}
				}
			}
			catch {
				Debug.WriteLine("MnSelectListMan.SetSelectForRange " + start + "," + end + "," + status + "," + linestatus.Count);
			}
		}

		/// <summary>
		/// 指定した範囲内を選択する。start と end の大きい方から小さい方へ選択を行う。逆に考えると、SetForRangeが、
		/// 上から下への一方向だけしか選択できないという制約のため、これを繰り返すことで目的の操作を実現する。
		/// </summary>
		private void SetSelectForRangeEx(int start, int end, bool status, ArrayList linestatus)
		{
			if (start <= end) {
				SetSelectForRange(start, end, status, linestatus);
			} else	{
				SetSelectForRange(end, start, status, linestatus);
			}
		}


		/// <summary>
		/// 指定した行の選択の状態を変更する
		/// </summary>
		public void SetStatusLine(int line, bool status, ArrayList linestatus)
		{
			SelectClear(linestatus);
			SetSelectForRange(line, line, status, linestatus);
			LastSelect = line;
		}

		/// <summary>
		/// 指定した行に、指定したビットマスクの値を設定する。
		/// </summary>
		public void SetStatus(int line, ArrayList linestatus, int maskNo, bool status)
		{
			if (line >= 1 && linestatus.Count > 0) {
				BitArray bitsetmask = (BitArray)linestatus[line-1];
				bitsetmask[maskNo] = status;

				OnStatusChange(line, linestatus);
			}
		}

		/// <summary>
		/// ↑↓キーを押した場合、シフトキーが押されるていると、カーソルは移動するが
		/// ステータスの変更は行われない。このため最終クリック位置と現在の選択位置の
		/// 距離を計算し、距離が短い方を変更する。従って↑キーなどで選択されるような
		/// 事態も発生してしまう。
		/// シフトキー以外ではここを利用しても意味がないので注意すること。
		/// </summary>
		public void ShiftArrowStatusSet(int line, ArrayList linestatus, int oldLine, int newLine)
		{
			if (Math.Abs(LastSelect - oldLine) <= Math.Abs(LastSelect - newLine)) {	// 変更する箇所を求める
				SetSelectForRangeEx(oldLine, newLine, true, linestatus);
			} else {
				if (oldLine >= newLine) {
					SetSelectForRangeEx(oldLine, newLine+1, false, linestatus);
				} else {
					SetSelectForRangeEx(oldLine, newLine-1, false, linestatus);
				}
			}
			OnStatusChange(line, linestatus);
		}

		protected void OnStatusChange(int line, ArrayList linestatus)
		{
			if (StatusChange != null) {
				StatusChange(this, new StatusChangeEventArgs(line, (BitArray)linestatus[line-1]));
			}
		}
	}
}
