/*
 * Manages a profile's playlists as an ordered collection backed by database rows, and adds two
 * helpers: a read-only wrapper over a parent/child listing and a disc collection that spans
 * several row collections. Edits in PlayListCollection go in two stages. First, each affected
 * PlayList is pushed through AcceptToGenricDB with a mode such as Deleted, SetPlaylistOrder,
 * AddKeyword, RemoveKeyword or Modified. When that succeeds, the underlying row collection is
 * changed and committed. Most editing methods act only when the parent class is Profile, and the
 * move methods refuse position 0 with NotEditPlaylistOfFavorite. Results come back as a bool plus
 * an ErrorCode kept in Error, which callers read after the call.
 */
namespace NordaLio.MusicServer.Library.McVirtualMan
{
    using System;
    using NordaLio.MusicServer.Library.McDatabase;

    public class PlayListCollection : ObjectCollection
    {
        /// <summary>
        /// Copy of the AddItem argument, held while the add is deferred. AsyncProc reads it back
        /// when AsyncType is AddItem.
        /// </summary>
        private PlayListParam AsyncPlayListParam;
        /// <summary>
        /// Passed as the profile argument to each AcceptToGenricDB call that takes one. It is empty
        /// after the profile-less Set, or when FREE_PROFILE_STRING was given.
        /// </summary>
        private string ProfileInfo = "";

        /// <summary>
        /// Tags the collection as a playlist collection. The parent class and rows are supplied
        /// later through one of the Set overloads.
        /// </summary>
        internal PlayListCollection(VirtualMusicLibrary ppvMusicLib) : base(ppvMusicLib) {
            this.PCollectionID = ObjectClass.PlayList;
        }

        /// <summary>
        /// Rebinds to new rows without a profile string, clearing any ProfileInfo left from earlier
        /// use.
        /// </summary>
        internal void Set(ObjectClass parentClass, DataItemCollection ppvDBCollection) {
            this.ProfileInfo = "";
            this.PParentClass = parentClass;
            base.Set(ppvDBCollection);
        }

        /// <summary>
        /// FREE_PROFILE_STRING is stored as empty, so later AcceptToGenricDB calls see the same
        /// value as after the profile-less Set. profileInfo must not be null, because Equals is
        /// called on it.
        /// </summary>
        internal void Set(string profileInfo, ObjectClass parentClass, DataItemCollection ppvDBCollection) {
            if (profileInfo.Equals(Profile.FREE_PROFILE_STRING)) {
                this.ProfileInfo = "";
            }
            else {
                this.ProfileInfo = profileInfo;
            }
            this.PParentClass = parentClass;
            base.Set(ppvDBCollection);
        }

        /// <summary>
        /// Builds a new collection and hands it this.Collection, this parent class and this profile
        /// string through Set. Error is reset on this instance, not on the new one.
        /// </summary>
        public override ObjectCollection Clone() {
            this.Error = ErrorCode.NoError;
            PlayListCollection ppoCollection = new PlayListCollection(this.MusicLib);
            ppoCollection.Set(this.ProfileInfo, this.PParentClass, this.Collection);
            return ppoCollection;
        }

        /// <summary>
        /// Filters the rows using the given sort extended by base.AddGenericIDSort, then wraps the
        /// result in a new playlist collection that keeps this profile string and parent class.
        /// AddContainment and AddContainments use it with an ObjectID filter to fetch one playlist
        /// from AllPlayLists.
        /// </summary>
        public override ObjectCollection GetFilterCollection(FilterOperation filter, SortOperation sort) {
            DataItemCollection ppvCollection = base.GetConditionalCollection(filter, base.AddGenericIDSort(sort));
            ObjectCollection objects = new PlayListCollection(this.MusicLib);
            ((PlayListCollection) objects).Set(this.ProfileInfo, this.ParentClass, ppvCollection);
            return objects;
        }

        /// <summary>
        /// Walks every row. For each added, modified or deleted one, it calls AcceptToGenricDB with
        /// the row state cast to GenericAcceptMode, and it commits the row collection only if each
        /// of those calls succeeded. The cast relies on GenericAcceptMode sharing the DataRowState
        /// values for these three states. Any exception becomes DatabaseError and false.
        /// </summary>
        public override bool Update() {
            this.Error = ErrorCode.NoError;
            bool ppbRet = true;
            try {
                int count = this.Count;
                PlayList ppoPlayList = null;
                DataItemCollection items = null;
                Filter condition = null;
                for (int i = 0; i < count; i++) {
                     System.Data.DataRowState state = this.Collection[i].RowState;
                    // Unchanged and Detached rows are skipped, so committing a collection with no
                    // edits does nothing but call base.Collection.Update.
                    if (
                    ((state == System.Data.DataRowState.Added) || (state == System.Data.DataRowState.Modified)) || 
                    (state == System.Data.DataRowState.Deleted)) {
                        ppoPlayList = (PlayList) this[i];
                        // For a modified row, the stored copy is read directly by ObjectID. If
                        // that copy is missing a Title1 or holds a different one, the new title
                        // goes through base.DoublePrevention and the result replaces it before the
                        // write. An unchanged title skips that step.
                        if (state == System.Data.DataRowState.Modified) {
                            condition = new Filter(PropertyID.ObjectID, FilterOp.Equal, ppoPlayList.ObjectID);
                            items = this.MusicLib.GetCollectionDirect(condition, (SortCondition) null);
                            if (items.Count > 0) {
                                DataItem item = items[0];
                                if (((item == null) || item.IsNull(PropertyID.Title1)) || (ppoPlayList.Title1 != item.Title1)) {
                                    ppoPlayList.Title1 = base.DoublePrevention(ppoPlayList.ObjectID, Property.Title1, ppoPlayList.Title1);
                                }
                            }
                        }
                        ppbRet = ppoPlayList.AcceptToGenricDB((GenericAcceptMode) state, this.ProfileInfo);
                        // The first failing playlist ends the loop, so base.Collection.Update
                        // below is not reached and false is returned.
                        if (!ppbRet) {
                            break;
                        }
                        // Error ends up holding the code from the last playlist handled in the
                        // loop.
                        this.Error = ppoPlayList.GetLastError();
                    }
                }
                if (ppbRet) {
                    base.Collection.Update();
                }
            }
            catch (Exception) {
                this.Error = ErrorCode.DatabaseError;
                ppbRet = false;
            }
            return ppbRet;
        }

