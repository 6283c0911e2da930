/*
 * Wraps a VirtualPCCD drive object and turns its playback, ripping and CDDB-registration calls
 * into bool or int results for the UI. Each operation first checks that the drive is present, and
 * track operations also check its Disc and Disc.Tracks; if anything is missing, it returns its
 * failure value without calling anything. Any exception is swallowed and logged through ErrorLog.
 * On a failure result, several operations read the last ErrorCode, look up a localized message
 * under "VErr_" plus the code's name, pick a title with GetDialogTile and show a modal
 * MessageBoxDlg, unless the title comes back null. Dialog titles and the OK label are loaded once
 * from resources by the static constructor.
 */
using System;
using System.Text;
using System.Windows.Forms;

using NordaLio.MusicServer.Library.McVirtualMan;
using NordaLio.MusicServer.Appli.NorvoLio.Dialog;
using NordaLio.MusicServer.Appli.NorvoLio.Resource;
using NordaLio.MusicServer.Appli.NorvoLio.Common;

namespace NordaLio.MusicServer.Appli.NorvoLio.CDRip
{
    /// <summary>
    /// Holds no state except the drive reference, and every instance shares the static resource
    /// strings, so many wrappers can exist over different drives without extra setup.
    /// </summary>
    public class PCCDWrapper
    {
        /// <summary>
        /// Drive passed to the constructor. It may be null, in which case every operation returns
        /// its failure value (false, -1 or an empty array) without touching anything.
        /// </summary>
        private VirtualPCCD PCCD;
        #region 共通定数
        /// <summary>
        /// Titles chosen by GetDialogTile: MESSAGETITLE for informational codes, ERRORTITLE for
        /// hard errors, and WARNINGTITLE for warnings and for any code the switch does not list.
        /// </summary>
        private static string MESSAGETITLE;
        private static string ERRORTITLE;
        private static string WARNINGTITLE;

        /// <summary>
        /// Button labels loaded from resources. OKBTN is the label passed to every failure dialog
        /// this class opens.
        /// </summary>
        private static string OKBTN;
        private static string CANCELBTN;

        /// <summary>
        /// Runs once, before the type is first used, so these strings reflect the resources
        /// available at that moment and are not reloaded afterwards.
        /// </summary>
        static PCCDWrapper()
        {
            MESSAGETITLE = MnResource.GetString("Message");
            ERRORTITLE = MnResource.GetString("CDRip_ErrTitle");
            WARNINGTITLE = MnResource.GetString("Warning_title");

            OKBTN = MnResource.GetString("Dlg_OK");
            CANCELBTN = MnResource.GetString("Dlg_Cancel");
        }
        #endregion
        #region 初期化、終了
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="vpccd"></param>
        public PCCDWrapper(VirtualPCCD vpccd)
        {
            // Stored as given, with no null check here; the null case is handled separately inside
            // each operation.
            this.PCCD = vpccd;
        }

        #endregion
        #region PCCD操作メソッド
        /// <summary>
        /// CDトレイエジェクト
        /// </summary>
        /// <returns>trueは操作成功、falseが失敗</returns>
        public bool Eject()
        {
            // Starts false, so a missing drive and a thrown exception both report failure to the
            // caller.
            bool result = false;
            // Unlike the track operations, eject needs only the drive and works with no Disc
            // loaded.
            if (this.PCCD != null)
            {
                try
                {
                    result = PCCD.Eject();
                }
                catch
                {
                    // The exception object is discarded; only the fixed text and this instance
                    // reach the log, and the caller just sees false.
                    ErrorLog.WriteErrorLog("Ejectに失敗しました。", this);
                }
            }
            return result;
        }

