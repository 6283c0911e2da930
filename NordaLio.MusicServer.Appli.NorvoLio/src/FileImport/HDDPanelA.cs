/*
 * Top panel of a file-import screen that lists the watched folders taken from the music library
 * and lets the user select them, refresh them, or ask for their unregistration. The static
 * constructor cuts the title, title-bar and frame images and loads the localized strings once. The
 * instance constructor builds the layout from an XML parts definition, wraps a list view in a
 * virtual scroll view and fills the list through HDDAList. Selection handlers turn selected line
 * indices into the SelectPath array, which the unregister command and the update button then
 * consume. Results reach subscribers through the Remove and Update events, and CanOperation gates
 * several user-driven handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Runtime;
using System.Diagnostics;
using System.IO;

using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl;
using NordaLio.MusicServer.Appli.NorvoLio.Common;
using NordaLio.MusicServer.Appli.NorvoLio.MnControl.Lib;
using NordaLio.MusicServer.Appli.NorvoLio.MusicLib;

using NordaLio.MusicServer.Appli.NorvoLio.PanelCommon;

namespace NordaLio.MusicServer.Appli.NorvoLio.FileImport
{
	/// <summary>
	/// Summary description for HDDPanel.
	/// </summary>
	public class HDDPanelA : SlidePanelTrans
	{
        /// <summary>
        /// Wrapper around the music library. Its Mlib member supplies the watched-folder list and
        /// performs the refresh in UpdateBtn_Click.
        /// </summary>
        MLibVirtual MLibV;
        /// <summary>
        /// Folder records last fetched from the library. They are replaced on each SetWatchFolder
        /// call, and only their Path values reach the list.
        /// </summary>
        NordaLio.MusicServer.Library.McVirtualMan.SuperviseFolderInfo[] FolderInfo; //ウォッチフォルダが登録されている配列

        System.Windows.Forms.ToolTip ScreenTool;  //ツールチップ

        static private Image TitleStringImage;  //タイトル文字画像
        static private Image TitleStringImageA;  //タイトル文字画像　アクティブ
        static private int TitleStringImageW;  //タイトル文字画像幅

        static private Image TitleStringBarImage;  //タイトル文字背景画像
        static private Image TitleStringBarImageA;  //タイトル文字背景画像　アクティブ
        static private int TitleStringBarImageH;  //タイトル文字背景画像幅

        //メッセージ用
        static private string MESSAGETITLE;

        //警告用
        static private string WARNINGTITLE;

        //エラー用
        static private string ERRORTITLE;

        static private string OKBTN;

        static private string CANCELBTN;

        MnImageLine TitleBar;  //タイトルバー非アクティブ
        MnImageLine TitleBarA;  //タイトルバーアクティブ

        MnButton UpdateBtn;  //更新ボタン

        /// <summary>
        /// Line indices of the list's current selection. Each selection handler refills it, and
        /// each index is cast to int to look up a path in TopListMan.Listitem.
        /// </summary>
        private System.Collections.ArrayList SelectLine = new System.Collections.ArrayList();  //カーソルラインが指しているものを格納しておく配列

        /// <summary>
        /// Area for the folder list below the title bar, recalculated by StaticDataMake. The frame,
        /// the scroll view and the list view are all positioned from it.
        /// </summary>
        System.Drawing.Rectangle ListRect;   //外枠用矩形
        static private Image ListFrameImage;  //リスト外枠の画像
        static private int ListFrameImageW;   //外枠の画像データの横幅(MnFrameShadowに使う)

        MnFrameShadow TreeFrame;  //ウォッチフォルダのリスト外枠用

        public MnListView TopListView;  //上部
        MnVirtualScrollView TopSclView;  //上部
        public HDDAList TopListMan;  //TopListManger
        /// <summary>
        /// When false, the line-select, all-select, command-button and named-button handlers return
        /// at once without changing any state.
        /// </summary>
        private bool canOperation = true; // 操作の可、不可フラグ

        /// <summary>
        /// Built from the "HDDPanelA" section of FileImport2.xml on TopPanel. Here it is used to
        /// fetch the update button by name.
        /// </summary>
        private MnPartsManager PartsMan;//パーツ管理

        //----------------------------------------------------------//
        //　クラス名：RemoveEventArgs
        //　関数名　：RemoveEventArgs
        //　機能　　：登録解除ボタンがクリックされた時に発行するイベント用のクラス
        //　　　　　　従来はMnControlの各ボタンごとにイベントを作っていたが、
        //　　　　　　直下のデータをなるべく直で持つという目的で作成
        //　作成日　：2005/8/8
        //　引数　　：[IN]string[] path	:登録解除ボタンを押した時に選択されているパスの配列
        //　戻り値　：なし
        //　備考　　：
        //----------------------------------------------------------//
        public class RemoveEventArgs:EventArgs
        {
            //選択されたパスを格納しておく変数
            private string[] str;

            //----------------------------------------------------------//
            //　関数名　：RemoveEventArgs
            //　機能　　：受け取ったパスを文字列に格納する
            //　作成日　：2005/8/8
            //　引数　　：[IN]string[] path	:登録解除ボタンを押した時に選択されているパスの配列
            //　戻り値　：なし
            //　備考　　：
            //----------------------------------------------------------//
            public RemoveEventArgs(string[] path)
            {
                // Keeps the caller's array reference, so Remove subscribers see that same array. A
                // subscriber can swap it out through PathString.
                str = path;
            }

            //----------------------------------------------------------//
            //　関数名　：PathString
            //　機能　　：選択されたパスを格納しておく変数
            //　作成日　：2005/8/8
            //　備考　　：外部から変更、読み込み可能
            //----------------------------------------------------------//
            public string[] PathString
            {
                get{return str;}
                set{str = value;}
            }

        }
        //委譲Remove
        //removeイベントで呼びだす委譲
        public delegate void RemoveEventHandler(object sender,RemoveEventArgs e);
        //removeイベント
        public event RemoveEventHandler Remove;


        //----------------------------------------------------------//
        //　関数名　：SetWatchFolder
        //　機能　　：ウォッチフォルダの一覧を取得してリストに設定する
        //　作成日　：2005/5/24
        //　引数　　：なし
        //　戻り値　：なし
        //　備考　　：
        //----------------------------------------------------------//
        public void SetWatchFolder()
        {
            // Rebuilds the list from the library on each call. The list gets one entry per
            // returned folder, in the order returned, and an empty result leaves an empty list.
            FolderInfo = null;  //吐き出しするパス情報を一回クリアしておく

            MLibV.Mlib.GetSuperviseFolder(out FolderInfo);  //再度取得

            string[] pathn = new string[FolderInfo.Length];
            for (int i=0;i<FolderInfo.Length;i++)
            {
                // Example: two records with paths "a" and "b" give the items {"a","b"}. The
                // selection handlers later look up TopListMan.Listitem by line number.
                pathn[i] = FolderInfo[i].Path;
            }                      
            TopListMan.Listitem = pathn;  //リストコントロールに書き込み
        }


        //----------------------------------------------------------//
        //　クラス名：UpdateEventArgs
        //　関数名　：UpdateEventArgs
        //　機能　　：更新ボタンがクリックされた時に発行するイベント用のクラス
        //　　　　　　クリック以外に必要な引数がない為、旧来から存在する関数で対応する
        //　　　　　　この為中身はない
        //　作成日　：2005/8/9
        //　引数　　：なし
        //　戻り値　：なし
        //　備考　　：
        //----------------------------------------------------------//
        public class UpdateEventArgs:EventArgs
        {
            public UpdateEventArgs(){}
        }

        //委譲Update
        //updateイベントで呼びだす委譲
        public delegate void UpdateEventHandler(object sender,UpdateEventArgs e);
        //updateイベント
        public event UpdateEventHandler Update;


        //----------------------------------------------------------//
        //　クラス名：DropEventArgs
        //　関数名　：DropEventArgs
        //　機能　　：ドロップされた時に発行するイベント用のクラス
        //　　　　　　従来はMnControlの各ボタンごとにイベントを作っていたが、
        //　　　　　　直下のデータをなるべく直で持つという目的で作成
        //　作成日　：2005/8/9
        //　引数　　：string _path	:ドラッグアンドドロップにより持ってきたデータを格納したパス
        //　戻り値　：なし
        //　備考　　：
        //----------------------------------------------------------//
        public class DropEventArgs:EventArgs
        {
            //選択されたパスを格納しておく変数
            private string path;

            //----------------------------------------------------------//
            //　関数名　：DropEventArgs
            //　機能　　：渡されたパスを文字列に格納する
            //　作成日　：2005/8/8
            //　引数　　：string _path	:ドラッグアンドドロップにより持ってきたデータを格納したパス
            //　戻り値　：なし
            //　備考　　：
            //----------------------------------------------------------//
            public DropEventArgs(string _path)
            {
                // Stores the path as given. FullPath lets any subscriber read or overwrite it.
                path = _path;
            }

            //----------------------------------------------------------//
            //　関数名　：FullPath
            //　機能　　：選択されたパスを格納しておく変数
            //　作成日　：2005/8/8
            //　備考　　：外部から変更、読み込み可能
            //----------------------------------------------------------//
            public string FullPath
            {
                get{return path;}
                set{path = value;}
            }
        }
        //委譲Drop
        //dropイベントで呼びだす委譲
        public delegate void DropEventHandler(object sender,DropEventArgs e);
        //dropイベント
        public event DropEventHandler Drop;


        /// <summary>
        /// アクティブ状態を保持する
        /// </summary>
        private bool activeF=false;

        /// <summary>
        /// 修正ボタン等のアクティブ状態を設定する
        /// </summary>
        /// <remarks>
        /// このフラグを設定することにより、
        /// 修正ボタンやdeleteボタンの有効状態を設定することが出来る。
        /// </remarks>
        public bool ActiveF
        {
            get{return activeF;}
            set
            {
                // Setting true moves focus to the list and marks the panel active, while setting
                // false only clears the flag. Both branches invalidate, so the next paint picks
                // the matching title bar.
                activeF = value;
                //アクティブかどうかで処理を分ける
                if(activeF)
                {
                    this.TopListView.Focus();
                    This_Enter(this,new EventArgs() );
                }
                else
                {
                    This_Leave(this,new EventArgs() );
                }

                //ボタンの状態をRedrawさせる
                this.Invalidate();
			}
		}

        /// <summary>
        /// 操作可能、不可能を設定する
        /// </summary>
        /// <remarks>
        /// パネルごとの操作可、不可を設定
        /// </remarks>
        public bool CanOperation
        {
            get
            {
                return this.canOperation;
            }
            set
            {
                this.canOperation = value;
            }
        }

        /// <summary>
        /// 静的な画像と文字列を用意する
        /// </summary>
        static HDDPanelA()
        {
            // Runs once before the first instance. The inactive and active variants are cut from
            // the same sheet 24 pixels apart (rows 336 and 360). The title text is 240 wide from x
            // 27, and the bar background is 26 wide from x 0, both 22 high.
            Image TitleImg = MnResource.GetPicture("title_bar_e_png");  //タイトル用の画像
            Image HenImg = MnResource.GetPicture("tripartition_png");  //枠用の画像
            MnResource.GetPicture("icon_png");

            //タイトル文字画像を切り出す
            TitleStringImage = MnPaintLib.CreateClipImage(TitleImg,27,336,240,22);
            TitleStringImageA = MnPaintLib.CreateClipImage(TitleImg,27,360,240,22);
            TitleStringImageW = TitleStringImage.Width;

            //タイトル文字背景画像を切り出す
            TitleStringBarImage = MnPaintLib.CreateClipImage(TitleImg,0,336,26,22);
            TitleStringBarImageA = MnPaintLib.CreateClipImage(TitleImg,0,360,26,22);
            TitleStringBarImageH = TitleStringBarImage.Height;

            //リスト外枠の画像を切り出す
            ListFrameImage = MnPaintLib.CreateClipImage(HenImg,0,64,26,26);
            ListFrameImageW = ListFrameImage.Width;

            // Localized captions for dialogs. WARNINGTITLE and OKBTN feed the warning dialogs
            // raised by the command handlers below.
            MESSAGETITLE = MnResource.GetString("Message");
            ERRORTITLE = MnResource.GetString("CDRip_ErrTitle");
            WARNINGTITLE = MnResource.GetString("Warning_title");
            OKBTN = MnResource.GetString("Dlg_OK");
            CANCELBTN = MnResource.GetString("Dlg_Cancel");
        }

		/// <summary>
		/// Order matters here. StaticDataMake must run before the views are built, because ListRect
		/// supplies the scroll view's starting point, and the title bars it creates are needed by
		/// the first paint.
		/// </summary>
		public HDDPanelA(MLibVirtual mvir,Form parent) : base(parent)
		{
            this.TopPanelOnly = true; //トップパネルからはみ出さない
            this.TopCanResize = false;  //上パネルのリサイズは不可

            MLibV = mvir;

            this.StaticDataMake(); //初期サイズに対応した静的なデータを作成します

            Stream pstream;　//xmlファイル用のストリーム
            try
            {
                // If the XML resource cannot be opened or parsed, the failure is written to the
                // trace and construction continues.
                pstream = MnResource.GetXml("FileImport2.xml");
                //パーツ管理をつくる XMLのストリームをMnPartsMangerに渡す
                PartsMan = new MnPartsManager(TopPanel,pstream,"HDDPanelA");

                //Streamを閉じる
                pstream.Close();
            }
            catch
            {
                Trace.WriteLine("XMLファイルのOPENに失敗");
            }

            //データの初期化

            UpdateBtn = (MnButton)(PartsMan.GetPartsObj("Koushin")); //上パネル、更新ボタン
            // The button object comes from the parts manager by its XML name "Koushin". Its
            // caption, font and click handler are set here in code.
            UpdateBtn.ButtonName = MnResource.GetString("FileA_UpdateBtn");
            FontFamily nameFontFamilyA = new FontFamily("Arial");
            UpdateBtn.nameFont = new Font(nameFontFamilyA, 14, FontStyle.Regular, GraphicsUnit.Pixel);
            UpdateBtn.Click += new EventHandler(UpdateBtn_Click);//フォーカス可能なコントロールは、イベントを個別に指定する必要がある

            //ウォッチフォルダリスト関連----------------------------------

            Image SclUp;  //スクロールボタン用
            Image SclDown;  //スクロールボタン用
            Image SclBer;  //スクロールボタン用
            Image SclBox;  //スクロールボタン用

            //リストの画像を設定する
            Image HenImg = MnResource.GetPicture("tripartition_png");

            //スクロールバー用の画像
            Image SclImg = MnResource.GetPicture("scroll_png");
            // Slices of the scroll sheet: the up and down buttons are 12x40 at x 0 and 12, and the
            // bar and box are 12x26 at x 28 and 44.
            SclUp = MnPaintLib.CreateClipImage(SclImg,0,0,12,40);  //スクロールボタン画像切り出し
            SclDown = MnPaintLib.CreateClipImage(SclImg,12,0,12,40);  //スクロールボタン画像切り出し
            SclBer = MnPaintLib.CreateClipImage(SclImg,28,0,12,26);  //スクロールバー画像切り出し
            SclBox = MnPaintLib.CreateClipImage(SclImg,44,0,12,26);  //スクロールボックス画像切り出し



            //リストボックスのパーツを定義
            TopListView = new MnListView();
            TopListView.LineMode = MnList.DispMode.LINE_FIRST;
            TopListView.BackColor = ColDef.PANEL_TOPBACK;  //背景色の設定
            //複数のラインを選択できるように指定する
            TopListView.SelectOneF = false;

            //ドラッグアンドドロップ時の画像設定------
            //トップパネルの画像から画像を切り出す
            Image TopOverImage = MnPaintLib.CreateClipImage(HenImg,144,163,26,20); //画像切り出しおよび目的の画像を作成
            TopListView.DragOverImage = TopOverImage;

            //line単位での挿入モード
            TopListView.InsertMode = MnListView.DropMode.Line;

            TopListView.ListDrop+=new MnListView.ListDropEventHandler(TopListView_ListDrop);

            //ボタンイベントを設定する。また、行選択イベントを設定する。
            TopListView.LineSelect += new MnListView.LineSelectEventHandler(this.TopListView_LineSelect);

            //BackDrawイベントを元々あったイベントにくっ付ける。
            TopListView.BackDraw +=new MnList.BackDrawEventHandler(TopListView_BackDraw);

            //全選択イベントを作っておく
            TopListView.AllSelect +=new MnListView.AllSelectEventHandler(TopListView_AllSelect);

            // The scroll view is added to TopPanel's controls and wraps the list view.
            // TopPanel_Resize later moves and resizes it from ListRect.
            TopSclView = new MnVirtualScrollView(TopPanel.Controls,TopListView,new Point(ListRect.Top+3,ListRect.Left+3));
            TopSclView.SclObjWidth = 131;

            TopSclView.BackDraw += new MnVirtualScrollView.BackDrawEventHandler(this.TopSclView_BackDraw);

            //MnControlの中のVsclBarに対してスクロールバーの画像を設定する
            TopSclView.VsclBar.TopBtnSet = SclUp;
            TopSclView.VsclBar.BottomBtnSet = SclDown;
            TopSclView.VsclBar.SclBarImage = SclBer;
            TopSclView.VsclBar.SclBoxImage = SclBox;
            TopSclView.VsclBar.BarUpDownMagin = 3; //バーのないところの上下3ドットずつを黒に

            //TopListManの初期化------------------
            TopListMan = new HDDAList(TopListView,MLibV);

            TopPanel.Resize += new EventHandler(TopPanel_Resize);

            //パネルの最小の高さを設定する
            TopPanelHMin = 271;
            DownPanelHMin = 0;
            PropPanelHMin = 0;

            //タブ順を設定する
            int tabIndex = 1;
            TopSclView.TabIndex = tabIndex;
            tabIndex++;
            UpdateBtn.TabIndex = tabIndex;

            //ツールチップを設定する
            ScreenTool = new System.Windows.Forms.ToolTip();
            ScreenTool.SetToolTip(UpdateBtn, MnResource.GetString("Tool_UpdateBtn"));

            //ウォッチフォルダを取得してリストに書き込む
            FolderInfo = null;
            MLibV.Mlib.GetSuperviseFolder(out FolderInfo);
            string[] pathn = new string[FolderInfo.Length];
            for (int i=0;i<FolderInfo.Length;i++)
            {
                pathn[i] = FolderInfo[i].Path;
            }
            TopListMan.Listitem = pathn;
        }

        /// <summary>
        /// 上パネル再描画処理
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">ペイントイベント</param>
        protected override void TopPanel_Paint(object sender, PaintEventArgs e)
        {
            //あらかじめ親の処理を通っておく
            base.TopPanel_Paint(sender, e);

            // Base painting runs first, so the title bar, the centred title text and the list
            // frame are drawn over it. For a 300-pixel panel, the 240-wide title image starts at x
            // (300-240)/2 = 30.
            if(ActiveF)
            {
                //ラインを塗りつぶす
                TitleBarA.LinePaint(e);

                Image img2 = TitleStringImageA;
                //タイトルをパネルの中心に読み込む
                e.Graphics.DrawImage(img2,(TopPanel.Width - TitleStringImageW)/2,0);
            }
            else
            {
                //ラインを塗りつぶす
                TitleBar.LinePaint(e);

                Image img2 = TitleStringImage;                
                e.Graphics.DrawImage(img2,(TopPanel.Width - TitleStringImageW)/2,0);
            }

            //リスト周りの囲いを書く
            TreeFrame.ShadowFillPaint(e.Graphics);

        }

        /// <summary>
        /// リサイズされた際の処理を行う
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">移行するイベント内容が格納されているEventArgsクラス</param>
        private void TopPanel_Resize(object sender, EventArgs e)
        {
            // Layout is suspended while StaticDataMake recomputes ListRect and the controls are
            // moved from it. Example: a 300x400 top panel with a 22-pixel title bar gives ListRect
            // (7,29,286,335). The scroll view then goes to (18,39) at 271x315, and the list view
            // is 251 wide.
            TopPanel.SuspendLayout();//パネルにあるコントロールの再配置開始
            this.StaticDataMake(); //静的なデータを再作成する

            //コントロールの再配置を行う
            TopSclView.Location = new System.Drawing.Point(ListRect.Location.X + 6 + 5,ListRect.Location.Y + 3 + 7);
            TopSclView.Size = new System.Drawing.Size(ListRect.Width - 10 - 5, ListRect.Height - 8 - 12);
            TopListView.Size = new System.Drawing.Size(ListRect.Width - 10 - 5 - 20, ListRect.Height - 8 - 12);
            // The second column takes whatever width the first column leaves, so the two columns
            // together span the list view.
            TopListView.columns[1].width = TopListView.Width - TopListView.columns[0].width;

            //更新ボタン
            UpdateBtn.Location = new System.Drawing.Point(TopPanel.Width - (UpdateBtn.Width+7),TopPanel.Height - (UpdateBtn.Height+7));

            // Invalidates the whole panel so the title, frame and button are repainted at the new
            // size.
            this.Invalidate(); //再描画
            TopPanel.ResumeLayout();//再配置終了
        }


		private void InitializeComponent()
		{
		}

        /// <summary>
        /// リサイズ時に変化しないデータの初期化
        /// </summary>
        private void StaticDataMake()
        {
            //タイトルバーを作る
            Rectangle BorderRect = new Rectangle(0,0,TopPanel.Width,TitleStringBarImageH);
            // Both title bars share one rectangle spanning the full top-panel width and are
            // stretched from 8-pixel pieces. TopPanel_Paint chooses between them by ActiveF.
            TitleBar = new MnImageLine(TitleStringBarImage,new Size(8,TitleStringBarImageH),
                BorderRect,MnImageLine.DrawDirection.Horizon);
            TitleBarA = new MnImageLine(TitleStringBarImageA,new Size(8,TitleStringBarImageH),
                BorderRect,MnImageLine.DrawDirection.Horizon);

            //フレームを作る---

            //リスト用の矩形を作る
            ListRect = new Rectangle(new Point(7,TitleStringBarImageH + 7),new Size(TopPanel.Width - 14,TopPanel.Height - 65));

            // The frame border width is (ListFrameImageW-2)/3; a 26-pixel frame clip gives 8.
            TreeFrame = new MnFrameShadow(ListFrameImage,(ListFrameImageW-2)/3,ListRect);
        }

        /// <summary>
        /// フォーカス遷移時にアクティブに設定する
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント発生内容</param>
        private void TopPanel_Enter(object sender, EventArgs e)
        {
            // Sets the flag directly, without touching focus, and repaints so the active title bar
            // appears.
            activeF=true;
            Invalidate();
        }

        //----------------------------------------------------------//
        //　関数名　：TopPanel_Leave
        //　機能　　：フォーカス遷移時に非アクティブに設定する
        //　作成日　：2005/1/12
        //　引数　　：object sender		:イベント発生オブジェクト
        //　引数　　：EventArgs e		:イベント発生内容
        //　戻り値　：なし
        //　備考　　：
        //----------------------------------------------------------//
        private void TopPanel_Leave(object sender, EventArgs e)
        {
            activeF=false;
            Invalidate();
        }

        //----------------------------------------------------------//
        //　関数名　：Btn_MnButtonClickEvent
        //　機能　　：アプリケーションボタンにカーソルが行ったとき判定を行う
        //　作成日　：2005/8/8
        //　引数　　：object sender	:イベント発生オブジェクト
        //　引数　　：EventArgs e	:イベント発生内容
        //　戻り値　：なし
        //　備考　　：
        //----------------------------------------------------------//
        private void Btn_MnButtonClickEvent(object sender, EventArgs e)
        {
            // 操作不可なときはなにもできないように返す
            if( !this.CanOperation )
            {
                return;
            }
            this.OnMouseAttach(new EventArgs());    //もしすべてのパネル操作できない場合はキャンセル

            //押された名前を取り出す
            string EventBtnName = ((MnButton)sender).Name;

            // Dispatches on the Name given to the button by the parts definition. Names with no
            // matching case are ignored.
            switch(EventBtnName)
            {
                case "Koushin":
                    break;
            }
        }

        //----------------------------------------------------------//
        //　関数名　：OnRemove
        //　機能　　：登録解除ボタン押下時の処理を行う REMOVE
        //　作成日　：2005/3/17
        //　引数　　：e	:ファイルの末端が含まれたEventArgsクラス
        //　戻り値　：なし
        //　備考　　：
        //----------------------------------------------------------//
        private void OnRemove(RemoveEventArgs e)
        {
            //処理はRunButtonClickにまかせることにした。
            if(Remove != null)
            {
                // Only notifies subscribers; the actual removal is left to them. Nothing happens
                // when no handler is attached.
                Remove(this,e);
            }
        }

        //----------------------------------------------------------//
        //　関数名　：TopListView_LineSelect
        //　機能　　：行選択時に選択されているパスを取得しておく
        //　引数　　：sender	:送信元のコントロール
        //　引数　　：e	:行選択イベント引数
        //　戻り値　：なし
        //　備考　　：
        //----------------------------------------------------------//
        private void TopListView_LineSelect(object sender,MnListView.LineSelectEventArgs e)
        {
            // 操作不可なときはなにもできないように返す
            if (!this.CanOperation)
            {
                return;
            }

            SelectLine.Clear();

            TopListView.GetSelectline(out SelectLine);  //選択ファイル取得
            SelectPath = new string[SelectLine.Count];  //ファイルパスの箱を作成

            for (int i = 0; i < SelectLine.Count; i++)
            {
                SelectPath[i] = TopListMan.Listitem[(int)SelectLine[i]].ToString();  //取得し、Path取得
            }
        }


        //----------------------------------------------------------//
        //　関数名　：RunButtonClick
        //　機能　　：アプリケーションボタンのクリックイベントを取得する
        //　作成日　：2005/1/11
        //　引数　　：object sender					:イベント発生オブジェクト
        //　引数　　：RunBtnPanel.BtnClickEventArgs	:クリックイベント引数
        //　戻り値　：なし
        //　備考　　：
        //----------------------------------------------------------//
        public void RunButtonClick(object sender,RunBtnPanel.BtnClickEventArgs e)
        {
            // 操作不可なときはなにもできないように返す
            if( !this.CanOperation )
            {
                return;
            }
            // Only the "unregist" button name is handled; any other name passes through without
            // effect.
            switch(e.BtnName)
            {
                case "unregist":
                    //ウォッチフォルダにチェックされているボックスがない場合
                    ArrayList Allselline = new ArrayList();
                    TopListView.GetSelectline(out Allselline);

                    // With no selected line, a modal warning dialog is shown and Remove is not
                    // raised.
                    if(Allselline.Count == 0)
                    {
                        //確認用メッセージボックスを表示
                        MessageBoxDlg dlg = new MessageBoxDlg( WARNINGTITLE, MnResource.GetString("CenterBtnWarning2"), "W", System.Windows.Forms.DialogResult.OK, "", System.Windows.Forms.DialogResult.OK, OKBTN);
                        dlg.ShowDialog();
                        return;
                    }

                    //Path記憶しているので一回だけ動かせばOK
                    if(SelectPath != null)
                    {
                        //末端のデータとパスをEventArgsクラスに格納しておく
                        //以前のと違い複数パスなので注意する
                        //発行するもとって削除は別々にする
                        this.OnRemove(new RemoveEventArgs(SelectPath));

                        //配列はもう使い終わったのでクリアする
                        SelectLine.Clear();
                        // After the subscribers have run, the selection is read again, so
                        // SelectPath matches whatever the list now shows as selected.
                        TopListView.GetSelectline(out SelectLine);  //選択ファイル取得
                        SelectPath = new string[SelectLine.Count];  //ファイルパスの箱を作成

                        for(int i=0;i<SelectLine.Count;i++)
                        {
                            SelectPath[i] = TopListMan.Listitem[(int)SelectLine[i]].ToString();  //取得し、Path取得
                        }
                    }
                    break;
            }

        }

		/// <summary>
		/// Called by the ActiveF setter, which handles focus itself. This method only sets the flag
		/// and repaints.
		/// </summary>
		private void This_Enter(object sender, EventArgs e)
		{
            activeF = true;
            this.Invalidate();
		}

		private void This_Leave(object sender, EventArgs e)
		{
            activeF = false;
            this.Invalidate();
		}

        /// <summary>
        /// Needs at least one selected line, then asks the library to refresh the folders in
        /// SelectPath. On a false result it stops without raising Update. On success it raises
        /// Update, clears SelectLine and drops the select mask from every line.
        /// </summary>
        private void UpdateBtn_Click(object sender, System.EventArgs e)
        {
            ArrayList Alllinex = new ArrayList(); //ボックスにチェックされた状態の行を保存する配
            TopListView.GetSelectline(out Alllinex);

            if(Alllinex.Count == 0)
            {
                //処理はしない
                MessageBoxDlg dlg = new MessageBoxDlg( WARNINGTITLE, MnResource.GetString("CenterBtnWarning2"), "W", System.Windows.Forms.DialogResult.OK, "", System.Windows.Forms.DialogResult.OK, OKBTN);
                dlg.ShowDialog();
                return;
            }

            //Update
            bool res = MLibV.Mlib.ModifiedSuperviseFolder(SelectPath);

            if (!res)
            {
                return;
            }
            else
            {
                OnUpdate(new UpdateEventArgs()); //イベント発行
                SelectLine.Clear();

                //選択状態を解除する
                TopListView.SetAllLineStatus(MnListView.MaskSelect,false);
            }
        }

        //----------------------------------------------------------//
        //　関数名　：OnUpdate
        //　機能　　：更新ボタン押下時の処理を起こす
        //　作成日　：2005/8/9
        //　引数　　：e	:UpdateEventArgsクラス
        //　戻り値　：なし
        //　備考　　：もともとこのボタンをイベントで個別にしていたが
        //　　　　　　他と統合する旨がとりあえずみんなそろったので統合とした。
        //----------------------------------------------------------//
        private void OnUpdate(UpdateEventArgs e)
        {
            if(Update != null)
            {
                Update(this,e);
            }
        }


        //----------------------------------------------------------//
        //　関数名　：OnDrop
        //　機能　　：値の送信をここで行う。これでパネル間のドラッグアンドドロップを可能にする。
        //　作成日　：2005/6/7
        //　引数　　：e	:DropEventArgsクラス
        //　戻り値　：なし
        //　備考　　：
        //----------------------------------------------------------//
        private void OnDrop(DropEventArgs e)
        {
            // Passes the path carried in e to Drop subscribers; does nothing when none are
            // attached.
            if(Drop != null)
            {
                Drop(this,e);
            }
        }


        //----------------------------------------------------------//
        //　関数名　：TopListView_ListDrop
        //　機能　　：ListViewにドロップされた時の処理を行う
        //　作成日　：2005/6/3
        //　引数　　：sender	:送信元のコントロール
        //　引数　　：e	:オブジェクトの引き渡しがあった場合の移動先のビュー・ファイル情報
        //　戻り値　：なし
        //　備考　　：
        //----------------------------------------------------------//
        private void TopListView_ListDrop(object sender,MnListView.ListDropEventArgs e)
        {
        }

        //----------------------------------------------------------//
        //　関数名　：TopSclView_BackDraw
        //　機能　　：bluebackイベントに伴う
        //　作成日　：2006/1/27
        //　引数　　：sender	:送信元のコントロール
        //　引数　　：e	:描画イベント引数
        //　戻り値　：なし
        //　備考　　：
        //----------------------------------------------------------//
        private void TopSclView_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Hands CntrlBlueBackDraw the scroll view's location, size and this panel's height, so
            // the background is painted into that control's Graphics for the area it covers.
            Point m_mouse = new Point(TopSclView.Location.X,TopSclView.Location.Y);
            CntrlBlueBackDraw(m_mouse,TopSclView.Size,e.Graphics,this.Height);
        }

        //----------------------------------------------------------//
        //　関数名　：TopListView_BackDraw
        //　機能　　：bluebackイベントに伴う
        //　作成日　：2006/1/27
        //　引数　　：sender	:送信元のコントロール
        //　引数　　：e	:描画イベント引数
        //　戻り値　：なし
        //　備考　　：
        //----------------------------------------------------------//
        private void TopListView_BackDraw(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Same as the scroll view case, but uses the list view's own location and size.
            Point m_mouse = new Point(TopListView.Location.X,TopListView.Location.Y);
            CntrlBlueBackDraw(m_mouse,TopListView.Size,e.Graphics,this.Height);
        }

        //----------------------------------------------------------//
        //　関数名　：TopListView_AllSelect
        //　機能　　：全選択を行う
        //　作成日　：2008/11/xx
        //　引数　　：sender	:送信元のコントロール
        //　引数　　：e	:全選択イベント引数
        //　戻り値　：なし
        //　備考　　：
        //----------------------------------------------------------//
        private void TopListView_AllSelect(object sender,MnListView.AllSelectEventArgs e)
        {
            // 操作不可なときはなにもできないように返す
            if (!this.CanOperation)
            {
                return;
            }

            // Marks every line as selected first, then reads the selection back, so SelectPath
            // ends up holding the path of every listed folder.
            TopListView.SetAllLineStatus(MnListView.MaskSelect, true);
            SelectLine.Clear();

            TopListView.GetSelectline(out SelectLine);  //選択ファイル取得
            SelectPath = new string[SelectLine.Count];  //ファイルパスの箱を作成

            for (int i = 0; i < SelectLine.Count; i++)
            {
                SelectPath[i] = TopListMan.Listitem[(int)SelectLine[i]].ToString();  //取得し、Path取得
            }
        }

        /// <summary>
        /// 選択されているパスを格納しておく配列
        /// </summary>
        private string[] SelectPath;
	}
}