        /// <summary>
        /// Called from AddItem for a freshly added row. The title is passed through
        /// base.DoublePrevention, the playlist is pushed in Modified mode, and only then is the row
        /// collection committed. Exceptions become DatabaseError and false.
        /// </summary>
        private bool UpdateByAddItem(PlayList playlist) {
            this.Error = ErrorCode.NoError;
            bool ppbRet = true;
            try {
                playlist.Title1 = base.DoublePrevention(playlist.ObjectID, Property.Title1, playlist.Title1);
                ppbRet = playlist.AcceptToGenricDB(GenericAcceptMode.Modified, this.ProfileInfo);
                if (ppbRet) {
                    base.Collection.Update();
                }
            }
            catch (Exception) {
                this.Error = ErrorCode.DatabaseError;
                ppbRet = false;
            }
            return ppbRet;
        }

        /// <summary>
        /// In async mode, the argument is cloned, the async thread is started and null comes back
        /// at once. AsyncProc later re-enters here after clearing AsyncProcFlag, so that second
        /// call does the work. Otherwise a row is added only under a Profile parent, and only while
        /// the disc count plus the generic playlist count stays below MAX_ALBUM.
        /// </summary>
        public PlayList AddItem(PlayListParam playlist) {
            if (base.AsyncProcFlag) {
                this.AsyncPlayListParam = (PlayListParam) playlist.Clone();
                base.AsyncType = ObjectCollection.AsyncProcType.AddItem;
                base.StartAsyncThread();
                return null;
            }
            base.Error = ErrorCode.NoError;
            PlayList objItem = null;
            // Playlists are created only directly under a profile. Any other parent gives Failed
            // and null.
            if (base.ParentClass == ObjectClass.Profile) {
                int genericItemCount = base.MusicLib.GetGenericItemCount(ObjectClass.PlayList);
                // Reading(ObjectClass.Disc) is called first, so AllDiscs.Count below is taken
                // after that call.
                base.MusicLib.Reading(ObjectClass.Disc);
                // The test is >=, so the add is refused as soon as the total equals MAX_ALBUM, not
                // only once it is exceeded.
                if ((base.MusicLib.AllDiscs.Count + genericItemCount) >= VirtualMusicLibrary.MAX_ALBUM) {
                    base.Error = ErrorCode.AlbumMaxOver;
                    return null;
                }
                // A favorite playlist ignores the given titles and gets FAVORITE_NAME in both
                // title fields, while a smart playlist also copies the search condition. Any other
                // class leaves objItem null, so nothing is added and null is returned with Error
                // still NoError.
                if (playlist.ClassID == ObjectClass.FavoritePlayList) {
                    objItem = (PlayList) base.AddItem(playlist.ClassID);
                    if (objItem != null) {
                        objItem.Title1 = PlayList.FAVORITE_NAME;
                        objItem.Title2 = PlayList.FAVORITE_NAME;
                    }
                }
                else if (playlist.ClassID == ObjectClass.NormalPlayList) {
                    objItem = (PlayList) base.AddItem(playlist.ClassID);
                    if (objItem != null) {
                        objItem.Title1 = playlist.Title1;
                        objItem.Title2 = playlist.Title2;
                    }
                }
                else if (playlist.ClassID == ObjectClass.SmartPlayList) {
                    objItem = (PlayList) base.AddItem(playlist.ClassID);
                    if (objItem != null) {
                        objItem.Title1 = playlist.Title1;
                        objItem.Title2 = playlist.Title2;
                        objItem.SearchCondition = playlist.Condition;
                    }
                }
                if (objItem != null) {
                    try {
                        // The new row is taken to be the last one, so its containment entry is
                        // placed at Count - 1.
                        base.Collection.AddContainment(this.Count - 1, objItem.ObjectID);
                        // If committing fails, the row just added is removed again through
                        // DeleteItemFromObjectID and null is returned.
                        if (!this.UpdateByAddItem(objItem)) {
                            this.DeleteItemFromObjectID(objItem.ObjectID);
                            objItem = null;
                        }
                    }
                    catch (Exception) {
                        // If an exception happens here, objItem is still returned, with Error set
                        // to DatabaseError.
                        base.Error = ErrorCode.DatabaseError;
                    }
                }
            }
            else {
                base.Error = ErrorCode.Failed;
            }
            return objItem;
        }

        /// <summary>
        /// Accepts only a parent ID equal to this collection's ParentObjectID. Any other ID yields
        /// InvalidArg without touching data.
        /// </summary>
        public override bool AddContainment(int parentObjectID, int order, int childObjectID) {
            bool flag = false;
            base.Error = ErrorCode.NoError;
            if (base.ParentObjectID == parentObjectID) {
                flag = this.AddContainment(order, childObjectID);
            }
            else {
                base.Error = ErrorCode.InvalidArg;
            }
            return flag;
        }

