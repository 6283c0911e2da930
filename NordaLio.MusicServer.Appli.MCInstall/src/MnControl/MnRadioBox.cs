/*
 * Groups MnOnOffButton controls as children and tracks them in a collection. Every added button's
 * start event goes to one shared handler. That handler turns all buttons off and raises
 * RBChangeStatusEvent when the sender is not the button that was On before. GetCheckedBtn returns
 * the first On button, or null when none is On.
 */
using System;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
	public class MnRadioBox : System.Windows.Forms.Control
	{
		MnRadioCollection	rBtnArray = new MnRadioCollection();
		public event EventHandler RBChangeStatusEvent;

		public MnRadioBox()
		{
			this.TabStop =false;
		}
		
		//RadioBox内のButtonの状態をリセット
		public void RadioReset()
		{
			foreach (MnOnOffButton rBtn in rBtnArray)
			{
				rBtn.CheckStatus = MnOnOffButton.BtnStatus.Off;
			}
			// Index 0 must exist, so calling this on an empty box fails.
			rBtnArray[0].CheckStatus = MnOnOffButton.BtnStatus.On;
		}


		//RadioBoxに新規ボタンの追加・削除
		public int	 RBtnAdd(MnOnOffButton button)
		{
			this.Controls.Add(button);
			button.MnButtonStartEvent +=new EventHandler(this.radioBoxClickMethod);
			return rBtnArray.Add(button);
		}
		public void	 RBtnRemove(MnOnOffButton button)
		{
			// Only a button that is a child of this box is removed from the collection.
			if (this.Controls.Contains(button))
			{
				this.Controls.Remove(button);
				rBtnArray.Remove(button);
			}
		}
		 


		//RadioGroup中で押されているボタンの取得
		public MnOnOffButton GetCheckedBtn()
		{
			foreach (MnOnOffButton rBtn in rBtnArray)
				if (rBtn.CheckStatus == MnOnOffButton.BtnStatus.On)
					return rBtn;
			return null;
		}


		protected override void OnPaint(PaintEventArgs pe)
		{
			//コントロールの描画
			base.OnPaint  (pe);
		}

	
		protected void OnRBChangeStatusEvent(EventArgs e) 
		{
			if (RBChangeStatusEvent != null) 
				RBChangeStatusEvent(this, e);
		}

		private void radioBoxClickMethod(object sender, EventArgs e)
		{
			MnOnOffButton oldChecked;
			MnOnOffButton nowChecked = (MnOnOffButton)sender;

			// The old selection has to be read before the loop below clears every button, or it
			// would always come back null.
			oldChecked = GetCheckedBtn();
			//いったん全てOffにする
			foreach (MnOnOffButton rBtn in rBtnArray)
			{	
				rBtn.CheckStatus = MnOnOffButton.BtnStatus.Off;
			}

			// Compares by identity, so the event also fires when no button was On before the
			// click.
			if (!object.ReferenceEquals(oldChecked, nowChecked))
				OnRBChangeStatusEvent(new EventArgs());
		}

		public MnOnOffButton this[int index]
		{
			get{ return rBtnArray[index]; }
			set{ rBtnArray[index] = value; }
		}

	}

}
