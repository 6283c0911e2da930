/*
 * Groups MnOnOffButton controls as children of one container control and reports a change on any
 * of them. CBtnAdd puts a button in Controls, subscribes to its MnButtonStartEvent and records it
 * in cBtnArray, so a start on any added button raises CBChangeStatusEvent with this box as sender.
 */
using System;
using System.Windows.Forms;


namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
	/// <summary>
	/// MnCheckBox の概要の説明です。
	/// </summary>
	public class MnCheckBox : System.Windows.Forms.Control
	{
		// 変更があったことを知らせる
		public event System.EventHandler CBChangeStatusEvent;

		private MnCheckCollection cBtnArray = new MnCheckCollection();

		public MnCheckBox()
		{
			this.TabStop = false;
		}

		public void CheckReset()
		{
			foreach(MnOnOffButton v in cBtnArray)
			{
				v.CheckStatus = MnOnOffButton.BtnStatus.Off;
			}
		}

		public int CBtnAdd(MnOnOffButton button)
		{
			this.Controls.Add(button);
			button.MnButtonStartEvent += new EventHandler(checkBoxClickMethod);
			return cBtnArray.Add(button);
		}

		public void CBtnRemove(MnOnOffButton button)
		{
			if(this.Controls.Contains(button))
			{
				this.Controls.Remove(button);
                cBtnArray.Remove(button);
			}
		}

		// チェックされているボタンを返す
		public MnOnOffButton[] GetCheckedBtn()
		{
			MnCheckCollection btn = new MnCheckCollection();

			foreach(MnOnOffButton o in cBtnArray)
			{
				if(o.CheckStatus == MnOnOffButton.BtnStatus.On)
				{
					btn.Add(o);
				}
			}

			if(btn.Count != 0)
			{
				MnOnOffButton[] ret = new MnOnOffButton[btn.Count];
				for(int i = 0;i < btn.Count ;i++)
				{
					ret[i] = btn[i];
				}
				return(ret);
			}
			else
			{
				return(null);
			}
		}


		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}

		protected void OnCBChangeStatusEvent(System.EventArgs e)
		{
			if(CBChangeStatusEvent != null)
			{
				CBChangeStatusEvent(this, e);
			}
		}

		private void checkBoxClickMethod(object sender, System.EventArgs e)
		{
			OnCBChangeStatusEvent(new System.EventArgs() );
		}

		/// <summary>
		/// The setter replaces only the cBtnArray entry; it neither adds the button to Controls nor
		/// subscribes to its events as CBtnAdd does.
		/// </summary>
		public MnOnOffButton this [int index]
		{
			get
			{
				return (cBtnArray[index]);
			}
			set
			{
				cBtnArray[index] = value;
			}
		}
	}
}