        /// <summary>
        /// Inserts an existing normal or smart playlist, found by ObjectID in AllPlayLists, at
        /// position order of this profile. It adjusts the title and saves it if it changed, pushes
        /// AddKeyword, renumbers each playlist from order onward to its index plus 2, then inserts
        /// the containment and commits. Example: inserting at order 2 into four playlists gives
        /// indices 2 and 3 the stored orders 4 and 5. The new entry, at index 2, would be order 3.
        /// </summary>
        public override bool AddContainment(int order, int childObjectID) {
            bool flag = false;
            base.Error = ErrorCode.NoError;
            // Under any parent other than a profile, nothing is looked up and Failed is returned.
            if (base.ParentClass == ObjectClass.Profile) {
                try {
                    ObjectItem item = null;
                    FilterOperation filter = new FilterOperation(Property.ObjectID, Operator.Equal, childObjectID);
                    PlayListCollection filterCollection = (PlayListCollection) base.MusicLib.AllPlayLists.GetFilterCollection(filter, null);
                    // A missing ID, or a playlist of another class such as a favorite one, falls
                    // through to Error = Failed with false.
                    if ((filterCollection != null) && (filterCollection.Count > 0)) {
                        item = filterCollection[0];
                    }
                    if (item != null) {
                        if ((item.ClassID == ObjectClass.NormalPlayList) || (item.ClassID == ObjectClass.SmartPlayList)) {
                            string title = item.Title1;
                            item.Title1 = base.DoublePrevention(childObjectID, Property.Title1, item.Title1);
                            if (!item.Title1.Equals(title)) {
                                // The title change was made on the filtered copy, so that copy is
                                // committed, not this collection.
                                filterCollection.Update();
                            }
                            ((PlayList) item).AcceptToGenricDB(GenericAcceptMode.AddKeyword, this.ProfileInfo);
                            flag = true;
                            int num = order;
                            // A renumbering failure copies that playlist's error, stops the loop
                            // and skips both the insert and the commit.
                            while (num < this.Count) {
                                flag = ((PlayList) this[num]).AcceptToGenricDB(GenericAcceptMode.SetPlaylistOrder, num + 2);
                                if (!flag) {
                                    base.Error = this[num].GetLastError();
                                    break;
                                }
                                num++;
                            }
                            if (flag) {
                                base.Collection.AddContainment(order, childObjectID);
                                flag = this.Update();
                            }
                            return flag;
                        }
                    }
                    base.Error = ErrorCode.Failed;
                }
                catch (Exception) {
                }
            }
            else {
                base.Error = ErrorCode.Failed;
            }
            return flag;
        }

        /// <summary>
        /// The base implementation is tried first, and true is returned if it handled the call.
        /// Otherwise each ID is inserted as AddContainment does, at order + i, so the batch keeps
        /// its given sequence. IDs that are missing or of another class set Failed and are skipped
        /// while the rest still go in. Update runs once at the end, and only if at least one insert
        /// happened.
        /// </summary>
        public override bool AddContainments(int order, int[] childObjectID) {
            if (base.AddContainments(order, childObjectID)) {
                return true;
            }
            bool flag = false;
            bool flag2 = false;
            FilterOperation filter = null;
            ObjectItem item = null;
            MusicServer.Library.McVirtualMan.PlayListCollection filterCollection = null;
            base.Error = ErrorCode.NoError;
            // As with the single insert, only a profile's playlist collection accepts
            // containments. Other parents get Failed.
            if (base.ParentClass == ObjectClass.Profile) {
                try {
                    for (int i = 0; i < childObjectID.Length; i++) {
                        filter = new FilterOperation(Property.ObjectID, Operator.Equal, childObjectID[i]);
                        filterCollection = (MusicServer.Library.McVirtualMan.PlayListCollection) base.MusicLib.AllPlayLists.GetFilterCollection(filter, null);
                        item = null;
                        if ((filterCollection != null) && (filterCollection.Count > 0)) {
                            item = filterCollection[0];
                        }
                        if (item != null) {
                            if ((item.ClassID == ObjectClass.NormalPlayList) || (item.ClassID == ObjectClass.SmartPlayList)) {
                                string title = item.Title1;
                                item.Title1 = base.DoublePrevention(childObjectID[i], Property.Title1, item.Title1);
                                if (!item.Title1.Equals(title)) {
                                    filterCollection.Update();
                                }
                                ((PlayList) item).AcceptToGenricDB(GenericAcceptMode.AddKeyword, this.ProfileInfo);
                                flag = true;
                                // Example: order 3 with three IDs inserts at 3, 4 and 5. Before
                                // the second insert, the playlists from index 4 onward are
                                // renumbered to their index plus 2.
                                int num2 = order + i;
                                while (num2 < this.Count) {
                                    flag = ((PlayList) this[num2]).AcceptToGenricDB(GenericAcceptMode.SetPlaylistOrder, num2 + 2);
                                    if (!flag) {
                                        base.Error = this[num2].GetLastError();
                                        break;
                                    }
                                    num2++;
                                }
                                if (flag) {
                                    base.Collection.AddContainment(order + i, childObjectID[i]);
                                    flag2 = true;
                                }
                                // continue skips the Failed assignment below, which is reached
                                // only when the ID did not resolve to a normal or smart playlist.
                                continue;
                            }
                        }
                        base.Error = ErrorCode.Failed;
                    }
                    // When anything was inserted, flag ends as the Update result. Otherwise it
                    // keeps the value from the last ID handled.
                    if (flag2) {
                        flag = this.Update();
                    }
                }
                catch (Exception) {
                }
            }
            else {
                base.Error = ErrorCode.Failed;
            }
            return flag;
        }

        /// <summary>
        /// Removes the playlist at a 0-based position. A non-smart playlist first has its tracks
        /// released through DeleteContainmentAll, and a failure there stops the delete with the
        /// child collection's error. The playlist is then pushed in Deleted mode, its row is
        /// removed by ObjectID, and Update commits. This path has no favorite or parent-class
        /// check.
        /// </summary>
        public override bool DeleteItem(int order) {
            base.Error = ErrorCode.NoError;
            bool flag = false;
            try {
                PlayList list = (PlayList) this[order];
                int objectID = list.ObjectID;
                if (list.ClassID != ObjectClass.SmartPlayList) {
                    ObjectCollection childItems = list.ChildItems;
                    // The child collection is cast to TrackCollection, so the children of a
                    // non-smart playlist are expected to be of that type.
                    if ((childItems != null) && !((MusicServer.Library.McVirtualMan.TrackCollection) childItems).DeleteContainmentAll()) {
                        base.Error = childItems.GetLastError();
                        return flag;
                    }
                }
                flag = list.AcceptToGenricDB(GenericAcceptMode.Deleted, this.ProfileInfo);
                if (flag) {
                    base.Collection.DeleteItemFromObjectID(objectID);
                    flag = this.Update();
                    return flag;
                }
                // AcceptToGenricDB refused the delete, so the row stays and the playlist's own
                // error is reported.
                base.Error = list.GetLastError();
            }
            catch (Exception) {
            }
            return flag;
        }

