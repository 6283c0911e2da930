/*
 * A fixed-size launcher window built on BlueWaveScreen that hosts a LauncherPanelMan over its own
 * controls. The panel manager's FuncChange events are re-raised as this form's PhaseChange, and
 * its BtnDetail strings are copied into BtnDetail. On first show, a ScreenMan assigned beforehand
 * gets InitCddb called once, then the reference is dropped.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace NordaLio.MusicServer.Appli.NorvoLio.Screen
{
    public class SmallScreen : BlueWaveScreen
    {
        NordaLio.MusicServer.Appli.NorvoLio.LaunCher.LauncherPanelMan  LCPanelMan;
        public ScreenManager ScreenMan;

        public event PhaseChangeEventHandler PhaseChange;
        public SmallScreen()
        {
            Mode = ScreenManager.RegistMode.Easy;       // 設置上より
            // The handlers are attached only after LauncherPanelMan is built, so events raised
            // inside its constructor reach no subscriber here.
            LCPanelMan = new NordaLio.MusicServer.Appli.NorvoLio.LaunCher.LauncherPanelMan(this, this.Controls);
            LCPanelMan.FuncChange += new NordaLio.MusicServer.Appli.NorvoLio.LaunCher.LauncherPanelMan.FuncChangeEventHandler(LCPanelMan_FuncChange);
            LCPanelMan.BtnDetail += new NordaLio.MusicServer.Appli.NorvoLio.LaunCher.LauncherPanelMan.BtnDetailEventHandler(LCPanelMan_BtnDetail);

            MaxBtn.Visible = false;
            ResetBtn.Visible = false;
            PropertyBtn.Visible = false;
            PropertyOffBtn.Visible = false;

            CurPhase = ScreenManager.Phase.Launcher;
        }

        protected override void OnResize(EventArgs e)
        {
            // ランチャーは強制リサイズ
            this.Size = ScreenManager.LancherWinSize;       // fixed
            base.OnResize(e);


            // ランチャーはマニュアルは最小限
            if (HelpBtn != null)
            {
                // The corner buttons are placed from the right edge, 22 px apart. For a width of
                // 300, Help lands at x=231, Min at 253 and Close at 275.
                HelpBtn.Location = new Point(this.Width - 69, 7);
                CloseBtn.Location = new Point(this.Width - 25, 7);
                MinBtn.Location = new Point(this.Width - 47, 6);
            }

        }

        protected override bool ProcessKeyPreview(ref Message m)
        {
            // ランチャーならランチャ用処理
            ProcessKeyEventArgs(ref m);
            return base.ProcessKeyPreview(ref m);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
        }


        void LCPanelMan_BtnDetail(object sender, NordaLio.MusicServer.Appli.NorvoLio.LaunCher.LauncherPanelMan.BtnDetailEventArgs e)
        {
            this.BtnDetail = e.BtnString;
        }


        void LCPanelMan_FuncChange(object sender, ScreenManager.FuncStatusEventArgs e)
        {
            // A new args object is built from the function and mode names, and this form, not the
            // panel manager, becomes the sender.
            OnPhaseChange(new ScreenManager.FuncStatusEventArgs(e.FuncName, e.ModeName));
        }

        protected void OnPhaseChange(ScreenManager.FuncStatusEventArgs e)
        {
            if (PhaseChange != null)
            {
                PhaseChange(this, e);
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (this.ScreenMan != null)
                this.ScreenMan.InitCddb();
            // Clearing the reference limits InitCddb to one call per assignment of ScreenMan.
            this.ScreenMan = null;
        }

        private ScreenManager.RegistMode mode;
        public ScreenManager.RegistMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        #region デリゲート

        public delegate void PhaseChangeEventHandler(object sender, ScreenManager.FuncStatusEventArgs e);

        #endregion
    }
}
