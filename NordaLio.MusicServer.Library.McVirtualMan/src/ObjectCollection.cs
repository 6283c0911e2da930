/*
 * Wraps a database-backed row collection (DataItemCollection) and hands its rows out as typed
 * ObjectItem wrappers such as Disc, Track, PlayList or Station, picked by each row's
 * ObjectClassID. Most public methods reset or set the Error field, and callers read it through
 * GetLastError after the call. Many containment and delete operations here only report InvalidFunc
 * unless an asynchronous run was armed with BeginAsyncProc. In that case the method stores its
 * arguments in AsyncParam and AsyncType, and StartAsyncThread runs AsyncProc on a new thread.
 * AsyncProc calls the same virtual method again and raises Begin, Aborted and Finished events
 * through PAsyncProcEvent.
 */
using System;
using System.Data;

using NordaLio.MusicServer.Library.McDatabase;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	public class ObjectCollection
	{
		/// <summary>
		/// The constructors set only one of WebRadio and MusicLib, leaving the other null. Station
		/// wrappers are always built from WebRadio and every other wrapper from MusicLib.
		/// </summary>
		protected VirtualWebRadio  WebRadio;
		protected VirtualMusicLibrary MusicLib;
		/// <summary>
		/// Underlying database rows. Set assigns it, Sort replaces it with a sorted view, and
		/// Count, the indexer and all queries read it.
		/// </summary>
		protected DataItemCollection Collection;
        protected GroupObjectCollection GroupCollect;
		/// <summary>
		/// One cached wrapper per object class, created lazily by CreateObjectItem and re-pointed
		/// at a new row on each use.
		/// </summary>
		protected ObjectItem       AllItem;
		protected Disc             DiscItem;
		protected Track            TrackItem;
		protected Client           ClientItem;
		protected Profile          ProfileItem;
		protected PlayList         PlayListItem;
		protected Station          StationItem;
		/// <summary>
		/// Last result code. Most public methods overwrite it on entry, and AsyncProc reports it in
		/// the Finished event.
		/// </summary>
		protected ErrorCode        Error;
        /// <summary>
        /// Async state: AsyncProcFlag is set by BeginAsyncProc and consumed by the next
        /// async-capable call, and AbortAsyncProcFlag is set by AbortAsyncProc.
        /// </summary>
        protected System.Threading.Thread AsyncProcThread;
        protected bool                    AsyncProcFlag;
        protected bool                    AbortAsyncProcFlag;

        protected event AsyncProcEventHandler PAsyncProcEvent;

        /// <summary>
        /// Both stay Unknown in this class. Clone chooses the concrete collection type from
        /// PCollectionID, and Cut records PParentClass.
        /// </summary>
        protected ObjectClass    PParentClass  = ObjectClass.Unknown;
        protected ObjectClass    PCollectionID = ObjectClass.Unknown;

        /// <summary>
        /// Sender passed to event handlers. It is captured by BeginAsyncProc and cleared once
        /// AsyncProc finishes.
        /// </summary>
        protected object            AsyncEventSendObject;

        /// <summary>
        /// Arguments and operation kind saved by the async-capable method, then read back by
        /// AsyncProc on the worker thread.
        /// </summary>
        protected AsyncParameter    AsyncParam;
        protected AsyncProcType     AsyncType;


        /// <summary>
        /// Result of the most recent AddItem or AddItemNonUpdate; null if wrapper creation failed.
        /// </summary>
        protected ObjectItem        LastAddItem;
		internal ObjectCollection(VirtualMusicLibrary ppvMusicLib)
		{
			MusicLib = ppvMusicLib;
        }
        internal ObjectCollection(VirtualWebRadio ppWebRadio)
        {
            WebRadio = ppWebRadio;
        }
		
		internal ObjectCollection()
		{
		}
        /// <summary>
        /// Folds the two internal error codes OpenMGError and GenericError into Failed, so callers
        /// see one failure code for both. Other codes pass through unchanged.
        /// </summary>
        public ErrorCode GetLastError()
        {
            ErrorCode error;

            error = Error;
            if ((Error == ErrorCode.OpenMGError) || (Error == ErrorCode.GenericError))
            {
                error = ErrorCode.Failed;
            }

            return error;
        }
        /// <summary>
        /// Stores the reference only. Collections given the same DataItemCollection share its rows.
        /// </summary>
        internal virtual void Set(DataItemCollection ppvDBCollection)
		{
            Collection = ppvDBCollection;
        }

        /// <summary>
        /// Builds the collection subclass that matches CollectionID, using WebRadio for stations
        /// and MusicLib otherwise. It then points the new collection at this same
        /// DataItemCollection through Set, so both share one set of rows.
        /// </summary>
        public virtual ObjectCollection Clone()
		{
			Error = ErrorCode.NoError;
			ObjectCollection ppObjectCollection = null;
			
			switch(CollectionID)
			{
				case ObjectClass.Unknown:
					ppObjectCollection = new ObjectCollection(MusicLib);
					break;
				case ObjectClass.Disc:
					ppObjectCollection = new DiscCollection(MusicLib);
					break;
				case ObjectClass.PlayList:
					ppObjectCollection = new PlayListCollection(MusicLib);
					break;
				case ObjectClass.Track:
					ppObjectCollection = new TrackCollection(MusicLib);
					break;
				case ObjectClass.Client:
					ppObjectCollection = new ClientCollection(MusicLib);
					break;
                case ObjectClass.Profile:
                    ppObjectCollection = new ProfileCollection(MusicLib);
                    break;
                case ObjectClass.Station:
                    ppObjectCollection = new StationCollection(WebRadio);
                    break;
            }
			ppObjectCollection.Set(Collection);
			return ppObjectCollection;
		}
		
		/// <summary>
		/// Appends a row tagged with classID and writes it to the database straight away with
		/// Collection.Update. The returned wrapper is the shared cached instance for that class.
		/// </summary>
		public ObjectItem AddItem(ObjectClass classID)
		{
			Error = ErrorCode.NoError;
            ObjectItem objItem = null;

			DataItem item = Collection.AddItem();
			item.ObjectClassID = (int)classID; 
			
			try
			{
				Collection.Update();
				objItem = CreateObjectItem(item);
			}
			catch (Exception)
			{
				Error = ErrorCode.DatabaseError;
				objItem = null;
			}

            // LastAddItem holds that shared wrapper, so a later indexer access to a row of the
            // same class re-points it at another row.
            LastAddItem = objItem;

            return objItem;
        }

        /// <summary>
        /// Same as AddItem but without Collection.Update. The new row stays pending until Update is
        /// called on this collection.
        /// </summary>
        public ObjectItem AddItemNonUpdate(ObjectClass classID)
        {
            Error = ErrorCode.NoError;
            ObjectItem objItem = null;

            DataItem item = Collection.AddItem();
            item.ObjectClassID = (int)classID;

            try
            {
                objItem = CreateObjectItem(item);
            }
            catch (Exception)
            {
                Error = ErrorCode.DatabaseError;
                objItem = null;
            }

            LastAddItem = objItem;

            return objItem;
        }

        /// <summary>
        /// The base class supports none of these single-item containment operations. Each one only
        /// sets InvalidFunc and returns false.
        /// </summary>
        public virtual bool AddContainment(int parentObjectID, int order, int childObjectID)
		{
            Error = ErrorCode.InvalidFunc;
            return false;
		}
        public virtual bool AddContainment(int order, int childObjectID)
        {
 			Error = ErrorCode.InvalidFunc;
            return false;
        }
        /// <summary>
        /// When BeginAsyncProc armed the collection, this call only queues the work on a thread and
        /// returns whether the thread started. AsyncProc later calls this method again with the
        /// flag cleared.
        /// </summary>
        public virtual bool AddContainments(int order, int[] childObjectID)
		{
			if(AsyncProcFlag)
			{
				// Parameter layout: Param1 = order, Param2 unused (-1), Param3 = a copy of the
				// child IDs.
				AsyncParam = new AsyncParameter(order, -1, childObjectID);
				AsyncType  = AsyncProcType.AddContainments;
				return StartAsyncThread();
			}
			
			Error = ErrorCode.InvalidFunc;
            return false;
		}
		public virtual bool DeleteItem(int order)
		{
			Error = ErrorCode.InvalidFunc;
			return false;
		}
		public virtual bool DeleteItems(int[] orders)
		{
			if(AsyncProcFlag)
			{
				// Param3 carries the list; Param1 and Param2 are unused here.
				AsyncParam = new AsyncParameter(-1, -1, orders);
				AsyncType  = AsyncProcType.DeleteItems;
				return StartAsyncThread();
			}
			
			Error = ErrorCode.InvalidFunc;
			return false;
		}
		public virtual bool DeleteItemFromObjectID(int ObjectID)
		{
			Error = ErrorCode.InvalidFunc;
			return false;
		}
		public virtual bool DeleteItemsFromObjectID(int[] ObjectIDs)
		{
			if(AsyncProcFlag)
			{
				AsyncParam = new AsyncParameter(-1, -1, ObjectIDs);
				AsyncType  = AsyncProcType.DeleteItemsFromObjectID;
				return StartAsyncThread();
			}
			
			Error = ErrorCode.InvalidFunc;
			return false;
		}
		public virtual bool DeleteContainment(int parentObjectID, int order)
		{
			Error = ErrorCode.InvalidFunc;
			return false;
		}
		public virtual bool DeleteContainment(int order)
		{
			Error = ErrorCode.InvalidFunc;
			return false;
		}
		public virtual bool DeleteContainments(int parentObjectID, int[] orders)
		{
			Error = ErrorCode.InvalidFunc;
			return false;
		}
		public virtual bool DeleteContainments(int[] orders)
		{
			if(AsyncProcFlag)
			{
				AsyncParam = new AsyncParameter(-1, -1, orders);
				AsyncType  = AsyncProcType.DeleteContainments;
				return StartAsyncThread();
			}
			
			Error = ErrorCode.InvalidFunc;
			return false;
		}

		public virtual bool MoveContainementInside(int oldOrder, int newOrder)
		{
			if(AsyncProcFlag)
			{
				// Param1 = oldOrder, Param2 = newOrder; AsyncProc passes them back in that order.
				AsyncParam = new AsyncParameter(oldOrder, newOrder);
				AsyncType  = AsyncProcType.MoveContainementInside;
				return StartAsyncThread();
			}
			
			Error = ErrorCode.InvalidFunc;
			return false;
		}
		public virtual bool MoveContainementInside(int parentObjectID, int oldOrder, int newOrder)
		{
            Error = ErrorCode.InvalidFunc; 
            return false;
		}
		public virtual bool MoveContainement(int SourceParentObjectID, int childObjectID, int newOrder)
		{
            Error = ErrorCode.InvalidFunc;
            return false;
		}
		public virtual bool MoveContainements(int SourceParentObjectID, int[] childObjectID, int newOrder)
		{
			if(AsyncProcFlag)
			{
				// Param1 = source parent, Param2 = newOrder, Param3 = child IDs. AsyncProc
				// reorders them back to the signature's argument order.
				AsyncParam = new AsyncParameter(SourceParentObjectID, newOrder, childObjectID);
				AsyncType  = AsyncProcType.MoveContainments;
				return StartAsyncThread();
			}
			
			Error = ErrorCode.InvalidFunc;
			return false;
		}
		public virtual bool MoveContainement(int SourceParentObjectID, int childObjectID, int DestParentObjectID, int newOrder)
		{
             Error = ErrorCode.InvalidFunc;
            return false;
		}
		/// <summary>
		/// Ignores childIDs and stores in MusicLib.CutPaste a CutPasteInfo holding only
		/// ParentClass, with -1 and null for the rest. It then reports InvalidFunc.
		/// </summary>
		public virtual bool Cut(int[] childIDs)
		{
			Error = ErrorCode.InvalidFunc;
			CutPasteInfo cutInfo = new CutPasteInfo(ParentClass, -1, null);
			MusicLib.CutPaste = cutInfo;
			return false;
		}
		public virtual bool Paste(int DestParentObjectID, int newOrder)
		{
			Error = ErrorCode.InvalidFunc;
			return false;
		}
		public virtual bool Paste(int newOrder)
		{
			if(AsyncProcFlag)
			{
				// Only Param1 (newOrder) is used for Paste.
				AsyncParam = new AsyncParameter(newOrder);
				AsyncType  = AsyncProcType.Paste;
				return StartAsyncThread();
			}
			
			Error = ErrorCode.InvalidFunc;
			return false;
		}
		/// <summary>
		/// Replaces Collection with a sorted view, passing an empty filter string. The sort order
		/// therefore persists for every later Count, indexer and query on this instance.
		/// </summary>
		public void Sort(SortOperation sort)
		{
			Error = ErrorCode.NoError;
			SortCondition condition = sort.ToSortCondition();
			Collection = Collection.GetConditionalCollection("", condition);
		}
		/// <summary>
		/// Always returns a base ObjectCollection built with MusicLib, whatever the concrete type
		/// of this collection is.
		/// </summary>
		public virtual ObjectCollection GetFilterCollection(FilterOperation filter, SortOperation sort)
		{
			Error = ErrorCode.NoError;
			DataItemCollection collection = GetConditionalCollection(filter, sort);
			ObjectCollection objectCollection = new ObjectCollection(MusicLib);
			objectCollection.Set(collection);
			return objectCollection;
		}
		
		/// <summary>
		/// Returns a copy of sort, or null when sort is null. When the sort is exactly on Title1
		/// ascending or descending, a GenericID sort is appended after it, so rows with equal
		/// titles get a stable secondary order.
		/// </summary>
		protected virtual SortOperation AddGenericIDSort(SortOperation sort)
		{
			SortOperation newSort = null;
			if(sort != null)
			{
				newSort = (SortOperation)sort.Clone();
                if ((sort.ToSortCondition().ToString().Equals("t_object.Title1 ASC")) ||
                    (sort.ToSortCondition().ToString().Equals("t_object.Title1 DESC")))
                {
                    newSort.Add(new SortOperation(Property.GenericID, true));
                }
			}
			return newSort;
		}
		
		/// <summary>
		/// Starts from an empty filter and sort condition and adds each non-null argument. With
		/// both arguments null the query returns the rows unfiltered.
		/// </summary>
		protected DataItemCollection GetConditionalCollection(FilterOperation filter, SortOperation sort)
		{
			McDatabase.Filter databaseFilter = new McDatabase.Filter();
			McDatabase.SortCondition databaseSort = new McDatabase.SortCondition();
			if(filter != null)
			{
				databaseFilter &= filter.ToFilter();
			}
			if(sort != null)
			{
				databaseSort.Add(sort.ToSortCondition());
            }
            return Collection.GetConditionalCollection(databaseFilter, databaseSort);
		}
        
        /// <summary>
        /// Unlike the indexer, this builds a fresh wrapper for each call, so results stay valid on
        /// their own. An unknown object ID gives null with InvalidArg, and an unlisted class gives
        /// null with no error.
        /// </summary>
        public virtual ObjectItem GetItemFromObjectID(int ObjectID)
		{
            Error = ErrorCode.NoError;
			ObjectItem item = null;
			DataItem dbItem = Collection.GetItemFromObjectID(ObjectID);
			if (dbItem != null)
			{
				ObjectClass classID = (ObjectClass)dbItem.ObjectClassID;
				switch(classID)
				{
					case ObjectClass.CDDisc:
					case ObjectClass.ImportDisc:
						item =  new Disc(MusicLib);
						item.Set(dbItem);
						break;
					case ObjectClass.Client:
						item = new Client(MusicLib);
						item.Set(dbItem);
						break;
					case ObjectClass.NormalPlayList:
					case ObjectClass.FavoritePlayList:
					case ObjectClass.SmartPlayList:
						item = new PlayList(MusicLib);
						item.Set(dbItem);
						break;
					case ObjectClass.Profile:
						item = new Profile(MusicLib);
						item.Set(dbItem);
						break;
					case ObjectClass.Track:
						item = new Track(MusicLib);
						item.Set(dbItem);
						break;
                    case ObjectClass.Station:
                        item = new Station(WebRadio);
                        item.Set(dbItem);
						break;
               }

			}
			else
			{
				Error = ErrorCode.InvalidArg;
			}
			return item;
		}
		
		/// <summary>
		/// Two phases: first each Track row that is added, modified or deleted is pushed to the
		/// generic database, and only if all of them succeed are the rows written with
		/// Collection.Update.
		/// </summary>
		public virtual bool Update()
		{
            Error = ErrorCode.NoError;

            bool ret = true;

			try
			{
                for (int i = 0; i < this.Count; i++)
                {
                    if (this.Collection[i].ObjectClassID == (int)ObjectClass.Track)
                    {
                        DataRowState state = Collection[i].RowState;
                        if ((state == DataRowState.Added) ||
                           (state == DataRowState.Modified) ||
                           (state == DataRowState.Deleted))
                        {

                            // The DataRowState value is cast directly to GenericAcceptMode, so the
                            // two enums must keep matching values for Added, Modified and Deleted.
                            ret = ((Track)this[i]).AcceptToGenricDB((GenericAcceptMode)state, -1);

                            if (!ret)
                            {
                                // The first failing track stops the loop and passes its own error
                                // up. Collection.Update is then skipped, leaving the remaining
                                // rows pending.
                                Error = this[i].GetLastError();
                                break;
                            }
                        }
                    }
                }
                if (ret)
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
		/// The base collection has no implicit parent, so this always returns -1 with InvalidArg.
		/// </summary>
		public virtual int GetContainmentOrder(int ObjectID)
		{
			int order = -1;
            Error = ErrorCode.InvalidArg;
			return order;
		}
		/// <summary>
		/// Returns the child's order under the given parent, or -1 with DatabaseError if the query
		/// throws.
		/// </summary>
		public virtual int GetContainmentOrder(int parentObjectID, int ObjectID)
		{
			int order = -1;
			Error = ErrorCode.NoError;
			try
			{
				order = Collection.GetContainmentOrder(parentObjectID, ObjectID);
			}
			catch (Exception)
			{
				Error = ErrorCode.DatabaseError;
			}
			return order;
		}
		/// <summary>
		/// Property values are converted to database PropertyIDs through GetPropertyID_FromOmgID
		/// before being applied to every row.
		/// </summary>
		public virtual bool SetAllItemProperty(Property property, object value)
		{
			bool ret = true;
			Error = ErrorCode.NoError;
			try
			{
				PropertyID id = PropertyID.GetPropertyID_FromOmgID((int) property);
				Collection.SetAllItemProperty(id, value);
			}
			catch (Exception)
			{
				Error = ErrorCode.DatabaseError;
                ret = false;
			}
            return ret;
		}
		
		/// <summary>
		/// Returns 0 with DatabaseError when the lookup or sum throws. Use GetSumOfPropertyLong for
		/// totals that may exceed an int.
		/// </summary>
		public int GetSumOfProperty(Property property)
		{
			int total = 0;
			Error = ErrorCode.NoError;
			try
			{
				PropertyID id = PropertyID.GetPropertyID_FromOmgID((int) property);
				total = Collection.GetSumOfProperty(id);
			}
			catch (Exception)
			{
				Error = ErrorCode.DatabaseError;
			}
            return total;
		}
		
		public Int64 GetSumOfPropertyLong(Property property)
		{
			Error = ErrorCode.NoError;
			Int64 total = 0;
			
			try
			{
				PropertyID id = PropertyID.GetPropertyID_FromOmgID((int) property);
				total = Collection.GetSumOfPropertyLong(id);
			}
			catch (Exception)
			{
				Error = ErrorCode.DatabaseError;
			}
			return total;
		}
		
		/// <summary>
		/// Returns the cached wrapper for the row's class, creating it on first use and re-pointing
		/// it with Set. Two indexer results of the same class are therefore one object showing the
		/// last row fetched. Classes not listed give null.
		/// </summary>
		protected virtual ObjectItem CreateObjectItem(DataItem item)
		{
			ObjectItem objItem = null;
			ObjectClass classID = (ObjectClass)item.ObjectClassID;
			switch(classID)
			{
				case ObjectClass.CDDisc:
				case ObjectClass.ImportDisc:
					if (DiscItem == null)
					{
						DiscItem = new Disc(MusicLib);
					}
					DiscItem.Set(item);
					objItem = DiscItem;
					break;
				case ObjectClass.Client:
					if (ClientItem == null)
					{
						ClientItem = new Client(MusicLib);
					}
					ClientItem.Set(item);
					objItem = ClientItem;
					break;
				case ObjectClass.NormalPlayList:
				case ObjectClass.FavoritePlayList:
				case ObjectClass.SmartPlayList:
					if (PlayListItem == null)
					{
						PlayListItem = new PlayList(MusicLib);
					}
					PlayListItem.Set(item);
					objItem = PlayListItem;
					break;
				case ObjectClass.Profile:
					if (ProfileItem == null)
					{
						ProfileItem = new Profile(MusicLib);
					}
					ProfileItem.Set(item);
					objItem = ProfileItem;
					break;
				case ObjectClass.Track:
					if (TrackItem == null)
					{
						TrackItem = new Track(MusicLib);
					}
					TrackItem.Set(item);
					objItem = TrackItem;
					break;
                case ObjectClass.Station:
                    if (StationItem == null)
                    {
                        StationItem = new Station(WebRadio);
                    }
                    StationItem.Set(item);
					objItem = StationItem;                  
					break;
            }
			return objItem;
		}

        /// <summary>
        /// Returns the wrapper kept by the last AddItem or AddItemNonUpdate call, which may have
        /// been re-pointed since (see LastAddItem).
        /// </summary>
        public ObjectItem GetLastAddItem()
        {
            return LastAddItem;
        }

        /// <summary>
        /// Returns a title that no other object uses for this property, adding a numeric suffix
        /// such as "(2)". The object's own entry (objectID) is not counted as a clash.
        /// </summary>
        protected virtual string DoublePrevention(int objectID, Property property, string title)
		{
			string retTitle;
			int retNo;
			int no = 2;
			int openParen;
			int endParen;
			string temp;

            ObjectCollection dSameCollection = null;
			FilterOperation filter = new FilterOperation(property, Operator.EqualNoCase, title);
			SortOperation sort = new SortOperation(property, true);

            dSameCollection = GetFilterCollection(filter, sort);

			// No case-insensitive exact match means the title is free. A single match that is this
			// object itself also keeps the title unchanged.
			if (dSameCollection.Count != 0)
			{
				if ((dSameCollection.Count == 1) && (dSameCollection[0].ObjectID == objectID))
				{
					retTitle = title;
				}
				else
				{
					// The title is escaped and lowered so the pattern matches "title(N)" literally
					// and case-insensitively, for example "Mix(12)" for the title "Mix".
					temp = System.Text.RegularExpressions.Regex.Escape(title).ToLower();
	                System.Text.RegularExpressions.Regex t = new System.Text.RegularExpressions.Regex("^" + temp + "\\([0-9]+\\)$");

					System.Text.RegularExpressions.Match m;
					
					// A second, LIKE-based query collects candidate rows whose titles are then
					// tested against the suffix pattern.
					filter = new FilterOperation(property, Operator.LikeNoCase, title);
                    dSameCollection = GetFilterCollection(filter, sort);
					int sameCount = dSameCollection.Count;
					if (sameCount != 0)
					{
						System.Collections.ArrayList list = new System.Collections.ArrayList();
						no = 2;
						retTitle = "";
                        ChildListCollection t_ChildList = dSameCollection.ChildList;
						for (int i = 0; i < sameCount; i++)
						{
							// Titles are lowered here as well, so they compare against the lowered
							// pattern.
							m = t.Match((t_ChildList.Title1[i]).ToLower());
							if (m.Success)
							{
                                temp = t_ChildList.Title1[i];
                                openParen = temp.LastIndexOf("(");
                                endParen  = temp.IndexOf(")", openParen);
                                // Takes the digits between the last "(" and the following ")"; for
                                // "Mix(12)" this gives "12".
                                temp = temp.Substring(openParen + 1, endParen - (openParen + 1));
								retNo = Convert.ToInt32(temp);
                                // The object's own suffixed title is marked -1 so it never blocks
                                // a number.
                                if (t_ChildList.ObjectID[i] == objectID)
								{
									retNo = -1;
								}
								list.Add(retNo);
							}
						}
						// After sorting, no starts at 2 and steps past each used number it
						// reaches. Suffixes 2 and 3 give no 2→3→4, so "Mix(4)". Suffix 3 alone
						// leaves no at 2 because 2 >= 3 is false, giving "Mix(2)".
						if (list.Count != 0)
						{
							list.Sort();
							for (int i = 0; i < list.Count; i++)
							{
								retNo = (int)list[i];
								if ((retNo != -1) && (retNo != 1) && (no >= retNo))
								{
									no++;
								}
							}
						}
                        // temp still holds the escaped lowered title unless a match replaced it
                        // with extracted digits. An empty value here falls back to the "(2)"
                        // suffix.
                        if (temp.Equals(String.Empty))
                        {
                            retTitle = title + "(2)";
                        }
                        else
                        {
                            retTitle = title + "(" + no.ToString() + ")";
                        }
                    }
					else
					{
						// Exact matches exist but the LIKE query found none, so the first suffix,
						// "(2)", is used.
						retTitle = title + "(2)";
					}
				}
			}
			else
			{
				retTitle = title;
			}
			return retTitle;
		}
		
		/// <summary>
		/// Creates a new GroupObjectCollection on each call and replaces GroupCollect with it. When
		/// the database gave no group collection, the result is left without Set.
		/// </summary>
		private GroupObjectCollection CreateGroupObjectCollection(GroupCollection collection)
		{
			GroupObjectCollection retCollection = null;
			GroupCollect = new GroupObjectCollection(MusicLib);
			if (collection != null)
			{
				GroupCollect.Set(collection);
			}
			
			retCollection = GroupCollect;
			return retCollection;
		}
		

		/// <summary>
		/// Arms the next async-capable call (AddContainments, DeleteItems, Paste and so on) to run
		/// on a thread. sender becomes the sender of the events raised for it.
		/// </summary>
		public void BeginAsyncProc(object sender)
        {
            AsyncProcFlag         = true;
            AsyncEventSendObject  = sender;
        }

        /// <summary>
        /// A previous thread that is still running gets up to 500 ms to end. If it does not, no new
        /// thread starts and false is returned, leaving AsyncProcFlag set.
        /// </summary>
        protected  bool StartAsyncThread()
        {
            if(AsyncProcFlag)
            {
                if(AsyncProcThread != null)
                {
                    if( (AsyncProcThread.ThreadState != System.Threading.ThreadState.Stopped)
                      &&(AsyncProcThread.ThreadState != System.Threading.ThreadState.Aborted))
                    {
                        if(!AsyncProcThread.Join(500))  return false;
                    }
                }

                // Cleared before each run so an abort request from an earlier run does not carry
                // over.
                AbortAsyncProcFlag = false;

                AsyncProcThread = 
                    new System.Threading.Thread(new System.Threading.ThreadStart(AsyncProc));

                AsyncProcThread.Name = "AsyncProc Thread";
                AsyncProcThread.Start();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the abort flag and blocks until the worker thread ends. Calling it from a handler
        /// running on that thread would wait on itself.
        /// </summary>
        public void AbortAsyncProc()
        {
            AbortAsyncProcFlag = true;
            if(AsyncProcThread != null)  AsyncProcThread.Join();
        }

        /// <summary>
        /// Runs on the worker thread. AsyncProc clears AsyncProcFlag first so the dispatched call
        /// takes its non-async path instead of queueing another thread.
        /// </summary>
        protected virtual void AsyncProc()
        {
            AsyncProcFlag = false;
            SendAsyncEvent(AsyncProcCode.Begin, ErrorCode.NoError);
  
            try
            {
                switch(AsyncType)
                {
                    case AsyncProcType.AddContainments:
                        AddContainments(AsyncParam.Param1, AsyncParam.Param3);
                        break;

                    case AsyncProcType.MoveContainments:
                        MoveContainements(AsyncParam.Param1, AsyncParam.Param3, AsyncParam.Param2);
                        break;

                    case AsyncProcType.MoveContainementInside:
                        MoveContainementInside(AsyncParam.Param1, AsyncParam.Param2);
                        break;

                    case AsyncProcType.DeleteContainments:
                        DeleteContainments(AsyncParam.Param3);
                        break;

                    case AsyncProcType.DeleteItems:
                        DeleteItems(AsyncParam.Param3);
                        break;

                    case AsyncProcType.DeleteItemsFromObjectID:
                        DeleteItemsFromObjectID(AsyncParam.Param3);
                        break;

                    case AsyncProcType.Paste:
                        Paste(AsyncParam.Param1);
                        break;
                    // AddItem has no case, so it raises only Begin and Finished.
                    default:
                        break;
                }
            }
            catch (Exception)
            {

            }

            // Exceptions from the operation are caught above, so the events below are still
            // raised. Aborted, when requested, comes just before Finished.
            if(AbortAsyncProcFlag)
            {
                SendAsyncEvent(AsyncProcCode.Aborted, ErrorCode.NoError);
            }

            // Finished carries whatever Error the dispatched method left, then the async state is
            // reset for the next run.
            SendAsyncEvent(AsyncProcCode.Finished, Error);

            AbortAsyncProcFlag = false;
            AsyncProcFlag      = false;
            AsyncEventSendObject = null;

        }

        /// <summary>
        /// Handlers run on the calling thread, which is the worker thread when raised from
        /// AsyncProc.
        /// </summary>
        protected virtual void SendAsyncEvent(AsyncProcCode code, ErrorCode error)
        {
            if(PAsyncProcEvent != null)
            {
                AsyncProcEventArgs arg = new AsyncProcEventArgs(code, error);

                PAsyncProcEvent(AsyncEventSendObject, arg);
            }
        }

        public virtual int Count
		{
			get { return Collection.Count; }
		}
		/// <summary>
		/// Each access goes through CreateObjectItem, so it returns the shared per-class wrapper,
		/// not a new object.
		/// </summary>
		public virtual ObjectItem this[int index]
		{
			get { return CreateObjectItem(Collection [index]); }
		}

        public ObjectClass CollectionID
        {
            get { return PCollectionID; }
        }
        /// <summary>
        /// -1 when the underlying collection has no parent ID.
        /// </summary>
        public virtual int ParentObjectID
		{
			get
			{
                int retID = -1;
                if (this.Collection.HasParentID)
                {
                    retID = Collection.ParentID;
                }
                return retID;
			}
		}

        public ObjectClass ParentClass
        {
            get { return PParentClass; }
        }

        /// <summary>
        /// Any exception from the query is swallowed, and an empty group collection is returned in
        /// that case. AllGenres and AllDiscs work the same way.
        /// </summary>
        public GroupObjectCollection AllArtists
		{
			get
			{
				GroupCollection dbCollection = null;
				try
				{
					dbCollection = Collection.AllArtists1;
				}
				catch (Exception)
				{
				}
				return CreateGroupObjectCollection(dbCollection);
			}
		}
		
		public GroupObjectCollection AllGenres
		{
			get
			{
				GroupCollection dbCollection = null;
				try
				{
					dbCollection = Collection.AllGenres;
				}
				catch (Exception)
				{
				}
				return CreateGroupObjectCollection(dbCollection);
			}
		}

        public GroupObjectCollection AllDiscs
        {
            get
            {
                GroupCollection dbCollection = null;
                try
                {
                    dbCollection = Collection.AllDiscs;
                }
                catch (Exception)
                {
                }
                return CreateGroupObjectCollection(dbCollection);
            }
        }
		
		/// <summary>
		/// If reading the child list throws, ChildListCollection is built with the current Count
		/// and a null list. ObjectList below behaves identically.
		/// </summary>
		public virtual ChildListCollection ChildList
		{
			get
			{
                CollectionChildList childList = null;
				try
				{
                    childList = Collection.CollectionChildList;
				}
				catch (Exception)
				{
                }
				return new ChildListCollection(Count, childList);
			}
		}
		public virtual ChildListCollection ObjectList
		{
			get
			{
                CollectionChildList childList = null;
				try
				{
                    childList = Collection.CollectionChildList;
				}
				catch (Exception)
				{
				}
				return new ChildListCollection(Count, childList);
			}
        }
        /// <summary>
        /// A failed query yields a ParentChildCollection wrapping null.
        /// </summary>
        public virtual ParentChildCollection ParentChildList
        {
            get
            {
                McDatabase.ParentChildList childList = null;
                try
                {
                    childList = Collection.ParentChildList;
                }
                catch (Exception)
                {
                }
                return new ParentChildCollection(childList);
            }
        }
        /// <summary>
        /// Exposes the shared DataItemCollection to code inside the assembly.
        /// </summary>
        internal DataItemCollection TrueCollection
        {
            get { return Collection; }
        }

        /// <summary>
        /// Adding a handler that is already in the invocation list is ignored, so each handler
        /// fires at most once per event. Removal is the normal delegate removal.
        /// </summary>
        public event AsyncProcEventHandler AsyncProcEvent
        {
            add
            {
                if(PAsyncProcEvent != null)
                {
                    Delegate[] delegates = PAsyncProcEvent.GetInvocationList();
                    for(int i = 0; i < delegates.GetLength(0); i++)
                    {
                        if(delegates[i] == (Delegate)value)  return;
                    }
                }

                PAsyncProcEvent += value;
            }
            remove
            {
                PAsyncProcEvent -= value;
            }
            
        }


        /// <summary>
        /// Snapshot of async arguments: Param1 and Param2 default to -1 when unused, and Param3
        /// holds the ID array.
        /// </summary>
        protected struct AsyncParameter
        {
            public int     Param1;
            public int     Param2;
            public int[]   Param3;
            
            public AsyncParameter(int parama1)
            {
                Param1 = parama1;
                Param2 = -1;
                Param3 = null;
            }
            public AsyncParameter(int parama1, int param2)
            {
                Param1 = parama1;
                Param2 = param2;
                Param3 = null;
            }
            public AsyncParameter(int parama1, int param2, int[] param3)
            {
                Param1 = parama1;
                Param2 = param2;
                // The array is cloned, so changes the caller makes after queueing do not reach the
                // worker thread.
                Param3 = (int[])param3.Clone();
            }
        }
        /// <summary>
        /// Operation kinds that AsyncProc dispatches on.
        /// </summary>
        protected enum AsyncProcType
		{
			AddContainments,
			MoveContainments,
			MoveContainementInside,
			DeleteContainments,
			DeleteItems,
			DeleteItemsFromObjectID,
            Paste,
            AddItem,
		}
    }
}