        /// <summary>
        /// Same steps as DeleteItem, but the playlist is looked up by ObjectID instead of by
        /// position.
        /// </summary>
        public override bool DeleteItemFromObjectID(int ObjectID) {
            bool flag = false;
            base.Error = ErrorCode.NoError;
            try {
                PlayList pLByObject = (PlayList) this.GetItemFromObjectID(ObjectID);
                if (pLByObject.ClassID != ObjectClass.SmartPlayList) {
                    ObjectCollection childItems = pLByObject.ChildItems;
                    if ((childItems != null) && !((MusicServer.Library.McVirtualMan.TrackCollection) childItems).DeleteContainmentAll()) {
                        base.Error = childItems.GetLastError();
                        return flag;
                    }
                }
                flag = pLByObject.AcceptToGenricDB(GenericAcceptMode.Deleted, this.ProfileInfo);
                if (flag) {
                    base.Collection.DeleteItemFromObjectID(ObjectID);
                    flag = this.Update();
                    return flag;
                }
                base.Error = pLByObject.GetLastError();
            }
            catch (Exception) {
            }
            return flag;
        }

        /// <summary>
        /// After the base implementation gets the first chance, IDs are handled from last to first.
        /// Favorite playlists are skipped with NotEditPlaylistOfFavorite. Each other playlist is
        /// released from its tracks unless it is smart, pushed in Deleted mode, and removed. One
        /// commit follows, then each playlist from the first ID's former position to the end is
        /// renumbered to its index plus 1.
        /// </summary>
        public override bool DeleteItemsFromObjectID(int[] ObjectIDs) {
            if (base.DeleteItemsFromObjectID(ObjectIDs)) {
                return true;
            }
            bool flag = false;
            base.Error = ErrorCode.NoError;
            if (base.ParentClass == ObjectClass.Profile) {
                try {
                    PlayList item = null;
                    ObjectCollection childItems = null;
                    int num = -1;
                    int num3;
                    for (num3 = ObjectIDs.Length - 1; num3 >= 0; num3--) {
                        flag = true;
                        item = (PlayList) this.GetItemFromObjectID(ObjectIDs[num3]);
                        // num is taken from the first ID in the array, read when the loop reaches
                        // it last. Renumbering starts there, so IDs are expected in ascending
                        // position order for every later playlist to be renumbered.
                        if (num3 == 0) {
                            num = item.Order - 1;
                        }
                        if (item.ClassID == ObjectClass.FavoritePlayList) {
                            base.Error = ErrorCode.NotEditPlaylistOfFavorite;
                        }
                        else {
                            if (item.ClassID != ObjectClass.SmartPlayList) {
                                childItems = item.ChildItems;
                                if ((childItems != null) && !((MusicServer.Library.McVirtualMan.TrackCollection) childItems).DeleteContainmentAll()) {
                                    base.Error = childItems.GetLastError();
                                }
                            }
                            if (flag) {
                                flag = item.AcceptToGenricDB(GenericAcceptMode.Deleted, this.ProfileInfo);
                                if (flag) {
                                    base.Collection.DeleteItemFromObjectID(ObjectIDs[num3]);
                                }
                            }
                        }
                    }
                    base.Collection.Update();
                    int count = this.Count;
                    num3 = num;
                    // Index 0 is skipped, so the first playlist's stored order is not rewritten
                    // here. Example: starting at 2 with five entries left sets indices 2, 3 and 4
                    // to orders 3, 4 and 5.
                    while (num3 < count) {
                        if (num3 != 0) {
                            item = (PlayList) this[num3];
                            flag = item.AcceptToGenricDB(GenericAcceptMode.SetPlaylistOrder, num3 + 1);
                        }
                        num3++;
                    }
                    // The returned flag is the result of the last renumbering call, or of the last
                    // delete if no renumbering ran.
                    return flag;
                }
                catch (Exception) {
                    base.Error = ErrorCode.Failed;
                    return flag;
                }
            }
            base.Error = ErrorCode.Failed;
            return flag;
        }

        /// <summary>
        /// Same scheme as DeleteItemsFromObjectID, but driven by positions. orders is walked from
        /// last to first, and orders[0] sets where renumbering starts, so the array is expected in
        /// ascending order. Here the DeleteContainmentAll result goes into flag, so a playlist
        /// whose tracks cannot be released is not deleted. An exception returns the current flag
        /// without setting Error.
        /// </summary>
        public override bool DeleteItems(int[] orders) {
            if (base.DeleteItems(orders)) {
                return true;
            }
            base.Error = ErrorCode.NoError;
            bool flag = false;
            if (base.ParentClass == ObjectClass.Profile) {
                try {
                    PlayList item = null;
                    int objectID = -1;
                    int num2 = -1;
                    ObjectCollection childItems = null;
                    for (int i = orders.Length - 1; i >= 0; i--) {
                        flag = true;
                        item = (PlayList) this[orders[i]];
                        if (i == 0) {
                            num2 = orders[i];
                        }
                        objectID = item.ObjectID;
                        if (item.ClassID == ObjectClass.FavoritePlayList) {
                            base.Error = ErrorCode.NotEditPlaylistOfFavorite;
                        }
                        else {
                            if (item.ClassID != ObjectClass.SmartPlayList) {
                                childItems = item.ChildItems;
                                if (childItems != null) {
                                    flag = ((MusicServer.Library.McVirtualMan.TrackCollection) childItems).DeleteContainmentAll();
                                }
                            }
                            if (flag) {
                                flag = item.AcceptToGenricDB(GenericAcceptMode.Deleted, this.ProfileInfo);
                                if (flag) {
                                    base.Collection.DeleteItemFromObjectID(objectID);
                                }
                            }
                        }
                    }
                    base.Collection.Update();
                    int count = this.Count;
                    int num5 = num2;
                    while (num5 < count) {
                        if (num5 != 0) {
                            item = (PlayList) this[num5];
                            flag = item.AcceptToGenricDB(GenericAcceptMode.SetPlaylistOrder, num5 + 1);
                        }
                        num5++;
                    }
                    return flag;
                }
                catch (Exception) {
                    return flag;
                }
            }
            base.Error = ErrorCode.Failed;
            return flag;
        }

