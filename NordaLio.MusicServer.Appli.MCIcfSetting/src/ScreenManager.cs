/*
 * Creates the base form, subscribes to its ApliClose event and exposes that form as MainScreen.
 * The constructor that takes an integer also passes it to the form as its launch mode. When the
 * form raises ApliClose, the handler closes that same base form.
 */
using System.Windows.Forms;
using NordaLio.MusicServer.Appli.MCIcfSetting.Screen;

namespace NordaLio.MusicServer.Appli.MCIcfSetting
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
            InitScreenManager();
        }

		/// <summary>
		/// ScreenManager(オーバーロード)
		/// </summary>
		/// <param name="LaunchMode">起動モード(コマンドライン引数の一引数目を設定)</param>
		public ScreenManager(int LaunchMode)
		{
            InitScreenManager(LaunchMode);
		}

        /// <summary>
        /// 初期化
        /// </summary>
        private void InitScreenManager()
        {
            Base = new BaseScreen();
            Base.ApliClose += Screen_ApliClose;
            // mainScreen and Base refer to the same BaseScreen instance.
            mainScreen = Base;
        }

		/// <summary>
		/// 初期化(オーバーロード)
		/// </summary>
		/// <param name="LaunchMode">起動モード</param>
		private void InitScreenManager(int LaunchMode)
		{
			Base = new BaseScreen();
			Base.ApliClose += Screen_ApliClose;
			mainScreen = Base;
			// The launch mode is assigned after the close handler is attached, but before the form
			// is returned to any caller.
			Base.LaunchMode = LaunchMode;
		}


        public void Screen_ApliClose(object sender, BaseScreen.ApliCloseEventArgs e)
        {
            // Closing Base also closes the form returned by MainScreen, since both refer to the
            // same object.
            Base.Close();

        }


        #region パブリック プロパティ

        public Form MainScreen
        {
            get
            {
                return mainScreen;
            }
        }

        #endregion
    }
}
