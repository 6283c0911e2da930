/*
 * A form that holds four panel managers (file import, CD rip, music library and web radio) and
 * shows one at a time, chosen by the Function property. Setting Function shows the chosen panel,
 * hides the rest, sets CurPhase and records a minimum form height in the matching LimitHeight
 * slot. It then lays out the panel and updates the property buttons. Each manager reports through
 * FuncStatus, and this form passes that on as PhaseChange. Key events keep Ctrl and Shift flags
 * and are forwarded to the active panel. PropertyClick opens or closes the panel's property area
 * and grows or shrinks the form to match.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using NordaLio.MusicServer.Appli.NorvoLio;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.Screen;
using NordaLio.MusicServer.Appli.NorvoLio.FileImport;
using NordaLio.MusicServer.Appli.NorvoLio.CDRip;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;
using NordaLio.MusicServer.Appli.NorvoLio.WebRadio;
using NordaLio.MusicServer.Library.McVirtualMan;

namespace NordaLio.MusicServer.Appli.NorvoLio.Screen
{
	public class FullScreen : NordaLio.MusicServer.Appli.NorvoLio.Screen.WhitePlaneScreen
	{
		public FilePanelMan FileMan;
		CDRipPanelMan CDRipMan;
		MusicLibPanelMan MLPanelMan;
		RadioPanelMan RadioPanelMan;
		/// <summary>
		/// Set in OnKeyDown and cleared in OnKeyUp only when the modifier key itself is released;
		/// because of the else-if, a key-down event with Shift held never sets ControlKeyF.
		/// </summary>
		private bool ControlKeyF;
		private bool ShiftKeyF;
		private CDRipVirtual CDRipV;
		VirtualMusicLibrary MusicLib;
		private VirtualWebRadio WebRadioLib;

		public delegate void PhaseChangeEventHandler(object sender, ScreenManager.FuncStatusEventArgs e);
		public event PhaseChangeEventHandler PhaseChange;

		private NordaLio.MusicServer.Appli.NorvoLio.ScreenManager.Function function;

		/// <summary>
		/// E holds the pre-maximize size for Easy mode and M for any other mode of CD rip and file
		/// import; Size.Empty means nothing is recorded.
		/// </summary>
		private System.Drawing.Size beforMaxSizeE = Size.Empty;
		private System.Drawing.Size beforMaxSizeM = Size.Empty;

		/// <summary>
		/// Each manager gets this form and its Controls collection, and all four FuncStatus events
		/// go to one handler; CDRipV is dereferenced for PCManager, so it must not be null.
		/// </summary>
		public FullScreen(
			CDRipVirtual pccdV, 
			VirtualMusicLibrary mlib,
			VirtualWebRadio wradio) : base() {

			CDRipV		= pccdV;
			this.MusicLib	= mlib;
			this.WebRadioLib = wradio;

			FileMan = new FilePanelMan(this, Controls, this.MusicLib, ScreenManager.RegistMode.Easy);
			FileMan.FuncStatus += new FilePanelMan.FuncStatusEventHandler(PanelMan_FuncStatus);
			CDRipMan = new CDRipPanelMan(this, Controls, CDRipV, ScreenManager.RegistMode.Easy);
			CDRipMan.FuncStatus += new CDRipPanelMan.FuncStatusEventHandler(PanelMan_FuncStatus);
			MLPanelMan = new MusicLibPanelMan(this, Controls, this.MusicLib, CDRipV);
			MLPanelMan.FuncStatus += new MusicLibPanelMan.FuncStatusEventHandler(PanelMan_FuncStatus);
			RadioPanelMan = new RadioPanelMan(this, Controls, WebRadioLib, CDRipV.PCManager);
			RadioPanelMan.FuncStatus += new WebRadio.RadioPanelMan.FuncStatusEventHandler(PanelMan_FuncStatus);
			FileMan.CurMode =  ScreenManager.RegistMode.Easy;
			CDRipMan.CurMode = ScreenManager.RegistMode.Easy;

			ControlKeyF = false;
			ShiftKeyF = false;

		}

		/// <summary>
		/// Either a Back function or a Back mode maps to LaunCher; for CD rip or file import the
		/// minimum height is refreshed, e.g. LimitHeigt 400 gives LimitHeight 550, stored in
		/// LimitHeightCDE when the mode is Easy; other functions leave LimitHeight unchanged.
		/// </summary>
		private void PanelMan_FuncStatus(object sender, ScreenManager.FuncStatusEventArgs e) {
			ScreenManager.Function func = e.FuncName;
			if(e.FuncName == ScreenManager.Function.Back) {
				func = ScreenManager.Function.LaunCher;
			}
			if(e.ModeName == ScreenManager.RegistMode.Back) {
				func = ScreenManager.Function.LaunCher;
			}
			if(func == ScreenManager.Function.CDRip) {
				LimitHeight = CDRipMan.LimitHeigt + 150;
				if(e.ModeName == ScreenManager.RegistMode.Easy) {
					LimitHeightCDE = LimitHeight;
				} else {
					LimitHeightCDM = LimitHeight;
				}
			} else if(func == ScreenManager.Function.FileImport) {
				LimitHeight = FileMan.LimitHeigt + 150;
				if(e.ModeName == ScreenManager.RegistMode.Easy) {
					LimitHeightFIE = LimitHeight;
				} else {
					LimitHeightFIM = LimitHeight;
				}
			} 

			OnPhaseChange(new ScreenManager.FuncStatusEventArgs(func, e.ModeName));
		}

		/// <summary>
		/// Sender is always this form rather than the panel manager that reported; nothing happens
		/// when no one subscribes.
		/// </summary>
		protected void OnPhaseChange(ScreenManager.FuncStatusEventArgs e) {
			if (PhaseChange != null) {
				PhaseChange(this, e);
			}
		}

		/// <summary>
		/// ProcessKeyEventArgs runs this form's key handlers for messages bound for child controls,
		/// so shortcuts reach the active panel even while a child has focus.
		/// </summary>
		protected override bool ProcessKeyPreview(ref Message m)
		{
			ProcessKeyEventArgs(ref m);
			return base.ProcessKeyPreview (ref m);
		}

		/// <summary>
		/// Flags are set before forwarding so the panel sees the modifiers held at this key-down;
		/// Ctrl+Tab switches the panel indicator before the shortcut is forwarded.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e) {
			if(e.Shift) {
				ShiftKeyF = true;
			} else if(e.Control) {
				Trace.Write("KeyDown ControlDown\n");
				ControlKeyF = true;
			}
			if(e.KeyCode== Keys.Tab && e.Control) {
				IndicatorChange();
			}
			ReceiveShortcutKey(e);
			base.OnKeyDown (e);
		}

		/// <summary>
		/// Flags are cleared before forwarding, so the panel sees the released state on the key-up
		/// of a modifier.
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs e) {
			if(e.KeyCode == Keys.ControlKey) {
				ControlKeyF = false;
			} else if(e.KeyCode == Keys.ShiftKey) {
				ShiftKeyF = false;
			}
			ReceiveShortcutKeyUP(e);
			base.OnKeyUp (e);
		}

		/// <summary>
		/// Asks the active panel to toggle and compares its PropertyDispF before and after; with no
		/// change, or an unmatched Function (both flags stay true), nothing else happens. When
		/// maximized the form only reflows and swaps the buttons. Otherwise opening adds PropertyH,
		/// capped at the working-area height, e.g. Height 600, PropertyH 200, area 700 gives 700.
		/// Closing subtracts it, floored at LimitHeight, e.g. 800-200 with limit 650 gives 650.
		/// </summary>
		protected override void PropertyClick() {
			bool orgPropDispF = true;
			bool curPropDispF = true;
			bool newDispF = true;
			int dispHeight = 0;

			switch(Function) {
			case ScreenManager.Function.CDRip:
				orgPropDispF = CDRipMan.PropertyDispF;
				newDispF = CDRipMan.PropertyClick();
				curPropDispF = CDRipMan.PropertyDispF;
				LimitHeight = CDRipMan.LimitHeigt + 150;
				if(CDRipMan.CurMode == ScreenManager.RegistMode.Easy) {
					LimitHeightCDE = LimitHeight;
				} else {
					LimitHeightCDM = LimitHeight;
				}
				dispHeight = CDRipMan.PropertyH;
				break;
			case ScreenManager.Function.FileImport:
				orgPropDispF = FileMan.PropertyDispF;
				newDispF = FileMan.PropertyClick();
				curPropDispF = FileMan.PropertyDispF;
				LimitHeight = FileMan.LimitHeigt + 150;
				if(FileMan.CurMode == ScreenManager.RegistMode.Easy) {
					LimitHeightFIE = LimitHeight;
				} else {
					LimitHeightFIM = LimitHeight;
				}
				dispHeight = FileMan.PropertyH;
				break;
			case ScreenManager.Function.MusicLib:
				orgPropDispF = MLPanelMan.PropertyDispF;
				newDispF = MLPanelMan.PropertyClick();
				curPropDispF = MLPanelMan.PropertyDispF;
				LimitHeight = MLPanelMan.LimitHeigt + 150;
				LimitHeightML = LimitHeight;
				dispHeight = MLPanelMan.PropertyH;
				break;
			case ScreenManager.Function.WebRadio:
				orgPropDispF = RadioPanelMan.PropertyDispF;
				newDispF = RadioPanelMan.PropertyClick();
				curPropDispF = RadioPanelMan.PropertyDispF;
				LimitHeight = RadioPanelMan.LimitHeigt + 179;
				LimitHeightWR = LimitHeight;
				dispHeight = RadioPanelMan.PropertyH;
				break;
			}
			if(orgPropDispF == curPropDispF) {
				return ;
			}
			if(WindowState == FormWindowState.Maximized) {
				OnResize(new EventArgs());
				if(newDispF) {
					PropertyBtn.Visible = false;
					PropertyOffBtn.Visible = true;
				} else {
					PropertyBtn.Visible = true;
					PropertyOffBtn.Visible = false;
				}
				return;
			}
			// workarea 20070803 SOUND BRIDGE対応
			int waHeigt =  System.Windows.Forms.Screen.GetWorkingArea(this).Height;
			if(newDispF) {
				int formH = this.Height + dispHeight;
				if(formH > waHeigt) {
					formH = waHeigt;
					// When capped at exactly the current height, one pixel is added so the
					// assigned Size still differs from the current one.
					if(formH == this.Height) formH += 1;
				}
				Size = new Size(this.Width, formH);
				PropertyBtn.Visible = false;
				PropertyOffBtn.Visible = true;
			} else {
				int formH = this.Height - dispHeight;
				if(formH < LimitHeight) {
					formH = LimitHeight;
				}
				Size = new Size(this.Width, formH);
				// If the shrunken form's bottom would lie above the screen top, the form is moved
				// down by the removed height.
				if((formH + Location.Y) < 0) {
					Location = new Point(Location.X, Location.Y + dispHeight);
				}
				PropertyBtn.Visible = true;
				PropertyOffBtn.Visible = false;
			}
			this.Cursor = Cursors.Default;
		}

		private void IndicatorChange() {
			switch(Function) {
			case ScreenManager.Function.CDRip:
				CDRipMan.IndicatorChange();
				break;
			case ScreenManager.Function.FileImport:
				FileMan.IndicatorChange();
				break;
			case ScreenManager.Function.MusicLib:
				MLPanelMan.IndicatorChange();
				break;
			case ScreenManager.Function.WebRadio:
				RadioPanelMan.IndicatorChange();
				break;
			}
		}
		/// <summary>
		/// Forwards the current modifier flags with the key to the active panel's shortcut handler.
		/// </summary>
		private void ReceiveShortcutKey(KeyEventArgs e) {
			switch(Function) {
			case ScreenManager.Function.CDRip:
				CDRipMan.ReceiveShortcutKey(ControlKeyF, ShiftKeyF, e);
				break;
			case ScreenManager.Function.FileImport:
				FileMan.ReceiveShortcutKey(ControlKeyF, ShiftKeyF, e);
				break;
			case ScreenManager.Function.MusicLib:
				MLPanelMan.ReceiveShortcutKey(ControlKeyF, ShiftKeyF, e);
				break;
			case ScreenManager.Function.WebRadio:
				RadioPanelMan.ReceiveShortcutKey(ControlKeyF, ShiftKeyF, e);
				break;
			}
		}
		/// <summary>
		/// Key-up is forwarded only for CD rip, file import and music library.
		/// </summary>
		private void ReceiveShortcutKeyUP(KeyEventArgs e) {
			switch(Function) {
			case ScreenManager.Function.CDRip:
				CDRipMan.ReceiveShortcutKeyUp(ControlKeyF, ShiftKeyF, e);
				break;
			case ScreenManager.Function.FileImport:
				FileMan.ReceiveShortcutKeyUp(ControlKeyF, ShiftKeyF, e);
				break;
			case ScreenManager.Function.MusicLib:
				MLPanelMan.ReceiveShortcutKeyUp(ControlKeyF, ShiftKeyF, e);
				break;
			}
		}
		
		/// <summary>
		/// In Easy mode CD rip and file import hide both property buttons; in every other case
		/// exactly one is visible, PropertyOffBtn when the property area is shown.
		/// </summary>
		private void ResetPropBtn() {
			switch(Function) {
			case ScreenManager.Function.CDRip:
				if(CDRipMan.CurMode == ScreenManager.RegistMode.Easy) {
					PropertyBtn.Visible = false;
					PropertyOffBtn.Visible = false;
					return;
				}
				if(CDRipMan.PropertyDispF) {
					PropertyBtn.Visible = false;
					PropertyOffBtn.Visible = true;
				} else {
					PropertyBtn.Visible = true;
					PropertyOffBtn.Visible = false;
				}
				break;
			case ScreenManager.Function.FileImport:
				if(FileMan.CurMode == ScreenManager.RegistMode.Easy) {
					PropertyBtn.Visible = false;
					PropertyOffBtn.Visible = false;
					return;
				}
				if(FileMan.PropertyDispF) {
					PropertyBtn.Visible = false;
					PropertyOffBtn.Visible = true;
				} else {
					PropertyBtn.Visible = true;
					PropertyOffBtn.Visible = false;
				}
				break;
			case ScreenManager.Function.MusicLib:
				if(MLPanelMan.PropertyDispF) {
					PropertyBtn.Visible = false;
					PropertyOffBtn.Visible = true;
				} else {
					PropertyBtn.Visible = true;
					PropertyOffBtn.Visible = false;
				}
				break;
			case ScreenManager.Function.WebRadio:
				if(RadioPanelMan.PropertyDispF) {
					PropertyBtn.Visible = false;
					PropertyOffBtn.Visible = true;
				} else {
					PropertyBtn.Visible = true;
					PropertyOffBtn.Visible = false;
				}
				break;
			}
		}

		/// <summary>
		/// When minimized, panel layout is skipped. Otherwise the panel is laid out before the base
		/// resize rebuilds the background. After maximizing, the base BeforMaxSize is copied into
		/// the E or M slot for CD rip or file import. On return to Normal that slot is cleared, or
		/// the base value itself for music library and web radio.
		/// </summary>
		protected override void OnResize(EventArgs e) {
			if(WindowState == FormWindowState.Minimized) {
				base.OnResize (e);
				return;
			}
			FucChangeResize();
			base.OnResize (e);
			if(WindowState == FormWindowState.Maximized) {
				switch(Function) {
				case ScreenManager.Function.CDRip:
					if(CDRipMan.CurMode == ScreenManager.RegistMode.Easy) {
						BeforMaxSizeE = BeforMaxSize;
					} else {
						BeforMaxSizeM = BeforMaxSize;
					}
					break;
				case ScreenManager.Function.FileImport:
					if(FileMan.CurMode == ScreenManager.RegistMode.Easy) {
						BeforMaxSizeE = BeforMaxSize;
					} else {
						BeforMaxSizeM = BeforMaxSize;
					}
					break;
				}
			} else if(WindowState == FormWindowState.Normal) {
				switch(Function) {
				case ScreenManager.Function.CDRip:
					if(CDRipMan.CurMode == ScreenManager.RegistMode.Easy) {
						BeforMaxSizeE = Size.Empty;
					} else {
						BeforMaxSizeM = Size.Empty;
					}
					break;
				case ScreenManager.Function.FileImport:
					if(FileMan.CurMode == ScreenManager.RegistMode.Easy) {
						BeforMaxSizeE = Size.Empty;
					} else {
						BeforMaxSizeM = Size.Empty;
					}
					break;
				case ScreenManager.Function.MusicLib:
					BeforMaxSize = Size.Empty;
					break;
				case ScreenManager.Function.WebRadio:
					BeforMaxSize = Size.Empty;
					break;
				}
			}
		}

		/// <summary>
		/// Tells only the visible panel to lay itself out for the current form size, with this form
		/// as sender.
		/// </summary>
		private void FucChangeResize() {
			switch(Function) {
			case ScreenManager.Function.CDRip:
				CDRipMan.ParentForm_Resize(this, new EventArgs());
				break;
			case ScreenManager.Function.MusicLib:
				MLPanelMan.ParentForm_Resize(this, new EventArgs());
				break;
			case ScreenManager.Function.FileImport:
				FileMan.ParentForm_Resize(this, new EventArgs());
				break;
			case ScreenManager.Function.WebRadio:
				RadioPanelMan.ParentForm_Resize(this, new EventArgs());
				break;
			}
		}


		/// <summary>
		/// Hiding the form hides all four panels; becoming visible shows none, which is left to the
		/// Function setter.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e) {
			if(Visible == false) {
				CDRipMan.Hide();
				FileMan.Hide();
				MLPanelMan.Hide();
				RadioPanelMan.Hide();
			}
			base.OnVisibleChanged (e);
		}


		/// <summary>
		/// The margin added to LimitHeigt is 129 here (158 for web radio) against 150 (179) in
		/// PropertyClick and the FuncStatus handler. An unmatched value leaves function unchanged
		/// but still lays out the current panel and resets the buttons.
		/// </summary>
		public ScreenManager.Function Function {
			get{ return function; }
			set{
				switch(value) {
					case ScreenManager.Function.CDRip:
						function = value;
						CurPhase = ScreenManager.Phase.AlbumRegist;
						CDRipMan.Show();
						FileMan.Hide();
						MLPanelMan.Hide();
						RadioPanelMan.Hide();
						LimitHeight = CDRipMan.LimitHeigt + 129;
						if(CDRipMan.CurMode == ScreenManager.RegistMode.Easy) {
							LimitHeightCDE = LimitHeight;
						} else {
							LimitHeightCDM = LimitHeight;
						}
						break;
					case ScreenManager.Function.FileImport:
						function = value;
						CurPhase = ScreenManager.Phase.AlbumRegist;
						CDRipMan.Hide();
						FileMan.Show();
						MLPanelMan.Hide();
						RadioPanelMan.Hide();
						LimitHeight = FileMan.LimitHeigt + 129;
						if(FileMan.CurMode == ScreenManager.RegistMode.Easy) {
							LimitHeightFIE = LimitHeight;
						} else {
							LimitHeightFIM = LimitHeight;
						}
						break;
					case ScreenManager.Function.MusicLib:
						function = value;
						CurPhase = ScreenManager.Phase.MusicLibrary;
						CDRipMan.Hide();
						FileMan.Hide();
						MLPanelMan.Show();
						RadioPanelMan.Hide();
						LimitHeight = MLPanelMan.LimitHeigt + 129;
						LimitHeightML = LimitHeight;
						break;
					case ScreenManager.Function.WebRadio:
						function = value;
						CurPhase = ScreenManager.Phase.MusicLibrary;
						CDRipMan.Hide();
						FileMan.Hide();
						MLPanelMan.Hide();
						RadioPanelMan.Show();
						LimitHeight = RadioPanelMan.LimitHeigt + 158;
						LimitHeightWR = LimitHeight;
						break;
				}
				FucChangeResize();
				ResetPropBtn();
			}
		}

		public System.Drawing.Size BeforMaxSizeE {
			get{ return beforMaxSizeE; }
			set{ beforMaxSizeE = value; }
		}


		public System.Drawing.Size BeforMaxSizeM {
			get{ return beforMaxSizeM; }
			set{ beforMaxSizeM = value; }
		}
	}
}