        /// <summary>
        /// Removes every playlist of this profile, favorite ones included, from the last index to
        /// the first, with one commit at the end. If DeleteContainmentAll fails, it returns false
        /// with the child collection's error and makes no commit. Under a non-profile parent it
        /// returns Failed. Error is not reset at the start.
        /// </summary>
        internal bool DeleteItemForAll() {
            bool flag = false;
            int count;
            ObjectCollection childItems = null;
            PlayList list = null;
            if (base.ParentClass == ObjectClass.Profile) {
                flag = true;
                count = this.Count;
                try {
                    for (int i = count - 1; i >= 0; i--) {
                        list = (PlayList) this[i];
                        int objectID = list.ObjectID;
                        if (list.ClassID != ObjectClass.SmartPlayList) {
                            childItems = list.ChildItems;
                            if (childItems != null) {
                                flag = ((MusicServer.Library.McVirtualMan.TrackCollection) childItems).DeleteContainmentAll();
                            }
                        }
                        if (flag) {
                            flag = list.AcceptToGenricDB(GenericAcceptMode.Deleted, this.ProfileInfo);
                            if (flag) {
                                base.Collection.DeleteItemFromObjectID(objectID);
                            }
                        }
                        else {
                            base.Error = childItems.GetLastError();
                            return false;
                        }
                    }
                    base.Collection.Update();
                }
                catch (Exception) {
                }
                return flag;
            }
            base.Error = ErrorCode.Failed;
            return flag;
        }

        /// <summary>
        /// The Profile check comes before the ID match, so a non-profile collection reports Failed
        /// even for a matching ID.
        /// </summary>
        public override bool DeleteContainment(int parentObjectID, int order) {
            base.Error = ErrorCode.NoError;
            bool flag = false;
            if (base.ParentClass == ObjectClass.Profile) {
                if (base.ParentObjectID == parentObjectID) {
                    flag = this.DeleteContainment(order);
                    return flag;
                }
                base.Error = ErrorCode.InvalidArg;
                return flag;
            }
            base.Error = ErrorCode.Failed;
            return flag;
        }

        /// <summary>
        /// Takes the playlist at order out of this profile. Each later playlist is first renumbered
        /// to its current index, which becomes its 1-based order once the removal shifts it down by
        /// one. Then the containment is removed and Update commits. Example: removing index 1 from
        /// four playlists sets indices 2 and 3 to orders 2 and 3. A renumbering failure returns
        /// before anything is removed.
        /// </summary>
        public override bool DeleteContainment(int order) {
            base.Error = ErrorCode.NoError;
            bool flag = false;
            if (base.ParentClass == ObjectClass.Profile) {
                try {
                    flag = true;
                    for (int i = order + 1; i < this.Count; i++) {
                        flag = ((PlayList) this[i]).AcceptToGenricDB(GenericAcceptMode.SetPlaylistOrder, i);
                        if (!flag) {
                            base.Error = this[i].GetLastError();
                            return flag;
                        }
                    }
                    if (!flag) {
                        return flag;
                    }
                    base.Collection.DeleteContainment(order);
                    flag = this.Update();
                    return flag;
                }
                catch (Exception) {
                    base.Error = ErrorCode.DatabaseError;
                    return flag;
                }
            }
            base.Error = ErrorCode.Failed;
            return flag;
        }

        /// <summary>
        /// After the base implementation gets the first chance, a negative target is rejected and a
        /// target past the end is clamped to the last index. Position 0 can be neither source nor
        /// target. The row collection moves the containment and commits, then every playlist is
        /// pushed in Modified mode with this profile string, stopping at the first failure.
        /// Example: with five playlists, moving index 1 to 9 targets index 4.
        /// </summary>
        public override bool MoveContainementInside(int oldOrder, int newOrder) {
            if (base.MoveContainementInside(oldOrder, newOrder)) {
                return true;
            }
            base.Error = ErrorCode.NoError;
            bool flag = false;
            if (base.ParentClass == ObjectClass.Profile) {
                try {
                    if (newOrder < 0) {
                        base.Error = ErrorCode.InvalidArg;
                        return false;
                    }
                    if (newOrder >= this.Count) {
                        newOrder = this.Count - 1;
                    }
                    if ((oldOrder == 0) || (newOrder == 0)) {
                        base.Error = ErrorCode.NotEditPlaylistOfFavorite;
                        return flag;
                    }
                    base.Collection.MoveContainment(oldOrder, newOrder);
                    // If Update fails, flag stays false and Error keeps what Update set.
                    if (this.Update()) {
                        int count = this.Count;
                        for (int i = 0; i < count; i++) {
                            flag = ((PlayList) this[i]).AcceptToGenricDB(GenericAcceptMode.Modified, this.ProfileInfo);
                            if (!flag) {
                                base.Error = this[i].GetLastError();
                                break;
                            }
                        }
                    }
                }
                catch (Exception) {
                    base.Error = ErrorCode.DatabaseError;
                    return flag;
                }
                return flag;
            }
            base.Error = ErrorCode.Failed;
            return flag;
        }

        /// <summary>
        /// Forwards only when parentObjectID is this collection's ParentObjectID; otherwise it
        /// returns InvalidArg.
        /// </summary>
        public override bool MoveContainementInside(int parentObjectID, int oldOrder, int newOrder) {
            base.Error = ErrorCode.NoError;
            bool flag = false;
            if (base.ParentObjectID == parentObjectID) {
                flag = this.MoveContainementInside(oldOrder, newOrder);
            }
            else {
                base.Error = ErrorCode.InvalidArg;
            }
            return flag;
        }