        /// <summary>
        /// CD再生
        /// </summary>
        /// <param name="trackNo"></param>
        /// <returns></returns>
        public bool Play(int trackNo)
        {
            bool result = false;
            // Guard shared by all track operations: a missing drive, disc or track collection
            // returns false before anything is attempted.
            if (this.PCCD == null || this.PCCD.Disc == null || this.PCCD.Disc.Tracks == null) return result;

            try
            {
                // While paused, the call resumes the current position and trackNo is ignored;
                // otherwise the requested track starts. For example, Play(3) while paused on track
                // 1 resumes track 1 rather than jumping to track 3.
                if (PCCD.Disc.Tracks.Status == PlayStatus.Paused)
                {
                    result = PCCD.Disc.Tracks.Unpause();
                }
                else
                {
                    result = PCCD.Disc.Tracks.PlayTrack(trackNo);
                }
            }
            catch
            {
                ErrorLog.WriteErrorLog("Playに失敗しました。", this);
            }
            return result;
        }
        /// <summary>
        /// Always starts the given track, even while paused, which is how a caller forces a track
        /// change that Play would turn into a resume.
        /// </summary>
        public bool PlayTrack(int trackNo)
        {
            bool result = false;
            if (this.PCCD == null || this.PCCD.Disc == null || this.PCCD.Disc.Tracks == null) return result;

            try
            {
                result = PCCD.Disc.Tracks.PlayTrack(trackNo);
            }
            catch
            {
                ErrorLog.WriteErrorLog("Playに失敗しました。", this);
            }
            return result;
        }

        /// <summary>
        /// 再生中のCDを停止する
        /// </summary>
        /// <returns></returns>
        public bool Stop()
        {
            bool result = false;
            if (this.PCCD == null || this.PCCD.Disc == null || this.PCCD.Disc.Tracks == null) return result;

            try
            {
                // The track layer reports a failed stop by returning false, not by throwing; the
                // cause is then fetched with GetLastError.
                result = PCCD.Disc.Tracks.Stop();
                if (!result)
                {
                    // The error code is read from the same Tracks object whose call just failed.
                    ErrorCode errcode = PCCD.Disc.Tracks.GetLastError();
                    // Concatenating an enum inserts its member name, so ErrorCode.NowPlaying
                    // becomes the key "VErr_NowPlaying". The same key then drives the title lookup
                    // on the next line.
                    string message = MnResource.GetString("VErr_" + errcode);
                    string title = GetDialogTile("VErr_" + errcode);
                    // A null title marks a code for which no dialog is wanted (VErr_NowRipping),
                    // so the method returns false silently.
                    if (title == null) return result;

                    // The dialog always offers a single OK choice labelled with OKBTN.
                    MessageBoxDlg dlg = new MessageBoxDlg(title, message, GetDialogIcon(message), DialogResult.OK, "", DialogResult.OK, OKBTN);
                    // ShowDialog is modal, so this method does not return to its caller until the
                    // user closes the box.
                    dlg.ShowDialog();
                }
            }
            catch
            {
                ErrorLog.WriteErrorLog("Stopに失敗しました。", this);
            }
            return result;

        }//Stop

        /// <summary>
        /// 現在トラックのポーズ／ポーズ解除/トラック指定
        /// </summary>
        /// <returns></returns>
        public bool Pause(int trackNo)
        {
            bool result = false;
            if (this.PCCD == null || this.PCCD.Disc == null || this.PCCD.Disc.Tracks == null) return result;

            try
            {
                // -1 is the sentinel for the current track and goes to Pause; any other value
                // pauses that specific track through PauseTrack.
                if (trackNo == -1)
                {
                    result = PCCD.Disc.Tracks.Pause();
                }
                else
                {
                    result = PCCD.Disc.Tracks.PauseTrack(trackNo);
                }
            }
            catch
            {
                ErrorLog.WriteErrorLog("Pauseに失敗しました。", this);
            }
            return result;

        }
        /// <summary>
        /// 現在トラックのポーズ／ポーズ解除
        /// </summary>
        /// <returns></returns>
        public bool Unpause()
        {
            // Only resumes playback; it never pauses, so callers wanting a toggle must check state
            // themselves.
            bool result = false;
            if (this.PCCD == null || this.PCCD.Disc == null || this.PCCD.Disc.Tracks == null) return result;

            try
            {
                result = PCCD.Disc.Tracks.Unpause();
            }
            catch
            {
                ErrorLog.WriteErrorLog("Pauseに失敗しました。", this);
            }
            return result;

        }
        /// <summary>
        /// 再生中CDを次のトラックへ
        /// </summary>
        /// <returns></returns>
        public bool Next()
        {
            bool result = false;
            if (this.PCCD == null || this.PCCD.Disc == null || this.PCCD.Disc.Tracks == null) return result;

            try
            {
                // A false result follows the same error-dialog path as Stop, with the code taken
                // from Tracks.
                result = PCCD.Disc.Tracks.Next();
                if (!result)
                {
                    ErrorCode errcode = PCCD.Disc.Tracks.GetLastError();
                    string message = MnResource.GetString("VErr_" + errcode);
                    string title = GetDialogTile("VErr_" + errcode);
                    if (title == null) return result;

                    MessageBoxDlg dlg = new MessageBoxDlg(title, message, GetDialogIcon(message), DialogResult.OK, "", DialogResult.OK, OKBTN);
                    dlg.ShowDialog();
                }
            }
            catch
            {
                ErrorLog.WriteErrorLog("Nextに失敗しました。", this);
            }
            return result;
        }

