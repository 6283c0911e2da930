using System.Windows.Forms;

using NordaLio.MusicServer.Appli.MCInstall.Screen;

namespace NordaLio.MusicServer.Appli.MCInstall
{
    /// <summary>
    /// スクリーン切り替え管理クラス
    /// </summary>
    /// <remarks>
    /// スクリーン切り替え管理クラス
    /// </remarks>
    public class ScreenManager
    {
        #region ユーザで使う列挙型
        /// <summary>
        /// システムが提供する機能を示す列挙型
        /// </summary>
        public enum Function
        {
            // ランチャー
            Luancher = 0,
            // CDリップ
            CDRip = 1,
            // ファイルｲﾝﾎﾟｰﾄ 
            FileImport = 2,
            // MusicLibrary
            MusicLib = 3,
            // WebRadio
            WebRadio = 4,
            // ﾊﾞｯｸ(前に表示していた画面に戻る)
            Back = 5,
            // 機能なし
            NoFunc = 6
        }

        /// <summary>
        /// 登録モードを表す列挙型
        /// </summary>
        public enum RegistMode
        {
            // 未設定
            NullMode = 0,
            // ｲｰｼﾞｰﾓｰﾄﾞ
            Easy = 1,
            // ﾏﾆｭｱﾙﾓｰﾄﾞ
            Manual = 2
        }
        #endregion

        #region 内部
        /// <summary>
        /// 画面の状態を示す列挙型
        /// </summary>
        public enum Phase
        {
            /// <summary>
            /// Later members take the next values: Luancher 1, AlbumRegist 2, MusicLibrary 3.
            /// </summary>
            NullPhase = 0,
            /// <summary>
            /// ﾗﾝﾁｬｰ
            /// </summary>
            Luancher,
            /// <summary>
            /// ｱﾙﾊﾞﾑ登録
            /// </summary>
            AlbumRegist,
            /// <summary>
            /// ﾐｭｰｼﾞｯｸﾗｲﾌﾞﾗﾘ
            /// </summary>
            MusicLibrary
        }
        /// <summary>
        /// Holds the same object as Base, exposed only as a plain Form.
        /// </summary>
        private Form mainScreen;
        public Form MainScreen
        {
            get { return this.mainScreen; }
        }

        #endregion

        /// <summary>
        /// メインルーチンから参照する値
        /// </summary>
        public bool run;
        #region メンバ変数

        /// <summary>
        /// ベース(初期画面に表示するクラス)
        /// </summary>
        private BaseScreen Base;

        #endregion

        #region 初期化
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ScreenManager()
        {
            //初期化処理
            InitScreenManager();
        }

        #region InitScreenManager
        /// <summary>
        /// スクリーン管理クラスの初期化
        /// </summary>
        private void InitScreenManager()
        {
            Base = new BaseScreen();
            // Subscribed before the form is exposed through MainScreen, so a close request is
            // handled from the start.
            Base.ApliClose += new BaseScreen.ApliCloseEventHandler(Screen_ApliClose);
            this.mainScreen = Base;

            // run is a bool copied once here. Later changes to Base.run are not seen through this
            // field.
            if (Base != null) run = Base.run;
        }
        #endregion
        #endregion

        /// <summary>
        ///ローンチャーを終了するイベント
        /// </summary>
        /// <param name="sender">送り主</param>
        /// <param name="e">通信内容</param>
        public void Screen_ApliClose(object sender, BaseScreen.ApliCloseEventArgs e)
        {
            // Closes the form that MainScreen returns; sender and e are not used.
            Base.Close();
        }
   }
}
