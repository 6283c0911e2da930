/*
 * Groups MnOnOffButton controls into one radio-style set. RBtnAdd makes each button a child
 * control, hooks its MnButtonStartEvent to radioBoxClickMethod and stores it in rBtnArray, which
 * GetCheckedBtn, RadioReset and the indexer then read. When a grouped button starts,
 * radioBoxClickMethod switches every button Off. It raises RBChangeStatusEvent only if the started
 * button was not the one On before. OnPaint first raises BackDraw so a host can draw the
 * background, then runs the base paint.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;


namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
    /// <summary>
    /// MnRadioBox の概要の説明です。
    /// </summary>
    public class MnRadioBox : Control
	{
		#region ユーザイベント

		/// <summary>
		/// Backing delegate for RBChangeStatusEvent. Its add and remove accessors are marked
		/// Synchronized, so on an instance they run under a lock on this object.
		/// </summary>
		private System.EventHandler rbChangeStatusHandler;

		/// <summary>
		/// ボタン状態変更通知
		/// </summary>
		public event System.EventHandler RBChangeStatusEvent {
			[MethodImplAttribute(MethodImplOptions.Synchronized)]

			add {
				rbChangeStatusHandler += new System.EventHandler(value);
			}

			[MethodImplAttribute(MethodImplOptions.Synchronized)]

			remove {
				rbChangeStatusHandler -= new System.EventHandler(value);
			}
		}

		#endregion
		#region ユーザデータ
		

        /// <summary>
        /// Radioボタンの配列
        /// </summary>
		private MnRadioCollection rBtnArray = new MnRadioCollection();

		#endregion
		#region コンストラクタ
		
		public MnRadioBox()
		{
			// The box itself is skipped in tab order.
			TabStop = false;
		}
		#endregion
		#region ユーザ関数


		/// <summary>
		/// 全ボタンをOffにし、先頭のボタンをOnにする
		/// </summary>
		public void RadioReset()
		{
			foreach(MnOnOffButton btn in rBtnArray)
			{
				btn.CheckStatus = MnOnOffButton.BtnStatus.Off;
			}
			// After the loop the entry at index 0 of rBtnArray is the only button left On.
			rBtnArray[0].CheckStatus = MnOnOffButton.BtnStatus.On;
		}

		/// <summary>
		/// Radioボタン追加
		/// </summary>
		/// <param name="button"></param>
		public int RBtnAdd(MnOnOffButton button)
		{
			this.Controls.Add(button);
			// Each added button reports its start to radioBoxClickMethod. The method returns
			// whatever rBtnArray.Add returns.
			button.MnButtonStartEvent += new EventHandler(radioBoxClickMethod);
			return(rBtnArray.Add(button));
		}

		/// <summary>
		/// 下記条件のRadioボタン削除 
		/// 　RadioBoxに登録済み Radioボタン
		/// </summary>
		/// <param name="button"></param>
		public void RBtnRemove(MnOnOffButton button)
		{
			// A button that is not a child of this box is ignored, so removing it twice or
			// removing a foreign button does nothing.
			if(this.Controls.Contains(button))
			{
				this.Controls.Remove(button);
				rBtnArray.Remove(button);
			}
		}

		/// <summary>
		/// Onになっているボタンを返す
		/// </summary>
		/// <returns></returns>
		public MnOnOffButton GetCheckedBtn()
		{
			// Returns the first button found On in collection order, or null when none is On,
			// including when the box is empty.
			foreach(MnOnOffButton btn in rBtnArray)
			{
				if(btn.CheckStatus == MnOnOffButton.BtnStatus.On)
				{
					return(btn);
				}
			}

			return(null);
		}
		#endregion
		#region overrides

		/// <param name="pe"></param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			// BackDraw subscribers paint before the base handler, so anything drawn by Paint
			// subscribers lands on top of that background.
			OnBackDraw(pe);

			base.OnPaint (pe);
		}

		#endregion
		#region BackDraw処理(MNJava)
		
		/// <param name="e"></param>
		protected void OnBackDraw(System.Windows.Forms.PaintEventArgs e){
			if(backDrawHandler!=null)
			{
				backDrawHandler(this, e);
			}
		}
		/// <summary>
		/// 背景のみを描画
		/// </summary>
		public delegate void BackDrawEventHandler(object sender, System.Windows.Forms.PaintEventArgs e);
		private MnRadioBox.BackDrawEventHandler backDrawHandler;
		public event MnRadioBox.BackDrawEventHandler BackDraw{
			add{
				backDrawHandler += new BackDrawEventHandler(value);}
			remove{
				backDrawHandler -= new BackDrawEventHandler(value);}
		}


		#endregion
		//イベント
		#region RBChangeStatusEvent

		/// <param name="e"></param>
		protected void OnRBChangeStatusEvent(System.EventArgs e)
		{
			if(rbChangeStatusHandler != null)
			{
				rbChangeStatusHandler(this, e);
			}
		}

		
		/// <summary>
		/// 全ボタンをOffにし、
		/// 押されたボタンが違うときのみ変更を通知する
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void radioBoxClickMethod(object sender, System.EventArgs e)
		{
			//以前Yにされているボタンを避難
			MnOnOffButton oldYButton = GetCheckedBtn();
			// The old On button must be read before the Off loop below; afterwards GetCheckedBtn
			// would find none.
			MnOnOffButton newYButton = (MnOnOffButton)sender;

			//全ボタンをオフにする
			foreach(MnOnOffButton btn in rBtnArray)
			{
				btn.CheckStatus = MnOnOffButton.BtnStatus.Off;
			}

			// This is a reference comparison. A start from the button already On raises nothing.
			// Any other start, including one when no button was On (old is null), raises
			// RBChangeStatusEvent.
			if(oldYButton != newYButton)
			{
				OnRBChangeStatusEvent(new System.EventArgs());
			}
		}
		#endregion
		#region ユーザープロパティ
		
		/// <param name="index"></param>
		/// <returns></returns>
		public MnOnOffButton this[int index]
		{
			get
			{
				// The index goes straight to rBtnArray. The setter replaces the stored entry
				// without adding it to Controls or hooking its start event as RBtnAdd does.
				return(rBtnArray[index]);
			}
			set
			{
				rBtnArray[index] = value;
			}
		}
		#endregion
	}
}