        /// <summary>
        /// Moves one playlist from another profile into this one at newOrder. The source profile is
        /// looked up in AllProfiles, and if that returns null, Reading(ObjectClass.Profile) is
        /// called and the lookup repeated. The playlist gets order newOrder + 1 and loses the
        /// source keyword through RemoveKeyword, passing the source's ClientInfo or empty text when
        /// it is null. It is then removed from the source's children and inserted here through
        /// AddContainment, which adds this profile's keyword.
        /// </summary>
        public override bool MoveContainement(int SourceParentObjectID, int childObjectID, int newOrder) {
            base.Error = ErrorCode.NoError;
            bool flag = false;
            ObjectCollection childItems = null;
            ObjectItem objectFromObjectID = null;
            ObjectItem item3 = null;
            if (base.ParentClass == ObjectClass.Profile) {
                objectFromObjectID = base.MusicLib.AllProfiles.GetItemFromObjectID(SourceParentObjectID);
                if (objectFromObjectID == null) {
                    base.MusicLib.Reading(ObjectClass.Profile);
                    objectFromObjectID = base.MusicLib.AllProfiles.GetItemFromObjectID(SourceParentObjectID);
                }
                if ((objectFromObjectID != null) && (objectFromObjectID.ClassID == ObjectClass.Profile)) {
                    childItems = objectFromObjectID.ChildItems;
                    item3 = childItems.GetItemFromObjectID(childObjectID);
                    if (item3 != null) {
                        int objectID;
                        // Stored orders are 1-based, so Order - 1 is the source index that
                        // DeleteContainment on the source collection expects. Example: Order 3 is
                        // removed at index 2.
                        int num3 = item3.Order - 1;
                        if ((num3 == 0) || (newOrder == 0)) {
                            base.Error = ErrorCode.NotEditPlaylistOfFavorite;
                            return flag;
                        }
                        objectID = item3.ObjectID;
                        flag = ((PlayList) item3).AcceptToGenricDB(GenericAcceptMode.SetPlaylistOrder, newOrder + 1);
                        if (flag) {
                            if (objectFromObjectID.IsNull(Property.ClientInfo)) {
                                flag = ((PlayList) item3).AcceptToGenricDB(GenericAcceptMode.RemoveKeyword, "");
                            }
                            else {
                                flag = ((PlayList) item3).AcceptToGenricDB(GenericAcceptMode.RemoveKeyword, objectFromObjectID.ClientInfo);
                            }
                            if (!flag) {
                                base.Error = item3.GetLastError();
                                return flag;
                            }
                            flag = childItems.DeleteContainment(num3);
                            if (flag) {
                                flag = this.AddContainment(newOrder, objectID);
                                return flag;
                            }
                            return flag;
                        }
                        // Setting the order failed, so the error is read from childItems[num3],
                        // the playlist's place in the source collection.
                        base.Error = childItems[num3].GetLastError();
                        return flag;
                    }
                    base.Error = ErrorCode.InvalidArg;
                    return flag;
                }
                base.Error = ErrorCode.InvalidArg;
                return flag;
            }
            base.Error = ErrorCode.Failed;
            return flag;
        }

        /// <summary>
        /// Only a destination equal to this collection's ParentObjectID is accepted. The source
        /// profile ID is passed through unchanged.
        /// </summary>
        public override bool MoveContainement(int SourceParentObjectID, int childObjectID, int DestParentObjectID, int newOrder) {
            bool flag = false;
            base.Error = ErrorCode.NoError;
            if (base.ParentObjectID == DestParentObjectID) {
                flag = this.MoveContainement(SourceParentObjectID, childObjectID, newOrder);
            }
            else {
                base.Error = ErrorCode.InvalidArg;
            }
            return flag;
        }

