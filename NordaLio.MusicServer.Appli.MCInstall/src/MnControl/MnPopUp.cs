/*
 * A Windows Forms composite control that acts like a drop-down list. Its child MnButton opens the
 * public context menu at the button's position. When a menu item that was wired through
 * InitMenuItem is clicked, the control raises MnSelectedIndexChanged and copies the item's text
 * into its child MnTextBox. Most public properties just forward to one of the two children.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.MCInstall.MnControl
{
	public class MnPopUp : Control
	{
	#region private member
	private EventHandler selectedIndexChangedHandler;
	#endregion

	#region Public method
	public MnPopUp()
	{
		this.Name = "MnPopUp";

		this.baseContextMenu = new ContextMenu();

		this.baseMnButtonDown = new MnButton();
		this.Controls.Add(this.baseMnButtonDown);
		// The menu opens on the button's MnButtonStartEvent rather than on this control's own
		// Click.
		this.baseMnButtonDown.MnButtonStartEvent += new EventHandler(baseMnButtonDown_OnClick);

		this.baseMnTextBox = new MnTextBox();
		this.baseMnTextBox.Location = new Point(0, 0);
		this.Controls.Add(this.baseMnTextBox);
	}

	protected override void OnPaint(PaintEventArgs pe)
	{
		base.OnPaint(pe);
	}

	protected void baseMnButtonDown_OnClick(object sender, EventArgs e)
	{
		// Because baseContextMenu is a public field, a caller can set it to null, and then
		// pressing the button does nothing.
		if (this.baseContextMenu != null)
			this.baseContextMenu.Show(this as Control, this.baseMnButtonDown.Location);
	}

	/// <summary>
	/// This only subscribes to the item's Click event and does not add the item to baseContextMenu.
	/// Calling it twice for the same item raises the event twice per click.
	/// </summary>
	public void InitMenuItem(MenuItem e)
	{
		e.Click += new EventHandler(menuItem_SelectedMenu);
	}

	protected void menuItem_SelectedMenu(object sender, EventArgs e)
	{
		// Listeners run before UpDateText, so during MnSelectedIndexChanged the text box still
		// shows the previous selection.
		if (selectedIndexChangedHandler != null)
			selectedIndexChangedHandler(this, e);

		// The cast throws if this handler is ever attached to a sender that is not a MenuItem.
		UpDateText((MenuItem)sender);
	}

	protected void UpDateText(MenuItem menu)
	{
		this.baseMnTextBox.Text = menu.Text;
	}
	#endregion

	#region Public property
	public Point DownBtnLocation
	{
		get { return this.baseMnButtonDown.Location; }
		set { this.baseMnButtonDown.Location = value; }
	}

	public Size DownBtnSize
	{
		get { return this.baseMnButtonDown.Size; }
		set { this.baseMnButtonDown.Size = value; }
	}

	public Image ImageNormalDown
	{
		get { return this.baseMnButtonDown.NormalImage; }
		set { this.baseMnButtonDown.NormalImage = value; }
	}

	public Image ImagePushDown
	{
		get { return this.baseMnButtonDown.PushImage; }
		set { this.baseMnButtonDown.PushImage = value; }
	}

	public Image ImageDisableDown
	{
		get { return this.baseMnButtonDown.DisableImage; }
		set { this.baseMnButtonDown.DisableImage = value; }
	}

	public Image ImageHoverDown
	{
		get { return this.baseMnButtonDown.HoverImage; }
		set { this.baseMnButtonDown.HoverImage = value; }
	}

	/// <summary>
	/// The image goes to the text box, so this control's own background is never set through this
	/// property.
	/// </summary>
	public override Image BackgroundImage
	{
		get { return this.baseMnTextBox.BackgroundImage; }
		set { this.baseMnTextBox.BackgroundImage = value; }
	}

	public override Font Font
	{
		// The null checks cover reads made before the constructor has created the text box. At
		// that point Font returns null and ForeColor returns an empty Color.
		get { return this.baseMnTextBox != null ? this.baseMnTextBox.Font : null; }
		set { if (this.baseMnTextBox != null) this.baseMnTextBox.Font = value; }
	}

	public override Color ForeColor
	{
		get { return this.baseMnTextBox != null ? this.baseMnTextBox.ForeColor : new Color(); }
		set { if (this.baseMnTextBox != null) this.baseMnTextBox.ForeColor = value; }
	}

	public Size MnTextBoxSize
	{
		get { return this.baseMnTextBox.Size; }
		set { this.baseMnTextBox.Size = value; }
	}

	public bool ReadOnly
	{
		get { return this.baseMnTextBox.ReadOnly; }
		set { this.baseMnTextBox.ReadOnly = value; }
	}

	public HorizontalAlignment TextAlign
	{
		get { return this.baseMnTextBox.TextAlign; }
		set { this.baseMnTextBox.TextAlign = value; }
	}

	/// <summary>
	/// These Base* properties are separate from MnTextBoxSize, which sizes the whole MnTextBox
	/// control.
	/// </summary>
	public Color TextBoxBackColor
	{
		get { return this.baseMnTextBox.BaseTextBoxBackColor; }
		set { this.baseMnTextBox.BaseTextBoxBackColor = value; }
	}

	public Point TextBoxLocation
	{
		get { return this.baseMnTextBox.BaseTextBoxLocation; }
		set { this.baseMnTextBox.BaseTextBoxLocation = value; }
	}

	public Size TextBoxSize
	{
		get { return this.baseMnTextBox.BaseTextBoxSize; }
		set { this.baseMnTextBox.BaseTextBoxSize = value; }
	}

	public event EventHandler MnSelectedIndexChanged
	{
		// The handlers stored here are invoked by menuItem_SelectedMenu with this control as the
		// sender.
		add { selectedIndexChangedHandler += value; }
		remove { selectedIndexChangedHandler -= value; }
	}
	#endregion

	private MnButton baseMnButtonDown;
	private MnTextBox baseMnTextBox;
	public ContextMenu baseContextMenu;
	}
}