        /// <summary>
        /// 再生中CDを前のトラックへ
        /// </summary>
        /// <returns></returns>
        public bool Prev()
        {
            bool result = false;
            if (this.PCCD == null || this.PCCD.Disc == null || this.PCCD.Disc.Tracks == null) return result;

            try
            {
                // Mirrors Next, moving back one track, with the same dialog handling when it
                // reports false.
                result = PCCD.Disc.Tracks.Previous();
                if (!result)
                {
                    ErrorCode errcode = PCCD.Disc.Tracks.GetLastError();
                    string message = MnResource.GetString("VErr_" + errcode);
                    string title = GetDialogTile("VErr_" + errcode);
                    if (title == null) return result;

                    MessageBoxDlg dlg = new MessageBoxDlg(title, message, GetDialogIcon(message), DialogResult.OK, "", DialogResult.OK, OKBTN);
                    dlg.ShowDialog();
                }
            }
            catch
            {
                ErrorLog.WriteErrorLog("Prevに失敗しました。", this);
            }
            return result;
        }

        /// <summary>
        /// Fast forward CD/Track
        /// </summary>
        /// <returns></returns>
        public bool FastForward()
        {
            bool result = false;
            if (this.PCCD == null || this.PCCD.Disc == null || this.PCCD.Disc.Tracks == null) return result;

            try
            {
                // Only exceptions are logged here; a false result produces no dialog, unlike Stop,
                // Next or Prev.
                result = PCCD.Disc.Tracks.FastForward();
            }
            catch
            {
                ErrorLog.WriteErrorLog("FFに失敗しました。", this);
            }
            return result;
        }

        /// <summary>
        /// Fast Rewind  CD/Track
        /// </summary>
        /// <returns></returns>
        public bool FastRewind()
        {
            bool result = false;
            if (this.PCCD == null || this.PCCD.Disc == null || this.PCCD.Disc.Tracks == null) return result;
            try
            {
                // Same handling as FastForward: a false result returns quietly and only exceptions
                // are logged.
                result = PCCD.Disc.Tracks.Rewind();
            }
            catch
            {
                ErrorLog.WriteErrorLog("FRに失敗しました。", this);
            }
            return result;
        }

        /// <summary>
        /// FR/FF解除
        /// </summary>
        /// <returns></returns>
        public bool FastOff()
        {
            bool result = false;
            if (this.PCCD == null || this.PCCD.Disc == null || this.PCCD.Disc.Tracks == null) return result;
            try
            {
                // One call releases both fast-forward and fast-rewind, so callers use it to end
                // either mode.
                result = PCCD.Disc.Tracks.ReleaseFF_FR();
            }
            catch
            {
                ErrorLog.WriteErrorLog("FastOffに失敗しました。", this);
            }
            return result;
        }

