/*
 * Builds a screen on WhitePlaneScreen that hosts a file-import panel and a CD-rip panel, both in
 * Easy mode, and shows one at a time. Each panel manager reports through FuncStatus to one shared
 * handler. That handler switches the visible panel and raises PhaseChange, turning any Back
 * request into the launcher. Key messages are previewed so that Ctrl+Tab reaches this form and is
 * passed to the active panel.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.NorvoLio.FileImport;
using NordaLio.MusicServer.Appli.NorvoLio.CDRip;
using NordaLio.MusicServer.Library.McVirtualMan;


namespace NordaLio.MusicServer.Appli.NorvoLio.Screen
{
	public class HalfScreen : WhitePlaneScreen
	{
		FilePanelMan FileMan;	

		CDRipPanelMan CDRipMan;
		CDRipVirtual CDRipV;
		VirtualMusicLibrary MusicLib;

		public delegate void PhaseChangeEventHandler(object sender,ScreenManager.FuncStatusEventArgs e);
		PhaseChangeEventHandler phaseChangeHandler;	// Phase Change Event

		/// <summary>
		/// Set only through Function, and only for CDRip or FileImport; until then it holds the
		/// enum's default value.
		/// </summary>
		ScreenManager.Function function;

		public HalfScreen(CDRipVirtual pccdV,VirtualMusicLibrary mlib)
		{
			CDRipV = pccdV;
			MusicLib = mlib;

			// The property buttons are hidden on this screen; both panel managers then register on
			// this form's Controls.
			PropertyBtn.Visible		= false;
			PropertyOffBtn.Visible	= false;

			FileMan = new FilePanelMan(this,this.Controls,mlib,ScreenManager.RegistMode.Easy);
			FileMan.FuncStatus	+= new FilePanelMan.FuncStatusEventHandler(PanelMan_FuncStatus);	

			CDRipMan = new CDRipPanelMan(this,this.Controls,CDRipV,ScreenManager.RegistMode.Easy);
			CDRipMan.FuncStatus     += new CDRipPanelMan.FuncStatusEventHandler(PanelMan_FuncStatus);	

			FileMan.CurMode = ScreenManager.RegistMode.Easy;
			CDRipMan.CurMode = ScreenManager.RegistMode.Easy;

			CurPhase   = ScreenManager.Phase.AlbumRegist;
		}


		private void PanelMan_FuncStatus(object sender, ScreenManager.FuncStatusEventArgs e)
		{
			// Function's setter acts only on CDRip or FileImport, so for any other value, such as
			// Back, the visible panel and the stored function stay as they were.
			Function = e.FuncName;

			ScreenManager.Function ChangeFunc= e.FuncName;

			// A Back function or a Back mode sends LaunCher as the raised function; for example,
			// FuncName CDRip with ModeName Back still raises LaunCher, and the mode is passed
			// through unchanged.
			if(e.FuncName == ScreenManager.Function.Back)
				ChangeFunc = ScreenManager.Function.LaunCher;

			if(e.ModeName == ScreenManager.RegistMode.Back)
				ChangeFunc = ScreenManager.Function.LaunCher;

			OnPhaseChange(new ScreenManager.FuncStatusEventArgs(ChangeFunc,e.ModeName));
		}


		// PhaseChange
		protected void OnPhaseChange(ScreenManager.FuncStatusEventArgs e) {if( phaseChangeHandler != null ) phaseChangeHandler(this,e);}
		public event PhaseChangeEventHandler PhaseChange
		{
			// Synchronized locks on this instance, so concurrent subscribes and unsubscribes
			// cannot lose a delegate.
			[MethodImpl(MethodImplOptions.Synchronized)] add {phaseChangeHandler +=value;}
			[MethodImpl(MethodImplOptions.Synchronized)] remove {phaseChangeHandler -=value;}
		}



		protected override bool ProcessKeyPreview(ref Message m) 
		{
			// ProcessKeyEventArgs sends the message to this form's own OnKeyDown and OnKeyUp even
			// while a child control has focus, which is how Ctrl+Tab reaches IndicatorChange.
			ProcessKeyEventArgs(ref m);
			return base.ProcessKeyPreview(ref m);
		}
		
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Control without Shift only writes a trace line; the Ctrl+Tab check below ignores
			// Shift, so Ctrl+Shift+Tab also changes the indicator.
			if(!e.Shift &&   e.Control) 
				System.Diagnostics.Trace.Write("KeyDown ControlDown\n");

			// Indicator Change
			if(e.KeyCode == Keys.Tab && e.Control) IndicatorChange();

			base.OnKeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);		
		}

		//-------------------------------------------------------------------------
		//	Indicator Check
		//			Ctrl+TAB is down
		//			Function change
		//-------------------------------------------------------------------------
		private void IndicatorChange()
		{
			switch(Function)
			{
				case ScreenManager.Function.CDRip:
					CDRipMan.IndicatorChange();
					break;
				case ScreenManager.Function.FileImport:
					FileMan.IndicatorChange();
					break;
			}
		}

		public ScreenManager.Function Function
		{
			get
			{
				return function;
			}
			set
			{
				// Showing one panel always comes with hiding the other, so after a switch only the
				// chosen panel is visible; any other value is ignored.
				switch(value)
				{
					case ScreenManager.Function.CDRip:
						function = value;
						CDRipMan.Show();
						FileMan.Hide();
						break;
					case ScreenManager.Function.FileImport:
						function = value;
						CDRipMan.Hide();
						FileMan.Show();
						break;
				}
			}

		}


	}
}
