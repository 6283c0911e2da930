// Copied from NordaLio.MusicServer.Appli.MCIcfSetting/src/ScreenManager.cs for MCIcfSetting2 (namespace renamed; the launch-mode constructor left out: 011's BaseScreen has no LaunchMode).
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.MCIcfSetting2.Screen;

namespace NordaLio.MusicServer.Appli.MCIcfSetting2
{
    public class ScreenManager
    {
        public enum Phase {
            NullPhase,
            Luancher,
            AlbumRegist,
            MusicLibrary
        };
        public enum RegistMode {
            NullMode,
            Easy,
            Manual
        };
        public enum Function
        {
            Luancher,
            CDRip,
            FileImport,
            MusicLib,
            WebRadio,
            Back,
            NoFunc

        };

        /// <summary>
        /// 最上部Formの参照変数
        /// </summary>
        Form mainScreen;
        /// <summary>
        /// 土台のFormの参照変数
        /// </summary>
        BaseScreen Base;

        public ScreenManager()
        {
            // Builds the BaseScreen and subscribes to its ApliClose event, so MainScreen is ready
            // as soon as construction ends.
            InitScreenManager();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void InitScreenManager()
        {
            Base = new BaseScreen();
            Base.ApliClose += Screen_ApliClose;
            // The top form starts out as the base form itself.
            mainScreen = Base;
        }

        public void Screen_ApliClose(object sender, BaseScreen.ApliCloseEventArgs e)
        {
            // When the base form raises ApliClose, this handler closes that same form.
            Base.Close();

        }


        #region パブリック プロパティ

        public Form MainScreen
        {
            get
            {
                // Returns the base form typed as Form, for the caller to show or run.
                return mainScreen;
            }
        }

        #endregion
    }
}
