/*
 * Wraps a database GroupCollection, in which tracks are grouped by one property such as Artist1,
 * Genre or DiscName, and hands out GroupObjectItem wrappers for its groups. The indexer builds a
 * wrapper on first use and caches it by index until the wrapped GroupCollection reference changes.
 * Repeated reads therefore return the same object, and Update saves the edits made through it.
 * Filtering queries the library again for tracks whose grouping property matches a value and
 * regroups the result by the same property, either in place or into a new instance. Errors are
 * kept in Error and read through GetLastError.
 */
using System.Collections.Generic;
using NordaLio.MusicServer.Library.McDatabase;
namespace NordaLio.MusicServer.Library.McVirtualMan
{
    public class GroupObjectCollection
    {
        /// <summary>
        /// グループオブジェクトコレクションをセットする
        /// </summary>
        /// <param name="ppvDBGroupCollection">グループオブジェクトコレクション</param>
        internal void Set(GroupCollection ppvDBGroupCollection)
        {
            // Replacing the collection makes the indexer drop its cached items on next access,
            // since the cache remembers which collection it was built for.
            Collection = ppvDBGroupCollection;
        }

        public virtual GroupObjectCollection Clone()
        {
            Error = ErrorCode.NoError;
            GroupObjectCollection obj = new GroupObjectCollection(MusicLib);
            // The clone shares the same GroupCollection instance but builds its own item cache.
            obj.Set(Collection);
            return obj;
        }
        /// <summary>
        /// 最後に発生したエラーを静的に取得します。
        /// </summary>
        /// <returns>エラー情報を含むエラーコード</returns>
        public ErrorCode GetLastError()
        {
            ErrorCode code = this.Error;
            // OpenMGError and GenericError are reported as Failed; other codes pass through
            // unchanged.
            if ((this.Error == ErrorCode.OpenMGError) || (this.Error == ErrorCode.GenericError))
            {
                code = ErrorCode.Failed;
            }
            return code;
        }

        /// <summary>
        /// フィルタ付きアイテムコレクションを作成する。
        /// </summary>
        /// <param name="param">プロパティパラメータ</param>
        /// <param name="op">オペレータ</param>
        public void SetFilterCollection(string param, Operator op)
        {
            Error = ErrorCode.NoError;
            DataItemCollection dic = null;
            // The Operator value is cast directly to FilterOp, and only Track rows are queried;
            // the result is regrouped by the current grouping property.
            Filter filter = new Filter(Collection.GroupPropertyID, (FilterOp)op, param);
            filter &= new Filter(PropertyID.ObjectClassID, FilterOp.Equal, (int)ObjectClass.Track);
            dic = MusicLib.GetCollectionDirect(filter, null);
            // For grouping properties other than Artist1, Genre and DiscName, the query still runs
            // but Collection is left as it was.
            if (Collection.GroupPropertyID == PropertyID.Artist1)
            {
                Collection = dic.AllArtists1;
            }
            else if (Collection.GroupPropertyID == PropertyID.Genre)
            {
                Collection = dic.AllGenres;
            }
            else if (Collection.GroupPropertyID == PropertyID.DiscName)
            {
                Collection = dic.AllDiscs;
            }
        }
        /// <summary>
        /// フィルタ付きアイテムコレクションを作成する。
        /// </summary>
        /// <param name="param">プロパティパラメータ</param>
        /// <param name="op">オペレータ</param>
        public GroupObjectCollection GetFilterCollection(string param, Operator op)
        {
            Error = ErrorCode.NoError;
            DataItemCollection dic = null;
            Filter filter = new Filter(Collection.GroupPropertyID, (FilterOp)op, param);
            filter &= new Filter(PropertyID.ObjectClassID, FilterOp.Equal, (int)ObjectClass.Track);
            dic = MusicLib.GetCollectionDirect(filter, null);

            // Unlike SetFilterCollection, this leaves the current instance unchanged and returns a
            // new one on the same library.
            GroupObjectCollection gobj = new GroupObjectCollection(MusicLib);

            if (Collection.GroupPropertyID == PropertyID.Artist1)
            {
                gobj.Set(dic.AllArtists1);
            }
            else if (Collection.GroupPropertyID == PropertyID.Genre)
            {
                gobj.Set(dic.AllGenres);
            }
            else if (Collection.GroupPropertyID == PropertyID.DiscName)
            {
                gobj.Set(dic.AllDiscs);
            }
            return gobj;
        }
        /// <summary>
        /// フィルタ付きトラックコレクションを作成する。
        /// </summary>
        /// <param name="param">プロパティパラメータ</param>
        /// <param name="sort">ソートの条件</param>
        public TrackCollection GetFilterChildCollection(string param, SortOperation sort)
        {
            Error = ErrorCode.NoError;
            DataItemCollection dic = null; //新規生成
            TrackCollection orgCollection = null; //元情報
            // Tracks are matched case-insensitively on the group value and returned in the given
            // sort order as a TrackCollection tied to that value.
            Filter filter = new Filter(Collection.GroupPropertyID, FilterOp.EqualNoCase, param);
            filter &= new Filter(PropertyID.ObjectClassID, FilterOp.Equal, (int)ObjectClass.Track);
            dic = MusicLib.
                GetCollectionDirect(filter, sort.ToSortCondition());
            orgCollection = new TrackCollection(MusicLib);
            orgCollection.Set(param, (ObjectClass)Collection.GroupPropertyID.OmgID, dic);
            return orgCollection;
        }

