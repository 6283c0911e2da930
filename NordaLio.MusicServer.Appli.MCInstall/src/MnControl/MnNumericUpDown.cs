/*
 * A composite WinForms spin control that holds an integer and shows it in a child MnTextBox, with
 * two child MnButton controls to step it up and down. The value can change through the buttons,
 * the arrow keys, typed digits, or the Value property. Each of these goes through the Value
 * setter, which rewrites the text box text. The text box's text-changed event is then relayed to
 * subscribers as MnValueChangedEvent. Most appearance and timing properties forward to the child
 * controls, so the children must exist before those properties are used.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Diagnostics;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
	public class MnNumericUpDown:Control{
        /// <summary>
        /// The current value. It is written only through the Value setter and is never clamped to
        /// Minimum or Maximum.
        /// </summary>
        private int updownValue;
		private MnButton baseMnButtonUp;
		private MnButton baseMnButtonDown;
		private MnTextBox baseMnTextBox;
		private bool loop;
		private int increment;
		/// <summary>
		/// The constructor does not set maximum or minimum, so both start at 0. With that range,
		/// each step lands back on 0 until a range is assigned.
		/// </summary>
		private int maximum;
		private int minimum;
        
   		public event System.EventHandler MnValueChangedEvent;
		

		public MnNumericUpDown(){
			
			this.Name="MnNumericUpDown";
			// The text box does not exist yet, so the null check in the setter skips the text
			// update. The text is written later, once the box is created.
			this.Value=0;
    		baseMnButtonUp=new MnButton();
    		baseMnButtonDown=new MnButton();
		
			this.Controls.Add(this.baseMnButtonUp);
			this.Controls.Add(this.baseMnButtonDown);
			
			// Both the start and hold events of each button run the same step logic. StartTime and
			// IntervalTime, set below, are forwarded to both buttons.
			baseMnButtonUp.MnButtonStartEvent+=new System.EventHandler(baseMnButtonUp_OnClick);
			baseMnButtonUp.MnButtonDownHoldEvent+=new System.EventHandler(baseMnButtonUp_OnDownHold);
			baseMnButtonDown.MnButtonStartEvent+=new System.EventHandler(baseMnButtonDown_OnClick);
			baseMnButtonDown.MnButtonDownHoldEvent+=new System.EventHandler(baseMnButtonDown_OnDownHold);
			
            EnabledChanged+= new System.EventHandler (baseMnButton_OnEnabledChanged);
            
			baseMnTextBox=new MnTextBox();
			baseMnTextBox.Location=new Point(0,0);
		
			this.Controls.Add(this.baseMnTextBox);

			baseMnTextBox.Text=this.Value.ToString();
			// Subscribers are notified from the text box's text-change event, not directly from
			// the Value setter.
			baseMnTextBox.MnTextChangedEvent+=new System.EventHandler(MnNumericUpDown_OnValueChanged);
			// Clicking the text box moves focus to this control, so its key handlers receive the
			// typing.
			baseMnTextBox.MouseDown+=new System.Windows.Forms.MouseEventHandler(baseMntextBox_MouseDown);

            // The children are not tab stops, so tabbing stops at the whole control instead of its
            // parts.
            baseMnButtonDown.TabStop = false; 	
            baseMnButtonUp.TabStop = false;
			baseMnTextBox.TabStop = false; 	

			baseMnTextBox.baseTabStop = false; 	
			baseMnTextBox.Show();
			
			// These setters forward to the children without null checks, so they must stay after
			// the children are created.
			this.TextBoxBackColor=Color.FromArgb(99,109,181);
			this.Font=new Font("MS UI Gothic",13F,FontStyle.Regular,GraphicsUnit.Point,((byte)(128)));
			this.ForeColor=Color.FromArgb(255,255,255);
			this.ReadOnly=true;
			this.TextAlign=HorizontalAlignment.Center;
			this.StartTime=300;
			this.IntervalTime=50;
			this.Loop=true;
			this.Increment=1;
		}		
		
		protected override void OnPaint(PaintEventArgs pe){
			// The focus rectangle covers the whole client area. OnEnter and OnLeave invalidate the
			// control so the rectangle is drawn or removed.
			if(Focused == true){
				ControlPaint.DrawFocusRectangle(pe.Graphics,this.ClientRectangle);
			}
			base.OnPaint(pe);
			
		}
		
		protected void OnValueChanged(object sender,EventArgs e){
			if (MnValueChangedEvent!=null){
				MnValueChangedEvent(this,e);
			}
		}
		
		/// <summary>
		/// Treating the arrow keys as input keys keeps them from moving focus, so they reach
		/// OnKeyDown.
		/// </summary>
		protected override bool IsInputKey(Keys key){
			switch(key){
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
					return true;
				default:
					return base.IsInputKey(key);
			}
		}


		/// <summary>
		/// A key message previewed from a focused child is also processed as this control's own key
		/// event. This lets keys typed into the text box run OnKeyDown and OnKeyUp here.
		/// </summary>
		protected override bool ProcessKeyPreview(ref Message m){	
			base.ProcessKeyEventArgs(ref m);
			return base.ProcessKeyPreview(ref m);
		}
        
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs key){
            int  tmp=int.Parse(Value.ToString());
            
			Trace.WriteLine ("KeyValue: "+ key.KeyValue);
			Trace.WriteLine ("KeyCode: "+ key.KeyCode);

			if(key.KeyCode==Keys.Up){
                // The up button is shown pressed while the key is held. OnKeyUp restores the
                // Normal state.
                this.baseMnButtonUp.ButtonStatus=MnButton.BtnStatus.Push;
                this.baseMnButtonUp_OnClick (this,new EventArgs());
            }
			else if(key.KeyCode==Keys.Down){
                this.baseMnButtonDown.ButtonStatus=MnButton.BtnStatus.Push;
                this.baseMnButtonDown_OnClick (this,new EventArgs());
            }
			else if ((key.KeyCode==Keys.D0)||(key.KeyCode==Keys.D1)||(key.KeyCode==Keys.D2)||(key.KeyCode==Keys.D3)||(key.KeyCode==Keys.D4)
				||(key.KeyCode==Keys.D5)||(key.KeyCode==Keys.D6)||(key.KeyCode==Keys.D7)||(key.KeyCode==Keys.D8)||(key.KeyCode==Keys.D9)){
                // For top-row digit keys, KeyValue runs from 48 to 57, so subtracting 48 gives the
                // digit. The digit is appended as a new last decimal place: 12 followed by 3 gives
                // 123. Typed values are not limited to Minimum or Maximum.
                tmp=tmp*10+(key.KeyValue-48);
				Value = tmp;
            }
			else if ((key.KeyCode==Keys.NumPad0)||(key.KeyCode==Keys.NumPad1)||(key.KeyCode==Keys.NumPad2)||(key.KeyCode==Keys.NumPad3)||(key.KeyCode==Keys.NumPad4)
				||(key.KeyCode==Keys.NumPad5)||(key.KeyCode==Keys.NumPad6)||(key.KeyCode==Keys.NumPad7)||(key.KeyCode==Keys.NumPad8)||(key.KeyCode==Keys.NumPad9)){
				// For numpad keys, KeyValue runs from 96 to 105, so subtracting 96 gives the
				// digit.
				tmp=tmp*10+(key.KeyValue-96);
				Value =tmp;
            } 
			else if ((key.KeyCode==Keys.Back)||(key.KeyCode==Keys.Delete)){
				// Backspace and Delete drop the last digit by integer division: 123 becomes 12,
				// and 7 becomes 0.
				tmp=tmp/10;
				Value =tmp;
			}
		} 

		protected void baseMntextBox_MouseDown(object sender,System.Windows.Forms.MouseEventArgs me){
			this.Focus();
		}

		/// <summary>
		/// Releasing an arrow key returns the matching button to its Normal image.
		/// </summary>
		protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs key){			
			if(key.KeyCode==Keys.Up){
                this.baseMnButtonUp.ButtonStatus=MnButton.BtnStatus.Normal;
            }
            else if(key.KeyCode==Keys.Down){
                this.baseMnButtonDown.ButtonStatus=MnButton.BtnStatus.Normal;

            }			
		}

		protected override void OnEnter(EventArgs e){ 
			Invalidate();  
		}
 
		protected override void OnLeave(System.EventArgs e){ 
			Invalidate();
		}

		protected void baseMnButtonUp_OnClick(object sender,System.EventArgs e){
							
			// A step is applied only if the result stays within Minimum and Maximum. With Minimum
			// 0, Maximum 10 and Increment 3, the value 9 stays at 9, because 12 is out of range
			// and 9 is below Maximum. The value 10 wraps to 0 when Loop is true.
			if(updownValue+increment>=minimum&&updownValue+increment<=maximum){
                Value=updownValue+increment;
			}
			else if(updownValue>=maximum&&loop==true){
				Value=minimum;
			}
		}
        
		/// <summary>
		/// A held button repeats exactly the same logic as a single click.
		/// </summary>
		protected void baseMnButtonUp_OnDownHold(object sender,System.EventArgs e){
							
			if(updownValue+increment>=minimum&&updownValue+increment<=maximum){
                Value=updownValue+increment;
			}
			else if(updownValue>=maximum&&loop==true){
				Value=minimum;
			}		
		}
        
		protected void baseMnButtonDown_OnClick(object sender,System.EventArgs e){
							
			// The wrap test is value >= Minimum, so any step that would go below Minimum jumps to
			// Maximum. With Minimum 0, Maximum 10 and Increment 3, the value 1 goes to 10 when
			// Loop is true. A typed value below Minimum neither steps nor wraps.
			if(updownValue-increment>=minimum&&updownValue-increment<=maximum){
                Value=updownValue-increment;
			}
			else if(updownValue>=minimum&&loop==true){
				Value=maximum;
			}		
		}
        
		protected void baseMnButtonDown_OnDownHold(object sender,System.EventArgs e){
							
			if(updownValue-increment>=minimum&&updownValue-increment<=maximum){
                Value=updownValue-increment;
			}
			else if(updownValue>=minimum&&loop==true){
				Value=maximum;
			}			
		}
		
        /// <summary>
        /// Keeps both buttons' Enabled state and image state in step with this control's Enabled
        /// state.
        /// </summary>
        protected void baseMnButton_OnEnabledChanged(object sender ,EventArgs e){
            if (this.Enabled==false){
                this.baseMnButtonUp.Enabled=false;
                this.baseMnButtonUp.ButtonStatus=MnButton.BtnStatus.Disable;
                this.baseMnButtonDown.Enabled=false;
                this.baseMnButtonDown.ButtonStatus=MnButton.BtnStatus.Disable;

            }
            else{
                this.baseMnButtonUp.Enabled=true;
                this.baseMnButtonUp.ButtonStatus=MnButton.BtnStatus.Normal;
                this.baseMnButtonDown.Enabled=true;
                this.baseMnButtonDown.ButtonStatus=MnButton.BtnStatus.Normal;
 
            }           
        }
        
		/// <summary>
		/// Re-raises the text box's change with this control as the sender.
		/// </summary>
		protected void MnNumericUpDown_OnValueChanged(object sender,EventArgs e){
			if (MnValueChangedEvent!=null){
				MnValueChangedEvent(this,e);
			}			
		}

		public int Increment{
			get{
			    return increment;
			}
			set{
			    increment=value;
			}
		}

		public bool Loop{
			get{
			    return loop;
			}
			set{
			    loop=value;
			}
		}
		public int Maximum{
			get{
			    return maximum;
			}
			set{
			    maximum=value;
			}
		}		
        
		public int Minimum{
			get{
			    return minimum;
			}
			set{
			    minimum=value;
			}
		}
		
		/// <summary>
		/// Each assignment rewrites the text box text, even when the number is unchanged.
		/// </summary>
		public int Value{
			get{
			    return updownValue;
			}
			set{
			    updownValue=value;

				if (baseMnTextBox!=null){
					baseMnTextBox.Text=updownValue.ToString();
				}
			}
		}
		
		/// <summary>
		/// The getter reads only the up button, while the setter keeps both buttons equal.
		/// StartTime below works the same way.
		/// </summary>
		public int IntervalTime{
			get{
			    return baseMnButtonUp.IntervalTime;
			}
			set{
            	baseMnButtonUp.IntervalTime=value;
            	baseMnButtonDown.IntervalTime=value;
			}
		}		
		
        public int StartTime{
			get{
			    return baseMnButtonUp.StartTime;
			}
			set{
                baseMnButtonUp.StartTime=value;
                baseMnButtonDown.StartTime=value;
			}
		}	
        
		public Point UpBtnLocation{
			get{
			    return baseMnButtonUp.Location;
			}
			set{
			    baseMnButtonUp.Location=value;
			}
		}
        
		public Size UpBtnSize{
			get{
			    return baseMnButtonUp.Size;
			}
			set{
			    baseMnButtonUp.Size=value;
			}
        }

		public Image ImageNormalUp{
			get{
			    return baseMnButtonUp.NormalImage;
			}
			set{
			    baseMnButtonUp.NormalImage=value;
			}
		}
		
		public Image ImagePushUp{
			get{
			    return baseMnButtonUp.PushImage;
			}
			set{
			    baseMnButtonUp.PushImage=value;
			}
		}
		
		public Image ImageDisableUp{
			get{
			    return baseMnButtonUp.DisableImage;
			}
			set{
			    baseMnButtonUp.DisableImage=value;
			}
		}	

		public Image ImageHoverUp{
			get{
			    return baseMnButtonUp.HoverImage;
			}
			set{
			    baseMnButtonUp.HoverImage=value;
			}
		}
        
		public Point DownBtnLocation{
			get{
			    return baseMnButtonDown.Location;
			}
			set{
			    baseMnButtonDown.Location=value;
			}
		}
        
		public Size DownBtnSize{
			get{
			    return baseMnButtonDown.Size;
			}
			set{
			    baseMnButtonDown.Size=value;
			}
        }
		
		public Image ImageNormalDown{
			get{
			    return baseMnButtonDown.NormalImage;
			}
			set{
			    baseMnButtonDown.NormalImage=value;
			}
		}
		
		public Image ImagePushDown{
			get{
			    return baseMnButtonDown.PushImage;
			}
			set{
			    baseMnButtonDown.PushImage=value;
			}
		}
		
		public Image ImageDisableDown{
			get{
			    return baseMnButtonDown.DisableImage;
			}
			set{
			    baseMnButtonDown.DisableImage=value;
			}
		}	

		public Image ImageHoverDown{
			get{
			    return baseMnButtonDown.HoverImage;
			}
			set{
			    baseMnButtonDown.HoverImage=value;
			}
		}

		/// <summary>
		/// The background image belongs to the text box, not to this control's own surface.
		/// </summary>
		public override Image BackgroundImage{
			get{
			    return baseMnTextBox.BackgroundImage;
			}
			set{
			    baseMnTextBox.BackgroundImage=value;
			}
		}	

		/// <summary>
		/// Before the text box exists, Font returns null and ForeColor returns an empty Color.
		/// Their setters do nothing at that point.
		/// </summary>
		public override Font Font{
			get{
			    if (baseMnTextBox!=null){
					return baseMnTextBox.Font;
				}
				return null;
			}

			set{
				if (baseMnTextBox!=null){
			    	baseMnTextBox.Font=value;
				}	
			}
		}

		public override Color ForeColor{
			get{
			    if (baseMnTextBox!=null){
					return baseMnTextBox.ForeColor;
				}
				return new Color();
			}

			set{
				if (baseMnTextBox!=null){
			    	baseMnTextBox.ForeColor=value;
				}	
			}
		}	

		public Size MnTextBoxSize{
			get{
			    return baseMnTextBox.Size;
			}
			set{
			    baseMnTextBox.Size=value;
			}
		}	

		public bool ReadOnly{
			get{
			    return baseMnTextBox.ReadOnly;
			}
			set{
			    baseMnTextBox.ReadOnly=value;
			}
		}	

		public HorizontalAlignment TextAlign{
			get{
			    return baseMnTextBox.TextAlign;
			}
			set{
			    baseMnTextBox.TextAlign=value;
			}
		}
		
		/// <summary>
		/// These three properties use the text box's Base-prefixed members. MnTextBoxSize, by
		/// contrast, sets the MnTextBox control's own Size.
		/// </summary>
		public Color TextBoxBackColor{
			get{
			    return baseMnTextBox.BaseTextBoxBackColor;
			}
			set{
			    baseMnTextBox.BaseTextBoxBackColor=value;
			}
		}
		
		public Point TextBoxLocation{
			get{
			    return baseMnTextBox.BaseTextBoxLocation;
			}
			set{
			    baseMnTextBox.BaseTextBoxLocation=value;
			}
		}
        
		public Size TextBoxSize{
			get{
			    return baseMnTextBox.BaseTextBoxSize;
			}
			set{
			    baseMnTextBox.BaseTextBoxSize=value;
			}
		}
	}		
}