        /// <summary>
        /// Batch form of MoveContainement. IDs are walked from last to first. Each usable one gets
        /// order newOrder + i + 1, has the source keyword removed, is taken out of the source
        /// profile, and has its ID collected. IDs that fail set an error and are skipped. The
        /// collected IDs are then handed to AddContainments at newOrder in the caller's sequence. A
        /// NotEditPlaylistOfFavorite from the first pass is put back afterwards, because
        /// AddContainments resets Error.
        /// </summary>
        public override bool MoveContainements(int SourceParentObjectID, int[] childObjectID, int newOrder) {
            if (base.MoveContainements(SourceParentObjectID, childObjectID, newOrder)) {
                return true;
            }
            base.Error = ErrorCode.NoError;
            bool flag = false;
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            try {
                int objectID;
                if (base.ParentClass != ObjectClass.Profile) {
                    base.Error = ErrorCode.Failed;
                    return flag;
                }
                ObjectItem objectFromObjectID = base.MusicLib.AllProfiles.GetItemFromObjectID(SourceParentObjectID);
                if (objectFromObjectID == null) {
                    base.MusicLib.Reading(ObjectClass.Profile);
                    objectFromObjectID = base.MusicLib.AllProfiles.GetItemFromObjectID(SourceParentObjectID);
                }
                if ((objectFromObjectID == null) || (objectFromObjectID.ClassID != ObjectClass.Profile)) {
                    base.Error = ErrorCode.InvalidArg;
                    return flag;
                }
                ObjectCollection childItems = objectFromObjectID.ChildItems;
                for (int i = childObjectID.Length - 1; i >= 0; i--) {
                    ObjectItem itemFromObjectID = childItems.GetItemFromObjectID(childObjectID[i]);
                    if (itemFromObjectID != null) {
                        int num4 = itemFromObjectID.Order - 1;
                        if ((num4 == 0) || (newOrder == 0)) {
                            base.Error = ErrorCode.NotEditPlaylistOfFavorite;
                        }
                        else {
                            objectID = itemFromObjectID.ObjectID;
                            flag = ((PlayList) itemFromObjectID).AcceptToGenricDB(GenericAcceptMode.SetPlaylistOrder, (newOrder + i) + 1);
                            if (flag) {
                                if (objectFromObjectID.IsNull(Property.ClientInfo)) {
                                    flag = ((PlayList) itemFromObjectID).AcceptToGenricDB(GenericAcceptMode.RemoveKeyword, "");
                                }
                                else {
                                    flag = ((PlayList) itemFromObjectID).AcceptToGenricDB(GenericAcceptMode.RemoveKeyword, objectFromObjectID.ClientInfo);
                                }
                                if (flag) {
                                    flag = childItems.DeleteContainment(num4);
                                    if (flag) {
                                        list.Add(objectID);
                                        // The source profile and its children are fetched again
                                        // after each removal, so the next ID is resolved against
                                        // the refreshed child collection.
                                        objectFromObjectID = base.MusicLib.AllProfiles.GetItemFromObjectID(SourceParentObjectID);
                                        childItems = objectFromObjectID.ChildItems;
                                    }
                                }
                                else {
                                    base.Error = itemFromObjectID.GetLastError();
                                }
                            }
                            else {
                                base.Error = childItems[num4].GetLastError();
                            }
                        }
                    }
                    else {
                        base.Error = ErrorCode.InvalidArg;
                    }
                }
                // If nothing was removed from the source, nothing is inserted here and flag is the
                // result of the last step tried.
                if (list.Count == 0) {
                    return flag;
                }
                int[] childObjectIDs = new int[list.Count];
                // Example: IDs [7, 8, 9] are visited as 9, 8, 7 and collected in that order.
                // Reverse restores [7, 8, 9] for AddContainments.
                list.Reverse();
                list.CopyTo(0, childObjectIDs, 0, list.Count);
                ErrorCode none = base.Error;
                flag = this.AddContainments(newOrder, childObjectIDs);
                if (none == ErrorCode.NotEditPlaylistOfFavorite) {
                    base.Error = none;
                    return flag;
                }
                return flag;
            }
            catch (Exception) {
                // Any exception shows a modal Windows Forms message box and returns the current
                // flag.
                System.Windows.Forms.MessageBox.Show("Database access error.", "error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                return flag;
            }
        }

        /// <summary>
        /// Records the chosen playlists of this profile in MusicLib.CutPaste for a later Paste,
        /// without moving anything yet. IDs not found here, or belonging to a favorite playlist,
        /// are dropped with NotEditPlaylistOfFavorite. If none remain, the stored cut is left as it
        /// was and false is returned. True can come back with that error set when only some IDs
        /// were dropped.
        /// </summary>
        public override bool Cut(int[] childIDs) {
            base.Error = ErrorCode.NoError;
            bool flag = true;
            System.Collections.ArrayList cutPasteIDList = new System.Collections.ArrayList();
            if (base.ParentClass == ObjectClass.Profile) {
                ObjectItem item = null;
                for (int i = 0; i < childIDs.GetLength(0); i++) {
                    item = this.GetItemFromObjectID(childIDs[i]);
                    if ((item != null) && (item.ClassID != ObjectClass.FavoritePlayList)) {
                        cutPasteIDList.Add(childIDs[i]);
                    }
                    else {
                        base.Error = ErrorCode.NotEditPlaylistOfFavorite;
                    }
                }
                if (cutPasteIDList.Count > 0) {
                    int[] childObjectIDs = new int[cutPasteIDList.Count];
                    cutPasteIDList.CopyTo(0, childObjectIDs, 0, cutPasteIDList.Count);
                    CutPasteInfo info = new CutPasteInfo(base.ParentClass, base.ParentObjectID, childObjectIDs);
                    base.MusicLib.CutPaste = info;
                }
                else {
                    flag = false;
                }
                return flag;
            }
            base.Error = ErrorCode.Failed;
            flag = false;
            return flag;
        }

        /// <summary>
        /// Only a destination equal to this collection's ParentObjectID is pasted into. Any other
        /// gives InvalidArg.
        /// </summary>
        public override bool Paste(int DestParentObjectID, int newOrder) {
            bool flag = false;
            base.Error = ErrorCode.NoError;
            if (base.ParentObjectID == DestParentObjectID) {
                flag = this.Paste(newOrder);
            }
            else {
                base.Error = ErrorCode.InvalidArg;
            }
            return flag;
        }

        /// <summary>
        /// After the base implementation gets the first chance, the stored cut is read, and a
        /// ParentObjectID of -1 there means nothing is pending, which gives Failed. A cut from
        /// another profile moves in through MoveContainements. A cut from this profile moves each
        /// playlist with MoveContainementInside to newOrder + i. The stored cut is then cleared to
        /// Unknown, -1 and null, whatever the move returned.
        /// </summary>
        public override bool Paste(int newOrder) {
            if (base.Paste(newOrder)) {
                return true;
            }
            base.Error = ErrorCode.NoError;
            bool flag = false;
            int parentObjectID = -1;
            int[] childObjectIDs = null;
            CutPasteInfo cutPaste = base.MusicLib.CutPaste;
            if (cutPaste.ParentObjectID != -1) {
                parentObjectID = cutPaste.ParentObjectID;
                childObjectIDs = cutPaste.ChildObjectIDs;
                if (parentObjectID != base.ParentObjectID) {
                    flag = this.MoveContainements(parentObjectID, childObjectIDs, newOrder);
                }
                else {
                    PlayList item = null;
                    for (int i = 0; i < childObjectIDs.GetLength(0); i++) {
                        item = (PlayList) this.GetItemFromObjectID(childObjectIDs[i]);
                        // Order - 1 gives the 0-based position that MoveContainementInside
                        // expects. Each call overwrites flag, so it reflects only the last move.
                        flag = this.MoveContainementInside(item.Order - 1, newOrder + i);
                    }
                }
                cutPaste = new CutPasteInfo(ObjectClass.Unknown, -1, null);
                base.MusicLib.CutPaste = cutPaste;
            }
            else {
                base.Error = ErrorCode.Failed;
            }
            return flag;
        }

        /// <summary>
        /// Dispatches the operation recorded in AsyncType, with arguments from AsyncParam or, for
        /// AddItem, from AsyncPlayListParam. For moves, Param1 is the source profile, Param3 the
        /// IDs and Param2 the target order. AsyncProcFlag is cleared first so that AddItem, which
        /// checks it, does the work instead of starting another thread. Begin is sent before the
        /// work and Finished with the final Error after it, preceded by Aborted when an abort was
        /// flagged. Then the flags and event sender are reset.
        /// </summary>
        protected override void AsyncProc() {
            base.AsyncProcFlag = false;
            base.SendAsyncEvent(AsyncProcCode.Begin, ErrorCode.NoError);
            switch (base.AsyncType) {
                case ObjectCollection.AsyncProcType.AddContainments:
                    this.AddContainments(base.AsyncParam.Param1, base.AsyncParam.Param3);
                    break;

                case ObjectCollection.AsyncProcType.MoveContainments:
                    this.MoveContainements(base.AsyncParam.Param1, base.AsyncParam.Param3, base.AsyncParam.Param2);
                    break;

                case ObjectCollection.AsyncProcType.MoveContainementInside:
                    this.MoveContainementInside(base.AsyncParam.Param1, base.AsyncParam.Param2);
                    break;

                case ObjectCollection.AsyncProcType.DeleteContainments:
                    this.DeleteContainments(base.AsyncParam.Param3);
                    break;

                case ObjectCollection.AsyncProcType.DeleteItems:
                    this.DeleteItems(base.AsyncParam.Param3);
                    break;

                case ObjectCollection.AsyncProcType.DeleteItemsFromObjectID:
                    this.DeleteItemsFromObjectID(base.AsyncParam.Param3);
                    break;

                case ObjectCollection.AsyncProcType.Paste:
                    this.Paste(base.AsyncParam.Param1);
                    break;

                case ObjectCollection.AsyncProcType.AddItem:
                    this.AddItem(this.AsyncPlayListParam);
                    break;
            }
            if (base.AbortAsyncProcFlag) {
                base.SendAsyncEvent(AsyncProcCode.Aborted, ErrorCode.NoError);
            }
            base.SendAsyncEvent(AsyncProcCode.Finished, base.Error);
            base.AbortAsyncProcFlag = false;
            base.AsyncProcFlag = false;
            base.AsyncEventSendObject = null;
        }

        /// <summary>
        /// Reads the rows of the underlying true collection, sorted on PropertyID.Orders, and takes
        /// their parent/child listing. Any exception leaves the list null, and the returned wrapper
        /// then reports Count 0 and null arrays.
        /// </summary>
        public override ParentChildCollection ParentChildList {
            get {
                ParentChildList list = null;
                SortCondition singleSort = new SortCondition(PropertyID.Orders, true);
                try {
                    DataItemCollection conditionalCollection = base.TrueCollection.GetConditionalCollection("", (string) singleSort);
                    list = conditionalCollection.ParentChildList;
                }
                catch (Exception) {
                }
                return new ParentChildCollection(list);
            }
        }
    }