        /// <summary>
        /// Seek  CD/Track
        /// </summary>
        /// <returns></returns>
        public bool Seek(int distance)
        {
            bool result = false;
            if (this.PCCD == null || this.PCCD.Disc == null || this.PCCD.Disc.Tracks == null) return result;
            try
            {
                // distance is applied relative to the current position because of
                // SeekOrigin.Current; its unit is whatever Tracks.Seek defines.
                result = PCCD.Disc.Tracks.Seek(distance, System.IO.SeekOrigin.Current);
                if (!result)
                {
                    ErrorCode errcode = PCCD.Disc.Tracks.GetLastError();
                    string message = MnResource.GetString("VErr_" + errcode);
                    string title = GetDialogTile("VErr_" + errcode);
                    if (title == null) return result;

                    MessageBoxDlg dlg = new MessageBoxDlg(title, message, GetDialogIcon(message), DialogResult.OK, "", DialogResult.OK, OKBTN);
                    dlg.ShowDialog();
                }
            }
            catch
            {
                ErrorLog.WriteErrorLog("Seekに失敗しました。", this);
            }
            return result;
        }

        /// <summary>
        /// CD Ripping
        /// </summary>
        /// <param name="count"></param>
        /// <param name="tracks"></param>
        /// <param name="codec"></param>
        /// <param name="bitrate"></param>
        /// <param name="outpath"></param>
        /// <param name="musicLib"></param>
        /// <returns></returns>
        public bool CDRip(int count, Array tracks, Codec codec, int bitrate, string outpath, VirtualMusicLibrary musicLib)
        {
            bool result = false;
            if (this.PCCD == null || this.PCCD.Disc == null || this.PCCD.Disc.Tracks == null) return result;

            try
            {
                // All arguments are passed straight through to the track layer; this wrapper does
                // no checking of count against tracks, bitrate or outpath.
                result = PCCD.Disc.Tracks.Ripping(count, tracks, codec, bitrate, outpath, musicLib);
                if (!result)
                {
                    ErrorCode errcode = PCCD.Disc.Tracks.GetLastError();
                    string message = MnResource.GetString("VErr_" + errcode);
                    string title = GetDialogTile("VErr_" + errcode);
                    // Returning here skips the debug trace below, so failures while ripping is
                    // already in progress leave no debug line.
                    if (title == null) return result;

                    MessageBoxDlg dlg = new MessageBoxDlg(title, message, GetDialogIcon(message), DialogResult.OK, "", DialogResult.OK, OKBTN);
                    dlg.ShowDialog();
                }
                // Debug.WriteLine is conditional on the DEBUG symbol, so this trace of the result
                // appears only in debug builds.
                System.Diagnostics.Debug.WriteLine("Rapping:" + result);
            }
            catch
            {
                ErrorLog.WriteErrorLog("Rippingに失敗しました。", this);
            }
            return result;
        }

        /// <summary>
        /// CD Ripping Cancel
        /// </summary>
        /// <returns></returns>
        public bool CDRipCancel()
        {
            bool result = false;
            if (this.PCCD == null || this.PCCD.Disc == null || this.PCCD.Disc.Tracks == null) return result;
            try
            {
                // The abort is requested through the same Tracks object that started the rip, and
                // a false result gets the usual dialog.
                result = PCCD.Disc.Tracks.AbortRipping();
                if (!result)
                {
                    ErrorCode errcode = PCCD.Disc.Tracks.GetLastError();
                    string message = MnResource.GetString("VErr_" + errcode);
                    string title = GetDialogTile("VErr_" + errcode);
                    if (title == null) return result;

                    MessageBoxDlg dlg = new MessageBoxDlg(title, message, GetDialogIcon(message), DialogResult.OK, "", DialogResult.OK, OKBTN);
                    dlg.ShowDialog();
                }
            }
            catch
            {
                ErrorLog.WriteErrorLog("Ripping  Cancelに失敗しました。", this);
            }
            return result;
        }