        //グループオブジェクトを生成する
        private GroupObjectItem CreateObjectItem(Group item)
        {
            GroupObjectItem gobj = null;
            // A new GroupObjectItem is created for each group, so each group keeps its own state.
            gobj = new GroupObjectItem(
                (Property)Collection.GroupPropertyID.OmgID,
                MusicLib);
            gobj.Set(item);
            // The field keeps the most recently created item.
            GroupObjectItem = gobj;
            return gobj;
        }
        /// <summary>
        /// アイテムの更新を行う
        /// </summary>
        /// <returns>True: 成功 False: 失敗</returns>
        public bool Update()
        {
            Error = ErrorCode.NoError;

            bool ret = true;
            // Items are saved in index order, and saving stops at the first failure, leaving
            // earlier items saved; an empty collection returns true.
            for (int i = 0; i < Count; i++)
            {
                // this[i] goes through the cache, so items changed earlier through the indexer are
                // the ones saved.
                ret = this[i].Update();

                if (!ret)
                {
                    Error = ErrorCode.DatabaseError;
                    break;
                }
            }
            return ret;

        }
        /// <summary>
        /// コレクション情報を取得する
        /// </summary>
        public int Count
        {
            get
            {
                return Collection.Count;
            }
        }
        /// <summary>
        /// アイテム情報を取得する
        /// </summary>
        /// <param name="index">取得対象のインデックス</param>
        public GroupObjectItem this[int index]
        {
            get
            {
                // The cache is rebuilt when Collection now points to a different GroupCollection
                // than the one the cache was filled from.
                if (ItemCacheSource != Collection || ItemCache == null)
                {
                    ItemCache = new Dictionary<int, GroupObjectItem>();
                    ItemCacheSource = Collection;
                }
                GroupObjectItem gobj;
                if (!ItemCache.TryGetValue(index, out gobj))
                {
                    gobj = CreateObjectItem(Collection[index]);
                    ItemCache[index] = gobj;
                }
                return gobj;
            }
        }
        /// <summary>
        /// このコレクションのクラスIDを取得する
        /// </summary>
        public ObjectClass CollectionID
        {
            get
            {
                // Artist1 and Artist2 both map to Artist, while DiscName and any other property
                // give Unknown.
                if ((Collection.GroupPropertyID == PropertyID.Artist1) ||
                    (Collection.GroupPropertyID == PropertyID.Artist2))
                {
                    return ObjectClass.Artist;
                }
                else if (Collection.GroupPropertyID == PropertyID.Genre)
                {
                    return ObjectClass.Genre;
                }
                else
                {
                    return ObjectClass.Unknown;
                }
            }
        }

        internal GroupCollection TrueCollection
        {
            get
            {
                return Collection;
            }
        }
        #region メンバ
        private GroupCollection Collection;
        private GroupObjectItem GroupObjectItem;
        private Dictionary<int, GroupObjectItem> ItemCache;
        private GroupCollection ItemCacheSource;
        private VirtualMusicLibrary MusicLib;
        private ErrorCode   Error;
        #endregion
        internal GroupObjectCollection(VirtualMusicLibrary ppvMusicLib)
        {
            MusicLib = ppvMusicLib;
        }
        /// <summary>
        /// The parameterless constructor leaves MusicLib null, and the filtering methods call
        /// MusicLib, so they need the other constructor.
        /// </summary>
        internal GroupObjectCollection()
        {
        }
    }
}