    /// <summary>
    /// Read-only view over a ParentChildList that tolerates a null list. Count gives 0 and the
    /// array properties give null in that case.
    /// </summary>
    public class ParentChildCollection {
        private ParentChildList List;

        internal ParentChildCollection(ParentChildList list) {
            this.List = list;
        }

        /// <summary>
        /// Unlike the properties, this has no null check and calls straight into the wrapped list.
        /// </summary>
        public virtual ParentChildCollection GetChildList(int parentID) {
            return new ParentChildCollection(this.List.GetChildList(parentID));
        }

        public virtual int Count {
            get {
                if (this.List != null) {
                    return this.List.Count;
                }
                return 0;
            }
        }

        public virtual int[] ObjectID {
            get {
                if (this.List != null) {
                    return this.List.ObjectID;
                }
                return null;
            }
        }

        public virtual int[] ParentID {
            get {
                if (this.List != null) {
                    return this.List.ParentID;
                }
                return null;
            }
        }

        /// <summary>
        /// Builds a new array on each call by casting each raw ObjectClassID entry to ObjectClass,
        /// so changes to the result do not reach the wrapped list.
        /// </summary>
        public virtual ObjectClass[] ClassID {
            get {
                if (this.List != null) {
                    ObjectClass[] classArray = new ObjectClass[this.List.ObjectClassID.Length];
                    for (int i = 0; i < this.List.ObjectClassID.Length; i++) {
                        classArray[i] = (ObjectClass) this.List.ObjectClassID[i];
                    }
                    return classArray;
                }
                return null;
            }
        }

        public virtual string[] Title1 {
            get {
                if (this.List != null) {
                    return this.List.Title1;
                }
                return null;
            }
        }

        public virtual string[] ClientInfo {
            get {
                if (this.List != null) {
                    return this.List.ClientInfo;
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Presents several row collections, laid end to end, as one disc collection. A null entry in
    /// Collections ends the sequence for Count and the indexer, while ChildList skips null entries
    /// and goes on. Set must be called before Count, the indexer or ChildList, which all read
    /// Collections.
    /// </summary>
    public class DiscCollectionExtension : DiscCollection
    {
        private DataItemCollection[] Collections;

        internal DiscCollectionExtension(VirtualMusicLibrary ppvMusicLib) : base(ppvMusicLib) {
            this.PCollectionID = ObjectClass.Disc;
        }

        internal void Set(DataItemCollection[] ppvDBCollections) {
            this.Collections = ppvDBCollections;
        }

        /// <summary>
        /// Example: collections of 3, 0 and 4 rows followed by null give 7. Any collections after
        /// the null are not counted.
        /// </summary>
        public override int Count {
            get {
                int num = 0;
                foreach (DataItemCollection collection in this.Collections) {
                    if (collection == null) {
                        break;
                    }
                    num += collection.Count;
                }
                return num;
            }
        }

        /// <summary>
        /// Finds the collection holding index by running totals, then indexes into it with the
        /// leftover offset. Example: with sizes 3 and 4, index 5 passes the first (total 3, offset
        /// 2) and stops in the second (total 7), returning its row 2. An index at or past Count
        /// leaves collection null, so the last line throws NullReferenceException.
        /// </summary>
        public override ObjectItem this[int index] {
            get {
                int num = 0;
                int num2 = index;
                DataItemCollection collection = null;
                foreach (DataItemCollection collection2 in this.Collections) {
                    if (collection2 == null) {
                        break;
                    }
                    num += collection2.Count;
                    if (index < num) {
                        collection = collection2;
                        break;
                    }
                    num2 = index - num;
                }
                return this.CreateObjectItem(collection[num2]);
            }
        }

        /// <summary>
        /// Fills an array the same length as Collections with each collection's
        /// CollectionChildList. A slot stays null for a null collection or for one whose read
        /// throws. The array and the total Count go to ChildListCollectionExtension.
        /// </summary>
        public override MusicServer.Library.McVirtualMan.ChildListCollection ChildList {
            get {
                CollectionChildList[] lists = new CollectionChildList[this.Collections.Length];
                for (int i = 0; i < this.Collections.Length; i++) {
                    if (this.Collections[i] != null) {
                        try {
                            lists[i] = this.Collections[i].CollectionChildList;
                        }
                        catch (Exception) {
                        }
                    }
                }
                return new ChildListCollectionExtension(this.Count, lists);
            }
        }
    }
}