        /// <summary>
        /// CDDBからデータを取得してライブラリに登録
        /// </summary>
        /// <param name="mlib">指定ライブラリ</param>
        /// <returns></returns>
        public int CreateToDatabase(VirtualMusicLibrary mlib)
        {
            // Negative values mean failure. -1 is also what a missing drive or a thrown exception
            // leaves, so these cases cannot be told apart by the value alone.
            int result = -1;
            // Only the drive is checked here; any exception raised while reaching or calling the
            // disc falls into the catch and leaves -1.
            if (this.PCCD != null)
            {
                try
                {
                    result = PCCD.Disc.CreateToDatabase(mlib);
                    if (result < 0)
                    {
                        // The error comes from the Disc object rather than Tracks, because the
                        // database call is made on the disc.
                        ErrorCode errcode = PCCD.Disc.GetLastError();
                        string message = MnResource.GetString("VErr_" + errcode);
                        string title = GetDialogTile("VErr_" + errcode);
                        if (title == null) return result;
                        
                        MessageBoxDlg dlg = new MessageBoxDlg(title, message, GetDialogIcon(message), DialogResult.OK, "", DialogResult.OK, OKBTN);
                        dlg.ShowDialog();
                    }
                }
                catch
                {
                    ErrorLog.WriteErrorLog("Ripping  Cancelに失敗しました。", this);
                }
            }
            return result;
        }

        /// <summary>
        /// CDDBからデータを取得してライブラリに登録(アルバム1枚登録毎)
        /// </summary>
        /// <param name="mlib">指定ライブラリ</param>
        /// <returns></returns>
        public int[] CreateToDatabases(VirtualMusicLibrary mlib)
        {
            // An empty array is the failure value, the same one left by a missing drive or an
            // exception.
            int[] result = new int[0];
            if (this.PCCD != null)
            {
                try
                {
                    result = PCCD.Disc.CreateToDatabases(mlib);
                    // Any result with no entries counts as failure and triggers the error dialog.
                    if (result.Length <= 0)
                    {
                        ErrorCode errcode = PCCD.Disc.GetLastError();
                        string message = MnResource.GetString("VErr_" + errcode);
                        string title = GetDialogTile("VErr_" + errcode);
                        if (title == null) return result;

                        MessageBoxDlg dlg = new MessageBoxDlg(title, message, GetDialogIcon(message), DialogResult.OK, "", DialogResult.OK, OKBTN);
                        dlg.ShowDialog();
                    }
                }
                catch
                {
                    ErrorLog.WriteErrorLog("Ripping  Cancelに失敗しました。", this);
                }
            }
            return result;

        }

        /// <summary>
        /// CDDBからデータを取得してライブラリに登録(Disc指定)
        /// </summary>
        /// <param name="mlib">指定ライブラリ</param>
        /// <returns></returns>
        public int CreateToDatabaseSurely(VirtualMusicLibrary mlib)
        {
            int result = -1;
            if (this.PCCD != null)
            {
                try
                {

                    // Same flow as CreateToDatabase, a negative result meaning failure, but with
                    // the disc's CreateToDatabaseSurely call.
                    result = PCCD.Disc.CreateToDatabaseSurely(mlib);
                    if (result < 0)
                    {
                        ErrorCode errcode = PCCD.Disc.GetLastError();
                        string message = MnResource.GetString("VErr_" + errcode);
                        string title = GetDialogTile("VErr_" + errcode);
                        if (title == null) return result;

                        MessageBoxDlg dlg = new MessageBoxDlg(title, message, GetDialogIcon(message), DialogResult.OK, "", DialogResult.OK, OKBTN);
                        dlg.ShowDialog();
                    }
                }
                catch
                {
                    ErrorLog.WriteErrorLog("Ripping  Cancelに失敗しました。", this);
                }
            }
            return result;
        }






        #endregion

