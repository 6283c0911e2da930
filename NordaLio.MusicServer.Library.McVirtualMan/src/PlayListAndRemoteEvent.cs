/*
 * PlayList wraps one normal, favorite or smart playlist record and mirrors its changes into the
 * generic media manager held in MediaMan. AcceptToGenricDB picks an add, modify, delete, keyword
 * or order helper by mode. It sets Error to GenericError when the helper returns false, or to
 * Failed when there is no manager. A list with no generic id is created first, and then its title,
 * order, keywords and smart search info are written. Smart lists read duration and child count
 * from the manager, and SmartCollection runs per-condition track queries that first copy play data
 * into local rows. RemoteEvent re-raises folder-change and update notices to remoting subscribers.
 */
using System;
using System.Data.Common;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
    /// <summary>
    /// このオブジェクトクラス
    /// <para>
    /// プレイリストを実装するクラス</para>
    /// <para>
    /// 通常、スマートプレイリスト、お気に入りプレイリストの３種類を実装する</para>
    /// </summary>
    public class PlayList : ObjectItem
    {
        /// <summary>
        /// Generic MediaManagerへのアクセスハンドル;
        /// </summary>
        private MCGSWRAPPERLib.MediaManager MediaMan;

        public static readonly string FAVORITE_NAME = "FAVORITE";

        /// <summary>
        /// このプレイリストクラスのスマート用検索件数
        /// </summary>
        public static readonly int SMART_COUNT = 30;

        /// <summary>
        /// These keyword strings are written to the manager object's keywords. SIMPLE is a prefix
        /// of SIMPLE,NEVERPLAYED, which lets ModifiedItemGeneric switch one for the other with a
        /// plain string Replace.
        /// </summary>
        public static readonly string AV_KEYWORD_FAVORITE = "FAVORITE";
        public static readonly string AV_KEYWORD_BASIC = "BASIC";
        public static readonly string AV_KEYWORD_SIMPLE = "SIMPLE";
        public static readonly string AV_KEYWORD_SIMPLE_NEVERPLAYED = "SIMPLE,NEVERPLAYED";
        /// <summary>
        /// プレイリストクラスのコンストラクタ
        /// <para>
        /// 通常生成は音楽データベースクラスが行う</para>
        /// <para>
        /// 直接インスタンスを生成しないこと</para>
        /// </summary>
        /// <param name="ppvMusicLib">このインスタンスを生成する音楽データベースのインスタンス</param>
        internal PlayList(VirtualMusicLibrary ppvMusicLib)
            : base(ppvMusicLib)
        {
            // Without a library the manager handle stays null. AcceptToGenricDB without a manager
            // argument then reports ErrorCode.Failed, and smart Duration and ChildCount return 0.
            if (MusicLib != null)
            {
                MediaMan = MusicLib.MediaMan;
            }
        }

        /// <summary>
        /// プロパティにNull値が設定されているかを調べます
        /// <para>
        /// プロパティにNull値を設定するには</para>
        /// <para>
        /// (<see cref="System.DateTime"/>クラスを除いた）値型ではゼロを、文字列型では空の文字列を、</para>
        /// <para>
        /// 参照型（<see cref="System.DateTime"/>を含む）ではNullを指定すること</para>
        /// </summary>
        /// <param name="property">対象とするプロパティ</param>
        /// <returns>Null値が設定されているか状態</returns>
        public override bool IsNull(Property property)
        {
            // Error is cleared on every call. Duration is never treated as null, so a list whose
            // duration is zero still counts as having one; every other property falls to the base
            // rule.
            Error = ErrorCode.NoError;

            if (property == Property.Duration)
            {
                return false;
            }

            return base.IsNull(property);
        }

        /// <summary>
        /// プレイリストの明細を取得するスレッドを開始させます
        /// <para>
        /// このメソッドの戻りの値がtrueの場合のみメッセージコールバックされます</para>
        /// <para>
        /// 非同期の獲得を２重に行わないために、取得中はfalseが返ってきます</para>
        /// </summary>
        /// <param name="sender">プロパティ取得処理を開始したオブジェクト</param>
        /// <returns>
        /// <c>true</c> : 開始完了
        /// <c>false</c> : 何らかの理由で開始できない
        /// </returns>
        public override bool GetAsyncChildItems(object sender)
        {
            // This guards against a second run. If a thread exists and is in any state other than
            // exactly Stopped or Aborted, such as Unstarted or Running, the call returns false and
            // leaves the stored sender untouched.
            if (AsyncProcThread != null && AsyncProcThread.ThreadState != System.Threading.ThreadState.Stopped
                && AsyncProcThread.ThreadState != System.Threading.ThreadState.Aborted) return false;

            // The sender is stored before the thread starts, so it is already set when AsyncProc
            // runs on the new thread.
            AsyncEventSendObject = sender;

            // A fresh thread object is created for every accepted call; a finished thread is never
            // restarted.
            AsyncProcThread = new System.Threading.Thread(AsyncProc);
            AsyncProcThread.Name = "AsyncProc Thread";
            AsyncProcThread.Start();
            return true;
        }

        /// <summary>
        /// チルドレンのコレクションを作る セットの読み込みはポリモーフィックに作成したインスタンスからおこなう
        /// </summary>
        /// <param name="collection">セットする前に読みだされたデータベースレコードのコレクション</param>
        /// <returns>コレクションに設定された自身のインスタンス</returns>
        protected override ObjectCollection CreateObjectCollection(McDatabase.DataItemCollection collection)
        {
            ObjectCollection tmpObjColl = null;

            // ObjectCollect is replaced on every call. Normal and favorite lists fill it from the
            // database rows passed in, typed by the record's class id. A smart list ignores those
            // rows and gets its collection from SetSmartCollection instead.
            ObjectCollect = new TrackCollection(MusicLib);
            if (ClassID != ObjectClass.SmartPlayList)
            {
                ((TrackCollection)ObjectCollect).Set(
                    (ObjectClass)ItemData.ObjectClassID, collection);
            }
            else
            {
                SetSmartCollection(ref ObjectCollect);
            }

            // The returned instance is the same one now held in ObjectCollect, so the caller and
            // the field share it.
            tmpObjColl = ObjectCollect;
            return tmpObjColl;
        }

        /// <summary>
        /// スマートプレイリストのクエリを実行し結果を返します
        /// </summary>
        /// <returns>クエリ結果のコレクションのインスタンス</returns>
        private McDatabase.DataItemCollection SmartCollection()
        {
            // The result holds the track rows for a smart list, chosen by SearchCondition.
            // Conditions that depend on play data first sync that data from the manager into local
            // rows and then query locally.
            McDatabase.DataItemCollection ret = null;
            McDatabase.DataItem aLink = null;
            McDatabase.DataItemCollection tmpDBColl = null;
            McDatabase.DataItemCollection retLinkColl = null;

            CollectCondition cond = SearchCondition.Condition;
            string param = SearchCondition.Param;
            int cnt, sh;
            int totalObjCount = 0;

            // This is the base filter. Every final result below is limited to rows with a file
            // path; only the intermediate NonListenSongs sync query leaves it out.
            McDatabase.Filter f = new McDatabase.Filter("Not IsNull( FilePath )");
            McDatabase.Filter f2;
            McDatabase.SortCondition s;
            int linkid;
            // isChanged records whether any synced row differed, so the table is written back at
            // most once per condition.
            bool isChanged = false;

            // Each condition builds its own filter and sort. A condition not listed here leaves
            // ret null and reaches the fallback after the switch.
            switch (cond)
            {
                // アーティスト検索
                case CollectCondition.Artist:
                    // param goes into a Like filter on Artist1. The result is ordered by disc
                    // name, then original track number, with no row limit.
                    f2 = new McDatabase.Filter(McDatabase.PropertyID.Artist1, McDatabase.FilterOp.Like, param);
                    f2 = f & f2;
                    s = new McDatabase.SortCondition
                    (
                        McDatabase.PropertyID.DiscName, true
                    );
                    s.Add(new McDatabase.SortCondition
                    (
                        McDatabase.PropertyID.OriginalTrackNo, true
                    ));
                    ret = MusicLib.GetCollectionDirect(f2, s);

                    break;
                // よく聴く曲
                case CollectCondition.BestListenSongs:
                    // All tracks are loaded first, so the rows changed during sync and the final
                    // query share one collection, tmpDBColl, which Update writes back.
                    MusicLib.Reading(ObjectClass.Track);
                    tmpDBColl = MusicLib.AllTracks.TrueCollection;

                    f2 = (McDatabase.Filter)"";
                    try
                    {
                        MediaMan.ResetObjectList();

                        // The manager search asks for music-track objects that have no refID and
                        // whose playingCount is not "0". It sorts on attribute 74 and sets the
                        // maximum count to SMART_COUNT (30).
                        string searchcond = "upnp:class derivedfrom \"object.item.audioItem.musicTrack.avMusicTrack\"";
                        searchcond = searchcond + " and @refID exists false and av:playingCount != \"0\"";
                        MediaMan.SetSortAttribute(-1, 0, true);
                        MediaMan.SetSortAttribute(74, 0, false);
                        MediaMan.SetMaxCount(SMART_COUNT);

                        // totalObjCount comes back through the out parameter. The loop then pulls
                        // exactly that many object ids from session sh.
                        sh = MediaMan.OpenSearchSession(0, 0, searchcond, out totalObjCount);
                        if (totalObjCount != 0)
                        {
                            for (cnt = 0; cnt < totalObjCount; ++cnt)
                            {
                                linkid = MediaMan.GetNextObjectId(sh);
                                int id3_play_count = MediaMan.GetAudioObjectPlayingCount(linkid);

                                f2 = new McDatabase.Filter(McDatabase.PropertyID.GenericID, McDatabase.FilterOp.Equal, linkid);

                                // Each manager id is looked up in the local table by GenericID. An
                                // id with no local row is skipped.
                                retLinkColl = tmpDBColl.GetConditionalCollection((string)f2, "");

                                if (retLinkColl.Count != 0)
                                {
                                    aLink = tmpDBColl.GetItemFromObjectID(retLinkColl[0].ObjectID);
                                    if (aLink != null)
                                    {
                                        // Example: the manager reports 7 plays for an id whose
                                        // local row holds 5, so PlayCount becomes 7 and isChanged
                                        // is set. Equal counts cause no write.
                                        if (aLink.PlayCount != id3_play_count)
                                        {
                                            aLink.PlayCount = id3_play_count;
                                            isChanged = true;
                                        }
                                    }
                                }
                            }
                            // Update runs once after the loop, and only when some row changed.
                            if (isChanged)
                            {
                                tmpDBColl.Update();
                            }
                        }
                        MediaMan.CloseSession(sh);
                        MediaMan.SetSortAttribute(-1, 0, true);
                    }
                    catch (COMException)
                    {
                    }

                    // A COMException during the sync is swallowed, and the local query below still
                    // runs on whatever counts are stored. The result is file-path rows with
                    // PlayCount above 0, ordered by PlayCount, then disc name, then track number,
                    // limited to SMART_COUNT rows.
                    f2 = new McDatabase.Filter(McDatabase.PropertyID.PlayCount, McDatabase.FilterOp.GreaterThan, 0);
                    s = new McDatabase.SortCondition
                    (
                        McDatabase.PropertyID.PlayCount, false
                    );
                    s.Add(new McDatabase.SortCondition
                    (
                        McDatabase.PropertyID.DiscName, true
                    ));
                    s.Add(new McDatabase.SortCondition
                    (
                        McDatabase.PropertyID.OriginalTrackNo, true
                    ));
                    f2 = f & f2;
                    ret = tmpDBColl.GetConditionalCollection
                    (
                        (string)f2, (string)s, SMART_COUNT
                    );

                    break;
                // ジャンル
                case CollectCondition.Genre:
                    // Genre works like Artist. It applies a Like filter on Genre with param,
                    // orders by disc and track, and has no row limit.
                    f2 = new McDatabase.Filter(McDatabase.PropertyID.Genre, McDatabase.FilterOp.Like, param);
                    s = new McDatabase.SortCondition
                    (
                        McDatabase.PropertyID.DiscName, true
                    );
                    s.Add(new McDatabase.SortCondition
                    (
                        McDatabase.PropertyID.OriginalTrackNo, true
                    ));
                    f2 = f & f2;
                    ret = MusicLib.GetCollectionDirect(f2, s);

                    break;
                // 最近聴いていない曲
                case CollectCondition.NonListenSongs:
                    f2 = (McDatabase.Filter)"";
                    MediaMan.ResetObjectList();

                    // The rows to sync are local rows with PlayCount 0 and a GenericID; the
                    // file-path filter is not applied at this step.
                    f2 = new McDatabase.Filter(McDatabase.PropertyID.PlayCount, McDatabase.FilterOp.Equal, 0);
                    f2 = f2 & new McDatabase.Filter("Not IsNull( GenericID )");
                    tmpDBColl =
                            MusicLib.GetCollectionDirect(f2, (McDatabase.SortCondition)null);

                    cnt = tmpDBColl.Count;
                    if (cnt != 0)
                    {
                        for (int lp = 0; lp < cnt; ++lp)
                        {
                            aLink = tmpDBColl[lp];

                            try
                            {
                                // A manager count of 0 leaves the row as it is. A nonzero count is
                                // copied in, which drops that track from the zero-play result
                                // below. A COMException for one track skips only that track.
                                int id3_play_count =
                                        MediaMan.GetAudioObjectPlayingCount(aLink.GenericID);
                                if (id3_play_count != 0)
                                {
                                    if (aLink.PlayCount != id3_play_count)
                                    {
                                        aLink.PlayCount = id3_play_count;
                                        isChanged = true;
                                    }
                                }
                            }
                            catch (COMException)
                            {
                            }
                        }
                        if (isChanged)
                        {
                            tmpDBColl.Update();
                        }
                    }

                    // The final result is file-path rows whose PlayCount is still 0, ordered by
                    // disc and track, with no row limit.
                    f2 = new McDatabase.Filter(McDatabase.PropertyID.PlayCount, McDatabase.FilterOp.Equal, 0);
                    s = new McDatabase.SortCondition
                    (
                        McDatabase.PropertyID.DiscName, true
                    );
                    s.Add(new McDatabase.SortCondition
                    (
                        McDatabase.PropertyID.OriginalTrackNo, true
                    ));
                    f2 = f & f2;
                    ret = MusicLib.GetCollectionDirect(f2, s);

                    break;
                // 最近聴いた曲
                case CollectCondition.RecentlyListenSongs:
                    // This follows the same sync as BestListenSongs, but the search sorts on
                    // attribute 75, and each matched row also gets its last-play time copied.
                    MusicLib.Reading(ObjectClass.Track);
                    tmpDBColl = MusicLib.AllTracks.TrueCollection;

                    f2 = (McDatabase.Filter)"";
                    try
                    {
                        MediaMan.ResetObjectList();

                        string searchcond = "upnp:class derivedfrom \"object.item.audioItem.musicTrack.avMusicTrack\"";
                        searchcond = searchcond + " and @refID exists false and av:playingCount != \"0\"";
                        MediaMan.SetSortAttribute(-1, 0, true);
                        MediaMan.SetSortAttribute(75, 0, false);
                        MediaMan.SetMaxCount(SMART_COUNT);

                        sh = MediaMan.OpenSearchSession(0, 0, searchcond, out totalObjCount);
                        if (totalObjCount != 0)
                        {
                            for (cnt = 0; cnt < totalObjCount; ++cnt)
                            {
                                linkid = MediaMan.GetNextObjectId(sh);
                                int id3_play_count = MediaMan.GetAudioObjectPlayingCount(linkid);
                                string id3_last_play_date =
                                            MediaMan.GetAudioObjectLastPlayDateTime(linkid);

                                f2 = new McDatabase.Filter(McDatabase.PropertyID.GenericID, McDatabase.FilterOp.Equal, linkid);

                                retLinkColl = tmpDBColl.GetConditionalCollection((string)f2, "");

                                if (retLinkColl.Count != 0)
                                {
                                    aLink = tmpDBColl.GetItemFromObjectID(retLinkColl[0].ObjectID);
                                    if (aLink != null)
                                    {
                                        if (aLink.PlayCount != id3_play_count)
                                        {
                                            aLink.PlayCount = id3_play_count;
                                            isChanged = true;
                                        }

                                        // An empty date string leaves LastPlayDate unchanged.
                                        // Otherwise the string is parsed and converted to UTC,
                                        // then written when the local value is null or differs.
                                        if (!id3_last_play_date.Equals(""))
                                        {
                                            DateTime dt = DateTime.Parse(id3_last_play_date);
                                            dt = dt.ToUniversalTime();
                                            if (aLink.IsNull(McDatabase.PropertyID.LastPlayDate))
                                            {
                                                aLink.LastPlayDate = dt;
                                                isChanged = true;
                                            }
                                            else if (!aLink.LastPlayDate.Equals(dt))
                                            {
                                                aLink.LastPlayDate = dt;
                                                isChanged = true;
                                            }
                                        }
                                    }
                                }
                            }
                            if (isChanged)
                            {
                                tmpDBColl.Update();
                            }
                        }

                        MediaMan.CloseSession(sh);
                        MediaMan.SetSortAttribute(-1, 0, true);
                    }
                    catch (COMException)
                    {
                    }

                    // The final result is file-path rows that have a LastPlayDate, ordered by it
                    // and limited to SMART_COUNT rows. It is queried from tmpDBColl rather than
                    // through MusicLib.
                    f2 = new McDatabase.Filter("Not IsNull( LastPlayDate )");
                    f2 = f & f2;
                    s = new McDatabase.SortCondition
                                (
                                    McDatabase.PropertyID.LastPlayDate, false
                                );
                    ret = tmpDBColl.GetConditionalCollection
                                (
                                    (string)f2, (string)s, SMART_COUNT
                                );

                    break;
                // 文字
                case CollectCondition.Text:
                    // param is matched against title, disc name, artist and genre, and a row that
                    // matches any one of the four passes. For example, a track whose genre alone
                    // matches is returned. The file-path filter is ANDed over the whole OR group.
                    f2 = new McDatabase.Filter(McDatabase.PropertyID.Title1, McDatabase.FilterOp.Like, param);
                    f2 |= new McDatabase.Filter(McDatabase.PropertyID.DiscName, McDatabase.FilterOp.Like, param);
                    f2 |= new McDatabase.Filter(McDatabase.PropertyID.Artist1, McDatabase.FilterOp.Like, param);
                    f2 |= new McDatabase.Filter(McDatabase.PropertyID.Genre, McDatabase.FilterOp.Like, param);
                    f2 = f & f2;
                    s = new McDatabase.SortCondition
                    (
                        McDatabase.PropertyID.DiscName, true
                    );
                    s.Add(new McDatabase.SortCondition
                    (
                        McDatabase.PropertyID.OriginalTrackNo, true
                    ));
                    ret = MusicLib.GetCollectionDirect(f2, s);

                    break;
                // 最近追加した曲
                case CollectCondition.WhatsNewSongs:
                    // WhatsNewSongs uses only the file-path filter. It orders by CreateDate, then
                    // OriginalTrackNo, both with the false flag, and is limited to SMART_COUNT
                    // rows.
                    s = new McDatabase.SortCondition
                    (
                        McDatabase.PropertyID.CreateDate, false
                    );
                    s.Add(new McDatabase.SortCondition
                    (
                        McDatabase.PropertyID.OriginalTrackNo, false
                    ));
                    ret = MusicLib.GetCollectionDirect(f, s, SMART_COUNT);
                    break;
            }

            // When no case matched, or a case produced null, a query on ObjectID equal to 0 is run
            // instead of returning null from the switch.
            if (ret == null)
            {
                // 条件なし
                f2 = new McDatabase.Filter(McDatabase.PropertyID.ObjectID, McDatabase.FilterOp.Equal, 0);
                ret = MusicLib.GetCollectionDirect(f2, (McDatabase.SortCondition)null);
            }

            return ret;
        }

        /// <summary>
        /// スマートプレイリストのコレクションを作る
        /// </summary>
        /// <param name="objCollection">作成したコレクションのインスタンス</param>
        private void SetSmartCollection(ref ObjectCollection objCollection)
        {
            CollectCondition cond = SearchCondition.Condition;
            string param = SearchCondition.Param;
            
            // The caller's collection is replaced with a SimpleTrackCollection set from this
            // record's class id and object id. Membership is therefore resolved from the record
            // itself, not from rows passed in.
            objCollection = new SimpleTrackCollection(MusicLib);
            ((SimpleTrackCollection)objCollection).Set((ObjectClass)ItemData.ObjectClassID, ItemData.ObjectID);
        }

        /// <summary>
        /// Accept(GenericAcceptMode type, object param)
        /// <para>
        /// ProfileManPluginのAcceptメソッドから呼ばれる</para>
        /// <para></para>
        /// <para>
        /// 変更要求を受け付け</para>
        /// <para>
        /// Generic DBに反映を行います アイテム追加の場合はアイテムの属性情報を調整するだけ、</para>
        /// <para>
        /// インデクスはマジック側で追加されるので操作しない。</para>
        /// </summary>
        /// <param name="mode">モード</param>
        /// <param name="param">付加情報</param>
        /// <returns>非同期にコンポジションオブジェクトの明細を取得できるならtrueを返す</returns>
        internal bool AcceptToGenricDB(GenericAcceptMode mode, object param)
        {
            bool ret = false;

            Error = ErrorCode.NoError;

            if (MediaMan != null)
            {
                for (int i = 0; i < 1; i++)
                {
                    // param must be a string for Added, Modified and the three keyword modes, and
                    // an int for SetPlaylistOrder, because the casts are not guarded. The keyword
                    // modes pass 1 to append, -1 to remove and 0 to rebuild the keywords.
                    switch (mode)
                    {
                        case GenericAcceptMode.Added:
                            ret = AddItemGenric((string)param);
                            break;

                        case GenericAcceptMode.Modified:
                            ret = ModifiedItemGeneric((string)param);
                            break;

                        case GenericAcceptMode.Deleted:
                            ret = DeleteItemGeneric();
                            break;

                        case GenericAcceptMode.AddKeyword:
                            ret = SetKeywordGeneric((string)param, 1);
                            break;

                        case GenericAcceptMode.RemoveKeyword:
                            ret = SetKeywordGeneric((string)param, -1);
                            break;

                        case GenericAcceptMode.CompleteKeyword:
                            ret = SetKeywordGeneric((string)param, 0);
                            break;

                        case GenericAcceptMode.SetPlaylistOrder:
                            ret = SetPlaylistOrderGeneric((int)param);
                            break;

                        // Playlist-level modes and any unknown mode do nothing and leave ret
                        // false, so they end with Error set to GenericError.
                        case GenericAcceptMode.AddPlayList:
                        case GenericAcceptMode.AddPlayListContinue:
                        case GenericAcceptMode.RemovePlayList:
                        case GenericAcceptMode.ModifiedPlayList:
                        default:
                            break;
                    }
                    if (ret == true) break;  // break out of for loop
                }

                if (ret == false)
                {
                    this.Error = ErrorCode.GenericError;
                }
            }
            else
            {
                this.Error = ErrorCode.Failed;
            }

            return ret;
        }

        /// <summary>
        /// AcceptToGenericDB() Overload
        /// <para>
        /// SetMagicInfoFavorite用</para>
        /// </summary>
        /// <param name="mediaman">MediaManager</param>
        /// <param name="mode">モード</param>
        /// <param name="param">付加情報</param>
        /// <returns>非同期にコンポジションオブジェクトの明細を取得できるならtrueを返す</returns>
        internal bool AcceptToGenricDB(MCGSWRAPPERLib.MediaManager mediaman, GenericAcceptMode mode, object param)
        {
            bool ret = false;

            Error = ErrorCode.NoError;

            // The supplied manager replaces the field only for this call. It is cleared at the
            // end, so afterwards this instance holds no manager even if the constructor set one,
            // and smart Duration and ChildCount then return 0.
            MediaMan = mediaman;

            if (MediaMan != null)
            {
                for (int i = 0; i < 1; i++) {
                    switch (mode) {
                        case GenericAcceptMode.Added:
                            ret = AddItemGenric((string)param);
                            break;

                        case GenericAcceptMode.Modified:
                            ret = ModifiedItemGeneric((string)param);
                            break;

                        case GenericAcceptMode.Deleted:
                            ret = DeleteItemGeneric();
                            break;

                        case GenericAcceptMode.AddKeyword:
                            ret = SetKeywordGeneric((string)param, 1);
                            break;

                        case GenericAcceptMode.RemoveKeyword:
                            ret = SetKeywordGeneric((string)param, -1);
                            break;

                        case GenericAcceptMode.CompleteKeyword:
                            ret = SetKeywordGeneric((string)param, 0);
                            break;

                        case GenericAcceptMode.SetPlaylistOrder:
                            ret = SetPlaylistOrderGeneric((int)param);
                            break;

                        case GenericAcceptMode.AddPlayList:
                        case GenericAcceptMode.AddPlayListContinue:
                        case GenericAcceptMode.RemovePlayList:
                        case GenericAcceptMode.ModifiedPlayList:
                        default:
                            break;
                    }
                    if (ret == true) break;   // break out of for loop
                }

                if (ret == false) {
                    this.Error = ErrorCode.GenericError;
                }
            }
            else
            {
                this.Error = ErrorCode.Failed;
            }

            MediaMan = null;
            return ret;
        }

        /// <summary>
        /// アイテムをGenericDBに登録する
        /// <para>
        /// アイテムの名称の設定</para>
        /// <para>
        /// アイテムの検索条件の設定</para>
        /// </summary>
        /// <param name="profileInfo">プロファイル文字列</param>
        /// <returns></returns>
        private bool AddItemGenric(string profileInfo)
        {
            bool ret = true;
            int genericID = 0;
            int loopCnt = 0;
            int oldid = 0;

            // When Title1 is null, nothing is created and true is returned.
            if (IsNull(Property.Title1) == false)
            {
                while(true)
                {
                    try
                    {
                        // The playlist is created under a temporary name equal to the attempt
                        // count, such as "0" or "1". ModifiedItemGeneric writes the real title
                        // afterwards.
                        MediaMan.CreatePlaylist(loopCnt.ToString(), false, out genericID);
                    }
                    catch(COMException exp)
                    {
                        if (VirtualServerControl.ConvertErrorCode(exp.ErrorCode) ==
                            ServerErrorCode.ERROR_PLAYLIST_ALREADY_EXISTS)
                        {
                            // On a name clash the next number is tried while the manager hands
                            // back no ID (it gives none on a clash) or a changed one; an unchanged
                            // ID ends the loop as a failure so it cannot spin forever.
                            loopCnt++;
                            if (genericID == 0 || oldid != genericID)
                            {
                                oldid = genericID;
                                continue;
                            }
                            ret = false;
                        }
                        else
                        {
                            // A COMException whose converted code is NOERROR counts as success,
                            // the same as no exception. Any other error fails the add.
                            if(VirtualServerControl.ConvertErrorCode(exp.ErrorCode) == ServerErrorCode.NOERROR)
                                break;

                            ret = false;
                        }
                    }
                    break;
                }

                // The new id is stored before ModifiedItemGeneric runs, so that method sees the id
                // and updates the object instead of calling back into AddItemGenric.
                if (ret == true)
                {
                    // テーブルにジェネリックキーを登録
                    GenericID = genericID;
                    // 設定値をマジックに設定
                    ret = ModifiedItemGeneric(profileInfo);
                }
            }

            return ret;
        }

        /// <summary>
        /// プロパティをマジックに設定する
        /// </summary>
        /// <param name="profileInfo"></param>
        /// <returns></returns>
        private bool ModifiedItemGeneric(string profileInfo)
        {
            bool ret = true;

            // Only COMException is caught here. profileInfo must be non-null, because it is
            // compared with Equals.
            try
            {
                // GenericDBに登録されていないプレイリストなら登録
                if (IsNull(Property.GenericID) == true)
                {
                    // A list without a generic id is created instead; AddItemGenric calls back
                    // into this method once the id is stored.
                    ret = this.AddItemGenric(profileInfo);
                    return ret;
                }
                int genericID = GenericID;

                // An empty title is not sent, so the manager keeps its current title.
                if (!Title1.Equals(""))
                {
                    MediaMan.SetObjectTitle(genericID, Title1);
                }
                // Order is sent only for a list with a parent, that is, when ParentID is not -1.
                if (ParentID != -1)
                {
                    MediaMan.SetAudioObjectOrderOfPlaylist(genericID, Order);
                } 

                string keywords = "";
                // The base keyword depends on the class: BASIC for normal lists, FAVORITE for
                // favorite lists, and SIMPLE or SIMPLE,NEVERPLAYED for smart lists. Any other
                // class starts from an empty string.
                switch (ClassID)
                {
                    case ObjectClass.NormalPlayList:            // 通常プレイリスト
                        keywords = AV_KEYWORD_BASIC;
                        break;
                    case ObjectClass.FavoritePlayList:          // Magicav専用のお気に入りプレイリスト
                        keywords = AV_KEYWORD_FAVORITE;
                        break;
                    case ObjectClass.SmartPlayList:             // スマートプレイリスト
                        CollectCondition cond = SearchCondition.Condition;
                        if (cond == CollectCondition.NonListenSongs)
                        {
                            keywords = AV_KEYWORD_SIMPLE_NEVERPLAYED;
                        }
                        else
                        {
                            keywords = AV_KEYWORD_SIMPLE;
                        }
                        break;
                }

                // プレイリスト登録時に付加文字があった場合、
                // 単純に上書きする
                if (!profileInfo.Equals(""))
                {
                    // Example: a normal list with profileInfo P1 is written as BASIC,P1, replacing
                    // whatever keywords the object held.
                    keywords = keywords + "," + profileInfo;
                    MediaMan.SetObjectKeywords(genericID, keywords);
                }
                else
                {
                    // With no profile info, existing keywords are kept. An empty keyword set is
                    // filled with the base keyword. A smart list has its SIMPLE marker switched to
                    // match its condition. A normal or favorite list that already has keywords
                    // gets no keyword write.
                    string oldKeyWords = MediaMan.GetObjectKeywords(genericID);
                    if (oldKeyWords.Equals(""))
                    {
                        MediaMan.SetObjectKeywords(genericID, keywords);
                    }
                    else if (ClassID == ObjectClass.SmartPlayList)
                    {
                        CollectCondition searchcond = SearchCondition.Condition;
                        if (searchcond == CollectCondition.NonListenSongs)
                        {
                            if (oldKeyWords.IndexOf(AV_KEYWORD_SIMPLE_NEVERPLAYED) == -1)
                            {
                                // Example: old keywords SIMPLE,P1 become SIMPLE,NEVERPLAYED,P1
                                // when the condition is NonListenSongs.
                                keywords = oldKeyWords.Replace(AV_KEYWORD_SIMPLE, AV_KEYWORD_SIMPLE_NEVERPLAYED);
                                MediaMan.SetObjectKeywords(genericID, keywords);
                            }
                            else
                            {
                                keywords = oldKeyWords.Replace(AV_KEYWORD_SIMPLE_NEVERPLAYED, AV_KEYWORD_SIMPLE_NEVERPLAYED);
                                MediaMan.SetObjectKeywords(genericID, keywords);
                            }
                        }
                        else
                        {
                            if (oldKeyWords.IndexOf(AV_KEYWORD_SIMPLE_NEVERPLAYED) != -1)
                            {
                                // Example: SIMPLE,NEVERPLAYED,P1 becomes SIMPLE,P1 when the
                                // condition is anything other than NonListenSongs.
                                keywords = oldKeyWords.Replace(AV_KEYWORD_SIMPLE_NEVERPLAYED, AV_KEYWORD_SIMPLE);
                                MediaMan.SetObjectKeywords(genericID, keywords);
                            }
                            else
                            {
                                keywords = oldKeyWords.Replace(AV_KEYWORD_SIMPLE, AV_KEYWORD_SIMPLE);
                                MediaMan.SetObjectKeywords(genericID, keywords);
                            }
                        }
                    }
                }
                // UpdateObject commits the title, order and keyword changes; the smart search info
                // below is sent after this commit.
                MediaMan.UpdateObject(genericID);

                // Each smart condition maps to its own numeric code for SetSimplePlaylistInfo.
                // Only Genre and Text pass the search param; the others pass an empty string. A
                // smart list with a null SearchCondition skips this step.
                if (ClassID == ObjectClass.SmartPlayList && !IsNull(Property.SearchCondition))
                {
                    CollectCondition cond = SearchCondition.Condition;
                    string condparam = SearchCondition.Param;
                    switch (cond)
                    {
                        // よく聴く曲
                        case CollectCondition.BestListenSongs:
                            MediaMan.SetSimplePlaylistInfo(genericID, 1, "");
                            break;
                        // ジャンル
                        case CollectCondition.Genre:
                            MediaMan.SetSimplePlaylistInfo(genericID, 0, condparam);
                            break;
                        // 最近聴いていない曲
                        case CollectCondition.NonListenSongs:
                            MediaMan.SetSimplePlaylistInfo(genericID, 4, "");
                            break;
                        // 最近聴いた曲
                        case CollectCondition.RecentlyListenSongs:
                            MediaMan.SetSimplePlaylistInfo(genericID, 2, "");
                            break;
                        // 文字
                        case CollectCondition.Text:
                            MediaMan.SetSimplePlaylistInfo(genericID, 5, condparam);
                            break;
                        // 最近追加した曲
                        case CollectCondition.WhatsNewSongs:
                            MediaMan.SetSimplePlaylistInfo(genericID, 3, "");
                            break;
                    }
                }
            }
            catch (COMException)
            {
                // Any COMException returns false. Manager calls made before the failure are not
                // undone.
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// GenericDB上から削除を行います
        /// </summary>
        /// <returns>正常ならばtrue：失敗ならばfalse</returns>
        private bool DeleteItemGeneric()
        {
            bool ret = true;

            try
            {
                // スマートプレイリストの場合は、最初に検索条件を消去する
                if (ClassID == ObjectClass.SmartPlayList)
                    MediaMan.SetSimplePlaylistInfo(GenericID, 1, "");

                // RemoveObject gets the stored GenericID and the value 2. A COMException from
                // either call returns false.
                MediaMan.RemoveObject(GenericID, 2);
            }
            catch (COMException)
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// マジックavのキーワードを設定します
        /// </summary>
        /// <param name="profileinfo">引数文字列</param>
        /// <param name="param">int型の引数(0：登録のみ/1：追加/-1：削除)</param>
        /// <returns>正常ならばtrue：失敗ならばfalse</returns>
        private bool SetKeywordGeneric(string profileinfo, int param)
        {
            bool ret = true;
            try
            {
                // A list without a generic id is left alone, and the method still returns true.
                if (IsNull(Property.GenericID) != true)
                {
                    string keywords = "";
                    // Mode 0 rebuilds from the class keyword and discards the existing keywords. A
                    // favorite list with profile P1 becomes FAVORITE,P1, and with an empty profile
                    // it becomes just FAVORITE. profileinfo must be non-null in this mode.
                    if (param == 0)
                    {
                        switch (ClassID)
                        {
                            case ObjectClass.NormalPlayList:            // 通常プレイリスト
                                keywords = AV_KEYWORD_BASIC;
                                break;
                            case ObjectClass.FavoritePlayList:          // Magicav専用のお気に入りプレイリスト
                                keywords = AV_KEYWORD_FAVORITE;
                                break;
                            case ObjectClass.SmartPlayList:             // スマートプレイリスト
                                CollectCondition cond = SearchCondition.Condition;
                                if (cond == CollectCondition.NonListenSongs)
                                {
                                    keywords = AV_KEYWORD_SIMPLE_NEVERPLAYED;
                                }
                                else
                                {
                                    keywords = AV_KEYWORD_SIMPLE;
                                }
                                break;
                        }
                        // プレイリスト登録時に付加文字があった場合、
                        // 単純に上書きする
                        if (!profileinfo.Equals(""))
                        {
                            keywords = keywords + "," + profileinfo;
                        }
                    }
                    else if (param == 1)
                    {
                        // Mode 1 appends: current keywords BASIC,P1 plus P2 give BASIC,P1,P2. A
                        // null or empty profile writes the keywords back unchanged.
                        keywords = MediaMan.GetObjectKeywords(GenericID);
                        // プレイリスト更新時に付加文字があった場合、
                        // 現在の文字列の最後に追加する
                        if (profileinfo != null && !profileinfo.Equals(""))
                        {
                            keywords = keywords + "," + profileinfo;
                        }
                    }
                    else
                    {
                        // Any other value removes. Every occurrence of a comma followed by the
                        // profile is deleted, so BASIC,P1,P2 minus P2 gives BASIC,P1. profileinfo
                        // must be non-null here.
                        keywords = MediaMan.GetObjectKeywords(GenericID);
                        // プレイリスト更新時に付加文字があった場合、
                        // 現在のプロファイルの文字列を消去する
                        if (!profileinfo.Equals(""))
                        {
                            string replace = keywords.Replace("," + profileinfo, "");
                            keywords = replace;
                        }
                    }

                    // The keywords are written and committed in every mode, even when they did not
                    // change.
                    MediaMan.SetObjectKeywords(GenericID, keywords);
                    MediaMan.UpdateObject(GenericID);
                }
            }
            catch (COMException)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// プレイリスト中のオーダーを設定します
        /// </summary>
        /// <param name="order">int型の引数（プレイリスト中のオーダー）</param>
        /// <returns>正常ならばtrue：失敗ならばfalse</returns>
        private bool SetPlaylistOrderGeneric(int order)
        {
            bool ret = true;
            try 
            {
                // Without a generic id, nothing is sent and true is returned. Otherwise the order
                // is set and committed, and a COMException returns false.
                if (IsNull(Property.GenericID) != true)
                {
                    MediaMan.SetAudioObjectOrderOfPlaylist(this.GenericID, order);
                    MediaMan.UpdateObject(this.GenericID);
                }
            }
            catch (COMException)
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// プレイリストの名前の取得と設定を行います
        /// </summary>
        public override string Title1
        {
            get
            {
                return base.Title1;
            }

            set
            {
                base.Title1 = value;
            }
        }

        /// <summary>
        /// プレイリストの付加情報（サブタイトル）の取得と設定を行います
        /// <para>
        ///       ※現在は常に空文字列を返し、設定は無視します</para>
        /// </summary>
        public override string Title2
        {
            get
            {
                return "";
            }

            set
            {
            }
        }

        /// <summary>
        /// プレイリストの再生時間（秒）を返す
        /// </summary>
        public override int Duration
        {
            get
            {
                int value = 0;
                // Smart lists ask the manager for attribute 45 as a string, and other lists use
                // the stored TotalDuration. A null manager, or any exception such as non-numeric
                // text, leaves 0.
                if (ClassID == ObjectClass.SmartPlayList)
                {
                    if (MediaMan != null)
                    {
                        try
                        {
                            MediaMan.ResetObjectList();
                            string ret = MediaMan.GetObjectAttributeValue(GenericID, 45);
                            value = Convert.ToInt32(ret);
                        }
                        catch (Exception) { }
                    }
                }
                else
                {
                    value = ItemData.TotalDuration;
                }

                // Both sources are divided by 1000 with integer division, so 185999 becomes 185.
                // The setter ignores its value.
                return value / 1000;
            }

            set
            {
            }
        }

        /// <summary>
        /// 検索条件
        /// <para>
        /// 条件は<see cref="CollectCondition"/>を参照</para>
        /// 検索条件と検索パラメータを設定
        /// </summary>
        public override SmartCondition SearchCondition
        {
            get
            {
                // A new SmartCondition is built from the stored string on every read, so changing
                // the returned object does not change the record.
                return new SmartCondition(ItemData.SearchCondition);
            }
            set
            {
                // Only smart lists accept a condition, and an empty string is ignored, so this
                // setter cannot clear an existing condition.
                if (ClassID == ObjectClass.SmartPlayList)
                {
                    string condstr = (string)value;
                    if (!condstr.Equals(""))
                    {
                        ItemData.SearchCondition = condstr;
                    }
                }
            }
        }

        /// <summary>
        /// GenericDB上のIDの取得と設定を行います
        /// <para>
        /// generic mediamanagerのオブジェクトIDを返す</para>
        /// </summary>
        public override int GenericID
        {
            get
            {
                return ItemData.GenericID;
            }
            set
            {
                ItemData.GenericID = value;
            }
        }

        /// <summary>
        /// カットされているかを判定する
        /// </summary>
        public override bool CutStatus
        {
            get
            {
                bool ret = false;

                // The check is made under ObjectClass.Profile, using this list's parent id and its
                // own object id.
                if (MusicLib.IsCutStatus(ObjectClass.Profile,ParentID,ObjectID))
                {
                    ret = true;
                }

                return ret;
            }
        }

        /// <summary>
        /// このオブジェクトの持つ子（トラック）の数を返します
        /// </summary>
        public override int ChildCount
        {
            get
            {
                int ret = 0;
                // Smart lists take the count from manager attribute 34. A null manager, or any
                // exception such as a non-numeric value, gives 0. Other lists use the base count.
                if (ClassID == ObjectClass.SmartPlayList)
                {
                    if (MediaMan != null)
                    {
                        try
                        {
                            MediaMan.ResetObjectList();
                            string value = MediaMan.GetObjectAttributeValue(GenericID, 34);
                            ret = Convert.ToInt32(value);
                        }
                        catch (Exception) { }
                    }
                }
                else
                {
                    ret = base.ChildCount;
                }
                return ret;
            }
        }
    }

    #region remoteevent

    /// <summary>
    /// RemoteEvent
    /// </summary>
    public class RemoteEvent : MarshalByRefObject
    {
        /// <summary>
        /// FolderChangeEvent プロファイル監視フォルダにフォルダの追加/削除があった時発生
        /// </summary>
        public event FolderChangeEventHandler FolderChangeEvent;

        /// <summary>
        /// UpdateEvent 監視フォルダに対応するプロファイル内で変更があった時発生
        /// </summary>
        public event UpdateEventHandler UpdateEvent;

        /// <summary>
        /// SendEvent MusicMan.Profile.Server.exeイベント呼び出し
        /// </summary>
        public void SendEvent(FolderChangeType type, string path)
        {
            // The event is raised on the caller's thread and only when something is subscribed;
            // the args are built even when nobody listens.
            FolderChangeEventArgs arg = new FolderChangeEventArgs(type, path);

            if (FolderChangeEvent != null)
            {
                FolderChangeEvent(this, arg);
            }
        }

        /// <summary>
        /// SendEvent2 MusicMan.Profile.Server.exeイベント呼び出し
        /// </summary>
        public void SendEvent2(UpdateType type, SuperviseFolderInfo[] folder)
        {
            // This works like SendEvent, but carries the update type and the folder array to
            // UpdateEvent subscribers.
            UpdateEventArgs arg = new UpdateEventArgs(type, folder);

            if (UpdateEvent != null)
            {
                UpdateEvent(this, arg);
            }
        }

        /// <summary>
        /// Override for ServiceProcess
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            // Returning null gives this remoting object an infinite lease, so it is not
            // disconnected when clients stop renewing it.
            return null;
        }

    }

    #endregion
}
