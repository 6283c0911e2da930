// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnRadioBox.cs (namespace renamed to MCMachineRegist).
// Copied from NordaLio.MusicServer.Appli.McAutolink/src/NordaLio/MusicServer/Appli/McAutolink/MnControl/MnRadioBox.cs, namespace renamed.
using System;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCMachineRegist.MnControl
{
	/// <summary>
	/// MnRadioBox の概要の説明です。
	/// .NET Frameworkの Control を継承し、
	/// MnOnOffButton をラジオボタンとして実現するコントロール用クラスです。
	/// </summary>
	public class MnRadioBox : Control
	{
		/// <summary>
		/// Raised only when a click moves the selection to a different button.
		/// </summary>
		public event EventHandler RBChangeStatusEvent;//状態が変化した時のイベント

		public MnRadioBox()
		{
			this.TabStop =false;	
		}
		//チェック位置を最初に戻す
		public void RadioReset()
		{	
			// Switches every button Off and then turns the first On. An empty collection makes the
			// index access below throw.
			foreach(MnOnOffButton MoB1 in this.rBtnArray)
			{
				MoB1.CheckStatus = MnOnOffButton.BtnStatus.Off;
			}
			//ラジオボタンのリストの初めチェックを入れる
			this.rBtnArray[0].CheckStatus = MnOnOffButton.BtnStatus.On;	
		}

		//ラジオボタンを追加
		public int RBtnAdd(MnOnOffButton button)
		{
			this.Controls.Add(button);
			// Each added button's start event is routed to radioBoxClickMethod, which enforces
			// single selection.
			button.MnButtonStartEvent +=new EventHandler(radioBoxClickMethod);
			// Returns the button's zero-based position, which the indexer uses.
			return rBtnArray.Add(button);
		}

		//ラジオボタンを削除		
		public void RBtnRemove(MnOnOffButton button)
		{
			// Buttons not hosted in this control are ignored.
			if(this.Controls.Contains(button))
			{
				this.Controls.Remove(button);
				rBtnArray.Remove(button);
			}
		}

		// check status=checkedになっているボタンを返す
		public MnOnOffButton GetCheckedBtn()
		{
			MnOnOffButton mObtn;
			// Returns the first button found On, or null if none is.
			foreach(MnOnOffButton MoB1 in this.rBtnArray)
			{
				if(MoB1.CheckStatus == MnOnOffButton.BtnStatus.On)
				{
					mObtn = MoB1;
					return mObtn;
				}
			}
			return null;
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}

		//状態が変化したら通知する		
		protected void OnRBChangeStatusEvent(EventArgs e)
		{
			if(this.RBChangeStatusEvent != null)
				RBChangeStatusEvent(this, e);
		}

		//ラジオボタンのクリックイベント
		private void radioBoxClickMethod(object sender, EventArgs e)
		{
			// The old selection must be read before the loop below switches every button Off. The
			// event fires only when the sender differs from it, so clicking the selected button
			// raises nothing.
			MnOnOffButton mObtnOld = GetCheckedBtn();
			
			MnOnOffButton mObtnNew = (MnOnOffButton)sender;
			
			//ラジオボタンをすべて　checkStatus off にする
			foreach(MnOnOffButton rBtn in this.rBtnArray)
			{
				rBtn.CheckStatus = MnOnOffButton.BtnStatus.Off;
			}

			//前のラジオボタンと新しいラジオボタンが違うなら、
			//状態が変化したので通知する
			if(mObtnOld != mObtnNew)
			{
				//ラジオボタンの状態変更を通知
				OnRBChangeStatusEvent(new System.EventArgs());
			}
		}

		//外部アクセス用
		public MnOnOffButton this[int index]
		{
			get { return(rBtnArray[index]);}
			// Replaces the collection entry only; Controls and the event wiring are left as they
			// were.
			set { rBtnArray[index] = value; }
		}
		
		// ラジオボタンで使用するMnOnOffButtonのコレクション
		private MnRadioCollection rBtnArray = new MnRadioCollection();	
	}

}