        /// <summary>
        /// codec種別から表示用文字列を返却
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetCodecString(uint type)
        {
            // Builds a display label from a packed codec value.
            string codecStr;
            // The high 16 bits hold a codec option and the low 16 bits hold the Codec value. For
            // type 0x00010012, shifting right by 0x10 gives option 1, and the mask gives 0x12,
            // which is 18.
            int maskcodecoption = (int)((type & 0xffff0000) >> 0x00000010);
            int maskcodec = (int)(type & 0x0000ffff);

            switch ((Codec)maskcodec)
            {
                case Codec.ATRAC3:  //Virtual_SDK_Interface.h　id = 16
                    codecStr = "ATRAC3(OpenMG)";
                    break;
                case Codec.ATRAC3plus:  //Virtual_SDK_Interface.h　id = 18
                    // Only option 1 yields the OpenMG ATRAC3plus label; any other option falls
                    // back to "DEF", as do None and every unlisted codec.
                    if (maskcodecoption == 1)
                    {
                        codecStr = "ATRAC3Plus(OpenMG)";
                    }
                    else
                    {
                        codecStr = "DEF";
                    }
                    break;
                case Codec.MPEG1L3: //Virtual_SDK_Interface.h　id = 8
                    codecStr = "MP3";
                    break;
                case Codec.WMF:   //Virtual_SDK_Interface.h　id = 14
                    codecStr = "WMT(WMA)";
                    break;
                case Codec.PCM: //Virtual_SDK_Interface.h　id = 1
                    codecStr = "PCM(WAVE)";
                    break;
                case Codec.None:   //Virtual_SDK_Interface.h　id = 0
                    codecStr = "DEF";
                    break;
                default:
                    codecStr = "DEF";
                    break;
            }

            return codecStr;
        }

        /// <summary>
        /// ダイアログ・タイトルを返却
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private string GetDialogTile(string message)
        {
            // Keys with no matching case keep the warning title, so an unknown code still gets a
            // dialog.
            string title = WARNINGTITLE;

            // Keys are exact, case-sensitive strings of the "VErr_" form the callers build.
            switch (message)
            {
                case "VErr_Aborted":
                    title = MESSAGETITLE;
                    break;
                case "VErr_ConvertError":
                    title = ERRORTITLE;	//変換エラー
                    break;
                case "VErr_DiskFull":
                    title = WARNINGTITLE;	//残容量不足
                    break;
                case "VErr_AlbumMaxOver":
                    title = WARNINGTITLE;	//最大Album数オーバー
                    break;
                case "VErr_AlreadyExist":
                    title = WARNINGTITLE;	//DB内容変更指示に対して、
                    //指定特定の情報が見つからなかった。
                    break;
                case "VErr_ASXError":
                    title = ERRORTITLE;	//ASX生成エラー
                    break;
                case "VErr_CDDBError":
                    title = ERRORTITLE;	//CDDBエラー
                    break;
                case "VErr_DatabaseError":
                    title = ERRORTITLE;	//DBアクセスエラー
                    break;
                case "VErr_Failed":
                    title = ERRORTITLE;	//内部エラー
                    break;
                case "VErr_FileNoExist":
                    title = ERRORTITLE;	//入力ファイルなし
                    break;
                case "VErr_GenericError":
                    title = ERRORTITLE;	//指定できないエラー
                    break;
                case "VErr_InvalidArg":
                    title = ERRORTITLE;	//パラメータエラー
                    break;
                case "VErr_InvalidFunc":
                    title = WARNINGTITLE;	//Disc,有効Track未指定での実行
                    break;
                case "VErr_MaxOver":
                    title = WARNINGTITLE;	//最大値オーバー（種類は無視）
                    break;
                case "VErr_NoDisc":
                    title = WARNINGTITLE;	//Disc情報なし
                    break;
                case "VErr_NoError":
                    // A failure that reports NoError still produces a dialog, titled as a plain
                    // message.
                    title = MESSAGETITLE;
                    break;
                case "VErr_NotSupported":
                    title = ERRORTITLE;	//指定できない
                    break;
                case "VErr_NowPlaying":
                    title = WARNINGTITLE;	//再生中
                    break;
                case "VErr_NowReading":
                    title = WARNINGTITLE;	//データ読込み中
                    break;
                case "VErr_NowRipping":
                    //読み込み中なのでダイアログ出さない
                    title = null;	//Ripping処理実行中
                    break;
                case "VErr_OpenMGError":
                    title = ERRORTITLE;	//OpenMG処理エラー
                    break;
                case "VErr_PassLimitOver":
                    title = ERRORTITLE;	//期領域を超えた動作指定
                    break;
                case "VErr_ProfileMaxOver":
                    title = WARNINGTITLE;	//最大データ保持数
                    break;
                case "VErr_StationMaxOver":
                    title = WARNINGTITLE;	//最大Station数オーバー
                    break;
                case "VErr_TrackMaxOver":
                    title = WARNINGTITLE;	//最大Track数オーバー
                    break;
                case "VErr_WMFError":
                    title = ERRORTITLE;	//Windowsメディアフレームワーク内部
                    break;
            }
            return title;
        }


