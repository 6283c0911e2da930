/*
 * Provides custom WinForms controls: a tab strip painted from per-tab images that shows one of
 * several panels, and a drop-down that draws its own text over a hidden ComboBox opened by an
 * image button, plus a holder for drag data. The tab control keeps the selected index in OnTab.
 * Mouse clicks, Ctrl+Tab and the Left and Right keys change that index, and each paint redraws the
 * strip and shows only the matching panel. The drop-down opens its ComboBox from the button or the
 * Down key and copies the chosen item into the painted text. A polling thread restores the button
 * look once the list closes.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using NordaLio.MusicServer.Appli.MCInstall.Common;
using System.Threading;
namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
    /// <summary>
    /// Tab images, panels, tab count and panel position all come in through properties. TabNum must
    /// not exceed the length of NewImage or NewImageON, because painting and hit testing index both
    /// arrays from 0 to TabNum - 1.
    /// </summary>
    public class MnTabControl : Control {
        //Tab
        private int POnTab ;
        private Image[] PNewImage;
        private Image[] PNewImageON;
        private int PTabNum;
        private ArrayList PObj;
        private Point PPanelLocation;
        /// <summary>
        /// Running x offset used by OnPaint; MouseDown uses its own local of the same name instead.
        /// </summary>
        private int w;
        /// <summary>
        /// Right edge of the tab being tested during a click, summed from the left.
        /// </summary>
        private int point;
        //control key check
        private bool ControlKeyF;	
        
        
		public MnTabControl()
		{
			this.SetStyle(ControlStyles.SupportsTransparentBackColor,true);
			this.BackColor = Color.Transparent;
			// Key events are wired as well as the mouse, so Ctrl+Tab reaches MnTabControl_KeyDown
			// through ProcessKeyPreview.
			this.MouseDown += new MouseEventHandler(MnTabControl_MouseDown);
			this.KeyDown += new KeyEventHandler(MnTabControl_KeyDown);
			this.KeyUp += new KeyEventHandler(MnTabControl_KeyUp);
		}
        protected override void OnPaint(PaintEventArgs pe) {
            Graphics g = pe.Graphics;
            
            // Tabs are laid out left to right from x = 0, and each one advances w by the width of
            // the image actually drawn, so a selected image wider than its normal image pushes
            // later tabs right.
            w = 0;
            for(int i = 0;i<TabNum;i++){
                if(this.OnTab == i) {
                    PatternDraw(g,PNewImageON[i],new Rectangle(w,0,PNewImageON[i].Width,PNewImageON[i].Height),new Rectangle(0,0,PNewImageON[i].Width,PNewImageON[i].Height));
                    w += this.PNewImageON[i].Width;
                }
                else {
                    PatternDraw(g,PNewImage[i],new Rectangle(w,0,PNewImage[i].Width,PNewImage[i].Height),new Rectangle(0,0,PNewImage[i].Width,PNewImage[i].Height));
                    w += this.PNewImage[i].Width;
                }
            }

            // Runs on every paint so that panel visibility follows any change to OnTab made by a
            // click or a key.
            DrawPanel();
            // Taking focus on each repaint keeps ProcessDialogKey's Focused check true, which Left
            // and Right need to switch tabs.
            Focus();
            base.OnPaint(pe);
        }
        
        /// <summary>
        /// Places every panel at the same PanelLocation, so they stack on top of each other and
        /// only the one at index OnTab is left visible.
        /// </summary>
        private void DrawPanel() {	
            Panel panel;
            for(int i = 0;i<this.TabObje.Count;i++) {
                panel = (Panel)this.TabObje[i];
                this.Controls.Add(panel);
                panel.Location = this.PanelLocation;
                if(i == this.OnTab)
                    panel.Visible = true;
                else
                    panel.Visible = false;
            }
        }

        /// <summary>
        /// Fills dst with img tiled from its src region and always returns true.
        /// </summary>
        private bool PatternDraw(Graphics g,Image img,Rectangle dst,Rectangle src) {
            TextureBrush tb = new TextureBrush(img,System.Drawing.Drawing2D.WrapMode.Tile,src);
            // Shifts the tile origin so the tiling lines up with dst's left and top edges. For
            // example, with dst.X = 120 and a source width of 80, the shift is 40, which tiles in
            // the same phase as 120.
            tb.TranslateTransform(dst.X % src.Width,dst.Y % src.Height);
            g.FillRectangle(tb,dst);
            tb.Dispose();
            return true;
        }


		#region Method
        private void MnTabControl_MouseDown(object sender,MouseEventArgs e) {
            //all tab width
            int w = 0;
            for(int i = 0;i<TabNum;i++){
                w += this.PNewImage[i].Width;
            }
            // Hit testing uses the normal images only. A click counts when X is within the summed
            // widths and Y is within the first image's height.
            if((e.X >= 0) && (e.Y <= this.PNewImage[0].Height) && (e.X <= w)){
                this.point = 0;
                    for(int i = 0;i < this.TabNum;i++){
                    this.point += this.PNewImage[i].Width;
                    // With widths 80 and 100, a click at X = 150 fails against 80, passes against
                    // 180 and selects tab 1. A click at X = 80 selects tab 0, because the edge
                    // belongs to the left tab.
                    if(e.X <= this.point){
                            this.OnTab = i;
                            this.Invalidate();
                            return;
                    }
                }
            }
        }
        /// <summary>
        /// Key messages sent to child controls are previewed here. ProcessKeyEventArgs raises this
        /// control's KeyDown and KeyUp for them, so Ctrl+Tab works while a panel's child has focus.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m) {
            ProcessKeyEventArgs(ref m);
            return base.ProcessKeyPreview (ref m);
        }
        private void MnTabControl_KeyDown(object sender,KeyEventArgs e) {
            //Control keyCode check
            if(e.Control) 
                this.ControlKeyF= true;

            Keys key = e.KeyCode;
            switch(key) {
                case Keys.Tab:
                    //Control Key and Tab key
                    if(this.ControlKeyF) {
                        // Ctrl+Tab moves forward and wraps from the last tab back to 0.
                        this.OnTab += 1;
                        if(this.OnTab >= this.TabNum) {
                            this.OnTab = 0;
                        }
                        this.Invalidate();
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Any key release clears the flag, but each KeyDown with Ctrl held sets it again, so
        /// repeated Tab presses while holding Ctrl keep cycling.
        /// </summary>
        private void MnTabControl_KeyUp(object sender,KeyEventArgs e) {
            //initialize control 
            this.ControlKeyF = false;
        }

        /// <summary>
        /// Right and Left cycle tabs with wraparound. Up and Down are swallowed by returning true,
        /// so arrow keys never move focus away from this control.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData) {
            switch(keyData) {
                case Keys.Right:
                    if(this.Focused) {
                        OnTab += 1;
                        if(OnTab >= this.TabNum) {
                            OnTab = 0;
                        }
                        this.Invalidate();
                    }
                    return true;
                case Keys.Left:
                    if(this.Focused) {
                        OnTab -= 1;
                        if(OnTab < 0) {
                            // Wraps to the last tab: with 3 tabs, 0 becomes -1, then 3, then 2.
                            OnTab = this.TabNum;
                            OnTab -= 1;
                        }
                        this.Invalidate();
                    }
                    return true;
                case Keys.Up:
                    return true;
                case Keys.Down:
                    return true;
                default:
                    return base.ProcessDialogKey(keyData);
            }
        }
		#endregion

		#region Properties
        /// <summary>
        /// Items must be Panel, or the cast throws. The setter shows the first panel regardless of
        /// OnTab, and the next paint's DrawPanel then applies OnTab.
        /// </summary>
        public ArrayList TabObje {
            get { return PObj; }
            set {
                PObj = value;
                Panel panel;
                for(int i = 0;i<this.PObj.Count;i++) {
                    panel = (Panel)this.PObj[i];
                    this.Controls.Add(panel);
                    panel.Location = this.PanelLocation;
                    if(i == 0)
                        panel.Visible = true;
                    else
                        panel.Visible = false;
                }
                this.Invalidate();
            }
        }

        public Point PanelLocation {
            get { return PPanelLocation; }
            set {
                PPanelLocation = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// No range check is done. With TabNum = 3, a value of 5 draws every tab with its normal
        /// image and leaves every panel hidden.
        /// </summary>
        public int OnTab {
            get { return POnTab; }
            set {
                POnTab = value;
                this.Invalidate();
            }
        }

        public Image[] NewImage {
            get { return PNewImage; }
            set {
                PNewImage = value;
                this.Invalidate();
            }
        }

        public Image[] NewImageON {
            get { return PNewImageON; }
            set {
                PNewImageON = value;
                this.Invalidate();
            }
        }


        public int TabNum {
            get { return PTabNum; }
            set {
                PTabNum = value;
                this.Invalidate();
            }
        }
		#endregion
    }
	
    public class MnDropDown : Control {
        private MnButton DownButton;
        /// <summary>
        /// Holds the item list and selection. It stays hidden, while this control paints the
        /// selected text itself.
        /// </summary>
        public ComboBox ComboBox;

        private System.Threading.Thread thread;

        private string PCombotext;
        private Color PStringColor;
        private Boolean PStrReflect = true;

		public MnDropDown()
		{
			this.SetStyle(ControlStyles.SupportsTransparentBackColor,true);
			this.BackColor = Color.Transparent;
			this.Name = "MnDropDown";
			this.ComboBox = new ComboBox();
			this.ComboBox.Visible = false;
			this.ComboBox.Location = new System.Drawing.Point(0,8);
			this.ComboBox.Size = new Size(100,10);
            this.Controls.Add(this.ComboBox);
            this.ComboBox.SelectedIndexChanged += new EventHandler(ComboBox_OnSelectedIndexChanged);
            this.ComboBox.DropDown += new EventHandler(ComboBox_DropDown);
			this.DownButton = new MnButton();
			this.Controls.Add(this.DownButton);
			// The button's start event only opens the list. Its status goes back to Normal on
			// selection or when the watcher thread sees the list close.
			this.DownButton.MnButtonStartEvent += new EventHandler(DownButton_OnClick);
			//Default StringColor
			this.StringColor = ColDef.STRING_YELLOW;
		}
        /// <summary>
        /// Draws a focus rectangle inset 2 pixels when focused, then Combotext at (10, 5) in
        /// StringColor.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe) {
            if(this.Focused) {
                Rectangle rt_Frame = this.ClientRectangle;
                rt_Frame.Inflate(-2,-2);
                ControlPaint.DrawFocusRectangle(pe.Graphics,rt_Frame);
            }
            pe.Graphics.DrawString(Combotext,this.Font,new SolidBrush(StringColor),10,5);
            base.OnPaint(pe);
        }

        //Event
        protected void ComboBox_OnSelectedIndexChanged(Object sender, EventArgs e) {
			Trace.WriteLine("Select Index");
            // A selection ends the list interaction, so the button drops its pushed look.
            this.DownButton.ButtonStatus = MnButton.BtnStatus.Normal;
            // When StrReflect is false, the painted text stays whatever the caller set in
            // Combotext.
            if(PStrReflect){
                this.Combotext = Convert.ToString(this.ComboBox.SelectedItem);
            }
            this.Invalidate();
        }
        protected void ComboBox_DropDown(Object sender, EventArgs e){
            // Starts a worker that waits for the list to close and then resets the button.
            this.thread = new Thread(new ThreadStart(this.checkDropeedDown));
            this.thread.Start();
        }
        protected void DownButton_OnClick(Object sender,EventArgs e){
			if(this.ComboBox != null){
                this.ComboBox.DroppedDown = true;
            }
        }
        //check dropped down
        protected void checkDropeedDown() {
                    // Polls every 100 ms. Each read goes through Invoke because control properties
                    // must be used on the thread that created them, and Invoke blocks the worker
                    // until the UI thread returns the value.
                    do{
                        Thread.Sleep(100);
                    }while((bool)this.Invoke(new DroppedDownGetter(this.IsComboDroppedDown)) == true);
			this.Invoke(new MethodInvoker(this.ResetDownButton));
        }
        /// <summary>
        /// Delegate type that lets Invoke return the DroppedDown flag as a bool.
        /// </summary>
        private delegate bool DroppedDownGetter();
        private bool IsComboDroppedDown() {
            return this.ComboBox.DroppedDown;
        }
        private void ResetDownButton() {
            this.DownButton.ButtonStatus = MnButton.BtnStatus.Normal;
        }
        /// <summary>
        /// Marks Up and Down as input keys, so they reach OnKeyDown instead of being used for focus
        /// navigation.
        /// </summary>
        protected override bool IsInputKey(Keys key) {
            switch(key) {
                case Keys.Up:
                    return true;
                case Keys.Down:
                    return true;
                default:
                    return base.IsInputKey(key);
            }
        }
        protected override bool ProcessKeyPreview(ref Message m) {
            this.ProcessKeyEventArgs(ref m);
            return base.ProcessKeyPreview(ref m);
        }
        protected override void OnKeyDown(KeyEventArgs key) {
            if(key.KeyCode == Keys.Up) {
                // The test SelectedIndex + 1 > 1 means the index is at least 1, so Up moves from 2
                // to 1 but does nothing at 0 or at -1 (no selection).
                if(ComboBox.SelectedIndex + 1 > 1){
                    ComboBox.SelectedIndex--;
                }
            }
            else if(key.KeyCode == Keys.Down) {
				if(this.ComboBox != null){
					this.ComboBox.DroppedDown = true;
				}
 
                // Down from -1 with 3 items gives 0 < 3 and selects item 0. At index 2, the test 3
                // < 3 fails and the selection stays.
                if(ComboBox.SelectedIndex + 1 < ComboBox.Items.Count){
                    ComboBox.SelectedIndex++;
                }
            }
            else if(key.KeyCode == Keys.Enter) {
                if(this.ComboBox != null) {
                    this.ComboBox.DroppedDown = false;
                }
            }
            base.OnKeyDown(key);
        }

        /// <summary>
        /// Closes an open list when focus moves away, and repaints to remove the focus rectangle.
        /// </summary>
        protected override void OnLeave(EventArgs e) {
            
            if(this.ComboBox != null) {
                this.ComboBox.DroppedDown = false;
            }
            this.Invalidate();
            base.OnLeave(e);
        }
        protected override void OnEnter(EventArgs e) {
				this.Invalidate();        
				base.OnEnter(e);
        }
        //PROP
        public Point DownBtnLocation {
            get { return DownButton.Location; }
            set { DownButton.Location = value; }
        }
        public Size DownBtnSize {
            get { return DownButton.Size; }
            set { DownButton.Size = value; }
        }
        public Image ImageNormalDown {
            get { return DownButton.NormalImage; }
            set { DownButton.NormalImage = value; }
        }
        public Image ImagePushDown{
            get { return DownButton.PushImage; }
            set { DownButton.PushImage = value; }
        }
        public Image ImageHoverDown {
            get { return DownButton.HoverImage; }
            set { DownButton.HoverImage = value; }
        }
        public Image ImageDisableDown {
            get { return DownButton.DisableImage; }
            set { DownButton.DisableImage = value; }
        }
        /// <summary>
        /// Setting this does not repaint. The selection handler calls Invalidate itself, and other
        /// callers must do the same.
        /// </summary>
        public string Combotext {
            get { return PCombotext; }
            set {
                PCombotext = value;
            }
        }
        public Color StringColor {
            get { return PStringColor; }
            set {
                PStringColor = value;
            }
        }
        /// <summary>
        /// Defaults to true, so selections are copied into the painted text unless turned off.
        /// </summary>
        public Boolean StrReflect{
            get{ return PStrReflect;}
            set{ PStrReflect = value;}
        }
    }
        
    /// <summary>
    /// Summary description for DragData.
    /// </summary>
    public class MnDragData
    {
        //Clipboard Format
        public const String ClipFormatString = "MNCLIPDATA";
        /// <summary>
        /// Starts empty, created in the constructor.
        /// </summary>
        public ArrayList SendData;
        public int ParentObjNo;
        public MnDragData()
        {
            this.SendData = new ArrayList();
        }
    }
}
