/*
 * Manages the library's disc entries (CD discs and import discs) on top of ObjectCollection. It
 * adds discs under a limit shared with playlists, deletes discs together with their child tracks,
 * and saves title edits while pushing the new title down to the disc's child tracks. It also
 * starts or aborts asynchronous track imports through the library's track collection, and OnImport
 * re-raises that collection's import events to this collection's own subscribers. The
 * GetImportDiscByTitle overloads and GetSequentialDiscInfo find discs titled exactly as a name or
 * as name(n), and choose an existing disc or the next free numbered name for imported tracks.
 * Results come back as return values plus the inherited Error code, which most public methods
 * reset to NoError before their own work.
 */
using System;
using System.IO;
using System.Data;
using System.Collections;
using System.ServiceProcess;
using NordaLio.MusicServer.Library.McDatabase;
using System.Text.RegularExpressions;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
    /// <summary>
    /// Items are Disc objects; CD discs and import discs share this collection and are told apart
    /// by their object class.
    /// </summary>
    public class DiscCollection : ObjectCollection
    {
        /// <summary>
        /// 非同期読込者追加可能性イベント
        /// </summary>
        public event ImportEventHandler ImportEvent
        {
            // A handler already in the invocation list is ignored, so subscribing the same
            // delegate twice still gives one call per import event; two delegates compare equal
            // when they have the same target and method.
            add
            {
                //内部のハンドラが呼ばれてしまうので
                //登録済みならば追加しない
                if (this.PImportEvent != null)
                {
                    Delegate[] objDelegateArray = this.PImportEvent.GetInvocationList();
                    for (int i = 0; i < objDelegateArray.GetLength(0); i++)
                    {
                        if (objDelegateArray[i] == value)
                        {
                            return;
                        }
                    }
                }

                this.PImportEvent += value;
            }
            remove
            {
                this.PImportEvent -= value;
            }
        }

        /// <summary>
        /// Backing event for ImportEvent; only the accessors above add to it, and OnImport raises
        /// it.
        /// </summary>
        private event ImportEventHandler PImportEvent;

        //内部エンジンから受け取ったイベントを
        //クライアントへ発行する
        private void OnImport(object sender, ImportEventArgs args)
        {
            // The track collection's event is raised again with this DiscCollection as sender and
            // the original args; with no subscribers nothing happens.
            if (this.PImportEvent != null)
            {
                this.PImportEvent(this, args);
            }
        }

        /// <summary>
        /// The constructor is internal, so instances come from the library or from
        /// GetFilterCollection below; PCollectionID marks the collection as holding discs.
        /// </summary>
        internal DiscCollection(VirtualMusicLibrary ppvMusicLib)
            : base(ppvMusicLib)
        {
            this.PCollectionID = ObjectClass.Disc;
        }
        /// <summary>
        /// アイテムの追加(オーバーロード)
        /// </summary>
        /// <param name="disc">Discのパラメータ</param>
        /// <returns>成功：Discのオブジェクト, 失敗：NULL</returns>
        public Disc AddItem(DiscParam disc)
        {
            Error = ErrorCode.NoError;

            MusicLib.GetGenericItemCount(ObjectClass.PlayList);
            // Discs and playlists count against the same MAX_ALBUM limit. For example, with
            // MAX_ALBUM at 10, six discs and four playlists already reach it, and the add fails
            // with AlbumMaxOver.
            if ((Count + MusicLib.AllPlayLists.Count) >= VirtualMusicLibrary.MAX_ALBUM)
            {
                Error = ErrorCode.AlbumMaxOver;
                return null;
            }

            ObjectClass objectClass;
            // CDDisc in the parameters chooses the object class, and only CD discs receive the
            // CDDB, track range, CD-Text and TagID values.
            if (disc.CDDisc)
            {
                objectClass = ObjectClass.CDDisc;
            }
            else
            {
                objectClass = ObjectClass.ImportDisc;
            }

            // The base AddItem creates the row; a null result is treated as a database failure.
            Disc item = (Disc)this.AddItem(objectClass);
            if (item != null)
            {
                if (objectClass == ObjectClass.CDDisc)
                {
                    item.CDDBInfo = disc.CDDBInfo;
                    item.EndTrackNo = disc.EndTrackNo;
                    item.StartTrackNo = disc.StartTrackNo;
                    item.CDText = disc.CDText;
                    item.TagID = disc.TagID;
                }
                item.Title1 = disc.Title1;
                item.Title2 = disc.Title2;
                item.RippingState = Storage.Empty;
                // UpdateByAddItem applies DoublePrevention to the title and commits. If it fails,
                // a second save is tried with OldCDDBInfo set and TagID shortened. If that save
                // also fails, the disc is deleted again and null is returned with DatabaseError.
                if (!this.UpdateByAddItem(item))
                {
                    item.OldCDDBInfo = disc.CDDBInfo;
                    // TagID is cut at the first ';' or else to 255 characters: 'abc;def' becomes
                    // 'abc', and a 300-character value keeps its first 255. The value is read from
                    // the parameters, so this runs for import discs as well.
                    int index = disc.TagID.IndexOf(";");
                    string strTemp;
                    if (index != -1)
                    {
                        strTemp = disc.TagID.Substring(0, index);
                    }
                    else if (disc.TagID.Length > 255)
                    {
                        strTemp = disc.TagID.Substring(0, 255);
                    }
                    else
                    {
                        strTemp = disc.TagID;
                    }
                    item.TagID = strTemp;
                    if (!this.Update())
                    {
                        Error = ErrorCode.DatabaseError;
                        DeleteItemFromObjectID(item.ObjectID);
                        item = null;
                    }
                }
            }
            else
            {
                Error = ErrorCode.DatabaseError;
            }
            // Returns the saved Disc, or null with Error set to AlbumMaxOver or DatabaseError.
            return item;
        }
        /// <summary>
        /// トラックの非同期登録を行う
        /// </summary>
        /// <param name="count">登録対象の個数</param>
        /// <param name="path">登録するパスの配列</param>
        /// <param name="byExplorer">ユーザがエクスプローラで登録を行ったかの有無</param>
        public void AsyncAddTracks(int count, string[] path, bool byExplorer)
        {
            Error = ErrorCode.NoError;

            // OnImport is attached before the import starts, so events raised by the track
            // collection during the import reach this collection's subscribers.
            this.MusicLib.AllTracks.ImportEvent += OnImport;
            // The import runs on the library's track collection; AbortAsyncAddTrack stops it.
            this.MusicLib.AllTracks.AsyncAddItems(count, path, byExplorer);
        }
        /// <summary>
        /// トラックの非同期登録を行う
        /// </summary>
        /// <param name="directoryPath">登録するディレクトリパス</param>
        /// <param name="formats">登録対象の拡張子</param>
        public int AsyncAddTracks(string directoryPath, Format[] formats, bool byExplorer, ref ArrayList fileArray, ref ArrayList filesizeArray)
        {
            Error = ErrorCode.NoError;

            this.MusicLib.AllTracks.ImportEvent += OnImport;
            // This works like the first overload. The count returned and the two lists filled
            // through ref come straight from the track collection's directory import.
            return this.MusicLib.AllTracks.AsyncAddItems(directoryPath, formats, byExplorer, ref fileArray, ref filesizeArray);
        }
        /// <summary>
        /// インポートを中断する。
        /// </summary>
		public void AbortAsyncAddTrack()
		{
            Error = ErrorCode.NoError;
            MusicLib.AllTracks.AbortAsyncAddItems();
		}

        /// <summary>
        /// The disc's child tracks are deleted first through DeleteItemForAll, and the disc row is
        /// removed and committed only if that returns true, so a disc whose tracks could not all be
        /// deleted stays. Any exception sets DatabaseError and returns false.
        /// </summary>
        public override bool DeleteItemFromObjectID(int ObjectID)
        {
            Error = ErrorCode.NoError;
            bool ret = true;
            try
            {
                ObjectItem item = GetItemFromObjectID(ObjectID);
                ObjectCollection children = item.ChildItems;
                if (children != null)
                {
                    if (ret)
                    {
                        ret = ((TrackCollection)children).DeleteItemForAll();
                    }
                }
                if (ret)
                {
                    this.Collection.DeleteItemFromObjectID(ObjectID);
                    Collection.Update();
                }
            }
            catch (Exception)
            {
                Error = ErrorCode.DatabaseError;
                ret = false;
            }
            return ret;
        }
        public override bool DeleteItemsFromObjectID(int[] ObjectIDs)
        {
            // If the base batch delete succeeds, nothing else runs. Otherwise each disc is handled
            // as in DeleteItemFromObjectID, and one Collection.Update at the end commits all rows
            // removed.
            if (base.DeleteItemsFromObjectID(ObjectIDs))
            {
                return true;
            }

            Error = ErrorCode.NoError;
            bool ret = true;
            // updateOK records whether any disc row was removed, so the commit is skipped when
            // every disc was kept.
            bool updateOK = false;

            try
            {
                ObjectItem item = null;

                for (int i = 0; i < ObjectIDs.Length; i++)
                {
                    // discRet is reset for each disc, and a disc that is kept makes the whole call
                    // return false.
                    bool discRet = true;
                    item = GetItemFromObjectID(ObjectIDs[i]);
                    ObjectCollection children = item.ChildItems;
                    if (children != null)
                    {
                        if (discRet)
                        {
                            discRet = ((TrackCollection)children).DeleteItemForAll();
                        }
                    }
                    if (discRet)
                    {
                        this.Collection.DeleteItemFromObjectID(ObjectIDs[i]);
                        updateOK = true;
                    }
                    else
                    {
                        ret = false;
                    }
                }
                if (updateOK)
                {
                    Collection.Update();
                }
            }
            catch (Exception)
            {
                // An exception skips the final commit, so rows removed earlier in the loop are not
                // committed here.
                Error = ErrorCode.DatabaseError;
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Works like DeleteItemFromObjectID, but the disc is chosen by its position in this
        /// collection, which is turned into an ObjectID first.
        /// </summary>
        public override bool DeleteItem(int order)
        {
            Error = ErrorCode.NoError;
            bool ret = true;
            try
            {
                int objectId = this[order].ObjectID;
                ObjectItem item = GetItemFromObjectID(objectId);
                ObjectCollection children = item.ChildItems;
                if (children != null)
                {
                    if (ret)
                    {
                        ret = ((TrackCollection)children).DeleteItemForAll();
                    }
                }
                if (ret)
                {
                    this.Collection.DeleteItemFromObjectID(objectId);
                    Collection.Update();
                }
            }
            catch (Exception)
            {
                Error = ErrorCode.DatabaseError;
                ret = false;
            }
            return ret;
        }
        public override bool DeleteItems(int[] orders)
        {
            // Position-based batch version of DeleteItemsFromObjectID, with the same base-first
            // attempt, per-disc track deletion and single final commit.
            if (base.DeleteItems(orders))
            {
                return true;
            }

            Error = ErrorCode.NoError;
            bool ret = true;
            bool updateOK = false;

            try
            {
                for (int i = 0; i < orders.Length; i++)
                {
                    bool discRet = true;
                    int objectId = this[orders[i]].ObjectID;
                    ObjectItem item = GetItemFromObjectID(objectId);
                    ObjectCollection children = item.ChildItems;
                    if (children != null)
                    {
                        if (discRet)
                        {
                            discRet = ((TrackCollection)children).DeleteItemForAll();
                        }
                    }
                    if (discRet)
                    {
                        this.Collection.DeleteItemFromObjectID(objectId);
                        updateOK = true;
                    }
                    else
                    {
                        ret = false;
                    }
                }

                if (updateOK)
                {
                    Collection.Update();
                }
            }
            catch (Exception)
            {
                Error = ErrorCode.DatabaseError;
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// フィルタ付きコレクションを作成する・
        /// 新しいコレクションが生成される。
        /// </summary>
        /// <param name="filter">フィルタの条件</param>
        /// <param name="sort">ソートの条件</param>
        public override ObjectCollection GetFilterCollection(
            FilterOperation filter,
            SortOperation sort)
        {
            Error = ErrorCode.NoError;
            // The filtered query result fills a new DiscCollection bound to the same library; this
            // collection is left unchanged.
            DataItemCollection dic = GetConditionalCollection(
                filter,
                sort);

            //生成したフィルタ付きコレクションを返す
            ObjectCollection objCollection = new
                DiscCollection(MusicLib);
            objCollection.Set(dic);
            return objCollection;
        }
        public override int GetContainmentOrder(int ObjectID)
        {
            // Discs have no containment order, so both overloads always return -1 and set
            // InvalidFunc.
            int ret = -1;

            Error = ErrorCode.InvalidFunc;
            return ret;
        }
        public override int  GetContainmentOrder(int parentObjectID, int ObjectID)
        {
            int ret = -1;

            Error = ErrorCode.InvalidFunc;
            return ret;
        }

        public override bool Update()
        {
            // Only the first row in Modified state is examined. Its stored row is read again by
            // ObjectID, and if the stored Title1 is non-null and equals the new title, nothing
            // more is done. Otherwise the title goes through DoublePrevention, is copied into
            // OriginalDiscName of each child track, and the children are saved. Collection.Update
            // runs after the loop whenever no exception occurs.
            Error = ErrorCode.NoError;

            bool ret = true;
            TrackCollection childColl = null;
            DataRowState rowState;
            Disc disc = null;
            // Count is read once; the loop neither adds nor removes rows.
            int cnt = Count;

            try
            {
                DataItemCollection dic = null;
                Filter filter = null;

                for (int i = 0; i < cnt; i++)
                {
                    rowState = Collection[i].RowState;
                    if (rowState == DataRowState.Modified)
                    {
                        disc = (Disc)this[i];
                        filter = new Filter(PropertyID.ObjectID, FilterOp.Equal, disc.ObjectID);
                        dic = MusicLib.GetCollectionDirect(filter, null);
                        //失敗したら抜ける
                        if (dic.Count <= 0)
                        {
                            // If the disc is no longer found in the database, no child is touched,
                            // though the commit after the loop still runs.
                            break;
                        }
                        DataItem item = dic[0];
                        //更新するものがNullなら抜ける
                        if (item != null && !item.IsNull(NordaLio.MusicServer.Library.McDatabase.PropertyID.Title1))
                        {
                            // For a stored title 'A' and an edit that sets 'A' again, the loop
                            // stops here and the children keep their OriginalDiscName.
                            if (disc.Title1 == item.Title1)
                            {
                                break;
                            }
                        }

                        disc.Title1 = DoublePrevention(disc.ObjectID, Property.Title1, disc.Title1);

                        //DiscのタイトルはChildとなるTrackのOriginalDiscNameとリンクを張っている
                        childColl = (TrackCollection)disc.ChildItems;
                        int childCount = childColl.Count;
                        for (int j = 0; j < childCount; j++)
                        {
                            ((Track)childColl[j]).OriginalDiscName = disc.Title1;
                        }

                        // With no child tracks there is nothing more to save, and ret stays true.
                        if (childCount == 0) break;

                        // ret takes the child tracks' save result.
                        ret = childColl.Update();
                        break;
                    }
                }
                Collection.Update();
            }
            catch (Exception)
            {
                Error = ErrorCode.DatabaseError;
                ret = false;
            }
            return ret;
        }

        private bool UpdateByAddItem(Disc disc)
        {
            // Called only from AddItem right after the row is created; it applies DoublePrevention
            // to the new disc's title and commits, and any exception becomes DatabaseError and
            // false.
            Error = ErrorCode.NoError;
            bool ret = true;
            try
            {
                disc.Title1 = DoublePrevention(disc.ObjectID, Property.Title1, disc.Title1);

                Collection.Update();
            }
            catch (Exception)
            {
                Error = ErrorCode.DatabaseError;
                ret = false;
            }
            return ret;
        }

        // インポートディスクをタイトルで検索する
        internal Disc GetImportDiscByTitle(string title)
        {
            // All searches below use the title after ConvertControlCode.
            title = VirtualMusicLibrary.ConvertControlCode(title);
            Disc retDisc = null;

            // First choice is an import disc in this collection whose title equals the search
            // title, ignoring case; the first hit is returned.
            FilterOperation filter = new FilterOperation(Property.Title1, Operator.EqualNoCase, title); // 等しい文字列を検索
            filter &= new FilterOperation(Property.ObjectClassID, Operator.Equal, (int)ObjectClass.ImportDisc);                 // かつdisc
            DiscCollection discColl = (DiscCollection)GetFilterCollection(filter, null);
            int discCount = discColl.Count;
            if (discCount != 0) //等しいディスクが見つかったら
            {
                retDisc = (Disc)discColl[0];
            }
            else
            {
                // 等しい文字列が見つからなかったら
                filter = new FilterOperation(Property.Title1, Operator.LikeNoCase, title); // 部分一致する文字列を検索
                filter &= new FilterOperation(Property.ObjectClassID, Operator.Equal, (int)ObjectClass.ImportDisc); //かつdisc
                // Otherwise a case-insensitive LikeNoCase search over all library discs gives
                // candidates, which the regex narrows to titles of the exact form title(n).
                discColl = (DiscCollection)MusicLib.AllDiscs.GetFilterCollection(filter, null);
                discCount = discColl.Count;
                if (discCount != 0)
                {
                    int hitLastIndex = -1;//同じ名前のディスクで最大値となるimportディスクのindex
                    ChildListCollection childList = discColl.ChildList;
                    // Regex.Escape makes characters such as '(' or '.' in the title match
                    // literally. For title 'Live', the pattern accepts 'Live(3)' but not 'Live
                    // (3)', 'Live(3)x' or 'Live(a)'.
                    string Pattern = Regex.Escape(title);
                    Regex reg = new Regex("^" + Pattern + "\\([0-9]+\\)$");
                    // ChildList.Title1 is read with the same index i as discColl, and the last
                    // match in collection order wins, not the one with the largest number.
                    for (int i = 0; i < discCount; i++)
                    {
                        Match Result = reg.Match(childList.Title1[i]);
                        if (Result.Success)
                        {
                            hitLastIndex = i;
                        }
                    }

                    if (hitLastIndex != -1)
                    {
                        retDisc = (Disc)discColl[hitLastIndex];
                    }
                }
            }

            // Null when no exact or numbered import disc exists.
            return retDisc;
        }

        // インポートディスクをタイトルで検索する オーバーロード
        // 同じタイトル、トラック番号のディスクを検索
        // @title：ディスク探すキータイトル
        // @trackNo：同じディスクでのトラック番号（ある場合ディスクを見つけても無視される）
        // @discName：無い場合の「おそらくdisc名」ディスク無い場合はtitleと等しいことが多いがminidiscの場合に連続番号を付ける場合があるので
        // 　　　　　　@titlidese通り使わないほうがいい
        // 　戻り値　：見つかった場合ディスク、ない場合はnull
        internal Disc GetImportDiscByTitle(string title, int trackNo, ref string discName)
        {
            title = VirtualMusicLibrary.ConvertControlCode(title);
            Disc retDisc = null;
            ObjectCollection orgTrkColl = null;//入っているトラックコレクション

            int sqNo;
            string tempName;
            int sqNumber = 0;
            ArrayList sequenceList = new ArrayList();
            bool trackNoFound = false;

            // Returns an existing import disc that can take track trackNo, with discName cleared.
            // When none fits, it returns null and leaves in discName the title for a new disc: the
            // plain title, or title(n) with the next free number.
            FilterOperation filter = new FilterOperation(Property.Title1, Operator.EqualNoCase, title); // 等しい文字列を検索
            filter &= new FilterOperation(Property.ObjectClassID, Operator.Equal, (int)ObjectClass.ImportDisc);                 // かつdisc
            DiscCollection discColl = (DiscCollection)GetFilterCollection(filter, null);
            int discCount = discColl.Count;
            if (discCount != 0) //等しいディスクが見つかったら
            {
                retDisc = (Disc)discColl[0];
                if (retDisc.ChildCount > 0)
                {
                    orgTrkColl = retDisc.ChildItems;
                    // An exact-title import disc is usable only when none of its tracks has
                    // OriginalTrackNo equal to trackNo; otherwise it is dropped, and trackNoFound
                    // notes that the plain title is taken for this track.
                    filter = new FilterOperation(Property.OriginalTrackNo, Operator.Equal, trackNo);
                    orgTrkColl = orgTrkColl.GetFilterCollection(filter, null);
                    if (orgTrkColl.Count > 0)
                    {
                        retDisc = null;
                        trackNoFound = true;
                    }
                }
            }

            if (retDisc == null) //等しいディスクが見つからない場合
            {
                //おそらくDisc名をセット
                discName = title;

                // This CD-disc check runs only when no exact import disc existed. If no CD disc
                // has the title either, null is returned with discName equal to the title, so a
                // new disc can use the plain name.
                if (discCount == 0) //等しいディスク候補が見つからない場合
                {
                    filter = new FilterOperation(Property.Title1, Operator.EqualNoCase, title); // 等しい文字列を検索
                    filter &= new FilterOperation(Property.ObjectClassID, Operator.Equal, (int)ObjectClass.CDDisc);                 // かつCD disc
                    discColl = (DiscCollection)GetFilterCollection(filter, null);
                    if (discColl.Count == 0) //ない場合
                    {
                        return retDisc;
                    }
                }

                filter = new FilterOperation(Property.Title1, Operator.LikeNoCase, title); // 部分一致する文字列を検索
                FilterOperation filter2 = new FilterOperation(Property.ObjectClassID, Operator.Equal, (int)ObjectClass.ImportDisc);  
                filter2 |= new FilterOperation(Property.ObjectClassID, Operator.Equal, (int)ObjectClass.CDDisc);         // かつimport disc & cd disc
                filter &= filter2;
                // Numbered candidates may be import or CD discs, searched over all library discs.
                discColl = (DiscCollection)MusicLib.AllDiscs.GetFilterCollection(filter, null);
                discCount = discColl.Count;
                if (discCount != 0)
                {
                    // Numbering starts at 2, matching the title(2) names given below.
                    sqNumber = 2;
                    int hitLastIndex = -1;//同じ名前のディスクで最大値となるimportディスクのindex
                    ChildListCollection childList = discColl.ChildList;
                    tempName = Regex.Escape(title);
                    Regex reg = new Regex("^" + tempName + "\\([0-9]+\\)$");
                    for (int i = 0; i < discCount; i++)
                    {
                        Match Result = reg.Match(childList.Title1[i]);
                        if (Result.Success)
                        {
                            hitLastIndex = i;

                            retDisc = (Disc)discColl[hitLastIndex];

                            // An import disc with tracks but none numbered trackNo is returned at
                            // once. An import disc holding that number, or any CD disc, is
                            // rejected and its n is recorded. An import disc without tracks stays
                            // in retDisc while the loop goes on, so a later match can replace or
                            // reject it.
                            if (retDisc.ClassID == ObjectClass.ImportDisc)
                            {
                                if (retDisc.ChildCount > 0)
                                {
                                    orgTrkColl = retDisc.ChildItems;
                                    filter = new FilterOperation(Property.OriginalTrackNo, Operator.Equal, trackNo);
                                    orgTrkColl = orgTrkColl.GetFilterCollection(filter, null);
                                    if (orgTrkColl.Count == 0)//見つからなかった場合は連番を取得する必要が無い
                                    {
                                        break;
                                    }

                                    // 見つかった場合はoriginalTrackNoがトラック番号のディスクである確率が高い
                                    retDisc = null;
                                    tempName = childList.Title1[i];
                                    // n is the text between the last '(' and the next ')', so
                                    // 'Live(12)' gives 12.
                                    int leftParenthesis = tempName.LastIndexOf("(");
                                    int rightParenthesis = tempName.IndexOf(")", leftParenthesis);
                                    string tempStr = tempName.Substring(leftParenthesis + 1, rightParenthesis - (leftParenthesis + 1));
                                    sqNo = Convert.ToInt32(tempStr);
                                    sequenceList.Add(sqNo); // 同じタイトル名の連番を追加
                                }
                            }
                            else
                            {
                                // 見つかった場合はoriginalTrackNoがトラック番号のディスクである確率が高い
                                retDisc = null;
                                tempName = childList.Title1[i];
                                int leftParenthesis = tempName.LastIndexOf("(");
                                int rightParenthesis = tempName.IndexOf(")", leftParenthesis);
                                string tempStr = tempName.Substring(leftParenthesis + 1, rightParenthesis - (leftParenthesis + 1));
                                sqNo = Convert.ToInt32(tempStr);
                                sequenceList.Add(sqNo); // 同じタイトル名の連番を追加
                            }
                        }
                    }
                    // 末尾の連番の可能性が高い番号を返す
                    if (hitLastIndex != -1)
                    {
                        if (sequenceList.Count != 0)
                        {
                            // The sorted numbers are walked upward, and sqNumber is bumped past
                            // each taken value. For taken numbers 2, 3 and 5 it goes from 2 to 3
                            // to 4, then stops at 5, giving title(4); values 1 and -1 are skipped.
                            sequenceList.Sort();
                            for (int i = 0; i < sequenceList.Count; i++)
                            {
                                sqNo = (int)sequenceList[i];
                                if (sqNo != -1 && sqNo != 1)
                                {
                                    if (sqNumber >= sqNo)
                                    {
                                        sqNumber++;
                                    }
                                }
                            }
                            discName = title + "(" + sqNumber.ToString() + ")";
                        }
                        else
                        {
                            discName = title + "(2)";
                        }
                    }
                    else if(trackNoFound)
                    {
                        // With no numbered disc but the exact-title import disc already holding
                        // trackNo, the next name is title(2). If the plain title was taken only by
                        // a CD disc, discName stays the plain title.
                        discName = title + "(2)";
                    }
                }
            }

            // Whenever a disc is returned, discName is cleared, replacing any name chosen above.
            if(retDisc != null)
            {
                discName = "";
            }

            return retDisc;
        }
        /// <summary>
        /// 同名のDisk情報を取得
        /// </summary>
        /// <param name="title">検索Disk名</param>
        /// <param name="discNameArray">Disk名配列</param>
        /// <param name="discObjectIDArray">DiskObjectID配列</param>
        /// <param name="tracksArray">DiskのTrackNo配列</param>
         internal void GetSequentialDiscInfo(string title, ref ArrayList discNameArray, ref ArrayList discObjectIDArray, ref ArrayList tracksArray)
        {
            title = VirtualMusicLibrary.ConvertControlCode(title);
            
            Disc retDisc = null;
            ObjectCollection orgTrkColl = null;//入っているトラックコレクション
            int index;
            ArrayList tracksList = null;

            // Collects each import or CD disc titled exactly title, plus every disc titled
            // title(n), into three caller-supplied parallel lists: lowercase names kept sorted,
            // ObjectIDs, and per-disc track-number lists. The exact match is the first one in this
            // collection, while numbered discs come from all library discs. A name already present
            // in lowercase is skipped, so calling again with the same title adds nothing.
            FilterOperation filter2 = new FilterOperation(Property.ObjectClassID, Operator.Equal, (int)ObjectClass.ImportDisc);
            filter2 |= new FilterOperation(Property.ObjectClassID, Operator.Equal, (int)ObjectClass.CDDisc);

            FilterOperation filter = new FilterOperation(Property.Title1, Operator.EqualNoCase, title); // 等しい文字列を検索
            filter &= filter2;                 // かつdisc
            DiscCollection discColl = (DiscCollection)GetFilterCollection(filter, null);
            int discCount = discColl.Count;
            if (discCount != 0) //等しいディスクが見つかったら
            {
                retDisc = (Disc)discColl[0];

                // The name is added and sorted first, then the ObjectID and track list are
                // inserted at the name's new index, which keeps the lists aligned if they were
                // aligned when passed in. Example: with ['live(2)'] present, adding 'live' sorts
                // to ['live', 'live(2)'] and inserts at index 0.
                if (discNameArray.IndexOf(retDisc.Title1.ToLower()) == -1)
                {
                    discNameArray.Add(retDisc.Title1.ToLower());
                    discNameArray.Sort();
                    tracksList = new ArrayList();

                    // Import discs list the OriginalTrackNo of their tracks, while a CD disc
                    // contributes the single entry -1.
                    if (retDisc.ClassID == ObjectClass.ImportDisc)
                    {
                        if (retDisc.ChildCount > 0)
                        {
                            orgTrkColl = retDisc.ChildItems;
                            for(int i=0; i<orgTrkColl.Count; i++)
                            {
                                // Tracks whose files WillDeleteFile reports as going away are left
                                // out, so their numbers count as free.
                                if(!WillDeleteFile(orgTrkColl[i].FilePath))
                                {
                                    tracksList.Add(orgTrkColl[i].OriginalTrackNo);
                                }
                            }
                        }
                    }
                    else
                    {
                        //cddbの場合
                        tracksList.Add(-1);
                    }

                    index = discNameArray.IndexOf(retDisc.Title1.ToLower());
                    tracksArray.Insert(index, tracksList);
                    discObjectIDArray.Insert(index, retDisc.ObjectID);
                }
            }

            filter = new FilterOperation(Property.Title1, Operator.LikeNoCase, title); // 部分一致する文字列を検索
            filter &= filter2;                 // かつimport disc & cd disc
            discColl = (DiscCollection)MusicLib.AllDiscs.GetFilterCollection(filter, null);
            discCount = discColl.Count;
            if (discCount != 0)
            {
                ChildListCollection childList = discColl.ChildList;
                string Pattern = Regex.Escape(title);
                Regex reg = new Regex("^" + Pattern + "\\([0-9]+\\)$");
                // Every title(n) match is taken here, not only the last.
                for (int i = 0; i < discCount; i++)
                {
                    Match Result = reg.Match(childList.Title1[i]);
                    if (Result.Success)
                    {
                        retDisc = (Disc)discColl[i];

                        if (discNameArray.IndexOf(retDisc.Title1.ToLower()) == -1)
                        {
                            discNameArray.Add(retDisc.Title1.ToLower());
                            discNameArray.Sort();

                            tracksList = new ArrayList();
                            if (retDisc.ClassID == ObjectClass.ImportDisc)
                            {
                                if (retDisc.ChildCount > 0)
                                {
                                    orgTrkColl = retDisc.ChildItems;
                                    for (int j = 0; j < orgTrkColl.Count; j++)
                                    {
                                        if (!WillDeleteFile(orgTrkColl[j].FilePath))
                                        {
                                            tracksList.Add(orgTrkColl[j].OriginalTrackNo);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //cddbの場合
                                tracksList.Add(-1);
                            }

                            index = discNameArray.IndexOf(retDisc.Title1.ToLower());
                            tracksArray.Insert(index, tracksList);
                            discObjectIDArray.Insert(index, retDisc.ObjectID);
                        }
                    }
                }
            }
        }

        private bool WillDeleteFile(string filePath)
        {
            // Returns true only when the file no longer exists, the McrewFolderWatcher service is
            // running, and the path lies in one of the library's supervised folders; otherwise
            // false.
            bool ret = false;
            string serviceName = "McrewFolderWatcher";

            if (!File.Exists(filePath))
            {
                ServiceController ctrl = new ServiceController(serviceName);
                if (ctrl.Status == ServiceControllerStatus.Running)
                {
                    SuperviseFolderInfo[] superviseFolder = null;
                    string path;
                    int superviseFolderCount = MusicLib.GetSuperviseFolder(out superviseFolder);
                    for (int i = 0; i < superviseFolderCount; i++)
                    {
                        path = superviseFolder[i].Path;
                        // A trailing backslash is added so that folder C:\Music does not match a
                        // file under C:\Music2.
                        if (!path.Substring(path.Length - 1, 1).Equals("\\"))
                        {
                            path += "\\";
                        }

                        // The check ignores case and looks for the folder anywhere in the file
                        // path, not only at its start.
                        if (filePath.ToLower().IndexOf(path.ToLower()) != -1)
                        {
                            ret = true;
                            break;
                        }
                    }
                }
            }
            return ret;
        }
    }
}