        /// <summary>
        /// ダイアログ・アイコン文字列を返却
        /// </summary>
        /// <param name="icon"></param>
        /// <returns></returns>
        private string GetDialogIcon(string icon)
        {
            // Returns a one-letter code: "I" for informational keys, "E" for errors, and "W" for
            // warnings and anything unlisted. The grouping matches GetDialogTile, except that
            // VErr_NowRipping maps to "W" instead of being suppressed.
            string img = "W";

            // Only exact matches of these "VErr_" key strings change the result; any other text,
            // including a localized message, returns "W".
            switch (icon)
            {
                case "VErr_Aborted":
                    img = "I";
                    break;
                case "VErr_ConvertError":
                    img = "E";	//変換エラー
                    break;
                case "VErr_DiskFull":
                    img = "W";	//残容量不足
                    break;
                case "VErr_AlbumMaxOver":
                    img = "W";	//最大Album数オーバー
                    break;
                case "VErr_AlreadyExist":
                    img = "W";	//DB内容変更指示に対して、
                    //指定特定の情報が見つからなかった。
                    break;
                case "VErr_ASXError":
                    img = "E";	//ASX生成エラー
                    break;
                case "VErr_CDDBError":
                    img = "E";	//CDDBエラー
                    break;
                case "VErr_DatabaseError":
                    img = "E";	//DBアクセスエラー
                    break;
                case "VErr_Failed":
                    img = "E";	//内部エラー
                    break;
                case "VErr_FileNoExist":
                    img = "E";	//入力ファイルなし
                    break;
                case "VErr_GenericError":
                    img = "E";	//指定できないエラー
                    break;
                case "VErr_InvalidArg":
                    img = "E";	//パラメータエラー
                    break;
                case "VErr_InvalidFunc":
                    img = "W";	//Disc,有効Track未指定での実行
                    break;
                case "VErr_MaxOver":
                    img = "W";	//最大値オーバー（種類は無視）
                    break;
                case "VErr_NoDisc":
                    img = "W";	//Disc情報なし
                    break;
                case "VErr_NoError":
                    img = "I";
                    break;
                case "VErr_NotSupported":
                    img = "E";	//指定できない
                    break;
                case "VErr_NowPlaying":
                    img = "W";	//再生中
                    break;
                case "VErr_NowReading":
                    img = "W";	//データ読込み中
                    break;
                case "VErr_NowRipping":
                    img = "W";	//Ripping処理実行中
                    break;
                case "VErr_OpenMGError":
                    img = "E";	//OpenMG処理エラー
                    break;
                case "VErr_PassLimitOver":
                    img = "E";	//期領域を超えた動作指定
                    break;
                case "VErr_ProfileMaxOver":
                    img = "W";	//最大データ保持数
                    break;
                case "VErr_StationMaxOver":
                    img = "W";	//最大Station数オーバー
                    break;
                case "VErr_TrackMaxOver":
                    img = "W";	//最大Track数オーバー
                    break;
                case "VErr_WMFError":
                    img = "E";	//Windowsメディアフレームワーク内部
                    break;
            }

            return img;
        }

    }//PCCDWrapper
}//namespace CDRip
