/*
 * Creates the top-level BaseScreen form and exposes it through MainScreen so a caller can show it.
 * The constructor connects the form's ApliClose event to a handler that closes that same form, and
 * copies the form's InitRun flag once.
 */
namespace NordaLio.MusicServer.Appli.MCMachineRegist
{
    using System.Windows.Forms;
    using NordaLio.MusicServer.Appli.MCMachineRegist.Screen;

    public class ScreenManager {

        public enum Phase {
            NullPhase = 0,
            Luancher,
            AlbumRegist,
            MusicLibrary
        };

        public enum RegistMode {
            NullMode = 0,
            Easy,
            Manual
        };

        public enum Function {
            Luancher = 0,
            CDRip,
            FileImport,
            MusicLib,
            WebRadio,
            Back,
            NoFunc
        };

        private Form mainScreen;

        //ApliBaseScreen
        private BaseScreen Base;
        private bool run;

        public ScreenManager() {
            InitScreenManager();
        }

        private void InitScreenManager() {
            //トップフォームの生成と初期化
            Base = new BaseScreen();
            Base.ApliClose += new BaseScreen.ApliCloseEventHandler(Screen_ApliClose);

            // 動作起動用のフラグをonにする
            InitRun = Base.InitRun;

            mainScreen = Base;
        }

        /// <summary>
        /// Ignores sender and event data, so any ApliClose raised by the form closes Base.
        /// </summary>
        public void Screen_ApliClose(object sender, BaseScreen.ApliCloseEventArgs e) {
            Base.Close();
        }

        #region プロパティ
        public Form MainScreen {
            get {
                return mainScreen;
            }
        }

        /// <summary>
        /// Set from Base.InitRun only in InitScreenManager; later writes here do not reach the
        /// form, and later changes on the form are not picked up.
        /// </summary>
        public bool InitRun {
            get {
                return run;
            }
            set {
                run = value;
            }
        }
        #endregion

    }
}
