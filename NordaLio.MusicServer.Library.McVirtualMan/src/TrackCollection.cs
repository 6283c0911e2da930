/*
 * Manages the tracks of one parent (an import disc, CD disc, playlist, artist, genre or unknown
 * parent) over a database item collection, and ParentClass decides what each operation may do. It
 * imports files, either on a thread or inline, into discs it finds or creates. It also adds,
 * moves, cuts, pastes and deletes entries, and plays and steps through tracks using the shared
 * player state kept in MusicLib. Edits that can shift positions first capture the playing track's
 * object ID, then re-read the parent's children and re-register the track's new index with
 * MusicLib.SetCurrentInfo. Imports share the AsyncImport parameters and the disc caches, report
 * through ImportEvent and stop when AsyncImportFlag is raised; conversions queue tracks in
 * MusicLib and run on a worker thread.
 */
using System;
using System.IO;
using NordaLio.MusicServer.Library.McDatabase;

namespace NordaLio.MusicServer.Library.McVirtualMan {
	public class TrackCollection : ObjectCollection {
		#region フィールド
		/// <summary>
		/// Taken from MusicLib in the constructor, so opening, probing, stopping and converting
		/// here all act on the library's own wrapper instance. ImportFileOpen checks GetOpenFile(1)
		/// against the path and reuses a file that is already open there.
		/// </summary>
		private McOmgWrapperLib.OmwPCFile	PCFile;
		/// <summary>
		/// Also taken from MusicLib. It is used only for .wma files: when probing codec and album
		/// during import, and when AddFiles opens a .wma file before adding it.
		/// </summary>
		private RenmeVex.WmfWrapper	WmfPlayer;
		/// <summary>
		/// Holds the most recent thread started by the asynchronous import entry points. Each call
		/// replaces it and nothing here waits on it, so completion is signalled only through
		/// ImportEvent.
		/// </summary>
		private	System.Threading.Thread	ImportThread;
		/// <summary>
		/// Parent's display name. It becomes OriginalDiscName for tracks added to a disc, and the
		/// Artist1 or Genre written onto tracks imported under an artist or genre parent. For those
		/// two parent classes it is also the key CurrentTrack uses to match the playing collection.
		/// </summary>
		protected string			ParentName = "";
		/// <summary>
		/// Fallback parent ID. ParentObjectID returns Collection.ParentID whenever the database
		/// collection carries one, and only otherwise this value, which the Set overloads reset to
		/// -1 when no ID is given.
		/// </summary>
		protected int				PParentObjectID = -1;

		/// <summary>
		/// Backing delegate for ImportEvent. It is raised from whichever thread performs the import
		/// (the import thread, or the caller's thread for the Sync variants), so handlers run on
		/// that thread.
		/// </summary>
		private event ImportEventHandler	PImportEvent;
		/// <summary>
		/// DiscNameArray, TracksArray and DiscObjectIDArray are parallel caches for one import run:
		/// entry i holds a lowercased disc name, the ArrayList of track numbers already used on
		/// that disc, and that disc's object ID. SetImportDisc_TrackNo fills them and inserts each
		/// new disc at the sorted index of its name. AsyncAddDirectory clears all three before and
		/// after a directory import.
		/// </summary>
		private System.Collections.ArrayList	DiscNameArray = new System.Collections.ArrayList();
		private System.Collections.ArrayList	TracksArray = new System.Collections.ArrayList();
		private System.Collections.ArrayList	DiscObjectIDArray = new System.Collections.ArrayList();
		/// <summary>
		/// Parameters of the current import, written by AsyncAddItems and SyncAddItems and read by
		/// AsyncAddItemThreadProc, AsyncAddDirectory, AsyncAddFiles and IsAlreadyExist (for
		/// ModifyF). Being a struct, it reads as all-default fields until one of those entry points
		/// has run.
		/// </summary>
		private AsyncImportParam	AsyncImport;

		/// <summary>
		/// Abort request for imports. Every import entry point clears it, AbortAsyncAddItems sets
		/// it, and the enumeration and per-file loops poll it, so an abort takes effect between
		/// files or folders and never inside a single AddItem call.
		/// </summary>
		private bool	AsyncImportFlag;
		/// <summary>
		/// Set by Stop and cleared at the start of PlayTrack and PlayEndOfNextTrack. Those methods
		/// test it just before calling track.Play, so a Stop that runs in the meantime makes them
		/// return false instead of starting the new track.
		/// </summary>
		private bool	PlayStopFlag;
		#endregion

		#region コンストラクタ/デストラクタ
		/// <summary>
		/// Starts with no parent ID and the collection class fixed to Track. One of the Set
		/// overloads must supply the parent before parent-dependent members such as AddContainment
		/// or CurrentTrack are used.
		/// </summary>
		internal TrackCollection( VirtualMusicLibrary ppvMusicLib ): base( ppvMusicLib ) {
			PParentObjectID = -1;
			PCollectionID = ObjectClass.Track;
			PCFile		= MusicLib.PCFile;
			WmfPlayer	= MusicLib.WmfWrapper;
		}
		#endregion

		#region パブリックメソッド
		/// <summary>
		/// Each Set overload writes all three identity fields (name, class, ID) before passing the
		/// database collection to the base. Missing values default to an empty name and an ID of
		/// -1, so a reused instance never keeps the previous parent's name or ID.
		/// </summary>
		internal void Set( string parentName, ObjectClass parentClass,
							McDatabase.DataItemCollection ppvDBCollection ) {
			PParentObjectID = -1;
			PParentClass = parentClass;
			ParentName = parentName;
			base.Set( ppvDBCollection );
		}

		internal void Set( ObjectClass parentClass, McDatabase.DataItemCollection ppvDBCollection ) {
			PParentObjectID = -1;
			ParentName = "";
			PParentClass = parentClass;
			base.Set( ppvDBCollection );
		}

		internal void Set( ObjectClass parentClass, int parentObjectID, McDatabase.DataItemCollection ppvDBCollection ) {
			PParentObjectID = parentObjectID;
			PParentClass = parentClass;
			ParentName = "";
			base.Set( ppvDBCollection );
		}

		/// <summary>
		/// The overload Clone and GetFilterCollection use to carry name, class and ID over to a new
		/// collection in one call.
		/// </summary>
		internal void Set( string parentName, ObjectClass parentClass,
							int parentObjectID, McDatabase.DataItemCollection ppvDBCollection ) {
			PParentObjectID = parentObjectID;
			PParentClass = parentClass;
			ParentName = parentName;
			base.Set( ppvDBCollection );
		}

		/// <summary>
		/// Builds a new TrackCollection over the same MusicLib with this instance's name, class and
		/// fallback ID, and hands it the current Collection through Set.
		/// </summary>
		public override ObjectCollection Clone() {
			Error = ErrorCode.NoError;
			TrackCollection tempCol = new TrackCollection(MusicLib);
			tempCol.Set(ParentName,PParentClass,PParentObjectID,Collection);
			return tempCol;
		}

		/// <summary>
		/// Only rows whose class is Track produce an item; any other class yields null. The base's
		/// TrackItem wrapper is created once and re-pointed at each row, so every call returns that
		/// same Track object, and an item returned earlier now reflects the latest row.
		/// </summary>
		protected override ObjectItem CreateObjectItem( McDatabase.DataItem item ) {
			ObjectItem obj = null;
			switch((ObjectClass)item.ObjectClassID) {
			case ObjectClass.Track:
				if(TrackItem == null) TrackItem = new Track(MusicLib);
				TrackItem.Set(PParentObjectID,ParentClass,item);
				obj = TrackItem;
				break;
			}
			return obj;
		}
		/// <summary>
		/// Runs the filter with AddGenericIDSort applied to the requested sort and wraps the result
		/// in a new TrackCollection with this parent identity. The result is returned even when it
		/// is empty.
		/// </summary>
		public override ObjectCollection GetFilterCollection( FilterOperation filter,
							SortOperation sort ) {
			Error = ErrorCode.NoError;
			McDatabase.DataItemCollection	filterCol = GetConditionalCollection(filter,AddGenericIDSort(sort));
			ObjectCollection tempCol = new TrackCollection(MusicLib);
			((TrackCollection)(tempCol)).Set(ParentName,ParentClass,ParentObjectID,filterCol);
			// With no filter, the result holds the same tracks in a new order. If this collection
			// is the playing one, the playing object's index in the result is looked up and
			// MusicLib's current info is re-registered against it. For example, playing object 42
			// moving from index 5 to index 2 leads to SetCurrentInfo(2, ...).
			if(filter == null && CurrentTrack >= 0) {
				int		curIndex = -1;
				int		curObjectID = MusicLib.CurrentTrackCollection[CurrentTrack].ObjectID;
				DataItem item = filterCol.GetItemFromObjectID(curObjectID);
				if(item != null) {
					for(int i = 0 ; i < filterCol.Count ; i++) {
						if(filterCol[i].ObjectID == curObjectID){
							curIndex = i;
							break;
						}
					}
					if(curIndex != -1) MusicLib.SetCurrentInfo(curIndex, ParentName,ParentClass,ParentObjectID,filterCol);
				}
			}
			return tempCol;
		}
		/// <summary>
		/// Returns the child's order from the database only when the collection is bound to a
		/// parent ID. Otherwise it returns -1 with Failed, and -1 with DatabaseError if the lookup
		/// throws.
		/// </summary>
		public override int GetContainmentOrder( int ObjectID ) {
			Error = ErrorCode.NoError;
			int		order = -1;
			try {
				if(Collection.HasParentID) order = Collection.GetContainmentOrder(ObjectID);
				else Error = ErrorCode.Failed;
			} catch(Exception){ Error = ErrorCode.DatabaseError; }
			return order;
		}
		#region AddContainment
		/// <summary>
		/// Accepts the call only when parentObjectID is this collection's parent; otherwise it sets
		/// InvalidArg and returns false without touching anything.
		/// </summary>
		public override bool AddContainment( int parentObjectID, int order, int childObjectID ) {
			Error = ErrorCode.NoError;
			bool	ret = false;
			if(ParentObjectID == parentObjectID) ret = AddContainment(order, childObjectID);
			else Error = ErrorCode.InvalidArg;
			return ret;
		}
		/// <summary>
		/// Adds one existing track at position order. Playlist parents require the track to have a
		/// file path, not to be in the list already, and to fit under MAX_PLAYLIST_TRACK; the entry
		/// is contained locally, mirrored to the generic database and committed with Update.
		/// Import-disc parents only check MAX_TRACK, and other parent classes fail. Limit,
		/// duplicate and missing-file failures return before the playing-track re-find.
		/// </summary>
		public override bool AddContainment( int order, int childObjectID ) {
			Error = ErrorCode.NoError;
			bool	ret = false;
			int		currentObjectID = -1;
			// Status is Stopped whenever CurrentTrack is -1, so this test reduces to CurrentTrack
			// != -1. The playing object's ID is captured before positions shift so it can be found
			// again afterwards.
			if(Status != PlayStatus.Stopped || CurrentTrack != -1)
				currentObjectID = this[CurrentTrack].ObjectID;
			if(ParentClass == ObjectClass.ImportDisc ||
					ParentClass == ObjectClass.NormalPlayList ||
					ParentClass == ObjectClass.FavoritePlayList) {
				try {
					ObjectItem	objItem = MusicLib.AllTracks.GetItemFromObjectID(childObjectID);
					if(objItem != null) {
						if(ParentClass != ObjectClass.ImportDisc) {
							if(!objItem.IsNull(Property.FilePath)) {
								Track track = (Track)GetItemFromObjectID(childObjectID);
								if(track == null) {
									if(Count < VirtualMusicLibrary.MAX_PLAYLIST_TRACK) {
										Collection.AddContainment(order,childObjectID);
										// The generic database receives the 1-based position, so
										// order 0 is sent as 1. If it refuses, the track's own
										// last error becomes Error and Update is skipped.
										ret = ((Track)objItem).AcceptToGenricDB(
													GenericAcceptMode.AddPlayList,ParentObjectID,order+1);
										if(!ret) {
											Error = objItem.GetLastError();
										}
									} else {Error = ErrorCode.TrackMaxOver; return ret;}
								} else {Error = ErrorCode.AlreadyExist; return ret;}
							} else {Error = ErrorCode.FileNoExist; return ret;}
						} else {
							if(Count < VirtualMusicLibrary.MAX_TRACK) {
								Collection.AddContainment(order,childObjectID);
								ret = true;
							} else {Error = ErrorCode.TrackMaxOver; return ret;}
						}
						if(ret) ret =  Update();
					}
					else Error = ErrorCode.Failed;
				} catch(Exception){ Error = ErrorCode.DatabaseError; }
			}
			else Error = ErrorCode.Failed;
			// ctrlTracks引っ越し
			if(currentObjectID != -1) {
				// Re-reads the parent's children straight from the database in display order:
				// descending Orders for favorite playlists, ascending otherwise. It then finds the
				// captured object ID and re-registers it as current, so the player's index follows
				// the track to its new position. If the track is gone, nothing is re-registered.
				int currentOrder = -1;
				Filter filter = new Filter(PropertyID.ParentID, FilterOp.Equal, ParentObjectID);
				SortCondition sort = null;
				if(ParentClass == ObjectClass.FavoritePlayList) sort = new SortCondition(PropertyID.Orders,false);
				else sort = new SortCondition(PropertyID.Orders,true);
				DataItemCollection col = MusicLib.GetCollectionDirect(filter,sort);
				ChildListCollection childList = new ChildListCollection(col.Count,col.CollectionChildList);
				for(int i = 0 ; i < childList.Count ; i++) {
					if(childList.ObjectID[i] == currentObjectID) {
						currentOrder = i;
						break;
					}
				}
				if(currentOrder != -1) MusicLib.SetCurrentInfo(currentOrder, ParentName, ParentClass, ParentObjectID, col);
			}
			return ret;
		}
		/// <summary>
		/// Base handling wins if it returns true. Otherwise each child is looked up directly in the
		/// database and inserted at order, order+1, and so on. Duplicates are skipped with
		/// AlreadyExist, reaching the limit stops the loop with TrackMaxOver, and a single Update
		/// commits everything once at least one child was added.
		/// </summary>
		public override bool AddContainments( int order, int[] childObjectID ) {
			if(base.AddContainments(order, childObjectID)) return true;
			bool	ret = false;
			Error = ErrorCode.NoError;
			int	currentObjectID = -1;
			bool	flag = false;

			int		maxOrder;
			FilterOperation	filter = null;
			TrackCollection col = null;
			ErrorCode	existError = ErrorCode.NoError;

			if(Status != PlayStatus.Stopped || CurrentTrack != -1)
				currentObjectID = this[CurrentTrack].ObjectID;
			if(ParentClass == ObjectClass.ImportDisc ||
					ParentClass == ObjectClass.NormalPlayList ||
					ParentClass == ObjectClass.FavoritePlayList) {
				try {
					ObjectItem	objItem = null;
					Track		track = null;
					int	addTracks = 0;
					// maxOrder seeds the generic ID after which the first new track is placed. It
					// is -1 for an empty list, the first row for favorite playlists (stored in
					// reverse), and the last row otherwise; each accepted track then becomes the
					// anchor for the next.
					if(Count == 0) maxOrder = -1;									// 空のプレイリスト
					else if(ParentClass == ObjectClass.FavoritePlayList) maxOrder = Collection[0].GenericID;
					else maxOrder = Collection[Count-1].GenericID;
					for(int i = 0 ; i < childObjectID.Length ; i++) {
						filter = new FilterOperation(Property.ObjectID, Operator.Equal, childObjectID[i]);
						// Looked up directly in the database rather than through the cached
						// AllTracks. Only tracks with a file path are considered; missing or
						// pathless children are skipped without changing Error.
						col = MusicLib.GetTracksDirect(filter,null);
						objItem = (col != null && col.Count > 0) ? col[0] : null;
						if(objItem != null && !objItem.IsNull(Property.FilePath)) {
							if(ParentClass != ObjectClass.ImportDisc) {
								track = (Track)GetItemFromObjectID(childObjectID[i]);
								if(track == null) {
									// Error is cleared per child, so a stale AlreadyExist from an
									// earlier child is not taken as this child's result;
									// existError keeps it for the end.
									Error = ErrorCode.NoError;
									// The limit counts both Count and addTracks, the children
									// accepted so far in this call. With Count 8, addTracks 2 and
									// a limit of 10, the next child stops the loop with
									// TrackMaxOver.
									if(Count + addTracks < VirtualMusicLibrary.MAX_PLAYLIST_TRACK) {
										Collection.AddContainment(order+addTracks,childObjectID[i]);
										ret = ((Track)objItem).AcceptToGenricDB(
													GenericAcceptMode.AddPlayListContinue,
													ParentObjectID,order+addTracks+1, maxOrder);

										if(ret) {
											// The GenericID of the track just accepted becomes
											// maxOrder, which chains the insertions: children A,
											// B, C end up in that order after the original anchor.
											maxOrder = objItem.GenericID;
											addTracks++;
											flag = true;
										}
									}
									else {Error = ErrorCode.TrackMaxOver; break;}
								} else {Error = ErrorCode.AlreadyExist;existError = Error;}
							}
							else {
								// Import discs have no generic-database step. The target position
								// order + i is checked against MAX_TRACK and the child is
								// contained at that position.
								if(order + i < VirtualMusicLibrary.MAX_TRACK) {
									flag = true;
									Collection.AddContainment(order+i,childObjectID[i]);
								} else {Error = ErrorCode.TrackMaxOver; break;}
							}
						}
						// AbortAsyncProcFlag is polled after each child, so an abort leaves the
						// children added so far in place, and they are still committed.
						if(AbortAsyncProcFlag) break;
					}
					if(flag) {
						// Update resets Error, so the loop's code (for example TrackMaxOver after
						// a partial add) is saved and restored. The return value reflects only the
						// commit.
						ErrorCode	orgError = Error;
						ret =  Update();
						Error = orgError;
					}
				} catch(Exception){ Error = ErrorCode.DatabaseError; }
			}
			else Error = ErrorCode.Failed;
			// ctrlTracks引っ越し
			if(currentObjectID != -1) {
				int currentOrder = -1;
				Filter parentFilter = new Filter(PropertyID.ParentID, FilterOp.Equal, ParentObjectID);
				SortCondition sort = null;
				if(ParentClass == ObjectClass.FavoritePlayList) sort = new SortCondition(PropertyID.Orders,false);
				else sort = new SortCondition(PropertyID.Orders,true);
				DataItemCollection parentCol = MusicLib.GetCollectionDirect(parentFilter,sort);
				ChildListCollection childList = new ChildListCollection(parentCol.Count,parentCol.CollectionChildList);
				for(int i = 0 ; i < childList.Count ; i++) {
					if(childList.ObjectID[i] == currentObjectID) {
						currentOrder = i;
						break;
					}
				}
				if(currentOrder != -1) MusicLib.SetCurrentInfo(currentOrder, ParentName, ParentClass, ParentObjectID, parentCol);
			}
			// A duplicate is reported only when nothing else set Error. Adding [5, 7] where 5 is
			// already present returns true if 7 was committed, with Error set to AlreadyExist.
			if(Error == ErrorCode.NoError && existError == ErrorCode.AlreadyExist)
				Error = existError;
			return ret;
		}
		#endregion

		/// <summary>
		/// Adds a blank row, stamps its class, commits it with UpdateObject so it gets its
		/// identity, and wraps it with CreateObjectItem. Any database exception yields null with
		/// DatabaseError, so callers must cast and null-check.
		/// </summary>
		public ObjectItem AddItemObjectUpdate( ObjectClass classID ) {
			Error = ErrorCode.NoError;
			ObjectItem	objItem = null;
			DataItem	dataItem = Collection.AddItem();
			dataItem.ObjectClassID = (int)classID;
			try {
				Collection.UpdateObject();
				objItem = CreateObjectItem(dataItem);
			} catch(Exception){ Error = ErrorCode.DatabaseError; objItem = null; }
			return objItem;
		}

	#region AddItem
		/// <summary>
		/// These private overloads import a file into an import-disc parent. The variants with an
		/// artist out parameter copy Artist1 from the resulting track, leaving an empty string when
		/// there is no track or its artist is null.
		/// </summary>
		private Track AddItem( string path, int order, RegistType type ) {
			return AddItem(path,order, type, false);
		}
		private Track AddItem( string path, int order, RegistType type, out string artist ) {
			Error = ErrorCode.NoError;
			Track ret = null;
			artist = "";
			ret = AddItem(path,order,type);
			if(ret != null && !ret.IsNull(Property.Artist1)) artist = ret.Artist1;
			return ret;
		}
		/// <summary>
		/// Core import into an import disc. It opens the file, rejects codecs AllowCodec refuses,
		/// creates and fills the track row, validates it, names it, numbers it after the disc's
		/// last track, registers it with the generic database and appends it to the disc. Any
		/// exception, including an open failure, becomes OpenMGError with no track returned. At the
		/// end the file is closed only if this call opened it.
		/// </summary>
		private Track AddItem( string path, int order, RegistType type, bool byFileTitle ) {
			Error = ErrorCode.NoError;
			Track		ret = null;
			bool		newOpen = false;
			Codec		codec;
			string		discName;
			int			trackOrder = 0;

			if(ParentClass == ObjectClass.ImportDisc) {
				if(Count < VirtualMusicLibrary.MAX_TRACK) {
					try {
						if(!ImportFileOpen(path,out codec,out discName,out newOpen))
							throw new ApplicationException("Open Error");
						if(VirtualMusicLibrary.AllowCodec(codec)) {
							ret = (Track)AddItemObjectUpdate(ObjectClass.Track);
							if(ret != null) {
								ret.FilePath = path;
								ret.OriginalDiscName = ParentName;
								ret.PlayCount = 0;	// アルバムを考えるので不要・・
								ret.RegistMeans = type;
								// There are two rejection paths. FillProperty succeeding without a
								// GenericID deletes the row with GenericError. FillProperty
								// failing rejects only AAC/MP4 files with a negative bitrate or a
								// non-positive duration, with NotSupported; other files whose fill
								// fails carry on.
								if(ret.FillProperty()) {
									if(ret.IsNull(Property.GenericID)) {
										Collection.DeleteItemFromObjectID(ret.ObjectID);
										Collection.Update();
										Error = ErrorCode.GenericError;
										ret = null;
									}
								}
								else if(codec == Codec.AACMP4) {
									if(ret.Bitrate < 0 || ret.OriginalDuration <= 0 ) {
										Collection.DeleteItemFromObjectID(ret.ObjectID);
										ret = null;
										Error = ErrorCode.NotSupported;
									}
								}
								if(ret != null) {
									if(byFileTitle) {
										string		title;
										// With byFileTitle, the title is the file name without
										// folder and extension. For C:\Music\Song.mp3 the last
										// backslash is at 8 and the dot at 13, giving Substring(9,
										// 4) = "Song". A path with no dot makes Substring throw,
										// which ends in OpenMGError.
										int			idx_1 = path.LastIndexOf("\\");
										int			idx_2 = path.LastIndexOf(".");
										title = path.Substring( idx_1 + 1, idx_2 - (idx_1 + 1));
										ret.Title1 = title;
									}
									// The new row is already counted, so Collection[Count-2] is
									// the previous last track. With three existing tracks numbered
									// 1, 2, 3, Count is 4 and the new track gets 4. A previous
									// number of Int32.MaxValue marks unnumbered tracks: they are
									// renumbered 1..Count-1 and the new track follows them. With
									// no earlier track, the new one gets 1.
									if(Count > 1) {
										trackOrder = Collection[Count-2].OriginalTrackNo;
										if(trackOrder == Int32.MaxValue) {
											for(int i = 0 ; i < Count -1 ; i++) {
												Collection[i].OriginalTrackNo = i + 1;
											}
											Update();
											trackOrder = Count - 1;
										}
									}
									ret.OriginalTrackNo = trackOrder + 1;
									// Only a track the generic database accepts is contained, at
									// the last position. A refused track has its row deleted and
									// null is returned.
									if(ret.AcceptToGenricDB(GenericAcceptMode.Modified,-1)) {
										Collection.AddContainment(Collection.Count-1,ret.ObjectID);
									}
									else {
										Collection.DeleteItemFromObjectID(ret.ObjectID);
										ret = null;
									}
								}
							}
						}
						else Error = ErrorCode.NotSupported;
					} catch(Exception){ Error = ErrorCode.OpenMGError; }
				} else Error = ErrorCode.TrackMaxOver;
			}
			else Error = ErrorCode.Failed;
			// newOpen comes from ImportFileOpen and is true only when that call opened a file
			// itself, so a file that was already open for the same path is not closed here.
			if(newOpen) ImportFileClose();
			return ret;
		}
		/// <summary>
		/// Appends at the current Count; the artist variant below does the same and also returns
		/// Artist1.
		/// </summary>
		private Track AddItem( string path, RegistType type, bool byFileTitle ) {
			Error = ErrorCode.NoError;
			return AddItem(path,Count,type,byFileTitle);
		}
		private Track AddItem( string path, RegistType type, bool byFileTitle, out string artist ) {
			Error = ErrorCode.NoError;
			Track ret = null;
			artist = "";
			ret = AddItem(path,Count,type,byFileTitle);
			if(ret != null && !ret.IsNull(Property.Artist1)) artist = ret.Artist1;
			return ret;
		}
		/// <summary>
		/// Imports a file found by a folder watcher into an artist, genre or unknown parent. The
		/// disc name comes from the file's album tag, or from the parent folder's name when the tag
		/// is empty. A matching import disc is found or created, and when it is full the name gets
		/// "(2)", "(3)" and so on. The track is stamped, committed and contained in that disc's own
		/// TrackCollection, and the chosen disc is returned through retnDisc.
		/// </summary>
		public Track AddItemByWatcher( string path, RegistType type, out Disc retnDisc ) {
			Error = ErrorCode.NoError;
			Track		ret = null;
			bool		newOpen = false;
			Codec		codec;
			string		discName;
			string		discTitle = "";
			bool		flag = false;
			int			retry = 2;
			string		baseTitle = "";
			Disc		getDisc = null;

			retnDisc = null;
			if(ParentClass == ObjectClass.Artist || ParentClass == ObjectClass.Genre ||
				ParentClass == ObjectClass.Unknown) {
				try {
					if(!ImportFileOpen(path,out codec,out discName,out newOpen))
						throw new ApplicationException("Open Error");
					if(VirtualMusicLibrary.AllowCodec(codec)) {
						// Uses the base AddItem(ObjectClass) rather than AddItemObjectUpdate, and
						// rejected rows are removed from TrueCollection and committed there.
						ret = (Track)AddItem(ObjectClass.Track);
						ret.FilePath = path;
						int			order;
						DirectoryInfo	tempInfo = System.IO.Directory.GetParent(path);
						// Fallback disc name: for D:\Music\Blue\01.mp3 with no album tag, it is
						// "Blue".
						if(discName == null || discName.Equals("")) discName = tempInfo.Name;
						discTitle = discName;
						if(ret.FillProperty()) {
							if(ret.IsNull(Property.GenericID)) {
								TrueCollection.DeleteItemFromObjectID(ret.ObjectID);
								TrueCollection.Update();
								ret = null;
								Error = ErrorCode.GenericError;
							}
						}
						else if(codec == Codec.AACMP4) {
							if(ret.Bitrate < 0 || ret.OriginalDuration <= 0 ) {
								TrueCollection.DeleteItemFromObjectID(ret.ObjectID);
								TrueCollection.Update();
								ret = null;
								Error = ErrorCode.NotSupported;
							}
						}
						if(ret != null) {
							// A DiscName filled in from the file replaces discTitle, the stem used
							// for "(n)" retry names; the first lookup still uses discName.
							if(!ret.IsNull(Property.DiscName) && ret.DiscName != null && !ret.DiscName.Equals(""))
								discTitle = ret.DiscName;
							order = ret.OriginalTrackNo;
							// Makes up to MAX_ALBUM attempts. Each attempt trims spaces, asks
							// AllDiscs for an import disc with that title that can take this track
							// number, and creates one from baseTitle if none is returned. If the
							// disc holds fewer than MAX_TRACK tracks the track goes there;
							// otherwise the next name is discTitle plus "(retry)", so a full
							// "Blue" leads to "Blue(2)", then "Blue(3)".
							for( int idx = 0 ; idx < VirtualMusicLibrary.MAX_ALBUM ; idx++) {
								char[]	chars = {' '};
								discName = discName.TrimStart(chars);discName = discName.TrimEnd(chars);
								getDisc = MusicLib.AllDiscs.GetImportDiscByTitle(discName, order, ref baseTitle);
								if(getDisc == null) {
									DiscParam	param = new DiscParam(false, baseTitle, baseTitle);
									getDisc = MusicLib.AllDiscs.AddItem(param);
								}
								retnDisc = getDisc;
								if(getDisc != null) {
									TrackCollection trackCol = (TrackCollection)getDisc.ChildItems;
									int	count = trackCol.Count;
									if(count < VirtualMusicLibrary.MAX_TRACK) {
										ret.OriginalDiscName = getDisc.Title1;
										ret.RegistMeans = type;
										ret.PlayCount = 0;
										// Track number 0 means the file gave none. The track then
										// becomes 1 on an empty disc, or one past the number of
										// the disc's last track.
										if(order == 0) {
											if(trackCol.Count == 0) order = 1;
											else order = trackCol[trackCol.Count-1].OriginalTrackNo + 1;
											ret.OriginalTrackNo = order;
										}
										if(ParentClass == ObjectClass.Artist || ParentClass == ObjectClass.Genre) {
											if(ret != null) {
												if(ParentClass == ObjectClass.Artist) ret.Artist1 = ParentName;
												else ret.Genre = ParentName;
											}
										}
										// The track is accepted into the generic database,
										// committed, then appended to the disc at position count.
										// If any step fails, the row is deleted and DatabaseError
										// is returned. flag is still set, so the TrackMaxOver
										// fallback below does not apply.
										try {
											if(!ret.AcceptToGenricDB(GenericAcceptMode.Modified,-1))
												throw new ApplicationException("generic error");
											Collection.Update();
											if(!trackCol.AddContainment(count, ret.ObjectID))
												throw new ApplicationException("generic error");
										} catch(Exception){
											DeleteItemFromObjectID(ret.ObjectID);
											ret = null;
											Error = ErrorCode.DatabaseError;
										}
										flag = true;
										break;
									}
									else {
										discName = discTitle + "(" + retry.ToString() +")";
										retry++;
									}
								} else {
									// Disc creation failed, so the track row is removed and the
									// disc collection's last error is reported.
									DeleteItemFromObjectID(ret.ObjectID);
									ret = null;
									Error = MusicLib.AllDiscs.GetLastError();
									flag = true;
									break;
								}
							}
							// Every one of the MAX_ALBUM names was full, so the track row is
							// removed and TrackMaxOver is reported.
							if(!flag) {
								DeleteItemFromObjectID(ret.ObjectID);
								ret = null;
								Error = ErrorCode.TrackMaxOver;
							}
						}
					}
					else Error = ErrorCode.NotSupported;
				} catch(Exception){ }
			}
			else Error = ErrorCode.Failed;
			if(newOpen) ImportFileClose();
			return ret;
		}
		/// <summary>
		/// The same import with byExplorer false, so tag-based disc names are used and the folder
		/// name is only a fallback.
		/// </summary>
		private Track AddItem( string path, RegistType type, out Disc retnDisc ) {
			return AddItem(path, type, out retnDisc, false);
		}
		private Track AddItem( string path, RegistType type, out Disc retnDisc, out string artist ) {
			Track ret = null;
			Error = ErrorCode.NoError;
			artist = "";
			ret = AddItem(path, type,out retnDisc);
			if(ret != null && !ret.IsNull(Property.Artist1)) artist = ret.Artist1;
			return ret;
		}
		/// <summary>
		/// Core import into an artist, genre or unknown parent, used by AddFiles. byExplorer forces
		/// the parent folder's name as the disc name and the file name as the title. Otherwise a
		/// non-empty DiscName filled from the file wins, then the album tag, then the folder name.
		/// Disc choice and numbering go through SetImportDisc_TrackNo and the shared caches. Every
		/// failure after the row exists goes through importError, which undoes the generic entry,
		/// the disc containment, the cached number and the row.
		/// </summary>
		private Track AddItem( string path, RegistType type, out Disc retnDisc, bool byExplorer ) {
			Error = ErrorCode.NoError;
			Track ret = null;
			bool	newOpen = false;
			Codec	codec;
			string	discName;
			int		trackOrder = 0;
			bool	importError = false;
			bool	discName_flag = false;
			retnDisc = null;
			if(ParentClass == ObjectClass.Artist || ParentClass == ObjectClass.Genre ||
					ParentClass == ObjectClass.Unknown) {
				try {
					if(!ImportFileOpen(path,out codec,out discName,out newOpen))
						throw new ApplicationException("Open Error");
					if(VirtualMusicLibrary.AllowCodec(codec)) {
						ret = (Track)AddItemObjectUpdate(ObjectClass.Track);
						ret.FilePath = path;
						DirectoryInfo	tempInfo = null;
						if(byExplorer) {
							tempInfo = System.IO.Directory.GetParent(path);
							discName = tempInfo.Name;
						} else if(discName == null || discName.Equals("")) {
							tempInfo = System.IO.Directory.GetParent(path);
							discName = tempInfo.Name;
						}
						if(ret.FillProperty()) {		//Properyを埋める
							if(ret.IsNull(Property.GenericID)) {
								importError = true;
							}
						}
						else if(codec == Codec.AACMP4) {
							if(ret.Bitrate < 0 || ret.OriginalDuration <= 0 ) {
								importError = true;
							}
						}
						if(ret != null && !importError) {
							// Discタイトルを変更しているならば、ここでDiscTitleを付け加える
							if(!byExplorer && !ret.IsNull(Property.DiscName) && ret.DiscName != null && !ret.DiscName.Equals(""))
								discName = ret.DiscName;
							// アルバム作成
							trackOrder = ret.OriginalTrackNo;
							// Only AlbumMaxOver aborts here. Any other code returned, including a
							// disc-creation error, still lets the track be stamped and accepted,
							// and that code stays in Error.
							Error = SetImportDisc_TrackNo(discName, trackOrder, ref ret,
										ref DiscNameArray, ref DiscObjectIDArray, ref TracksArray);
							if(Error == ErrorCode.AlbumMaxOver) {
								importError = true;
							} else {
								discName_flag = true;
								// Set Title1
								if(byExplorer) {
									int			idx_1 = path.LastIndexOf("\\");
									int			idx_2 = path.LastIndexOf(".");
									ret.Title1 = path.Substring( idx_1 + 1, idx_2 - (idx_1 + 1));
								}
								ret.RegistMeans = type;
								ret.PlayCount = 0;
								// For artist and genre parents, the parent's name overrides the
								// file's artist or genre tag; unknown parents keep the tags.
								if(ParentClass == ObjectClass.Artist)
									ret.Artist1 = ParentName;
								else if(ParentClass == ObjectClass.Genre)
									ret.Genre = ParentName;
								if(ret.AcceptToGenricDB(GenericAcceptMode.Modified,-1)) {
									importError = false;
								} else {
									importError = true;
								}
							}
						}
						// Rollback first withdraws the track from the generic database. If a disc
						// was already chosen, its cache entry is found by the lowercased DiscName.
						// The disc's containment at index arr.Count - 1, the slot insertIdx
						// filled, is removed, and the track number is dropped from the cached list
						// before the row itself is deleted.
						if(importError) {
							ret.AcceptToGenricDB(GenericAcceptMode.Deleted,-1);
							if(discName_flag) {
								discName = ret.DiscName.ToLower();
								trackOrder = ret.OriginalTrackNo;
								int	idx = -1;
								if((idx = DiscNameArray.IndexOf(discName)) != -1) {
									System.Collections.ArrayList	arr;
									int		order;
									arr = (System.Collections.ArrayList)TracksArray[idx];
									TrueCollection.DeleteContainment(
										(int)DiscObjectIDArray[idx],
										arr.Count - 1);
									if((order = arr.IndexOf(trackOrder)) != -1) {
										arr.RemoveAt(order);
									}
									TracksArray[idx] = (System.Collections.ArrayList)arr.Clone();
								}
							}
							TrueCollection.DeleteItemFromObjectID(ret.ObjectID);
							ret = null;
						}
					}
					else Error = ErrorCode.NotSupported;
				} catch(Exception){ }
			}
			else Error = ErrorCode.Failed;
			// Same close rule as the import-disc AddItem.
			if(newOpen) ImportFileClose();
			return ret;
		}
		private Track AddItem( string path, RegistType type, out Disc retnDisc, bool byExplorer, out string artist ) {
			Error = ErrorCode.NoError;
			Track ret = null;
			artist = "";
			ret = AddItem(path, type, out retnDisc, byExplorer);
			if(ret != null && !ret.IsNull(Property.Artist1)) artist = ret.Artist1;
			return ret;
		}
		/// <summary>
		/// Creates a CD-disc track slot for zero-based position order, with track number order+1
		/// (order 4 gives track 5). If a track with that number exists, it is returned unchanged. A
		/// new slot has no file path, Existance 0 and RegistMeans Unknown, and is contained at
		/// order. A database failure deletes it and returns null with DatabaseError; non-CD parents
		/// fail.
		/// </summary>
		internal Track AddItem(TrackParam param, int order) {
			Error = ErrorCode.NoError;
			Track	track = null;
			if(ParentClass == ObjectClass.CDDisc) {
				ObjectCollection	col = null;
				FilterOperation	filter = new FilterOperation(Property.OriginalTrackNo, Operator.Equal, order + 1);
				col = GetFilterCollection(filter,null);
				if(col.Count != 0) return (Track)col[0];	// 既存の場合
				track = (Track)AddItem(ObjectClass.Track);
				if(track != null) {
					track.OriginalDiscName = ParentName;
					track.Artist1 = param.Artist1;
					track.Artist2 = param.Artist2;
					track.Genre = param.Genre;
					track.Title1 = param.Title1;
					track.Title2 = param.Title2;
					track.PlayCount = 0;
					track.CDText = param.CDText;
					track.OriginalTrackNo = order+1;
					track.Existance = 0;
					track.RegistMeans = RegistType.Unknown;
					try {
						Collection.AddContainment(order,track.ObjectID);
						Collection.Update();
					} catch(Exception) {
						Error = ErrorCode.DatabaseError;
						Collection.DeleteItemFromObjectID(track.ObjectID);
						Collection.Update();
						track = null;
					}
				}
			} else Error = ErrorCode.Failed;
			return track;
		}

		/// <summary>
		/// Chooses the import disc for one track and contains it there, creating discs as needed.
		/// Names are matched lowercased in the caches, and a disc's entries are loaded from the
		/// database on first sight. A free track number on the named disc wins; otherwise numbered
		/// variants "name(n)" are tried, and a new one is created if none has room. A disc already
		/// holding MAX_TRACK tracks sends the search to "name(2)", "name(3)" and so on. The final
		/// name goes to OriginalDiscName, and the result is NoError unless disc creation failed.
		/// </summary>
		private ErrorCode SetImportDisc_TrackNo(string discName, int trackNo, ref Track track,
								ref System.Collections.ArrayList		discNameArray,
								ref System.Collections.ArrayList		discObjectIDArray,
								ref System.Collections.ArrayList		tracksArray
			) {
			// MusicLib.AllDiscsにてアルバムを作成し、inertDiscのObjectIDを生成する
			// 同名のアルバムが存在する場合は、(n) を付けて作成する
			int		idx;
			int		order;
			System.Collections.ArrayList	arrayList = null;
			int		trackCount = 0;
			int		disk_idx_num = 2;
			ErrorCode		ret = ErrorCode.NoError;
			string	oldDiscName,aftDiscName;
			int		discNoLen;
			int		discNoVal;
			int		oldNumber = 2;
			bool	flag = true;
			System.Text.RegularExpressions.Regex	regex;
			System.Text.RegularExpressions.Match	match;
			System.Collections.ArrayList	tempNumberArray = new System.Collections.ArrayList();

			DiscParam	param;
			Disc		tempDisc = null;
			int			insertCollId = -1;
			int			insertIdx = -1;
			ErrorCode	retCode = ErrorCode.NoError;
			char[]		chars = {' '};
			// Leading and trailing spaces are dropped, so " Blue " and "Blue" map to the same
			// disc; org_discName keeps this trimmed base for the full-disc names.
			discName = discName.TrimStart(chars);discName = discName.TrimEnd(chars);
			string		org_discName = discName;

			// DiscNameでソートされていることを確認
			discNameArray.Sort();
			// アルバム名のループ[Start]
			for( int max_count = 0 ; max_count < VirtualMusicLibrary.MAX_ALBUM ; max_count++) {
				// Each pass starts assuming no numbered variant will be chosen; flag drops to
				// false only when one with room is found.
				flag = true;
				// 同名のDisc名があるかDiscNameArray検索する
				if((idx = discNameArray.IndexOf(discName.ToLower())) == -1) {
					// SQLSELECTにて取得し、DiscNameArray,discObjectIDArray,TracksArrayを生成する
					MusicLib.AllDiscs.GetSequentialDiscInfo(discName,ref discNameArray,ref discObjectIDArray,ref tracksArray);
				}
				// Looked up again because GetSequentialDiscInfo may have added the name; -1 still
				// means no disc of that name was found.
				if((idx = discNameArray.IndexOf(discName.ToLower())) != -1) {
					// 同名のDisc名が見つかった場合[Start]
					arrayList = (System.Collections.ArrayList)tracksArray[idx];
					// A track list starting with -1 marks a disc that exists but holds no tracks.
					// It is reused as it is: the list is cleared, and the track gets number 1 if
					// it had none.
					if(arrayList.Count > 0 && (int)arrayList[0] == -1) {
						// 空アルバムの場合、Insertする
						arrayList.Clear();
						trackCount = 0;
						if(trackNo == 0) {
							track.OriginalTrackNo = 1;
							trackNo = track.OriginalTrackNo;
						}
						order = -1;
					} else {
						// 登録済みアルバムの場合、重複チェックを行う
						// trackArray であれば trackのNoのみ保有しているのでこれでチェックする事
						trackCount = arrayList.Count;
						// OrderNoが全く指定されていない場合
						if(trackNo == 0) {
							// A track with no number on a populated disc takes the highest cached
							// number plus one, so [1, 2, 5] gives 6. That number is then searched
							// for among the existing ones, and -1 means it is free.
							if(arrayList.Count == 0) {
								track.OriginalTrackNo = 1;
							} else {
								arrayList.Sort();
								track.OriginalTrackNo = (int)arrayList[arrayList.Count-1] + 1;
							}
							trackNo = track.OriginalTrackNo;
						}
						// 同Noがあるかチェック
						order = arrayList.IndexOf(trackNo);
					}
					if(order == -1) {
						// DiscにNoの重複が無かったので、配列走査を終了し
						// DiscNameArray,discObjectIDArray,tracksArrayにInsertする
						insertCollId = (int)discObjectIDArray[idx];
						insertIdx	= arrayList.Count;
						arrayList.Add(trackNo);
						tracksArray[idx] = (System.Collections.ArrayList)arrayList.Clone();
					} else {
						// DiscにNoの重複があったので、DiscNameを作成し走査を続ける
						// ディスク名()
						regex = new System.Text.RegularExpressions.Regex("^" + System.Text.RegularExpressions.Regex.Escape(discName).ToLower() + "\\([0-9]+\\)$");
						// The names are sorted, so variants follow the base name. The scan stops
						// at the first name that does not contain the base name anywhere.
						for(int i = idx + 1; i < discNameArray.Count; i++) {
							if(((string)discNameArray[i]).ToLower().IndexOf(discName.ToLower()) == -1) break;
							// かっこ付きDisc名だ。
							match = regex.Match(((string)discNameArray[i]).ToLower());
							if(match.Success) {
								arrayList = (System.Collections.ArrayList)tracksArray[i];
								trackCount = arrayList.Count;
								if(trackNo == 0) {
									if(arrayList.Count == 0) {
										track.OriginalTrackNo = 1;
									} else {
										arrayList.Sort();
										track.OriginalTrackNo = (int)arrayList[arrayList.Count-1] + 1;
									}
									trackNo = track.OriginalTrackNo;
								}
								// Reads the number in the last parentheses: "Blue(12)" has "(" at
								// 4 and ")" at 7, so Substring(5, 2) gives "12" and discNoVal
								// becomes 12.
								oldDiscName = (string)discNameArray[i];
								discNoLen = oldDiscName.LastIndexOf("(");
								discNoVal = oldDiscName.IndexOf(")",discNoLen);
								aftDiscName = oldDiscName.Substring(discNoLen+1, discNoVal-(discNoLen+1));
								discNoVal = System.Convert.ToInt32(aftDiscName);
								// An empty numbered disc is recorded as taken and skipped; it is
								// never reused from here.
								if(arrayList.Count > 0 && (int)arrayList[0] == -1) {
									tempNumberArray.Add(discNoVal);
									continue;
								}
								order = arrayList.IndexOf(trackNo);
								// The first numbered variant that lacks this track number gets the
								// track. Its number is kept in oldNumber and the loop stops.
								if(order == -1) {
									insertCollId = (int)discObjectIDArray[i];
									insertIdx	= arrayList.Count;
									arrayList.Add(trackNo);
									tracksArray[i] = (System.Collections.ArrayList)arrayList.Clone();
									flag = false;
									oldNumber = discNoVal;
									break;
								} else {
									tempNumberArray.Add(discNoVal);
								}
							}
						}
						if(!flag) {
							discName = discName + "(" + oldNumber.ToString() + ")";
						} else {
							// Picks a new number starting from 2 and steps past the taken ones in
							// ascending order. Taken [2, 3, 5] goes 2, 3, 4 and stops there since
							// 4 is below 5, giving "(4)"; taken [3] leaves 2. With nothing taken,
							// the name gets "(2)".
							if(tempNumberArray.Count > 0) {
								tempNumberArray.Sort();
								for(int i = 0; i < tempNumberArray.Count;i++) {
									discNoVal = (int)tempNumberArray[i];
									if(discNoVal != -1) {
										if(discNoVal != 1 && oldNumber >= discNoVal) {
											oldNumber++;
										}
									}
								}
								discName = discName + "(" + oldNumber.ToString() + ")";
							} else {
								discName += "(2)";
							}
							// The new disc is added through AllDiscs. If that fails, the loop ends
							// with that collection's error and the track is not contained.
							param = new DiscParam(false, discName, discName);
							if((tempDisc = MusicLib.AllDiscs.AddItem(param)) == null) {
								retCode = MusicLib.AllDiscs.GetLastError();
								break;
							}
							// 挿入配列を探す
							discNameArray.Add(discName.ToLower());
							discNameArray.Sort();
							idx = discNameArray.IndexOf(discName.ToLower());
							arrayList = new System.Collections.ArrayList();
							trackCount = 0;
							if(trackNo == 0) {
								track.OriginalTrackNo = 1;
								trackNo = track.OriginalTrackNo;
							}
							arrayList.Add(trackNo);
							tracksArray.Insert(idx,arrayList);
							discObjectIDArray.Insert(idx,tempDisc.ObjectID);
							insertCollId = tempDisc.ObjectID;
							insertIdx = 0;
						}
					}
				} else {
					// 同名のDisc名が無かったので、作成し配列を走査を終了
					param = new DiscParam(false, discName, discName);
					if((tempDisc = MusicLib.AllDiscs.AddItem(param)) == null) {
						retCode = MusicLib.AllDiscs.GetLastError();
						break;
					}
					discName = tempDisc.Title1;
					// 挿入配列を探す
					discNameArray.Add(discName.ToLower());
					discNameArray.Sort();
					idx = discNameArray.IndexOf(discName.ToLower());
					arrayList = new System.Collections.ArrayList();
					trackCount = 0;
					if(trackNo == 0) {
						track.OriginalTrackNo = 1;
						trackNo = track.OriginalTrackNo;
					}
					arrayList.Add(trackNo);
					tracksArray.Insert(idx,arrayList);
					discObjectIDArray.Insert(idx,tempDisc.ObjectID);
					insertCollId = tempDisc.ObjectID;
					insertIdx = 0;
				}
				// Discに設定出来る限界か。
				if(trackCount >= VirtualMusicLibrary.MAX_TRACK) {
					discName = org_discName + "(" + disk_idx_num.ToString() + ")";
					disk_idx_num++;
					// 次を探す
				} else {
					Collection.AddContainment(insertCollId,insertIdx,track.ObjectID);
					break;
				}
			}	// アルバム名のループ[End]
			ret = retCode;
			track.OriginalDiscName = discName;
			return ret;
		}

		/// <summary>
		/// Reports whether a track with this path already exists, after collapsing doubled
		/// backslashes and comparing without case. When AsyncImport.ModifyF is set, it also repairs
		/// disc membership: the track is appended to its parent disc if missing there, or a disc
		/// named after the track's DiscName is created to hold it when it has none. The result is
		/// true for any existing track.
		/// </summary>
		private bool IsAlreadyExist( string path, RegistType type ) {
			path = path.Replace("\\\\","\\");
			FilterOperation	filter = new FilterOperation(Property.FilePath, Operator.EqualNoCase, path);
			TrackCollection col = MusicLib.GetTracksDirect(filter,null);
			if(col.Count != 0) {
				Track track = (Track)col[0];
				if(AsyncImport.ModifyF) {
					ObjectItem parentDisc = track.ParentDisc;
					ObjectCollection	dispTrack = null;
					if(parentDisc != null) {
						dispTrack = parentDisc.ChildItems;
						if(dispTrack.GetItemFromObjectID(track.ObjectID) == null) {
							dispTrack.TrueCollection.AddContainment(dispTrack.Count,track.ObjectID);
							dispTrack.TrueCollection.Update();
						}
					}
					else {		// 不整合が起こっていると思うので、修復します。
						DiscParam	param = new DiscParam(false,track.DiscName,track.DiscName);
						parentDisc = MusicLib.AllDiscs.AddItem( param );
						if(parentDisc != null) {
							dispTrack = parentDisc.ChildItems;
							dispTrack.TrueCollection.AddContainment(dispTrack.Count,track.ObjectID);
							dispTrack.TrueCollection.Update();
						}
					}
				}
				return true;
			}
			return false;
		}
	#endregion
		#region 非同期ファイル登録系
		/// <summary>
		/// Starts a threaded import of an explicit file list. Only the first path's folder decides
		/// the registration type: AutoImport when it equals or lies under a supervised folder,
		/// ManualImport otherwise. A null or empty list starts nothing and raises no event.
		/// </summary>
		public void AsyncAddItems(int count, string[] path, bool byExplorer) {
			Error = ErrorCode.NoError;
			AsyncImportFlag = false;
			if(path != null && path.Length > 0) {
				int	conIndex;
				string	tempDir = new System.IO.FileInfo(path[0]).DirectoryName;
				if(MusicLib.CheckRelationSuperviseFolder(tempDir,RelationType.EqualOrParent,out conIndex)) {
					AsyncImport = new AsyncImportParam(count, path, RegistType.AutoImport, byExplorer);
				} else {
					AsyncImport = new AsyncImportParam(count, path, RegistType.ManualImport, byExplorer);
				}

				ImportThread = new System.Threading.Thread(new System.Threading.ThreadStart(AsyncAddItemThreadProc));
				ImportThread.Name = "Import Thread";
				ImportThread.Priority = System.Threading.ThreadPriority.AboveNormal;
				ImportThread.Start();
			}
		}
		/// <summary>
		/// Same as the threaded file-list import, but runs the import body on the caller's thread
		/// and returns when it has finished.
		/// </summary>
		public void SyncAddItems(int count, string[] path, bool byExplorer) {
			Error = ErrorCode.NoError;
			AsyncImportFlag = false;
			if(path != null && path.Length > 0) {
				int	conIndex;
				string	tempDir = new System.IO.FileInfo(path[0]).DirectoryName;
				if(MusicLib.CheckRelationSuperviseFolder(tempDir,RelationType.EqualOrParent,out conIndex)) {
					AsyncImport = new AsyncImportParam(count, path, RegistType.AutoImport, byExplorer);
				} else {
					AsyncImport = new AsyncImportParam(count, path, RegistType.ManualImport, byExplorer);
				}
				AsyncAddItemThreadProc();
			}
		}
		/// <summary>
		/// Starts a threaded recursive import of a directory, with the given formats, as
		/// AutoImport. It returns 0 at once, before the thread has done any work.
		/// </summary>
		public int	AsyncAddItems(string directoryPath, Format[] formats, bool byExplorer,
									ref System.Collections.ArrayList fileArray,
									ref System.Collections.ArrayList filesizeArray) {
			Error = ErrorCode.NoError;
			int num = 0;
			AsyncImportFlag = false;
			AsyncImport = new AsyncImportParam(directoryPath, formats, RegistType.AutoImport, byExplorer);
			ImportThread = new System.Threading.Thread(new System.Threading.ThreadStart(AsyncAddItemThreadProc));
			ImportThread.Name = "Import Thread";
			ImportThread.Start();
			return num;
		}
		/// <summary>
		/// Inline recursive directory import. modifyF is copied to AsyncImport, so IsAlreadyExist
		/// also repairs the disc membership of tracks already in the library.
		/// </summary>
		public int	SyncAddItems(string directoryPath, Format[] formats, bool byExplorer,
									ref System.Collections.ArrayList fileArray,
									ref System.Collections.ArrayList filesizeArray,
									bool modifyF) {
			Error = ErrorCode.NoError;
			int num = 0;
			AsyncImportFlag = false;
			AsyncImport = new AsyncImportParam(directoryPath, formats, RegistType.AutoImport, byExplorer);
			AsyncImport.ModifyF = modifyF;
			AsyncAddItemThreadProc();
			return num;
		}
		/// <summary>
		/// Walks directoryPath depth-first, subfolders before the folder's own files. Each file of
		/// the requested formats is added to fileArray, with its size at the same index in
		/// filesizeArray; paths over 255 characters get size 0. An unreadable folder is skipped
		/// with true, while an abort returns false at once and leaves the lists partly filled.
		/// </summary>
		private bool GetFilepaths(ref System.Collections.ArrayList fileArray,
									ref System.Collections.ArrayList filesizeArray,
									string directoryPath, Format[] formats) {
			// 全てのディレクトリを取得し、取得したディレクトリに渡されたフォーマットでファイル
			// 列挙を行う
			string[]		dirs;
			string[]		files;
			int				i;
			System.IO.FileInfo		fileInfo;
			if(AsyncImportFlag) return false;
			try {
				dirs = System.IO.Directory.GetDirectories(directoryPath);
			} catch(Exception) { return true; }

			for(i = 0 ; i < dirs.GetLength(0) ; i++) {
				if(AsyncImportFlag) return false;
				GetFilepaths( ref fileArray, ref filesizeArray, dirs[i], formats);
			}

			for(i = 0 ; i < formats.GetLength(0) ; i++ ){
				switch(formats[i]) {
					case Format.OpenMG:
						files = System.IO.Directory.GetFiles(directoryPath, "*.omg");
						for(int j = 0 ; j < files.GetLength(0) ; j++ ) {
							if(AsyncImportFlag) return false;
							fileArray.Add(files[j].Replace("\\\\","\\"));
							// PATH_MAX len
							if(files[j].Length <= 255) {
								fileInfo = new System.IO.FileInfo(files[j]);
								filesizeArray.Add((int)fileInfo.Length);
							}
							else filesizeArray.Add(0);
						}
						break;
					case Format.OMA:
						files = System.IO.Directory.GetFiles(directoryPath, "*.oma");
						for(int j = 0 ; j < files.GetLength(0) ; j++ ) {
							if(AsyncImportFlag) return false;
							fileArray.Add(files[j].Replace("\\\\","\\"));
							// PATH_MAX len
							if(files[j].Length <= 255) {
								fileInfo = new System.IO.FileInfo(files[j]);
								filesizeArray.Add((int)fileInfo.Length);
							}
							else filesizeArray.Add(0);
						}
						break;
					case Format.WAV:
						files = System.IO.Directory.GetFiles(directoryPath, "*.wav");
						for(int j = 0 ; j < files.GetLength(0) ; j++ ) {
							if(AsyncImportFlag) return false;
							fileArray.Add(files[j].Replace("\\\\","\\"));
							// PATH_MAX
							if(files[j].Length <= 255) {
								fileInfo = new System.IO.FileInfo(files[j]);
								filesizeArray.Add((int)fileInfo.Length);
							}
							else filesizeArray.Add(0);
						}
						break;
					case Format.MP3:
						files = System.IO.Directory.GetFiles(directoryPath, "*.mp3");
						for(int j = 0 ; j < files.GetLength(0) ; j++ ) {
							if(AsyncImportFlag) return false;
							fileArray.Add(files[j].Replace("\\\\","\\"));
							// PATH_MAX
							if(files[j].Length <= 255) {
								fileInfo = new System.IO.FileInfo(files[j]);
								filesizeArray.Add((int)fileInfo.Length);
							}
							else filesizeArray.Add(0);
						}
						break;
					case Format.WindowsMedia:
						files = System.IO.Directory.GetFiles(directoryPath, "*.wma");
						for(int j = 0 ; j < files.GetLength(0) ; j++ ) {
							if(AsyncImportFlag) return false;
							fileArray.Add(files[j].Replace("\\\\","\\"));
							// PATH_MAX
							if(files[j].Length <= 255) {
								fileInfo = new System.IO.FileInfo(files[j]);
								filesizeArray.Add((int)fileInfo.Length);
							}
							else filesizeArray.Add(0);
						}
						break;
					case Format.MPEG4Audio:
						files = System.IO.Directory.GetFiles(directoryPath, "*.m4a");
						for(int j = 0 ; j < files.GetLength(0) ; j++ ) {
							if(AsyncImportFlag) return false;
							fileArray.Add(files[j].Replace("\\\\","\\"));
							// PATH_MAX
							if(files[j].Length <= 255) {
								fileInfo = new System.IO.FileInfo(files[j]);
								filesizeArray.Add((int)fileInfo.Length);
							}
							else filesizeArray.Add(0);
						}
						break;
				}
			}
			return true;
		}
		/// <summary>
		/// Only raises the flag. A running import notices it at its next check and ends with an
		/// Aborted event followed by a Finished event.
		/// </summary>
		public void AbortAsyncAddItems() {
			Error = ErrorCode.NoError;
			AsyncImportFlag = true;
		}

		/// <summary>
		/// Dispatches on DirectroySpec: true means a directory walk, false an explicit file list.
		/// An exception from either ends the import with a bare Finished event reporting zero
		/// tracks.
		/// </summary>
		private void AsyncAddItemThreadProc() {
			try {
				if(AsyncImport.DirectroySpec)
					AsyncAddDirectory();
				else AsyncAddFiles();
			} catch(Exception) {
				ImportEventArgs	e = new ImportEventArgs("",0,0,NotifyImport.Finished,null,null,"",ErrorCode.NoError);
				if(PImportEvent != null) PImportEvent(this,e);
			}
		}
		/// <summary>
		/// Directory import body. While this collection is playing, it only sends Finished and
		/// returns. Otherwise it sends a start event, reloads discs, walks the folder tree if it
		/// exists and no abort is pending, commits and clears the disc caches. It ends with Aborted
		/// when aborted, followed by Finished.
		/// </summary>
		private void AsyncAddDirectory() {
			int	addTrackCount = 0;
			if(DiscNameArray.Count != 0)		DiscNameArray.Clear();
			if(DiscObjectIDArray.Count != 0)	DiscObjectIDArray.Clear();
			if(TracksArray.Count != 0)			TracksArray.Clear();
			bool			explorer;
			RegistType		type;
			ImportEventArgs	e;
			if(Status != PlayStatus.Stopped) {
				e = new ImportEventArgs();
				e.Code = NotifyImport.Finished;
				if(PImportEvent != null) PImportEvent(this,e);
				return;
			}
			e = new ImportEventArgs();
			if(PImportEvent != null) PImportEvent(this,e);
			explorer	= AsyncImport.Explorer;
			type		= AsyncImport.ImportType;
			MusicLib.Reading(ObjectClass.Disc);
			if(AsyncImport.DirectoryPath != null
					&& System.IO.Directory.Exists(AsyncImport.DirectoryPath)) {
				int		maxAddCount = 0;
				// The local addTrackCount is passed as AddFindFiles' totalCount and maxAddCount as
				// its addTrackCount. So the final events carry the number of files found, while
				// maxAddCount collects the number added.
				if(!AsyncImportFlag)
					AddFindFiles( AsyncImport.DirectoryPath, AsyncImport.Formats, explorer, type,
									ref addTrackCount, ref maxAddCount);
			}
			try {
				Collection.Update();
			} catch(Exception){}
			if(DiscNameArray.Count != 0)		DiscNameArray.Clear();
			if(DiscObjectIDArray.Count != 0)	DiscObjectIDArray.Clear();
			if(TracksArray.Count != 0)			TracksArray.Clear();
			if(AsyncImportFlag) {
				e = new ImportEventArgs("", 0, addTrackCount, NotifyImport.Aborted, null, null, "", ErrorCode.Aborted);
				if(PImportEvent != null) PImportEvent(this,e);
			}
			e = new ImportEventArgs("",0,addTrackCount,NotifyImport.Finished, null, null, "", ErrorCode.NoError);
			if(PImportEvent != null) PImportEvent(this,e);
		}
		/// <summary>
		/// Recursive walk: subfolders in sorted order first, then this folder's files of the
		/// requested formats, sorted and passed to AddFiles. The walk stops on abort, or once the
		/// shared Error holds TrackMaxOver or AlbumMaxOver, which AddFiles leaves there when a
		/// limit is reached. Unreadable folders are skipped.
		/// </summary>
		private void AddFindFiles(string directoryPath, Format[] formats, bool explorer, RegistType type,
									ref int totalCount, ref int addTrackCount) {
			int		i;
			string[]	dirs = null,files;
			if(AsyncImportFlag) return;
			if(Error == ErrorCode.TrackMaxOver || Error == ErrorCode.AlbumMaxOver) return;
			try {
				dirs = System.IO.Directory.GetDirectories(directoryPath);
			} catch(Exception) {
				return;
			}
			System.Collections.ArrayList		dirArray = new System.Collections.ArrayList(dirs);
			dirArray.Sort();
			dirArray.CopyTo(0,dirs,0,dirArray.Count);
			for(i = 0 ; i < dirs.GetLength(0) ; i++) {
				if(AsyncImportFlag || Error == ErrorCode.TrackMaxOver || Error == ErrorCode.AlbumMaxOver) break;
				AddFindFiles( dirs[i], formats, explorer, type, ref totalCount, ref addTrackCount);
			}
			if(AsyncImportFlag) return;
			if(Error == ErrorCode.TrackMaxOver || Error == ErrorCode.AlbumMaxOver) return;

			System.Collections.ArrayList	fileArrayList = new System.Collections.ArrayList();
			for(i = 0 ; i < formats.GetLength(0) ; i++ ){
				switch(formats[i]) {
					case Format.OpenMG:
						files = System.IO.Directory.GetFiles(directoryPath, "*.omg");
						for(int j = 0 ; j < files.GetLength(0) ; j++ ) {
							if(AsyncImportFlag) return;
							fileArrayList.Add(files[j].Replace("\\\\","\\"));
						}
						break;
					case Format.OMA:
						files = System.IO.Directory.GetFiles(directoryPath, "*.oma");
						for(int j = 0 ; j < files.GetLength(0) ; j++ ) {
							if(AsyncImportFlag) return;
							fileArrayList.Add(files[j].Replace("\\\\","\\"));
						}
						break;
					case Format.WAV:
						files = System.IO.Directory.GetFiles(directoryPath, "*.wav");
						for(int j = 0 ; j < files.GetLength(0) ; j++ ) {
							if(AsyncImportFlag) return;
							fileArrayList.Add(files[j].Replace("\\\\","\\"));
						}
						break;
					case Format.MP3:
						files = System.IO.Directory.GetFiles(directoryPath, "*.mp3");
						for(int j = 0 ; j < files.GetLength(0) ; j++ ) {
							if(AsyncImportFlag) return;
							fileArrayList.Add(files[j].Replace("\\\\","\\"));
						}
						break;
					case Format.WindowsMedia:
						files = System.IO.Directory.GetFiles(directoryPath, "*.wma");
						for(int j = 0 ; j < files.GetLength(0) ; j++ ) {
							if(AsyncImportFlag) return;
							fileArrayList.Add(files[j].Replace("\\\\","\\"));
						}
						break;
					case Format.MPEG4Audio:
						files = System.IO.Directory.GetFiles(directoryPath, "*.m4a");
						for(int j = 0 ; j < files.GetLength(0) ; j++ ) {
							if(AsyncImportFlag) return;
							fileArrayList.Add(files[j].Replace("\\\\","\\"));
						}
						break;
				}
			}
			if(!AsyncImportFlag && fileArrayList.Count > 0) {
				// totalCount grows as each folder's files are found, so progress events report a
				// running count of files found so far rather than a total for the whole tree.
				totalCount = totalCount + fileArrayList.Count;
				fileArrayList.Sort();
				string[]	fileArray = new string[fileArrayList.Count];
				fileArrayList.CopyTo(0,fileArray,0,fileArrayList.Count);
				// Mono joins a folder and its files with '/'; titles and known paths are cut and compared at backslashes
				for(int j = 0 ; j < fileArray.Length ; j++) fileArray[j] = fileArray[j].Replace('/', '\\');
				AddFiles( fileArrayList.Count, fileArray, explorer, type,totalCount, ref addTrackCount);
			}
		}
		/// <summary>
		/// File-list import body, which also refuses to run while playing. For an import-disc
		/// parent, ParentName is refreshed from the disc's current title, and the import ends if
		/// that disc no longer exists; other parents reload discs. The paths are then sorted,
		/// imported and committed, and the final events report the requested count rather than the
		/// number added.
		/// </summary>
		private void AsyncAddFiles() {
			int			count = 0;
			string[]	pathes = null;
			bool		explorer;
			RegistType		type;
			ImportEventArgs	e;
			if(Status != PlayStatus.Stopped) {
				e = new ImportEventArgs();
				e.Code = NotifyImport.Finished;
				if(PImportEvent != null) PImportEvent(this,e);
				return;
			}
			ObjectItem parentItem;
			if(ParentClass == ObjectClass.ImportDisc) {
				if((parentItem = MusicLib.AllDiscs.GetItemFromObjectID(ParentObjectID)) != null) {
					ParentName = parentItem.Title1;
				} else {
					e = new ImportEventArgs();
					e.Code = NotifyImport.Finished;
					if(PImportEvent != null) PImportEvent(this,e);
					return;
				}

			} else {
				MusicLib.Reading(ObjectClass.Disc);
			}
			string[] fileArray = null;
			count		= AsyncImport.Count;
			pathes		= AsyncImport.Pathes;
			e			= new ImportEventArgs();
			fileArray = pathes;
			// Sorts, in place and ascending, the first count entries of the array AsyncImport
			// holds, which is a clone of the caller's array.
			QuickSort(0,count-1,true,ref fileArray);
			if(PImportEvent != null) PImportEvent(this,e);
			explorer	= AsyncImport.Explorer;
			type		= AsyncImport.ImportType;
			int		addTrackCount = 0;
			AddFiles( count, fileArray, explorer, type,count,ref addTrackCount);
			try {
				Collection.Update();
			} catch(Exception){}
			if(AsyncImportFlag) {
				e = new ImportEventArgs("", 0, count, NotifyImport.Aborted, null, null, "", ErrorCode.Aborted);
				if(PImportEvent != null) PImportEvent(this,e);
			} 
			e = new ImportEventArgs("",0,count,NotifyImport.Finished, null, null, "", ErrorCode.NoError);
			if(PImportEvent != null) PImportEvent(this,e);
		}
		/// <summary>
		/// Imports each path in order and raises one event per path. The guards are checked in this
		/// order: empty path, path over 255 characters, already in the library, library-wide limit,
		/// full import disc. A file that passes is probed and routed, by parent class, to the
		/// import-disc AddItem or the artist/genre/unknown one. TrackMaxOver or AlbumMaxOver stops
		/// the whole list.
		/// </summary>
		private void AddFiles( int count, string[] pathes, bool explorer,
								RegistType type, int totalCount, ref int addTrackCount) {
			ImportEventArgs	e;
			Disc			resultDisc = null;
			Track			resultTrack = null;
			string			artist = "";

			int				tracksCount = MusicLib.GetGenericItemCount(ObjectClass.Track);

			for(int i = 0 ; i < count ; i++ ) {
				// パス登録されているか。
				Error = ErrorCode.NoError;
				// Every path starts with a prepared Failed event; only a returned track replaces
				// it with Succeeded.
				e = new ImportEventArgs(pathes[i],addTrackCount,totalCount,NotifyImport.Failed,null,null,"",ErrorCode.Failed);
				if(AsyncImportFlag) break;
				if(pathes[i] == null || pathes[i].Equals("")) {
					e = new ImportEventArgs("",addTrackCount,totalCount,
						NotifyImport.Failed,
						null,null,"",
						ErrorCode.FileNoExist);
					Error = ErrorCode.InvalidArg;
				}
				else if(pathes[i].Length > 255) {
					e.Error = ErrorCode.PassLimitOver;
					Error = ErrorCode.PassLimitOver;
				}
				else if(IsAlreadyExist(pathes[i], type)) {
					e.Error = ErrorCode.AlreadyExist;
					Error = ErrorCode.AlreadyExist;
				}
				else if(MusicLib.AllTracks.Count + addTrackCount >=
						VirtualMusicLibrary.MAX_TRACK * VirtualMusicLibrary.MAX_ALBUM) {
					// Library-wide cap: the library's track count plus the tracks added in this
					// run must stay below MAX_TRACK times MAX_ALBUM.
					e.Error = ErrorCode.TrackMaxOver;
					Error = ErrorCode.TrackMaxOver;
				}
				else if(ParentClass == ObjectClass.ImportDisc &&
						Count >= VirtualMusicLibrary.MAX_TRACK) {
					e.Error = ErrorCode.TrackMaxOver;
					Error = ErrorCode.TrackMaxOver;
				}
				else {
					try {
						FileInfo tempInfo = new FileInfo(pathes[i]);
						// Pre-open probe before AddItem. .wma files go to WmfPlayer, .m4a files go
						// to PCFile only under the metadata method, and anything else goes to
						// PCFile followed by the same property and play-permission checks
						// ImportFileOpen performs. A failed check closes the file and throws,
						// which is recorded as OpenMGError.
						if(tempInfo.Extension.ToLower().Equals(".wma")) {
							WmfPlayer.Open(pathes[i]);
						}
						else if(tempInfo.Extension.ToLower().Equals(".m4a")) {
							if(M4AInfo.Metod == GetM4AMetaMethod.Metadata)	PCFile.Open(pathes[i],1);
						}
						else {
							PCFile.Open(pathes[i],1);
							int		th = (int)PCFile.GetProperty(4353);
							if(th == 6) {
								int		r;
								r = (int)PCFile.GetProperty(4379);
								
								if(r == 0) {
									ImportFileClose();
									throw new ApplicationException("right non imported");
								}
								bool	b;
								b = PCFile.CheckPlayPermited(pathes[i]);
								if(!b) {
									ImportFileClose();
									throw new ApplicationException("non play permited");
								}
							}
						}

						if(ParentClass == ObjectClass.ImportDisc) {
							resultTrack = AddItem(pathes[i], type, explorer, out artist);
							if(resultTrack != null) {
								addTrackCount++;
								e = new ImportEventArgs(pathes[i],addTrackCount,totalCount,
									NotifyImport.Succeeded,resultTrack,null,
									artist,ErrorCode.NoError);
							}
						}

						else if(ParentClass == ObjectClass.Artist
								|| ParentClass == ObjectClass.Genre
								|| ParentClass == ObjectClass.Unknown){
							resultTrack = AddItem(pathes[i], type, out resultDisc, explorer, out artist);
							if(resultTrack != null) {
								addTrackCount++;
								e = new ImportEventArgs(pathes[i],addTrackCount,totalCount,
									NotifyImport.Succeeded,
									resultTrack,resultDisc,artist,ErrorCode.NoError);
							}
						}
						// Closes the file after each add attempt that did not throw; an exception
						// skips this close.
						ImportFileClose();
					} catch(Exception) {
						Error = ErrorCode.OpenMGError;
					}
				}
				if(PImportEvent != null ) {
					// Failure events take the Error left by the guards or by the AddItem call;
					// success events keep NoError.
					if(e.Code == NotifyImport.Failed) e.Error = Error;
					PImportEvent(this,e);
				}
				if(e.Error == ErrorCode.TrackMaxOver || e.Error == ErrorCode.AlbumMaxOver) break;
				// Each processed path is nulled in the array and a collection is forced, releasing
				// per-file objects before the next file.
				pathes[i] = null;
				resultTrack = null;
				artist = "";
				resultDisc = null;
				System.GC.Collect();
			}
			pathes = null;
			resultTrack = null;
			resultDisc = null;
			artist = null;
			System.GC.Collect();
		}
		#endregion
		public override bool DeleteContainment( int parentObjectID, int order ) {
			Error = ErrorCode.NoError;
			bool		ret = false;
			if(ParentClass == ObjectClass.Unknown) {
				Filter		filter = new Filter(	PropertyID.ObjectID,
													FilterOp.Equal, parentObjectID );
				DataItem	item = MusicLib.GetCollectionDirect(
														filter, null )[0];
				if(item != null) {
					switch((ObjectClass)item.ObjectClassID)
					{
						case ObjectClass.Track:
							break;
					}
				}
			}
			else {
				if(ParentObjectID == parentObjectID) ret = DeleteContainment(order);
				else Error = ErrorCode.InvalidArg;
			}
			return ret;
		}
		/// <summary>
		/// Removes the entry at display position order without deleting the track; removing the
		/// playing entry stops playback first. Playlists withdraw the entry from the generic
		/// database and then remove it locally, and a refusal is tolerated only for a track without
		/// a file path. Import discs only drop the containment, and other parents fail.
		/// </summary>
		public override bool DeleteContainment( int order ) {
			Error = ErrorCode.NoError;
			bool	ret = false;
			int		currentObjectID = -1;
			if(Status != PlayStatus.Stopped || CurrentTrack != -1)
				currentObjectID = this[CurrentTrack].ObjectID;
			// When the removed entry is the playing one, playback stops and currentObjectID is
			// cleared, so no re-registration is attempted.
			if(order == CurrentTrack) {
				SpontaneityStop();
				currentObjectID = -1;
			}
			if(ParentClass == ObjectClass.FavoritePlayList ||
				ParentClass == ObjectClass.NormalPlayList ) {
				try {
					ret = ((Track)this[order]).AcceptToGenricDB(GenericAcceptMode.RemovePlayList,ParentObjectID);
					if(!ret) {
						if(this[order].IsNull(Property.FilePath)) {
							// Favorite playlists are displayed in reverse of their stored order,
							// so display position k maps to stored Count - k - 1: with 5 entries,
							// display 1 is stored 3.
							if(ParentClass == ObjectClass.FavoritePlayList)
								Collection.DeleteContainment(Count - order - 1);
							else
								Collection.DeleteContainment(order);
							ret = Update();
						}
						else Error = this[order].GetLastError();
					}
					else {
						if(ParentClass == ObjectClass.FavoritePlayList)
							Collection.DeleteContainment(Count - order - 1);
						else
							Collection.DeleteContainment(order);
						ret = Update();
					}
				} catch(Exception){}
			} else if(ParentClass == ObjectClass.ImportDisc) {
				Collection.DeleteContainment(order);
				ret = Update();
			} else Error = ErrorCode.Failed;
			// ctrlTracks引っ越し
			if(currentObjectID != -1) {
				int currentOrder = -1;
				Filter filter = new Filter(PropertyID.ParentID, FilterOp.Equal, ParentObjectID);
				SortCondition sort = null;
				if(ParentClass == ObjectClass.FavoritePlayList) sort = new SortCondition(PropertyID.Orders,false);
				else sort = new SortCondition(PropertyID.Orders,true);
				DataItemCollection col = MusicLib.GetCollectionDirect(filter,sort);
				ChildListCollection	childList = new ChildListCollection(col.Count,col.CollectionChildList);
				for(int i = 0 ; i < childList.Count ; i++) {
					if(childList.ObjectID[i] == currentObjectID) {
						currentOrder = i;
						break;
					}
				}
				if(currentOrder != -1) MusicLib.SetCurrentInfo(currentOrder, ParentName, ParentClass, ParentObjectID, col);
			}
			return ret;
		}
		/// <summary>
		/// Variant used when moving tracks out of this collection. With nonStop it never stops
		/// playback, and currentObjectID is passed by reference so the caller keeps the playing
		/// object's ID for re-registration once the tracks land in their destination. Without
		/// nonStop it is the plain DeleteContainment.
		/// </summary>
		public bool DeleteContainment( int order, bool nonStop, ref int currentObjectID ) {
			if(!nonStop) return DeleteContainment(order);
			Error = ErrorCode.NoError;
			bool	ret = false;
			if(Status != PlayStatus.Stopped || CurrentTrack != -1)
				currentObjectID = this[CurrentTrack].ObjectID;
			if(ParentClass == ObjectClass.FavoritePlayList ||
				ParentClass == ObjectClass.NormalPlayList ) {
				try {
					ret = ((Track)this[order]).AcceptToGenricDB(GenericAcceptMode.RemovePlayList,ParentObjectID);
					if(!ret) {
						if(this[order].IsNull(Property.FilePath)) {
							if(ParentClass == ObjectClass.FavoritePlayList)
								Collection.DeleteContainment(Count - order - 1);
							else
								Collection.DeleteContainment(order);
							ret = Update();
						}
						else Error = this[order].GetLastError();
					}
					else {
						if(ParentClass == ObjectClass.FavoritePlayList)
							Collection.DeleteContainment(Count - order - 1);
						else
							Collection.DeleteContainment(order);
						ret = Update();
					}
				} catch(Exception){}
			} else if(ParentClass == ObjectClass.ImportDisc) {
				Collection.DeleteContainment(order);
				ret = Update();
			} else Error = ErrorCode.Failed;
			// ctrlTracks引っ越し
			if(currentObjectID != -1) {
				int currentOrder = -1;
				Filter filter = new Filter(PropertyID.ParentID, FilterOp.Equal, ParentObjectID);
				SortCondition sort = null;
				if(ParentClass == ObjectClass.FavoritePlayList) sort = new SortCondition(PropertyID.Orders,false);
				else sort = new SortCondition(PropertyID.Orders,true);
				DataItemCollection col = MusicLib.GetCollectionDirect(filter,sort);
				ChildListCollection	childList = new ChildListCollection(col.Count,col.CollectionChildList);
				for(int i = 0 ; i < childList.Count ; i++) {
					if(childList.ObjectID[i] == currentObjectID) {
						currentOrder = i;
						break;
					}
				}
				if(currentOrder != -1) MusicLib.SetCurrentInfo(currentOrder, ParentName, ParentClass, ParentObjectID, col);
			}
			return ret;
		}
		public override bool DeleteContainments( int parentObjectID, int[] orders ) {
			Error = ErrorCode.NoError;
			bool	ret = false;
			if(ParentClass == ObjectClass.Unknown) {
				Filter		filter = new Filter(	PropertyID.ObjectID,
													FilterOp.Equal, parentObjectID );
				DataItem	item = MusicLib.GetCollectionDirect(
														filter, null )[0];
				if(item != null) {
					switch((ObjectClass)item.ObjectClassID)
					{
						case ObjectClass.Track:
							break;
					}
				}
			}
			else {
				if(ParentObjectID == parentObjectID) ret = DeleteContainments(orders);
				else Error = ErrorCode.InvalidArg;
			}
			return ret;
		}
		/// <summary>
		/// Base handling wins if it returns true, and removing every entry goes through
		/// DeleteContainmentAll. Otherwise orders are expected in ascending display order, and
		/// playlists then remove stored positions from highest to lowest so earlier removals do not
		/// shift later targets. If the playing track is among the entries, playback stops when that
		/// entry is reached.
		/// </summary>
		public override bool DeleteContainments( int[] orders ) {
			if(base.DeleteContainments(orders)) return true;
			Error = ErrorCode.NoError;
			bool	ret = false;
			int		currentObjectID = -1;
			if(Status != PlayStatus.Stopped || CurrentTrack != -1)
				currentObjectID = this[CurrentTrack].ObjectID;
			if(ParentClass == ObjectClass.FavoritePlayList ||
				ParentClass == ObjectClass.NormalPlayList) {
				int	count;
				Track track = null;
				try {
					bool	deleteFlag = false;
					count = Count;
					if(count == orders.Length) ret = DeleteContainmentAll();
					else {
						if(ParentClass == ObjectClass.FavoritePlayList) {
							// For favorite playlists, walking the reversed array from its end
							// handles display positions in ascending order, which are stored
							// positions in descending order. With 5 entries, orders [0, 2] reverse
							// to [2, 0] and remove stored 4, then 2.
							System.Collections.ArrayList	colArr = new System.Collections.ArrayList(orders);
							colArr.Reverse();
							colArr.CopyTo(0,orders,0,orders.Length);
						}
						for(int i = orders.Length - 1 ; i >= 0 ; i--) {
							track = (Track)this[orders[i]];
							if(currentObjectID == track.ObjectID) {
								SpontaneityStop();
								currentObjectID = -1;
							}
							if(track.AcceptToGenricDB(GenericAcceptMode.RemovePlayList,ParentObjectID)) {
								if(ParentClass == ObjectClass.FavoritePlayList)
									Collection.DeleteContainment(count - orders[i] - 1);
								else
									Collection.DeleteContainment(orders[i]);
								deleteFlag = true;
							} else if(track.IsNull(Property.FilePath)) {
								if(ParentClass == ObjectClass.FavoritePlayList)
									Collection.DeleteContainment(count - orders[i] - 1);
								else
									Collection.DeleteContainment(orders[i]);
								deleteFlag = true;
							}
						}
						// Commits once if anything was removed; if nothing was, the result is
						// GenericError and false.
						if(deleteFlag) {
							Collection.Update();
							ret = true;
							Error = ErrorCode.NoError;
						} else {
							ret = false;
							Error = ErrorCode.GenericError;
						}
					}
				} catch(Exception){}
			} else if(ParentClass == ObjectClass.ImportDisc) {
				int count = Count;
				System.Collections.ArrayList sortOrders = new System.Collections.ArrayList(orders);
				sortOrders.Sort();
				System.Collections.ArrayList	arrList = new System.Collections.ArrayList();
				if(count == orders.Length) ret = DeleteContainmentAll();
				else {
					for(int i = sortOrders.Count - 1 ; i >= 0 ; i--) {
						Collection.DeleteContainment((int)sortOrders[i]);
					}
					Collection.Update();
				}
			} else Error = ErrorCode.Failed;
			// ctrlTracks引っ越し
			if(currentObjectID != -1) {
				int currentOrder = -1;
				Filter filter = new Filter(PropertyID.ParentID, FilterOp.Equal, ParentObjectID);
				SortCondition sort = null;
				if(ParentClass == ObjectClass.FavoritePlayList) sort = new SortCondition(PropertyID.Orders,false);
				else sort = new SortCondition(PropertyID.Orders,true);
				DataItemCollection col = MusicLib.GetCollectionDirect(filter,sort);
				ChildListCollection	childList = new ChildListCollection(col.Count,col.CollectionChildList);
				for(int i = 0 ; i < childList.Count ; i++) {
					if(childList.ObjectID[i] == currentObjectID) {
						currentOrder = i;
						break;
					}
				}
				if(currentOrder != -1) MusicLib.SetCurrentInfo(currentOrder, ParentName, ParentClass, ParentObjectID, col);
			}
			return ret;
		}
		/// <summary>
		/// Empties a playlist or import disc, stopping playback first if this collection is
		/// playing. Playlist entries are removed from last to first wherever the generic database
		/// agrees or the track has no file path, and the result is true even if some were refused.
		/// Import discs drop every containment, and other parent classes return false.
		/// </summary>
		internal bool DeleteContainmentAll() {
			Error = ErrorCode.NoError;
			bool	ret = false;
			int		count;
			Track	track = null;
			if(Status != PlayStatus.Stopped) { SpontaneityStop(); }
			if(ParentClass == ObjectClass.FavoritePlayList ||
				ParentClass == ObjectClass.NormalPlayList ) {
				try {
					ret = true;
					count = Count;
					if(count == 0) {ret = true;return ret;}
					for(int i = count -1 ; i >= 0 ; i--) {
						track = (Track)this[i];
						if(track.AcceptToGenricDB(GenericAcceptMode.RemovePlayList,ParentObjectID)) {
							Collection.DeleteContainment(i);
							ret = true;
						} else if(track.IsNull(Property.FilePath)) {
							Collection.DeleteContainment(i);
							ret = true;
						}
					}
					if(ret) {
						Collection.Update();
					}
				} catch(Exception){ Error = ErrorCode.DatabaseError; }
			} else if(ParentClass == ObjectClass.ImportDisc) {
				count = Count;
				for(int i = count -1 ; i >= 0 ; i--) {
					Collection.DeleteContainment(i);
				}
				Collection.Update();
			}
			return ret;
		}
		/// <summary>
		/// Deletes one track by object ID, with behaviour chosen by parent class. Playlists only
		/// remove the entry through DeleteContainment, and import discs withdraw the track from the
		/// generic database and delete its row. CD discs keep the row as an empty slot, delete its
		/// audio file, update the disc's ripping state and remove the track from non-smart
		/// playlists. Other parents allow it only when the track's parent disc is an import disc,
		/// and deleting the playing track stops playback first.
		/// </summary>
		public override bool DeleteItemFromObjectID( int ObjectID ) {
			Error = ErrorCode.NoError;
			bool	ret = false;
			int		count;
			int		currentObjectID = -1;
			if(Status != PlayStatus.Stopped || CurrentTrack != -1)
				currentObjectID = this[CurrentTrack].ObjectID;
			if(currentObjectID == ObjectID) {
				SpontaneityStop();
				currentObjectID = -1;
			}
			ChildListCollection	childList = null;
			if(ParentClass == ObjectClass.FavoritePlayList ||
				ParentClass == ObjectClass.NormalPlayList ) {
				ret = true;
				int	idx = -1;
				count = Count;
				childList = ChildList;
				try {
					for(int i = 0 ; i < count ; i++) {
						// A linear search finds the display position of the object; that position
						// goes to DeleteContainment, which handles the favorite-order mapping.
						if(childList.ObjectID[i] == ObjectID) {
							idx = i;
							break;
						}
					}
					ret = DeleteContainment(idx);
					currentObjectID = -1;
				} catch(Exception){}
			} else if(ParentClass == ObjectClass.ImportDisc) {
				try {
					Track	track = (Track)GetItemFromObjectID(ObjectID);
					int		order = track.OriginalTrackNo;
					ret = track.AcceptToGenricDB(GenericAcceptMode.Deleted,-1);
					if(ret) Collection.DeleteItemFromObjectID(ObjectID);
					else Error = track.GetLastError();
				} catch(Exception){}
			}
			else if(ParentClass == ObjectClass.CDDisc) {
				try {
					string	filepath = "";
					Track	track = (Track)GetItemFromObjectID(ObjectID);
					if(!track.IsNull(Property.FilePath)) {

						// For CD tracks the order is: withdraw from the generic database, clear
						// the slot (Existance 0, empty FilePath, Duration and GenericID -1),
						// commit, and only then delete the file from disk, ignoring delete errors.
						ret = track.AcceptToGenricDB(GenericAcceptMode.Deleted,-1);
						if(ret) {
							if(!track.IsNull(Property.FilePath)) filepath = track.FilePath;
							track.Existance = 0;
							track.FilePath = "";
							track.Duration = -1;
							track.GenericID = -1;
							Collection.Update();
							if(!filepath.Equals("")) {
								try {
									System.IO.File.Delete(filepath);
								} catch{}
							}
							Disc	disc = (Disc)MusicLib.AllDiscs.GetItemFromObjectID(ParentObjectID);
							if(disc != null) {
								FilterOperation	fil = new FilterOperation("Not IsNull( FilePath )");
								ObjectCollection	col = GetFilterCollection(fil,null);
								// The disc becomes Empty when no track here still has a file path,
								// and Odd otherwise; the disc collection is then committed.
								if(col.Count == 0) disc.RippingState = Storage.Empty;
								else disc.RippingState = Storage.Odd;
								MusicLib.AllDiscs.TrueCollection.Update();
							}
							PlayListCollection	pCol;
							TrackCollection		tCol = null;
							PlayList			playList = null;
							pCol = MusicLib.AllPlayLists;
							int	pCount = pCol.Count;
							// Smart playlists are skipped; every other playlist that contains the
							// track loses its first occurrence of it.
							for(int i = 0 ; i < pCount ; i++ ) {
								playList = (PlayList)pCol[i];
								if(playList.ClassID == ObjectClass.SmartPlayList) continue;
								tCol = (TrackCollection)playList.ChildItems;
								if(tCol.GetItemFromObjectID(ObjectID) == null) continue;
								System.Collections.ArrayList arr = new System.Collections.ArrayList();
								int	childCount;
								int[] childIDs = null;
								childCount = tCol.Count;
								for(int j = 0 ; j < childCount ; j++) {
									if(ObjectID == tCol[j].ObjectID) {
										arr.Add(j);
										break;
									}
								}
								if(arr.Count > 0) {
									childIDs = new int[arr.Count];
									arr.CopyTo(0,childIDs,0,arr.Count);
									tCol.DeleteContainments(childIDs);
								}
							}
						} else Error = track.GetLastError();
					}
				} catch(Exception){}
				Error = ErrorCode.Failed;
			}
			else {
				Track	track = (Track)GetItemFromObjectID(ObjectID);
				ObjectItem	trackParent = track.ParentDisc;
				if(trackParent.ClassID == ObjectClass.ImportDisc) {
					try {
						ret = track.AcceptToGenricDB(GenericAcceptMode.Deleted,-1);
						if(ret) {
							Collection.DeleteItemFromObjectID(ObjectID);
							Collection.Update();
						} else Error = track.GetLastError();
					} catch(Exception){}
				} else Error = ErrorCode.Failed;

			}
			// ctrlTracks引っ越し
			if(ret && currentObjectID != -1) {
				int currentOrder = -1;
				Filter filter = new Filter(PropertyID.ParentID, FilterOp.Equal, ParentObjectID);
				SortCondition sort = null;
				if(ParentClass == ObjectClass.FavoritePlayList) sort = new SortCondition(PropertyID.Orders,false);
				else sort = new SortCondition(PropertyID.Orders,true);
				DataItemCollection col = MusicLib.GetCollectionDirect(filter,sort);
				ChildListCollection	childList2 = new ChildListCollection(col.Count,col.CollectionChildList);
				for(int i = 0 ; i < childList2.Count ; i++) {
					if(childList2.ObjectID[i] == currentObjectID) {
						currentOrder = i;
						break;
					}
				}
				if(currentOrder != -1) MusicLib.SetCurrentInfo(currentOrder, ParentName, ParentClass, ParentObjectID, col);
			}
			return ret;
		}
		/// <summary>
		/// Deletes the track at display position order with the same per-class rules as
		/// DeleteItemFromObjectID. Error starts as Failed, and the playlist and import-disc paths
		/// overwrite it.
		/// </summary>
		public override bool DeleteItem( int order ) {
			bool	ret = false;
			Error = ErrorCode.Failed;
			int		currentObjectID = -1;
			int		deleteObjectID = -1;
			deleteObjectID = this[order].ObjectID;
			if(Status != PlayStatus.Stopped || CurrentTrack != -1)
				currentObjectID = this[CurrentTrack].ObjectID;
			if(currentObjectID == deleteObjectID) {
				SpontaneityStop();
				currentObjectID = -1;
			}
			if(ParentClass == ObjectClass.FavoritePlayList ||
					ParentClass == ObjectClass.NormalPlayList ) {
				try {
					ret = DeleteContainment(order);
					currentObjectID = -1;
				} catch(Exception){}
			} else if(ParentClass == ObjectClass.ImportDisc) {
				try {
					Track track = (Track)this[order];
					ret = track.AcceptToGenricDB(GenericAcceptMode.Deleted,-1);
					if(ret) Collection.DeleteItemFromObjectID(deleteObjectID);
					else Error = this[order].GetLastError();
				} catch(Exception){}
			}
			else if(ParentClass == ObjectClass.CDDisc) {
				// For a CD track with no file path nothing happens and false is returned.
				Track	track = (Track)this[order];
				string	filepath = "";
				if(!track.IsNull(Property.FilePath)) {
					filepath = track.FilePath;
					deleteObjectID = track.ObjectID;
					ret = track.AcceptToGenricDB(GenericAcceptMode.Deleted,-1);
					if(ret) {
						if(!track.IsNull(Property.FilePath)) filepath = track.FilePath;
						track.Existance = 0;
						track.Duration = -1;
						track.FilePath = "";
						track.GenericID = -1;
						Collection.Update();
						if(!filepath.Equals("")) {
							try {
								System.IO.File.Delete(filepath);
							} catch{}
						}
						Disc	disc = (Disc)MusicLib.AllDiscs.GetItemFromObjectID(ParentObjectID);
						if(disc != null) {
							FilterOperation	fil = new FilterOperation("Not IsNull( FilePath )");
							ObjectCollection	col = GetFilterCollection(fil,null);
							if(col.Count == 0) disc.RippingState = Storage.Empty;
							else disc.RippingState = Storage.Odd;
							MusicLib.AllDiscs.TrueCollection.Update();
						}
						PlayListCollection	pCol;
						TrackCollection		tCol = null;
						PlayList			playList = null;
						pCol = MusicLib.AllPlayLists;
						int	pCount = pCol.Count;
						for(int i = 0 ; i < pCount ; i++ ) {
							playList = (PlayList)pCol[i];
							if(playList.ClassID == ObjectClass.SmartPlayList) continue;
							tCol = (TrackCollection)playList.ChildItems;
							if(tCol.GetItemFromObjectID(deleteObjectID) == null) continue;
							System.Collections.ArrayList arr = new System.Collections.ArrayList();
							int	count;
							int[] childIDs = null;
							count = tCol.Count;
							for(int j = 0 ; j < count ; j++) {
								if(deleteObjectID == tCol[j].ObjectID) {
									arr.Add(j);
									break;
								}
							}
							if(arr.Count > 0) {
								childIDs = new int[arr.Count];
								arr.CopyTo(0,childIDs,0,arr.Count);
								tCol.DeleteContainments(childIDs);
							}
						}
					}
					else Error = track.GetLastError();
				}
			}
			else {
				ObjectItem trackParent = this[order].ParentDisc;
				if(trackParent.ClassID == ObjectClass.ImportDisc) {
					try {
						ret = ((Track)this[order]).AcceptToGenricDB(GenericAcceptMode.Deleted,-1);
						if(ret) {
							Collection.DeleteItemFromObjectID(deleteObjectID);
							Collection.Update();
						}
						else Error = this[order].GetLastError();
					} catch(Exception){ ret = false; }
				} else Error = ErrorCode.Failed;
			}
			// ctrlTracks引っ越し
			if(ret && currentObjectID != -1) {
				int currentOrder = -1;
				Filter filter = new Filter(PropertyID.ParentID, FilterOp.Equal, ParentObjectID);
				SortCondition sort = null;
				if(ParentClass == ObjectClass.FavoritePlayList) sort = new SortCondition(PropertyID.Orders,false);
				else sort = new SortCondition(PropertyID.Orders,true);
				DataItemCollection col = MusicLib.GetCollectionDirect(filter,sort);
				ChildListCollection	childList = new ChildListCollection(col.Count,col.CollectionChildList);
				for(int i = 0 ; i < childList.Count ; i++) {
					if(childList.ObjectID[i] == currentObjectID) {
						currentOrder = i;
						break;
					}
				}
				if(currentOrder != -1) MusicLib.SetCurrentInfo(currentOrder, ParentName, ParentClass, ParentObjectID, col);
			}
			return ret;
		}
		/// <summary>
		/// Deletes several tracks by object ID. Playlists translate the IDs to display positions
		/// and use DeleteContainments. Import discs delete each accepted track and commit once, or
		/// use DeleteItemForAll when every track is named. CD discs clear slots and delete files,
		/// and other parents delete one track at a time, returning the last call's result.
		/// </summary>
		public override bool DeleteItemsFromObjectID( int[] ObjectIDs ) {
			if(base.DeleteItemsFromObjectID(ObjectIDs)) return true;
			Error = ErrorCode.NoError;
			bool	ret = false;
			int		count;
			int		currentObjectID = -1;
			int		i;
			System.Collections.ArrayList arr = new System.Collections.ArrayList();
			if(Status != PlayStatus.Stopped || CurrentTrack != -1)
				currentObjectID = this[CurrentTrack].ObjectID;
			ChildListCollection	childList = null;
			if(ParentClass == ObjectClass.FavoritePlayList ||
				ParentClass == ObjectClass.NormalPlayList ) {
				ret = true;
				// idx is sized to the input, so IDs that are not found leave trailing zeros. Only
				// the first w entries are passed to DeleteContainments.
				int		w = 0;
				int[]	idx = new int[ObjectIDs.Length];
				count = Count;
				childList = ChildList;
				try {
					arr.AddRange(ObjectIDs);
					// Positions are collected in display order, ascending, which is what
					// DeleteContainments expects.
					for(i = 0 ; i < count ; i++) {
						if(arr.IndexOf(childList.ObjectID[i]) != -1) {
							idx[w] = i;
							w++;
						}
					}
					int[]	found = new int[w];
					Array.Copy(idx, found, w);
					ret = DeleteContainments(found);
					currentObjectID = -1;
				} catch(Exception){}
			} else if(ParentClass == ObjectClass.ImportDisc) {
				try {
					bool		delFlag = false;
					bool		deleteAuto = false;
					count = Count;
					Track		track = null;
					// Naming as many IDs as the disc has tracks is treated as deleting all of
					// them.
					if(count == ObjectIDs.Length) ret = DeleteItemForAll();
					else {
						arr.AddRange(ObjectIDs);
						if(arr.IndexOf(currentObjectID) != -1) {
							SpontaneityStop();
							currentObjectID = -1;
						}
						for(i = ObjectIDs.Length - 1 ; i >= 0 ; i-- ) {
							track = (Track)GetItemFromObjectID(ObjectIDs[i]);
							int		order = track.OriginalTrackNo;
							if(track.AcceptToGenricDB(GenericAcceptMode.Deleted,-1)) {
								Collection.DeleteItemFromObjectID(ObjectIDs[i]);
								delFlag = true;
							}
						}
						if(delFlag) {
							Collection.Update();
							ret = true;
							Error = ErrorCode.NoError;
						} else {
							Error = ErrorCode.GenericError;
							ret = false;
						}
						if(deleteAuto) {
							Error = ErrorCode.NotDeleteTrackOfAutoImport;
							ret = false;
						}
					}
				} catch(Exception){}
			}
			else if(ParentClass == ObjectClass.CDDisc) {
				try {
					System.Collections.ArrayList	paths = new System.Collections.ArrayList();
					count = Count;
					Track		track = null;
					arr.AddRange(ObjectIDs);
					if(arr.IndexOf(currentObjectID) != -1) {
						SpontaneityStop();
						currentObjectID = -1;
					}
					arr = new System.Collections.ArrayList();
					// Each CD track with a file is withdrawn from the generic database and cleared
					// in memory. The first refusal stops the loop and skips the commit, the file
					// deletions and the playlist cleanup.
					for(i = ObjectIDs.Length - 1 ; i >= 0 ; i-- ) {
						track = (Track)GetItemFromObjectID(ObjectIDs[i]);
						if(!track.IsNull(Property.FilePath)) {
							arr.Add(ObjectIDs[i]);
							ret = track.AcceptToGenricDB(GenericAcceptMode.Deleted,-1);
							if(!ret) break;
							paths.Add(track.FilePath);
							track.Existance = 0;
							track.FilePath = "";
							track.Duration = -1;
							track.GenericID = -1;
						}
					}
					if(ret) {
						Collection.Update();
						for(i = 0 ; i < paths.Count ; i++) {
							try {
								System.IO.File.Delete((string)paths[i]);
							} catch {}
						}
						Disc	disc = (Disc)MusicLib.AllDiscs.GetItemFromObjectID(ParentObjectID);
						if(disc != null) {
							FilterOperation	fil = new FilterOperation("Not IsNull( FilePath )");
							ObjectCollection	col = GetFilterCollection(fil,null);
							if(col.Count == 0) disc.RippingState = Storage.Empty;
							else disc.RippingState = Storage.Odd;
							MusicLib.AllDiscs.TrueCollection.Update();
						}
						PlayListCollection	pCol;
						TrackCollection		tCol = null;
						PlayList			playList = null;
						pCol = MusicLib.AllPlayLists;
						int	pCount = pCol.Count;
						for(i = arr.Count - 1 ; i >= 0 ; i-- ) {
							for(int j = 0 ; j < pCount ; j++ ) {
								playList = (PlayList)pCol[j];
								if(playList.ClassID == ObjectClass.SmartPlayList) continue;
								tCol = (TrackCollection)playList.ChildItems;
								if(tCol.GetItemFromObjectID((int)arr[i]) == null) continue;
								System.Collections.ArrayList	childs = new System.Collections.ArrayList();
								int	arrCount;
								int[] childIDs = null;
								arrCount = tCol.Count;
								for(int k = 0 ; k < arrCount ; k++) {
									if((int)arr[i] == tCol[k].ObjectID) {
										childs.Add(k);
										break;
									}
								}
								if(childs.Count > 0) {
									childIDs = new int[childs.Count];
									childs.CopyTo(0,childIDs,0,childs.Count);
									tCol.DeleteContainments(childIDs);
								}
							}
						}
					}
				} catch(Exception){}
			}
			else {
				for(i = ObjectIDs.Length -1 ; i >= 0 ; i--) {
					ret = DeleteItemFromObjectID(ObjectIDs[i]);
				}
			}
			// ctrlTracks引っ越し
			if(ret && currentObjectID != -1) {
				int currentOrder = -1;
				Filter filter = new Filter(PropertyID.ParentID, FilterOp.Equal, ParentObjectID);
				// This re-find always sorts ascending, including for favorite playlists.
				SortCondition sort = new SortCondition(PropertyID.Orders,true);
				DataItemCollection col = MusicLib.GetCollectionDirect(filter,sort);
				ChildListCollection	childList2 = new ChildListCollection(col.Count,col.CollectionChildList);
				for(i = 0 ; i < childList2.Count ; i++) {
					if(childList2.ObjectID[i] == currentObjectID) {
						currentOrder = i;
						break;
					}
				}
				if(currentOrder != -1) MusicLib.SetCurrentInfo(currentOrder, ParentName, ParentClass, ParentObjectID, col);
			}
			return ret;
		}
		/// <summary>
		/// Order-based counterpart of DeleteItemsFromObjectID with the same per-class rules; orders
		/// are processed from the last element of the array back to the first.
		/// </summary>
		public override bool DeleteItems( int[] orders ) {
			if(base.DeleteItems(orders)) return true;
			bool	ret = false;
			Error = ErrorCode.Failed;
			int		currentObjectID = -1;
			if(Status != PlayStatus.Stopped || CurrentTrack != -1)
				currentObjectID = this[CurrentTrack].ObjectID;
			int	i;
			if(ParentClass == ObjectClass.FavoritePlayList ||
					ParentClass == ObjectClass.NormalPlayList ) {
				try {
					ret = DeleteContainments(orders);
					currentObjectID = -1;
				} catch(Exception){}
			} else if(ParentClass == ObjectClass.ImportDisc) {
				try {
					bool	flag = false;
					int		count = Count;
					Track track = null;
					if(count == orders.Length) ret = DeleteItemForAll();
					else {
						bool	deleteAuto = false;
						count = Count;
						// Each import-disc track is deleted by its object ID, so the positions of
						// the remaining entries do not matter while looping.
						for(i = orders.Length - 1 ; i >= 0 ; i-- ) {
							track = (Track)this[orders[i]];
							if(currentObjectID == track.ObjectID) {
								SpontaneityStop();
								currentObjectID = -1;
							}
							int		order = track.OriginalTrackNo;
							if(track.AcceptToGenricDB(GenericAcceptMode.Deleted,-1)) {
								Collection.DeleteItemFromObjectID(track.ObjectID);
								flag = true;
							}
						}
						if(flag) {
							Collection.Update();
							ret = true;
							Error = ErrorCode.NoError;
						} else {
							Error = ErrorCode.GenericError;
							ret = false;
						}
						if(deleteAuto) {
							Error = ErrorCode.NotDeleteTrackOfAutoImport;
							ret = false;
						}
					}
				} catch(Exception){}
			}
			else if(ParentClass == ObjectClass.CDDisc) {
				System.Collections.ArrayList	paths = new System.Collections.ArrayList();
				try {
					int		count = Count;
					Track track = null;
					count = Count;
					System.Collections.ArrayList	arr = new System.Collections.ArrayList();
					for(i = orders.Length - 1 ; i >= 0 ; i-- ) {
						track = (Track)this[orders[i]];
						if(currentObjectID == track.ObjectID) {
							SpontaneityStop();
							currentObjectID = -1;
						}
						if(!track.IsNull(Property.FilePath)) {
							arr.Add(track.ObjectID);
							ret = track.AcceptToGenricDB(GenericAcceptMode.Deleted,-1);
							if(!ret) break;
							paths.Add(track.FilePath);
							track.Existance = 0;
							track.Duration = -1;
							track.FilePath = "";
							track.GenericID = -1;
						}
					}
					if(ret) {
						Collection.Update();
						for(i = 0 ; i < paths.Count ; i++) {
							try {
								System.IO.File.Delete((string)paths[i]);
							} catch {}
						}
						Error = ErrorCode.NoError;
						Disc	disc = (Disc)MusicLib.AllDiscs.GetItemFromObjectID(ParentObjectID);
						if(disc != null) {
							FilterOperation	fil = new FilterOperation("Not IsNull( FilePath )");
							ObjectCollection		col = GetFilterCollection(fil,null);
							if(col.Count == 0) disc.RippingState = Storage.Empty;
							else disc.RippingState = Storage.Odd;
							MusicLib.AllDiscs.TrueCollection.Update();
						}
						PlayListCollection	pCol;
						TrackCollection		tCol = null;
						PlayList			playList = null;
						pCol = MusicLib.AllPlayLists;
						int	pCount = pCol.Count;
						for(i = arr.Count - 1 ; i >= 0 ; i-- ) {
							for(int j = 0 ; j < pCount ; j++ ) {
								playList = (PlayList)pCol[j];
								if(playList.ClassID == ObjectClass.SmartPlayList) continue;
								tCol = (TrackCollection)playList.ChildItems;
								if(tCol.GetItemFromObjectID((int)arr[i]) == null) continue;
								{
									System.Collections.ArrayList	childs = new System.Collections.ArrayList();
									int[]	childIDs = null;
									int	count2 = 0;
									count2 = tCol.Count;
									for(int k = 0 ; k < count2 ; k++) {
										if((int)arr[i] == tCol[k].ObjectID) {
											childs.Add(k);
											break;
										}
									}
									if(childs.Count > 0) {
										childIDs = new int[childs.Count];
										childs.CopyTo(0,childIDs,0,childs.Count);
										tCol.DeleteContainments(childIDs);
									}
								}
							}
						}
					}
				} catch(Exception){}
			} else {
				for(i = orders.Length - 1 ; i >= 0 ; i--) {
					ret = DeleteItem(orders[i]);
				}
			}
			// ctrlTracks引っ越し
			if(ret && currentObjectID != -1) {
				int currentOrder = -1;
				Filter filter = new Filter(PropertyID.ParentID, FilterOp.Equal, ParentObjectID);
				SortCondition sort = new SortCondition(PropertyID.Orders,true);
				DataItemCollection col = MusicLib.GetCollectionDirect(filter,sort);
				ChildListCollection	childList2 = new ChildListCollection(col.Count,col.CollectionChildList);
				for(i = 0 ; i < childList2.Count ; i++) {
					if(childList2.ObjectID[i] == currentObjectID) {
						currentOrder = i;
						break;
					}
				}
				if(currentOrder != -1) MusicLib.SetCurrentInfo(currentOrder, ParentName, ParentClass, ParentObjectID, col);
			}
			return ret;
		}
		/// <summary>
		/// Deletes every track of an import or CD disc, stopping playback first. Each track with a
		/// file path is withdrawn from the generic database, but every row is deleted whatever the
		/// outcome. After one commit, the files of CD tracks whose withdrawal succeeded are deleted
		/// from disk. Other parent classes return false.
		/// </summary>
		internal bool DeleteItemForAll() {
			bool	ret = false;
			Error = ErrorCode.NoError;
			int		count;
			if(Status != PlayStatus.Stopped) { SpontaneityStop(); }
			if(ParentClass == ObjectClass.ImportDisc || ParentClass == ObjectClass.CDDisc) {
				try {
					ret = true;
					System.Collections.ArrayList	paths = new System.Collections.ArrayList();
					Track	track = null;
					count = Count;
					bool	deleteFlag = false;
					bool	deleteAuto = false;
					if(count == 0) {ret = true;return ret;}
					for(int i = count -1 ; i >= 0 ; i--) {
						track = (Track)this[i];
						if(!track.IsNull(Property.FilePath)) {
							string	currPath = track.FilePath;
							ret = track.AcceptToGenricDB(GenericAcceptMode.Deleted,-1);
							if(ret && ParentClass == ObjectClass.CDDisc && !currPath.Equals("")) paths.Add(currPath);
						}
						Collection.DeleteItemFromObjectID(track.ObjectID);
						deleteFlag = true;
					}
					if(deleteFlag) {
						Collection.Update();
						for(int i = 0 ; i < paths.Count ; i++) {
							try {
								System.IO.File.Delete((string)paths[i]);
							} catch(Exception){}
						}
						ret = true;
					}
					if(deleteAuto) {
						ret = false;
						Error = ErrorCode.NotDeleteTrackOfAutoImport;
					}
				} catch(Exception){ ret = false; Error = ErrorCode.Failed; }
			}
			return ret;
		}

		/// <summary>
		/// Moves one entry within this collection; base handling wins if it returns true, and CD
		/// discs and smart playlists fail. Negative targets are rejected and newOrder is clamped to
		/// the last position. Import discs reorder by rewriting OriginalTrackNo, while playlists go
		/// through the generic database and then move the containment.
		/// </summary>
		public override bool MoveContainementInside( int oldOrder, int newOrder ) {
			if(base.MoveContainementInside(oldOrder,newOrder)) return true;
			Error = ErrorCode.NoError;
			bool		ret = false;
			int		currentObjectID = -1;
			if(Status != PlayStatus.Stopped || CurrentTrack != -1)
				currentObjectID = this[CurrentTrack].ObjectID;
			if(ParentClass != ObjectClass.CDDisc && ParentClass != ObjectClass.SmartPlayList) {
				try {
					// For favorites, newOrder becomes a stored position before the range checks
					// (with 5 entries, display 1 is stored 3); oldOrder is only converted after
					// the generic database call.
					if(ParentClass == ObjectClass.FavoritePlayList) {
						newOrder = Count - newOrder - 1;
					}
					if(newOrder < 0) {
						Error = ErrorCode.InvalidArg;
						return false;
					}
					if(newOrder >= Count) newOrder = Count -1;
					if(ParentClass ==  ObjectClass.ImportDisc) {
						int	i,tOrder;
						int	addN = 1;
						if(oldOrder < newOrder) {
							// Int32.MaxValue on the last track marks unnumbered tracks. All of
							// them are renumbered 1..Count and committed first, so the arithmetic
							// below works on real numbers.
							if(Count > 0 && this[Count-1].OriginalTrackNo == Int32.MaxValue) {
								for(i = 0 ; i < Count ; i++) {
									this[i].OriginalTrackNo = i + 1;
								}
								Update();
							}
							// Moving down: the moved track gets the target's number plus 1, and
							// every track after the target gets the following numbers. With
							// numbers 1 to 5, moving 0 to 2 gives 4, 2, 3, 5, 6, so sorted by
							// number the moved track now sits third.
							tOrder = this[newOrder].OriginalTrackNo + 1;
							this[oldOrder].OriginalTrackNo = tOrder;
							for(i = newOrder + 1 ; i < Count ; i++) {
								this[i].OriginalTrackNo = tOrder + addN;
								addN++;
							}
							ret = Update();
						}
						else if(oldOrder > newOrder) {
							// Moving up: the moved track takes the target's number (0 becomes 1),
							// and the tracks from the target up to just before the old position
							// get the next numbers. With numbers 1 to 5, moving 4 to 1 gives 1, 3,
							// 4, 5, 2, so the moved track now sorts second.
							tOrder = this[newOrder].OriginalTrackNo;
							if(tOrder == 0) tOrder = 1;
							this[oldOrder].OriginalTrackNo = tOrder;
							for(i = newOrder ; i <= oldOrder - 1 ; i++) {
								this[i].OriginalTrackNo = tOrder + addN;
								addN++;
							}
							ret = Update();
						}
					} else {
						 // Playlists send the 1-based target to the generic database first, and
						 // the local containment moves only if that succeeds. Favorites move on a
						 // fresh copy of the parent's children read directly from the database,
						 // and commit it there.
						 ret = ((Track)this[oldOrder]).AcceptToGenricDB(GenericAcceptMode.ModifiedPlayList,
						ParentObjectID, newOrder + 1);
						if(!ret) Error = this[oldOrder].GetLastError();
						else {
							if(ParentClass == ObjectClass.FavoritePlayList) {
								oldOrder = Count - oldOrder - 1;
								Filter	filter = new Filter(PropertyID.ObjectID, FilterOp.Equal, ParentObjectID);
								DataItemCollection	col;
								col = MusicLib.GetCollectionDirect(filter,null);
								if(col.Count != 0) {
									col = col[0].ChildItems;
									col.MoveContainment(oldOrder, newOrder);
									col.Update();
								}
							} else {
								Collection.MoveContainment(oldOrder,newOrder);
								ret = Update();
							}
						}
					}
				} catch(Exception){ Error = ErrorCode.DatabaseError; }
			}
			else Error = ErrorCode.Failed;
			// ctrlTracks引っ越し
			if(ret && currentObjectID != -1) {
				int currentOrder = -1;
				Filter filter = new Filter(PropertyID.ParentID, FilterOp.Equal, ParentObjectID);
				SortCondition sort = null;
				if(ParentClass == ObjectClass.FavoritePlayList) sort = new SortCondition(PropertyID.Orders,false);
				else sort = new SortCondition(PropertyID.Orders,true);
				DataItemCollection col = MusicLib.GetCollectionDirect(filter,sort);
				ChildListCollection	childList = new ChildListCollection(col.Count,col.CollectionChildList);
				for(int i = 0 ; i < childList.Count ; i++) {
					if(childList.ObjectID[i] == currentObjectID) {
						currentOrder = i;
						break;
					}
				}
				if(currentOrder != -1) MusicLib.SetCurrentInfo(currentOrder, ParentName, ParentClass, ParentObjectID, col);
			}
			return ret;
		}
		public override bool MoveContainementInside( int parentObjectID, int oldOrder, int newOrder ) {
			bool	ret = false;
			Error = ErrorCode.NoError;
			if(ParentObjectID == parentObjectID) ret = MoveContainementInside(oldOrder,newOrder);
			else Error = ErrorCode.InvalidArg;
			return ret;
		}
	#region MoveContainements
		/// <summary>
		/// Moves several tracks into this collection. Within the same disc or playlist, each is
		/// moved by MoveContainementInside to newOrder + j. From another import disc, tracks are
		/// renumbered, removed from the source without stopping playback, and added with
		/// AddContainments. From another playlist, tracks already here are skipped with
		/// AlreadyExist and the rest are removed from the source and added; artist and genre
		/// parents only rewrite the tracks' Artist1 or Genre.
		/// </summary>
		public override bool MoveContainements(int SourceParentObjectID, int[] childObjectID,
												int newOrder ) {
			if(base.MoveContainements(SourceParentObjectID, childObjectID, newOrder)) return true;
			Error = ErrorCode.NoError;
			bool			ret	= false;
			ObjectCollection	col		= null;
			ObjectItem			parentItem	= null;
			ObjectItem			item		= null;
			int	i,objOrder;
			int	currentObjectID = -1;
			System.Collections.ArrayList	moveCondition = new System.Collections.ArrayList();
			int	j;
			ObjectItem	oi = null;

			if(ParentClass != ObjectClass.Artist && ParentClass != ObjectClass.Genre
					&& ParentClass != ObjectClass.Unknown
					&& SourceParentObjectID == ParentObjectID) {
				for(j = 0 ; j < childObjectID.GetLength(0) ; j++) {
					oi = GetItemFromObjectID(childObjectID[j]);
					if(oi != null) {
						// Item Order is 1-based, hence the -1 to get the display position.
						ret = MoveContainementInside(oi.Order-1, newOrder+j);
					}
				}
				return ret;
			}
			if(Status != PlayStatus.Stopped || CurrentTrack != -1)
				currentObjectID = this[CurrentTrack].ObjectID;
			if(ParentClass == ObjectClass.ImportDisc) {
				parentItem = MusicLib.AllDiscs.GetItemFromObjectID(SourceParentObjectID);
				if(parentItem == null) {
					MusicLib.Reading(ObjectClass.ImportDisc);
					parentItem = MusicLib.AllDiscs.GetItemFromObjectID(SourceParentObjectID);
				}
				if(parentItem != null && parentItem.ClassID == ObjectClass.ImportDisc) {
					col = parentItem.ChildItems;
					// OriginalTrackNoをなんとかしないといけないので・・
					int		tbase;
					// tbase is the track number just before the insertion point: 0 at the start,
					// this[newOrder-1]'s number inside the list, and Count past its end. Moved
					// track j gets tbase + j + 1.
					if(newOrder == 0) tbase = 0;
					else {
						if(newOrder <= Count) tbase = this[newOrder-1].OriginalTrackNo;
						else tbase = Count;
					}
					for(j = 0 ; j < childObjectID.Length ; j++) {
						item	= col.GetItemFromObjectID(childObjectID[j]);
						if(item != null) {
							objOrder = item.Order - 1;
							item.OriginalTrackNo = tbase + j + 1;
							((Track)item).OriginalDiscName = ParentName;
							int	itemID = item.ObjectID;
							if(moveCondition.Count + Count < VirtualMusicLibrary.MAX_TRACK) {
								if(Count > 0 && this[Count-1].OriginalTrackNo == Int32.MaxValue) {
									for(i = 0 ; i < Count ; i++) {
										this[i].OriginalTrackNo = i + 1;
									}
									Update();
									tbase = this[Count-1].OriginalTrackNo;
									item.OriginalTrackNo = tbase + j + 1;
								}
								moveCondition.Add(itemID);
								// Removal with nonStop keeps a playing source track running, and
								// currentObjectID carries its ID to the re-find at the end. After
								// a successful removal, the tracks here from newOrder + j on are
								// renumbered to follow the moved track.
								ret = ((TrackCollection)(col)).DeleteContainment(objOrder,true,ref currentObjectID);
								if(ret) {
									int	num = 1;
									for(i = newOrder + j ; i < Count ; i++) {
										this[i].OriginalTrackNo = item.OriginalTrackNo + num;
										num++;
									}
								}
							}
							else {
								Error = ErrorCode.TrackMaxOver;
								break;
							}
						}
					}
					if(moveCondition.Count != 0) {
						int[]	moveTracks = new int[moveCondition.Count];
						moveCondition.CopyTo(0,moveTracks,0,moveCondition.Count);
						ret = AddContainments(newOrder,moveTracks);
					}
				}
			}
			else if(ParentClass == ObjectClass.NormalPlayList ||
						ParentClass == ObjectClass.FavoritePlayList) {
				// ObjectIDでアイテムを検索
				parentItem = MusicLib.AllPlayLists.GetItemFromObjectID(SourceParentObjectID);
				if(parentItem == null) {
					MusicLib.Reading(ObjectClass.PlayList);
					parentItem = MusicLib.AllPlayLists.GetItemFromObjectID(SourceParentObjectID);
				}
				if(parentItem != null && (parentItem.ClassID == ObjectClass.NormalPlayList
							|| parentItem.ClassID == ObjectClass.FavoritePlayList)) {
					System.Collections.ArrayList	childNchildIDs = new System.Collections.ArrayList(childObjectID);
					col		= parentItem.ChildItems;
					int	colCount = col.Count;
					// A normal source is walked from its last entry back, so removals never shift
					// unvisited entries. A favorite source is walked forward, and j and colCount
					// step back after each removal to stay on the next entry.
					if(parentItem.ClassID != ObjectClass.FavoritePlayList) {
						for(j = colCount-1 ; j >= 0 ; j--) {
							item = col[j];
							if(childNchildIDs.IndexOf(item.ObjectID) != -1) {
								oi = GetItemFromObjectID( item.ObjectID );
								if(oi == null) {
									objOrder = j;
									int	itemID = item.ObjectID;
									if(moveCondition.Count + Count < 
											VirtualMusicLibrary.MAX_PLAYLIST_TRACK) {
										moveCondition.Add(itemID);
										ret = ((TrackCollection)(col)).DeleteContainment(objOrder,true,ref currentObjectID);
										// The walk ends as soon as every requested ID has been
										// queued.
										if(moveCondition.Count < childNchildIDs.Count) continue;
										break;
									}
									else {
										Error = ErrorCode.TrackMaxOver;
										break;
									}
								} else {
									Error = ErrorCode.AlreadyExist;
								}
							}
						}
					}
					else {
						for(j = 0 ; j < colCount ; j++) {
							item = col[j];
							if(childNchildIDs.IndexOf(item.ObjectID) != -1) {
								oi = GetItemFromObjectID( item.ObjectID );
								if(oi == null) {
									objOrder = j;
									int	itemID = item.ObjectID;
									if(moveCondition.Count + Count < 
											VirtualMusicLibrary.MAX_PLAYLIST_TRACK) {
										moveCondition.Add(itemID);
										ret = ((TrackCollection)(col)).DeleteContainment(objOrder,true,ref currentObjectID);
										if(ret) { j--; colCount--; }
										if(moveCondition.Count < childNchildIDs.Count) continue;
										break;
									}
									else {
										Error = ErrorCode.TrackMaxOver;
										break;
									}
								} else {
									Error = ErrorCode.AlreadyExist;
								}
							}
						}					
					}
					if(moveCondition.Count != 0) {
						int[]	moveTracks = new int[moveCondition.Count];
						// The queue is reversed before the add; for a normal source, which was
						// walked from its end, this restores the source order.
						moveCondition.Reverse();
						moveCondition.CopyTo(0,moveTracks,0,moveCondition.Count);
						ret = AddContainments(newOrder,moveTracks);
					}
				}
			}
			else if(ParentClass == ObjectClass.Artist) {
				bool flag = false;
				MusicLib.Reading(ObjectClass.Track);
				for(i = 0 ; i < childObjectID.Length ; i++) {
					item = MusicLib.AllTracks.GetItemFromObjectID(childObjectID[i]);
					// Only tracks whose Artist1 differs are changed, and the track collection is
					// committed only if at least one was.
					if(item != null && !((Track)item).Artist1.Equals(ParentName)) {
						((Track)item).Artist1 = ParentName;
						flag = true;
					}
				}
				if(flag) {
					ret = MusicLib.AllTracks.Update();
				}
			}
			else if(ParentClass == ObjectClass.Genre) {
				bool flag = false;
				MusicLib.Reading(ObjectClass.Track);
				for(i = 0 ; i < childObjectID.Length ; i++) {
					item = MusicLib.AllTracks.GetItemFromObjectID(childObjectID[i]);
					if(item != null && !((Track)item).Genre.Equals(ParentName)) {
						((Track)item).Genre = ParentName;
						flag = true;
					}
				}
				if(flag) {
					ret = MusicLib.AllTracks.Update();
				}
			}
			else Error = ErrorCode.Failed;
			// ctrlTracks引っ越し
			if(ret && currentObjectID != -1) {
				int currentOrder = -1;
				Filter filter = new Filter(PropertyID.ParentID, FilterOp.Equal, ParentObjectID);
				SortCondition sort = null;
				if(ParentClass == ObjectClass.FavoritePlayList) sort = new SortCondition(PropertyID.Orders,false);
				else sort = new SortCondition(PropertyID.Orders,true);
				DataItemCollection col2 = MusicLib.GetCollectionDirect(filter,sort);
				ChildListCollection	childList = new ChildListCollection(col2.Count,col2.CollectionChildList);
				for(i = 0 ; i < childList.Count ; i++) {
					if(childList.ObjectID[i] == currentObjectID) {
						currentOrder = i;
						break;
					}
				}
				if(currentOrder != -1) MusicLib.SetCurrentInfo(currentOrder, ParentName, ParentClass, ParentObjectID, col2);
			}
			return ret;
		}
		/// <summary>
		/// Moves one track from SourceParentObjectID into this collection at newOrder, with the
		/// same per-class rules as MoveContainements. The source entry is removed with the ordinary
		/// DeleteContainment, which stops playback if that entry was playing, and the track is then
		/// added with AddContainment.
		/// </summary>
		public override bool MoveContainement(int SourceParentObjectID, int childObjectID,
												int newOrder) {
			Error = ErrorCode.NoError;
			bool			ret	= false;
			ObjectCollection	col		= null;
			ObjectItem			item	= null;
			int				objOrder;
			int	currentObjectID = -1;
			if(Status != PlayStatus.Stopped || CurrentTrack != -1)
				currentObjectID = this[CurrentTrack].ObjectID;
			if(ParentClass == ObjectClass.ImportDisc) {
				item = MusicLib.AllDiscs.GetItemFromObjectID(SourceParentObjectID);
				if(item == null) {
					MusicLib.Reading(ObjectClass.ImportDisc);
					item = MusicLib.AllDiscs.GetItemFromObjectID(SourceParentObjectID);
				}
				if(item != null && item.ClassID == ObjectClass.ImportDisc) {
					col = item.ChildItems;
					int		tbase;

					if(newOrder == 0) tbase = 0;
					else {
						// Track number just before the insertion point, as in MoveContainements.
						// The moved track gets tbase + 1, and the tracks from newOrder on are
						// renumbered after it once it has left the source.
						if(newOrder <= Count) tbase = this[newOrder-1].OriginalTrackNo;
						else tbase = Count;
					}
					item	= col.GetItemFromObjectID(childObjectID);
					if(item != null) {
						objOrder = item.Order - 1;
						
						item.OriginalTrackNo = tbase + 1;
						((Track)item).OriginalDiscName = ParentName;
						int	itemID = item.ObjectID;
						if(Count > 0 && this[Count-1].OriginalTrackNo == Int32.MaxValue) {
							for(int i = 0 ; i < Count ; i++) {
								this[i].OriginalTrackNo = i + 1;
							}
							Update();
							tbase = this[Count-1].OriginalTrackNo;
							item.OriginalTrackNo = tbase + 1;
						}
						ret = col.DeleteContainment(objOrder);
						if(ret) {
							int	num = 1;
							for(int i = newOrder ; i < Count ; i++) {
								this[i].OriginalTrackNo = item.OriginalTrackNo + num;
								num++;
							}
							ret = AddContainment(newOrder,itemID);
						}
					}
					else Error = ErrorCode.InvalidArg;
				}
			}
			else if(ParentClass == ObjectClass.NormalPlayList ||
					ParentClass == ObjectClass.FavoritePlayList) {
				// ObjectIDでアイテムを検索
				item = MusicLib.AllPlayLists.GetItemFromObjectID(SourceParentObjectID);
				if(item == null) {
					MusicLib.Reading(ObjectClass.PlayList);
					item = MusicLib.AllPlayLists.GetItemFromObjectID(SourceParentObjectID);
				}
				if(item != null && (item.ClassID == ObjectClass.NormalPlayList ||
						item.ClassID == ObjectClass.FavoritePlayList)) {
					col		= item.ChildItems;
						item	= col.GetItemFromObjectID(childObjectID);
						if(item != null) {
							objOrder = item.Order - 1;		// 該当アイテムのオーダーを取得
							int	itemID = item.ObjectID;
							ret = col.DeleteContainment(objOrder);
							if(ret) ret = AddContainment(newOrder,itemID);
						} else {
							Error = ErrorCode.InvalidArg;
						}
				}
			}
			else if(ParentClass == ObjectClass.Artist) {
				MusicLib.Reading(ObjectClass.Track);
				item = MusicLib.AllTracks.GetItemFromObjectID(childObjectID);
				if(item != null) {
					((Track)item).Artist1 = ParentName;
					ret = MusicLib.AllTracks.Update();
				} else {
					Error = ErrorCode.InvalidArg;
				}
			}
			else if(ParentClass == ObjectClass.Genre) {
				MusicLib.Reading(ObjectClass.Track);
				item = MusicLib.AllTracks.GetItemFromObjectID(childObjectID);
				if(item != null) {
					((Track)item).Genre = ParentName;
					ret = MusicLib.AllTracks.Update();
				} else {
					Error = ErrorCode.InvalidArg;
				}
			}
			else Error = ErrorCode.Failed;
			// ctrlTracks引っ越し
			if(ret && currentObjectID != -1) {
				int currentOrder = -1;
				Filter filter = new Filter(PropertyID.ParentID, FilterOp.Equal, ParentObjectID);
				// Sorted ascending for every parent class here.
				SortCondition sort = new SortCondition(PropertyID.Orders,true);
				DataItemCollection col2 = MusicLib.GetCollectionDirect(filter,sort);
				ChildListCollection	childList = new ChildListCollection(col2.Count,col2.CollectionChildList);
				for(int i = 0 ; i < childList.Count ; i++) {
					if(childList.ObjectID[i] == currentObjectID) {
						currentOrder = i;
						break;
					}
				}
				if(currentOrder != -1) MusicLib.SetCurrentInfo(currentOrder, ParentName, ParentClass, ParentObjectID, col2);
			}
			return ret;
		}
		public override bool MoveContainement( int SourceParentObjectID, int childObjectID,
												int DestParentObjectID, int newOrder) {
			bool ret	= false;
			Error = ErrorCode.NoError;
			if(ParentObjectID == DestParentObjectID)
				ret = MoveContainement(SourceParentObjectID, childObjectID, newOrder);
			else
				Error = ErrorCode.InvalidArg;
			return ret;
		}
		#endregion
		/// <summary>
		/// Records the parent and the child IDs in MusicLib.CutPaste; nothing is removed until
		/// Paste moves them. Unknown parents, smart playlists and CD discs refuse.
		/// </summary>
		public override bool Cut(int[] childIDs) {
			bool ret = true;
			Error = ErrorCode.NoError;
			if(ParentClass != ObjectClass.Unknown &&
					ParentClass != ObjectClass.SmartPlayList &&
					ParentClass != ObjectClass.CDDisc)
			{
				CutPasteInfo	cpi = new CutPasteInfo(ParentClass,
					ParentObjectID, childIDs);
				MusicLib.CutPaste = cpi;
			}else {
				ret = false;
				Error = ErrorCode.Failed;
			}
			return ret;
		}
		public override bool Paste( int DestParentObjectID, int newOrder ) {
			bool ret = false;
			Error = ErrorCode.NoError;
			if(ParentObjectID == DestParentObjectID) ret = Paste(newOrder);
			else Error = ErrorCode.InvalidArg;
			return ret;
		}
		/// <summary>
		/// Base handling wins if it returns true. Otherwise the cut recorded in MusicLib.CutPaste
		/// is pasted only for matching kinds: import disc to import disc, any normal or favorite
		/// playlist to either kind, artist to artist, genre to genre. The move is done by
		/// MoveContainements, and the record is cleared afterwards whether or not the paste
		/// happened, so a cut pastes once. MusicLib.CutPaste must be set before this call.
		/// </summary>
		public override bool Paste(int newOrder) {
			if(base.Paste(newOrder)) return true;
			Error = ErrorCode.NoError;
			bool				ret = false;
			int					parentID;
			int[]				childs = null;
			CutPasteInfo		cpi = MusicLib.CutPaste;

			ObjectClass			parentClass = cpi.ParentClass;
			parentID = cpi.ParentObjectID;
			childs = cpi.ChildObjectIDs;
			if(parentClass == ObjectClass.ImportDisc) {
				if(parentClass == ParentClass) {
					ret = MoveContainements(parentID, childs, newOrder);
				}
			}
			else if(parentClass == ObjectClass.NormalPlayList ||
					parentClass == ObjectClass.FavoritePlayList) {
				if(ParentClass == ObjectClass.NormalPlayList ||
						ParentClass == ObjectClass.FavoritePlayList) {
					ret = MoveContainements(parentID, childs, newOrder);
				}
			}
			else if(parentClass == ObjectClass.Artist) {
				if(parentClass == ParentClass) {
					ret = MoveContainements(parentID, childs, newOrder);
				}
			}
			else if(parentClass == ObjectClass.Genre && parentClass == ParentClass) {
				ret = MoveContainements(parentID, childs, newOrder);
			}
			// クリアー
			cpi = new CutPasteInfo(ObjectClass.Unknown,-1,null);
			MusicLib.CutPaste = cpi;
			return ret;
		}
		/// <summary>
		/// Pushes each pending row change to the generic database, passing the row state cast to
		/// GenericAcceptMode by numeric value. The first refusal stops the loop with that track's
		/// error and skips the database commit; an exception gives DatabaseError.
		/// </summary>
		public override bool Update() {
			bool	ret = true;
			Error = ErrorCode.NoError;
			try {
				{
					System.Data.DataRowState			state;
					for(int i = 0 ; i < Count ; ++i) {
						state = Collection[i].RowState;
						switch(state) {
						case System.Data.DataRowState.Added:
						case System.Data.DataRowState.Modified:
						case System.Data.DataRowState.Deleted:
							ret = ((Track)this[i]).AcceptToGenricDB(
								(GenericAcceptMode)state,-1);
							if(!ret) {
								Error = this[i].GetLastError();
							}
							break;
						}
						if(!ret) break;
					}
				}
				if(ret) {
					Collection.Update();
				}
			}
			catch(Exception){Error = ErrorCode.DatabaseError; ret = false;}
			return ret;
		}

		#region AllProperty
		/// <summary>
		/// After the base sets the value on every item, a collection whose parent class numerically
		/// equals the property (an artist parent for Artist1, a genre parent for Genre) checks for
		/// a change in letter case only. This applies when this collection's lowest object ID is
		/// not above that of the first track matching the value, and the value equals that track's
		/// field except for case. The media manager object with that title is then retitled to the
		/// new spelling, and COM errors are ignored.
		/// </summary>
		public override bool SetAllItemProperty(Property property, object value) {
			bool			ret = true;
			Error = ErrorCode.NoError;
			//ここから統一したアーティスト名なりジャンルを・・
			MCGSWRAPPERLib.MediaManager	man = MusicLib.MediaMan;
			ret = base.SetAllItemProperty (property, value);
			if((int)ParentClass == (int)property) {
				if(property == Property.Artist1 || property == Property.Genre) {
					DataItem				item	= null;
					Filter					query	= null;
					SortCondition			sort	= null;
					DataItemCollection		collection	= null;
					DataItemCollection		genericCol	= null;
					int					genericObjectID;
					string				pTitle;
					int	queryHandle,queryCount,objectID;

					string				xmlWhere;
					string				val = (string)value;
					if(property == Property.Artist1) {
						sort = new SortCondition(PropertyID.ObjectID,true);

						query = new Filter(PropertyID.Artist1, FilterOp.Like, val);
						collection = MusicLib.GetCollectionDirect(query,sort);
						if(collection.Count > 0) {
							genericCol = TrueCollection.GetConditionalCollection("",(string)sort);
							if(genericCol.Count > 0) {
								genericObjectID = genericCol[0].ObjectID;
								item = collection[0];
								if(genericObjectID <= item.ObjectID) {
								if(!val.Equals(item.Artist1) && val.ToLower().Equals(item.Artist1.ToLower())) {
										// For the value Blue, the condition reads dc:title =
										// "Blue".
										xmlWhere = @"dc:title = """ + value +@"" + "\"";
										try {
										queryHandle = man.OpenSearchSession(
													6,
													0,xmlWhere,out queryCount);
										if(queryCount > 0) {
											objectID = man.GetNextObjectId(queryHandle);
											pTitle = man.GetObjectTitle(objectID);
											if(!pTitle.Equals(val) && pTitle.ToLower().Equals(val.ToLower())) {
												man.SetObjectTitle(objectID,val);
												man.UpdateObject(objectID);
												}
											man.CloseSession(queryHandle);
											}
										} catch(System.Runtime.InteropServices.COMException){}
									}
								}
							}
						}
					}
					else {
						sort = new SortCondition(PropertyID.ObjectID,true);

						query = new Filter(PropertyID.Genre, FilterOp.Like, val);
						collection = MusicLib.GetCollectionDirect(query,sort);
						if(collection.Count > 0) {
							genericCol = TrueCollection.GetConditionalCollection("",(string)sort);
							if(genericCol.Count > 0) {
								genericObjectID = genericCol[0].ObjectID;
								item = collection[0];
								if(genericObjectID <= item.ObjectID){
									if(!val.Equals(item.Genre) && val.ToLower().Equals(item.Genre.ToLower())) {
										xmlWhere = @"dc:title = """ + value +@"" + "\"";
										try {
											queryHandle = man.OpenSearchSession(
													5,
													0,xmlWhere,out queryCount);
											if(queryCount > 0) {
												objectID = man.GetNextObjectId(queryHandle);
												pTitle = man.GetObjectTitle(objectID);
												if(!pTitle.Equals(val) && pTitle.ToLower().Equals(val.ToLower())) {
													man.SetObjectTitle(objectID,val);
													man.UpdateObject(objectID);
												}
												man.CloseSession(queryHandle);
											}
										} catch(System.Runtime.InteropServices.COMException){}
									}
								}
							}
						}
					}
				}
			}
			return ret;
		}
		#endregion
		#endregion
		#region プレイヤー系 TrackCollection部分
		/// <summary>
		/// Plays the track at index in this collection; with the play system blocked, it returns
		/// true without doing anything. Re-selecting the current index resumes through Play.
		/// Another index needs a track with a file path and a valid link; the player is stopped and
		/// closed first when its state is not 3, clearing the current entry. On success the track
		/// becomes current and the play timer starts, except after such a close.
		/// </summary>
		public bool PlayTrack( int index ) {
			PlayStopFlag = false;
			bool		ret = false;
			bool		stopFlag = true;	// PlayTimer ストップフラグ
			Track	track = null;
			Error = ErrorCode.NoError;
			if(MusicLib.BlockPlaySystem) return true;
			SetRealCurrentTrack();
			if(CurrentTrack == index) ret = Play();
			else if(index <= Count - 1 && index >= 0) {
				track = (Track)this[index];
				if(track != null) {
					if(!track.IsNull(Property.FilePath) && track.LinkStatus) {
						// The comparison of the player state with 3 is the same one Stop uses to
						// decide whether there is anything to stop and close.
						if(PCFile.GetState() != 3) {
						PCFile.Stop();
						PCFile.Close((int)FileOpenMode.PlayOpen);
						UpdateCurrent(-1);
						stopFlag = false;
					}
						if(PlayStopFlag) {
							PlayStopFlag = false;
							return false;
						}
						ret = track.Play();
						if(ret) UpdateCurrent(index);
						else Error = track.GetLastError();
					}
					else {
						ret = false;
						Error = ErrorCode.NoProcessObject;
					}
				}
				if(ret) {
					if(stopFlag) MusicLib.StartTimer(true);
				}
			}
			else Error = ErrorCode.InvalidArg;
			return ret;
		}
		/// <summary>
		/// Same as PlayTrack but ignores BlockPlaySystem.
		/// </summary>
		internal bool PlayEndOfNextTrack( int index ) {
			PlayStopFlag = false;
			bool		ret = false;
			bool		stopFlag = true;	// PlayTimer ストップフラグ
			Track	track = null;
			Error = ErrorCode.NoError;
			SetRealCurrentTrack();
			if(CurrentTrack == index) ret = Play();
			else if(index <= Count - 1 && index >= 0) {
				track = (Track)this[index];
				if(track != null) {
					if(!track.IsNull(Property.FilePath) && track.LinkStatus) {
						if(PCFile.GetState() != 3) {
							PCFile.Stop();
							PCFile.Close((int)FileOpenMode.PlayOpen);
							UpdateCurrent(-1);
							stopFlag = false;
						}
						if(PlayStopFlag) {
							PlayStopFlag = false;
							return false;
						}
						ret = track.Play();
						if(ret) UpdateCurrent(index);
						else Error = track.GetLastError();
					}
					else {
						ret = false;
						Error = ErrorCode.NoProcessObject;
					}
				}
				if(ret) {
					if(stopFlag) MusicLib.StartTimer(true);
				}
			}
			else Error = ErrorCode.InvalidArg;
			return ret;
		}

		/// <summary>
		/// With no current track, plays the first track whose file exists on disk, or fails with
		/// NoProcessObject. With a current track: paused resumes, stopped or AMSStop starts and
		/// restarts the timer, fast-forward or rewind is released to normal play, and any other
		/// state counts as already playing.
		/// </summary>
		public bool Play() {
			Error = ErrorCode.NoError;
			bool		ret = false;
			if(MusicLib.BlockPlaySystem) return true;
			SetRealCurrentTrack();
			if(CurrentTrack == -1) {
				int				playNo	= -1;
				int				count	= Count;
				Track		track;
				for(int i = 0 ; i < count ; i++) {
					track = (Track)this[i];
					if(!track.IsNull(Property.FilePath) && System.IO.File.Exists(track.FilePath)) {
						playNo = i;
						break;
					}
				}
				if(playNo != -1) {
					ret = PlayTrack(playNo);
				}
				else {ret = false; Error = ErrorCode.NoProcessObject;}
			}
			else {
				Track	track = (Track)this[CurrentTrack];
				if(track != null) {
					if(track.Status == PlayStatus.Paused) ret = track.Unpause();
					else if(track.Status == PlayStatus.Stopped || track.Status == PlayStatus.AMSStop) {
						ret = track.Play();
						Error = track.GetLastError();
						if(ret) {
								MusicLib.StartTimer(true);
						}
					} else {
						PlayStatus	st;
						st = track.Status;
						if( st == PlayStatus.FastForwardPaused
							|| st == PlayStatus.FastForwardPlaying
							|| st == PlayStatus.RewindPaused
							|| st == PlayStatus.RewindPlaying)
						{
							PCFile.ReleaseFF_FR();
						}
						ret = true;
					}
				} else
					Error = ErrorCode.Failed;
			}
			return ret;
		}
		/// <summary>
		/// Toggles pause. With no current track, it stops, pauses the first track whose file exists
		/// so that it becomes current in a paused state, and starts the timer. A paused current
		/// track is resumed through Unpause, and any other current track is paused.
		/// </summary>
		public bool Pause() {
			Error = ErrorCode.NoError;
			bool		ret = false;
			Track	track = null;
			if(MusicLib.BlockPlaySystem) return true;
			SetRealCurrentTrack();
			if(CurrentTrack == -1) {
				Stop();
				if(Count > 0) {
					int			playNo = -1;
					int			count = Count;
					for(int i = 0 ; i < count ; i++ ) {
						 track = (Track)this[i];
						if(!track.IsNull(Property.FilePath) && System.IO.File.Exists(track.FilePath)) {
							playNo = i;
							break;
						}
					}
					if(playNo != -1) {
						ret = track.Pause();
						if(ret) {
							UpdateCurrent(playNo);
							MusicLib.StartTimer(true);
						} else Error = track.GetLastError();
					} else Error = ErrorCode.NoProcessObject;
				} else {
					Error = ErrorCode.NoProcessObject;
				}
			} else {
				track = (Track)this[CurrentTrack];
				if(track != null) {
					if(track.Status == PlayStatus.Paused) ret = Unpause();
					else {
						ret = track.Pause();
						Error = track.GetLastError();
					}
				}
				else Error = ErrorCode.Failed;
			}
			return ret;
		}
		/// <summary>
		/// Pauses a given track, but only when this collection is stopped; a track that is already
		/// current is toggled through Pause.
		/// </summary>
		public bool PauseTrack( int index ) {
			bool		ret = false;
			bool		stopFlag = true;	// PlayTimer ストップフラグ
			Track	track = null;
			Error = ErrorCode.NoError;
			if(MusicLib.BlockPlaySystem) return true;
			SetRealCurrentTrack();
			if(CurrentTrack == index) ret = Pause();
			else if(index <= Count - 1 && index >= 0) {
				if(Status == PlayStatus.Stopped) {
					track = (Track)this[index];
					if(track != null) {
						if(!track.IsNull(Property.FilePath) && track.LinkStatus) {
							ret = track.Pause();
							if(ret) UpdateCurrent(index);
							else Error = track.GetLastError();
						}
						else {
							ret = false;
							Error = ErrorCode.NoProcessObject;
						}
					}
					if(ret) {
						if(stopFlag) MusicLib.StartTimer(true);
					}
				} else {
					Error = ErrorCode.Failed;
				}
			}
			else Error = ErrorCode.InvalidArg;
			return ret;
		}
		/// <summary>
		/// Resumes the current track. With none, it stops and starts playing index 0, provided that
		/// entry has a file path and a valid link; later entries are not searched.
		/// </summary>
		public bool Unpause() {
			Error = ErrorCode.NoError;
			bool	ret = false;
			Track	track = null;
			if(MusicLib.BlockPlaySystem) return true;
			SetRealCurrentTrack();
			if(CurrentTrack == -1) {
				Stop();
				if(Count > 0) {
					track = (Track)this[0];
					if(track != null) {
						if(!track.IsNull(Property.FilePath) && track.LinkStatus) {
							ret = track.Play();
							if(ret) {
								UpdateCurrent(0);
								MusicLib.StartTimer(true);
							} else {
								Error = track.GetLastError();
							}
						}
						else Error = ErrorCode.NoProcessObject;
					} else {
						Error = ErrorCode.Failed;
					}
				} else {
					Error = ErrorCode.Failed;
				}
			} else {
				track = (Track)this[CurrentTrack];
				if(track != null) {
					ret = track.Unpause();
					Error = track.GetLastError();
				} else Error = ErrorCode.Failed;
			}
			return ret;
		}
		/// <summary>
		/// Stops and closes playback whenever this collection has a current track or the player
		/// reports a state other than 3, and clears the current entry. The timer is stopped even
		/// when nothing plays, and PlayStopFlag is raised so a PlayTrack in progress gives up.
		/// </summary>
		public bool Stop() {
			PlayStopFlag = true;
			bool	ret = true;
			Error = ErrorCode.NoError;
			MusicLib.StartTimer(false);
			if(CurrentTrack != -1 || PCFile.GetState() != 3) {
				try {
					PCFile.Stop();
					PCFile.Close((int)FileOpenMode.PlayOpen);
					UpdateCurrent(-1);
				}
				catch(Exception){Error = ErrorCode.OpenMGError; ret = false;}
			}
			return ret;
		}
		/// <summary>
		/// Stops the current track without closing its file and without raising PlayStopFlag; it
		/// acts only when this collection has a current track.
		/// </summary>
		internal bool StopNonClose() {
			bool	ret = true;
			Error = ErrorCode.NoError;
			MusicLib.StartTimer(false);
			if(CurrentTrack != -1) {
				try {
					PCFile.Stop();
					UpdateCurrent(-1);
				}
				catch(Exception){Error = ErrorCode.OpenMGError; ret = false;}
			}
			return ret;
		}
		/// <summary>
		/// Stop followed by the OnState notification code 3, which the delete and convert paths use
		/// when they stop playback. The code is sent only if Stop succeeded.
		/// </summary>
		internal bool SpontaneityStop() {
			bool ret = Stop();
			if(ret) {
				MusicLib.OnState(3, -1);
			}
			return	ret;
		}
		/// <summary>
		/// Moves to the next entry whose file exists on disk. When playing, fast-forwarding or
		/// rewinding, it stops and plays that entry; when paused, it plays it and pauses again. In
		/// any other state it opens the entry for play and makes it current, reopening the current
		/// track if that fails. With no current track it opens the first playable entry, and with
		/// no later playable entry nothing changes and true is returned.
		/// </summary>
		public bool Next() {
			Error = ErrorCode.NoError;
			bool	ret = true;
			int		orgTrack = CurrentTrack;
			Track	track = null;
			int		count;
			int		nextNo	= -1;
			bool	flag	= false;
			bool	errored = false;
			if(MusicLib.BlockPlaySystem) return true;
			SetRealCurrentTrack();
			if(CurrentTrack != -1) {
				if(CurrentTrack < Count - 1) {
					if(Status == PlayStatus.Playing) {
						count = Count;
						for(int i = orgTrack+1 ; i < count ; i++) {
							track = (Track)this[i];
							if(!track.IsNull(Property.FilePath) && System.IO.File.Exists(track.FilePath)) {
								nextNo = i;
								break;
							}
						}
						if(nextNo != -1) {
							Stop();
							ret = PlayTrack(nextNo);
							if(ret) {
								flag = true;
							} else {
								errored = true;
							}
						}
					} else if(Status == PlayStatus.Paused) {
						count = Count;
						for(int i = orgTrack+1 ; i < count ; i++) {
							track = (Track)this[i];
							if(!track.IsNull(Property.FilePath) && System.IO.File.Exists(track.FilePath)) {
								nextNo = i;
								break;
							}
						}
						if(nextNo != -1) {
							Stop();
							ret = PlayTrack(nextNo);
							if(ret) {
								ret = Pause();
								if(ret) {
									flag = true;
								} else {
									errored = true;
								}
							} else {
								errored = true;
							}
						}
					} else if(
						Status == PlayStatus.FastForwardPlaying ||
						Status == PlayStatus.FastForwardPaused ||
						Status == PlayStatus.RewindPlaying ||
						Status == PlayStatus.RewindPaused	) {
						ReleaseFF_FR();
						count = Count;
						for(int i = orgTrack+1 ; i < count ; i++) {
							track = (Track)this[i];
							if(!track.IsNull(Property.FilePath) && System.IO.File.Exists(track.FilePath)) {
								nextNo = i;
								break;
							}
						}
						if(nextNo != -1) {
							Stop();
							ret = PlayTrack(nextNo);
							if(ret) {
								flag = true;
							} else {
								errored = true;
							}
						}
					} else {
						count = Count;
						for(int i = orgTrack+1 ; i < count ; i++) {
							track = (Track)this[i];
							if(!track.IsNull(Property.FilePath) && System.IO.File.Exists(track.FilePath)) {
								nextNo = i;
								break;
							}
						}
						if(nextNo != -1) {
							if(track != null) {
								ret = track.Open(FileOpenMode.PlayOpen);
								if(ret) {
									UpdateCurrent(nextNo);
									flag = true;
								} else {
									Error = track.GetLastError();
									track.Close(FileOpenMode.PlayOpen);
									track = (Track)this[CurrentTrack];
									if(track != null)
										track.Open(FileOpenMode.PlayOpen);
								}
							} else Error = ErrorCode.NoProcessObject;
						}
					}
				}
			}
			else if(Count != 0) {
				count = Count;
				for(int i = 0 ; i < count ; i++) {
					track = (Track)this[i];
					if(!track.IsNull(Property.FilePath) && System.IO.File.Exists(track.FilePath)) {
						nextNo = i;
						break;
					}
				}
				if(nextNo != -1) {
					if(track != null) {
						Stop();
						ret = track.Open(FileOpenMode.PlayOpen);
						if(ret) {
							UpdateCurrent(nextNo);
							flag = true;
						} else {
							Error = track.GetLastError();
						}
					} else
						Error = ErrorCode.NoProcessObject;
				}
			}
			// A successful move sends OnState code 38 or 39 depending on the player state; a
			// failed play or pause sends 3, the same code SpontaneityStop sends.
			if(flag) {
				if(PCFile.GetState() == 3)
					MusicLib.OnState(38, -1);
				else
					MusicLib.OnState(39, -1);
			} else if(errored) {
				MusicLib.OnState(3, -1);
			}
			return ret;
		}
		/// <summary>
		/// When the position is 1000 or less and this is not the first entry, goes to the previous
		/// playable entry; otherwise it restarts the current one. For position 800 on index 3 it
		/// goes to the nearest playable entry below 3, and for 5000 it replays index 3. A paused
		/// state is restored with Pause afterwards. When stopped, it opens the previous playable
		/// entry without playing; with no current track, it opens the last playable one.
		/// </summary>
		public bool Prev() {
			Error = ErrorCode.NoError;
			bool		ret = true;
			int			orgTrack = CurrentTrack;
			int			elapsedTime;
			bool		flag	= false;
			bool		errored = false;
			Track	track = null;
			int			count;
			int			prevNo = -1;
			if(MusicLib.BlockPlaySystem) return true;
			SetRealCurrentTrack();
			if(CurrentTrack != -1) {
				if(Status == PlayStatus.Playing) {
					elapsedTime = ((Track)this[CurrentTrack]).GetPosition();
					Stop();
					if(elapsedTime <= 1000 && orgTrack != 0) {
						for(int i = orgTrack-1 ; i >= 0 ; i--) {
							track = (Track)this[i];
							if(!track.IsNull(Property.FilePath) && System.IO.File.Exists(track.FilePath)) {
								prevNo = i;
								break;
							}
						}
						if(prevNo != -1) {
							ret = PlayTrack(prevNo);
							if(ret) {
								flag = true;
							} else {
								errored = true;
							}
						}
					} else {
						// A restart goes through PlayTrack after Stop has cleared the current
						// entry, and leaves flag unset, so no OnState notification is sent.
						ret = PlayTrack(orgTrack);
					}
				} else if(Status == PlayStatus.Paused) {
					elapsedTime = ((Track)this[CurrentTrack]).GetPosition();
					Stop();
					if(elapsedTime <= 1000 && orgTrack != 0) {
						for(int i = orgTrack-1 ; i >= 0 ; i--) {
							track = (Track)this[i];
							if(!track.IsNull(Property.FilePath) && System.IO.File.Exists(track.FilePath)) {
								prevNo = i;
								break;
							}
						}
						if(prevNo != -1) {
							ret = PlayTrack(prevNo);
							if(ret) {
								flag = true;
							} else {
								errored = true;
							}
						}
					} else {
						ret = PlayTrack(orgTrack);
					}
					if(ret) ret = Pause();
				} else if(
					Status == PlayStatus.FastForwardPlaying ||
					Status == PlayStatus.FastForwardPaused ||
					Status == PlayStatus.RewindPlaying ||
					Status == PlayStatus.RewindPaused	) {
					elapsedTime = ((Track)this[CurrentTrack]).GetPosition();
					Stop();
					if(elapsedTime <= 1000 && orgTrack != 0) {
						for(int i = orgTrack-1 ; i >= 0 ; i--) {
							track = (Track)this[i];
							if(!track.IsNull(Property.FilePath) && System.IO.File.Exists(track.FilePath)) {
								prevNo = i;
								break;
							}
						}
						if(prevNo != -1) {
							ret = PlayTrack(prevNo);
							if(ret) {
								flag = true;
							} else {
								errored = true;
							}
						}
					} else {
						ret = PlayTrack(orgTrack);
					}
				} else if(orgTrack != 0){		// stop中
					for(int i = orgTrack-1 ; i >= 0 ; i--) {
						track = (Track)this[i];
						if(!track.IsNull(Property.FilePath) && System.IO.File.Exists(track.FilePath)) {
							prevNo = i;
							break;
						}
					}
					if(prevNo != -1) {
						if(track != null) {
							ret = track.Open(FileOpenMode.PlayOpen);
							if(ret) {
								UpdateCurrent(prevNo);
								flag = true;
							} else {
								Error = track.GetLastError();
								track.Close(FileOpenMode.PlayOpen);
								track = (Track)this[CurrentTrack];
								if(track != null)
									track.Open(FileOpenMode.PlayOpen);
							}
						} else
							Error = ErrorCode.NoProcessObject;
					}
				}
			} else if(Count != 0) {		// stop中
				count = Count;
				for(int i = count - 1 ; i >= 0 ; i--) {
					track = (Track)this[i];
					if(!track.IsNull(Property.FilePath) && System.IO.File.Exists(track.FilePath)) {
						prevNo = i;
						break;
					}
				}
				if(prevNo != -1) {
					if(track != null) {
						ret = track.Open(FileOpenMode.PlayOpen);
						if(ret) {
							UpdateCurrent(prevNo);
							flag = true;
						} else
							Error = track.GetLastError();
					} else
						Error = ErrorCode.NoProcessObject;
				}
			}
			if(flag) {
				if(PCFile.GetState() == 3)
					MusicLib.OnState(38, -1);
				else
					MusicLib.OnState(39, -1);
			} else if(errored) {
				MusicLib.OnState(3, -1);
			}
			return ret;
		}
		/// <summary>
		/// Clears the library's FF/FR protect flag, then starts fast-forward on the current track,
		/// only while that track is playing or paused.
		/// </summary>
		public bool FastForward() {
			MusicLib.PlayTimerProcFFFR_Protect = false;
			Error = ErrorCode.NoError;
			bool	ret = false;
			if(MusicLib.BlockPlaySystem) return true;
			SetRealCurrentTrack();
			if(Status == PlayStatus.Playing || Status == PlayStatus.Paused) {
				Track	track = (Track)this[CurrentTrack];
				if(track != null) {
					ret = track.FastForward();
					Error = track.GetLastError();
				} else Error = ErrorCode.Failed;
			} else Error = ErrorCode.Failed;
			return ret;
		}
		/// <summary>
		/// Same action as FastForward but leaves the protect flag untouched.
		/// </summary>
		internal bool EndOfFastForward() {
			Error = ErrorCode.NoError;
			bool	ret = false;
			if(MusicLib.BlockPlaySystem) return true;
			SetRealCurrentTrack();
			if(Status == PlayStatus.Playing || Status == PlayStatus.Paused) {
				Track	track = (Track)this[CurrentTrack];
				if(track != null) {
					ret = track.FastForward();
					Error = track.GetLastError();
				} else Error = ErrorCode.Failed;
			} else Error = ErrorCode.Failed;
			return ret;
		}
		public bool Rewind() {
			MusicLib.PlayTimerProcFFFR_Protect = false;
			bool	ret = false;
			Error = ErrorCode.NoError;
			if(MusicLib.BlockPlaySystem) return true;
			SetRealCurrentTrack();
			if(Status == PlayStatus.Playing || Status == PlayStatus.Paused) {
				Track	track = (Track)this[CurrentTrack];
				if(track != null) {
					ret = track.Rewind();
					Error = track.GetLastError();
				} else Error = ErrorCode.Failed;
			} else Error = ErrorCode.Failed;
			return ret;
		}
		/// <summary>
		/// Rewind counterpart of EndOfFastForward: it leaves the protect flag untouched.
		/// </summary>
		internal bool EndOfRewind() {
			bool	ret = false;
			Error = ErrorCode.NoError;
			if(MusicLib.BlockPlaySystem) return true;
			SetRealCurrentTrack();
			if(Status == PlayStatus.Playing || Status == PlayStatus.Paused) {
				Track	track = (Track)this[CurrentTrack];
				if(track != null) {
					ret = track.Rewind();
					Error = track.GetLastError();
				} else Error = ErrorCode.Failed;
			} else Error = ErrorCode.Failed;
			return ret;
		}
		/// <summary>
		/// Sets the protect flag back before checking state, so the flag is raised even when
		/// nothing is fast-forwarding and the call fails.
		/// </summary>
		public bool ReleaseFF_FR() {
			MusicLib.PlayTimerProcFFFR_Protect = true;
			Error = ErrorCode.NoError;
			bool	ret = false;
			if(MusicLib.BlockPlaySystem) return true;
			SetRealCurrentTrack();
			if(	Status == PlayStatus.RewindPaused
				|| Status == PlayStatus.RewindPlaying
				|| Status == PlayStatus.FastForwardPaused
				|| Status == PlayStatus.FastForwardPlaying)
			{
				Track		track = (Track)this[CurrentTrack];
				if(track != null) {
					ret = track.ReleaseFF_FR();
					Error = track.GetLastError();
				} else Error = ErrorCode.Failed;
			} else Error = ErrorCode.Failed;
			return ret;
		}
		/// <summary>
		/// Seeks within the current track; unlike the other player calls, it does not honour
		/// BlockPlaySystem.
		/// </summary>
		public bool Seek( int Distance, System.IO.SeekOrigin Orign ) {
			Error = ErrorCode.NoError;
			bool	ret = false;
			SetRealCurrentTrack();
			if(CurrentTrack != -1) {
				Track	track = (Track)this[CurrentTrack];
				if(track != null) {
					ret = track.Seek(Distance, Orign);
					Error = track.GetLastError();
				} else	Error = ErrorCode.Failed;
			} else Error = ErrorCode.Failed;
			return ret;
		}
		#endregion

		#region Convert
		/// <summary>
		/// Queues tracks of this collection for conversion into outputPath and starts one worker
		/// thread; playlists are refused. The folder must exist (a trailing backslash is added
		/// first), and any playing collection is stopped. Each selected index is sorted into the
		/// OMA or OMB queue in MusicLib by its format, decrypt permission and whether the bitrate
		/// changes, and AAC/MP4 tracks are skipped with NotConvertedFormat. A trackCount of -1
		/// selects nothing, so the result is false.
		/// </summary>
		public bool Convert(int trackCount, System.Array tracks, Codec codec, int bitrate, string outputPath,
								out int convertTracks, out int convertLength) {
			Error = ErrorCode.NoError;
			bool	ret = false;
			// All conversion queues and settings in MusicLib are reset at the start of each call,
			// before any check can return.
			MusicLib.ConvFilesTmp.Clear();
			MusicLib.ConvFilesToOMA.Clear();
			MusicLib.ConvFilesToOMB.Clear();
			MusicLib.ConvIndexToOMA.Clear();
			MusicLib.ConvIndexToOMB.Clear();
			MusicLib.ConvCODEC = 0;
			MusicLib.ConvBitrate = 0;
			MusicLib.ConvOutputPath = "";
			MusicLib.ConvFORMAT = 0;
			MusicLib.OmaConvert = false;
			int		i;
			System.Array	indexArray	= null;
			convertLength = 0;
			convertTracks = 0;
			if(ParentClass == ObjectClass.FavoritePlayList ||
				ParentClass == ObjectClass.NormalPlayList ||
				ParentClass == ObjectClass.SmartPlayList ) {
				Error = ErrorCode.Failed;
				return ret;
			}
			if(outputPath.Substring(outputPath.Length-1,1) != "\\") {
				outputPath += "\\";
			}
			if(!System.IO.Directory.Exists(outputPath)) {
				Error = ErrorCode.FolderNoExist;
				return ret;
			}
			if(MusicLib.CurrentTrackCollection != null
				&& MusicLib.CurrentTrackCollection.Status != PlayStatus.Stopped) 
				MusicLib.CurrentTrackCollection.SpontaneityStop();
			if(trackCount != -1) {
				for(i =  0 ; i < trackCount ; i ++ ) {
					int		tInt = (int)tracks.GetValue(i);
					if(this[tInt].Codec == (int)Codec.AACMP4) {
						Error = ErrorCode.NotConvertedFormat;
						continue;
					}
					if(this[tInt].Format == (int)Format.OMA) {
						if(PCFile != null) {
							try {
								PCFile.Open(this[tInt].FilePath,1);
								// The file's real format is read from the wrapper. An unprotected
								// file whose bitrate changes goes to OMB, and one at the same
								// bitrate is rejected with InvalidArg. A protected file with
								// decrypt permission goes to OMA when the bitrate changes, and to
								// OMB when it does not.
								int	format = (int)PCFile.GetProperty(4353);
								if(format == (int)Format.UnprotectedOMA) {
									if(this[tInt].Bitrate != bitrate) {
										MusicLib.ConvIndexToOMB.Add(tInt);
										MusicLib.ConvFilesToOMB.Add(this[tInt].FilePath);
									} else Error = ErrorCode.InvalidArg;
								}
								else if(format == (int)Format.OMA) {
									if(PCFile.CheckDecryptPermited(this[tInt].FilePath)) {
										if(this[tInt].Bitrate != bitrate) {
											MusicLib.ConvIndexToOMA.Add(tInt);
											MusicLib.ConvFilesToOMA.Add(this[tInt].FilePath);
										} else {
											MusicLib.ConvIndexToOMB.Add(tInt);
											MusicLib.ConvFilesToOMB.Add(this[tInt].FilePath);
										}
									} else Error = ErrorCode.NotConvertedFormat;
								}
								PCFile.Close(1);
							} catch {
								Error = ErrorCode.InvalidArg;
							}

						}
					}
					else if(this[tInt].Format == 1) {
						if(PCFile.CheckDecryptPermited(this[tInt].FilePath)) {
							MusicLib.ConvIndexToOMA.Add(tInt);
							MusicLib.ConvFilesToOMA.Add(this[tInt].FilePath);
						} else Error = ErrorCode.NotConvertedFormat;
					}
					else {
						MusicLib.ConvIndexToOMA.Add(tInt);
						MusicLib.ConvFilesToOMA.Add(this[tInt].FilePath);
					}
				}
			}
			// For 2 tracks queued for OMB and 3 for OMA, convertLength is 2 + 3 × 2 = 8 and
			// convertTracks is 5.
			convertLength	= MusicLib.ConvIndexToOMB.Count + MusicLib.ConvIndexToOMA.Count * 2;	// in convert func, OMG->OMA||MP3.
			convertTracks	= MusicLib.ConvIndexToOMB.Count + MusicLib.ConvIndexToOMA.Count;

			if(convertLength == 0) return ret;
			Error = ErrorCode.NoError;
			if(PCFile != null) {
				try {
					codec	= ConvertCodec(codec,bitrate);
					MusicLib.ConvCODEC		= (int)codec;
					MusicLib.ConvBitrate	= bitrate;
					MusicLib.ConvOutputPath	= outputPath;
					ret = true;
					// Only one queue is started per call: the OMA queue when it has files,
					// otherwise the OMB queue. SetConvertInfo receives that queue's index list so
					// the results can be mapped back to this collection.
					if(MusicLib.ConvFilesToOMA.Count > 0) {
						indexArray = new int[MusicLib.ConvIndexToOMA.Count];
						MusicLib.ConvIndexToOMA.CopyTo(0,indexArray,0,MusicLib.ConvIndexToOMA.Count);

						MusicLib.SetConvertInfo(Collection,ParentName,ParentClass,(int[])indexArray);
						MusicLib.OmaConvert = true;		// 0723追加 ダミーコンバート回避のため
						ConvertThreadStart(Format.OMA);
					} else if(MusicLib.ConvFilesToOMB.Count > 0) {
						indexArray = new int[MusicLib.ConvIndexToOMB.Count];
						MusicLib.ConvIndexToOMB.CopyTo(0,indexArray,0,MusicLib.ConvIndexToOMB.Count);
						MusicLib.SetConvertInfo(Collection,ParentName,ParentClass,(int[])indexArray);
						ConvertThreadStart(Format.UnprotectedOMA);
					}
				} catch(Exception) {
					Error = ErrorCode.OpenMGError;
				}
			}
			return ret;
		}
		/// <summary>
		/// Records the target format in MusicLib.ConvFORMAT, which ConvertStart reads to pick the
		/// queue, and starts the named worker thread. Formats other than OMA and UnprotectedOMA
		/// return false without starting anything.
		/// </summary>
		public bool ConvertThreadStart(Format format) {
			Error = ErrorCode.NoError;
			bool	ret = true;
			if(format == Format.OMA || format == Format.UnprotectedOMA) {
				MusicLib.ConvFORMAT = (int)format;
			}
			else {
				return false;
			}
			try {
				System.Threading.Thread th = new System.Threading.Thread(new System.Threading.ThreadStart(ConvertStart));
				th.Name = "ConvertStart";
				th.Start();
			} catch {
				ret = false;
			}
			return ret;
		}
		/// <summary>
		/// Runs on the worker thread: copies the queue chosen by ConvFORMAT and hands it to
		/// PCFile.Convert with the shared codec, bitrate and output path. Any exception is recorded
		/// in this instance's Error.
		/// </summary>
		private void ConvertStart() {
			try {
				int		count = 0;
				string[]	files = null;
				if(MusicLib.ConvFORMAT == (int)Format.OMA) {
					count = MusicLib.ConvFilesToOMA.Count;
					files = new string[count];
					MusicLib.ConvFilesToOMA.CopyTo(0,files,0,count);
				}
				else if(MusicLib.ConvFORMAT == (int)Format.UnprotectedOMA) {
					count = MusicLib.ConvFilesToOMB.Count;
					files = new string[count];
					MusicLib.ConvFilesToOMB.CopyTo(0,files,0,count);
				}
				if(files.Length != 0) {
					PCFile.Convert(count,files,
						MusicLib.ConvCODEC,MusicLib.ConvFORMAT,
						MusicLib.ConvBitrate, MusicLib.ConvOutputPath);
				}
			} catch(Exception) {
				Error = ErrorCode.OpenMGError;
			}
		}


		public bool AborConvert() {
			Error = ErrorCode.NoError;
			bool	ret = true;
			try {
				PCFile.AbortConvert();
			} catch(Exception) {
				Error = ErrorCode.OpenMGError;
				ret = false;
			}
			return ret;
		}
		/// <summary>
		/// Applies one finished conversion to the track at index in this collection. The generic
		/// database switches the track to the new path, its properties are refreshed and committed,
		/// and for CD disc parents the old file is deleted once the commit succeeds.
		/// </summary>
		internal void ConvertSucceeded(int index, string path, int convorder) {
			string	delPath = ((Track)this[index]).FilePath;
			bool flag = ((Track)this[index]).AcceptToGenricDB(GenericAcceptMode.FileConvert,path);
			if(flag) {
				((Track)this[index]).FillPropertyAfterConvert();
				if(Update() && ParentClass == ObjectClass.CDDisc) {
					try {
						System.IO.File.Delete(delPath);
					} catch(Exception) {}
				}
			}
		}
		/// <summary>
		/// One try covers the whole loop, so the first file that cannot be deleted stops the
		/// deletion of the rest.
		/// </summary>
		internal void DeleteFiles(string[] files) {
			try {
				foreach(string file in files) {
					System.IO.File.Delete(file);
				}
			} catch(Exception) {}
		}
		#endregion
		#region private
		/// <summary>
		/// MusicLib stores the playing track as an index, which goes stale when this collection is
		/// re-sorted or edited. If the entry at that index is no longer the playing object, the
		/// real position is found by object ID and re-registered; if the object is not found, the
		/// index is left as it is.
		/// </summary>
		private void SetRealCurrentTrack() {
			int	currentIndex = -1;
			if(CurrentTrack != -1) {
				int currObjID = MusicLib.CurrentTrackCollection[CurrentTrack].ObjectID;
				if(this[CurrentTrack].ObjectID != currObjID) {
					for(int i = 0 ; i < ChildList.Count ; i++) {
						if(ChildList.ObjectID[i] == currObjID) {
							currentIndex = i;
							break;
						}
					}
					if(currentIndex != -1) UpdateCurrent(currentIndex);
				}
			}
		}
		// QuickSort
		private void QuickSort(int left, int right, bool asc, ref string[] sorts) {
			// In-place quicksort of sorts[left..right] with the middle element as pivot and
			// string.CompareTo as the comparison; asc true sorts ascending, false descending. Null
			// entries compare as "", and a null pivot is written back as "". For ["b", "a", "c"],
			// the pivot "a" ends at 0 and the right part is already ordered.
			if(left < right) {
				string		p,s,tmp;
				int			i,j;
				i = (left + right) / 2;
				if(sorts[i] != null)
					p = sorts[i];
				else
					p = "";
				sorts[i] = sorts[left];
				j = left;
				for(int k = left+1 ; k <= right ; k++) {
					if(sorts[k] != null)
						s = sorts[k];
					else
						s = "";

					if(asc && p.CompareTo(s) >= 0) {
						j++;
						tmp = sorts[j];
						sorts[j] = sorts[k];
						sorts[k] = tmp;
					}
					else if(!asc && p.CompareTo(s) < 0) {
						j++;
						tmp = sorts[j];
						sorts[j] = sorts[k];
						sorts[k] = tmp;
					}
				}
				sorts[left] = sorts[j];
				sorts[j] = p;
				QuickSort(left,j-1,asc, ref sorts);
				QuickSort(j+1,right,asc, ref sorts);
			}
		}


		/// <summary>
		/// Opens path for import probing and reports its codec and album. .wma files use WmfPlayer,
		/// reopened only if a different URL is open, and .wav files open nothing and report PCM
		/// with an empty album. Other files use PCFile, reopened only if a different file is open,
		/// with the same protection checks as AddFiles except for .m4a. newOpen tells the caller
		/// whether this call opened the file and must close it; open failures return false.
		/// </summary>
		private bool ImportFileOpen(string path, out Codec codec, out string discName, out bool newOpen) {
			bool	ret = true;
			FileInfo	fi = new FileInfo(path);
			discName = null;
			newOpen = false;
			codec = Codec.None;
			if(fi.Extension.ToLower().Equals(".wma")) {
				if(WmfPlayer.Get_openedURL() == null
					|| !WmfPlayer.Get_openedURL().Equals(path)) {
					newOpen = true;
					try {
						WmfPlayer.Open(path);
					} catch(Exception) {
						ret = false;
					}
				}
				if(ret) {
					if(WmfPlayer.Get_codec() == 1) codec = Codec.WMALossless;	// MCWMF_WMALOSSLESS
					else if(WmfPlayer.Get_codec() == 5) codec = Codec.MPEG1L3;	// MCWMF_MPEG1L3
					else codec = Codec.WMF;
					try {
						discName = WmfPlayer.Get_album();
					} catch(Exception) {}
				}
			} else if(fi.Extension.ToLower().Equals(".wav")) {	// WAV fileフォーマット
				codec = Codec.PCM;
				discName = "";
			} else {
				if(!PCFile.GetOpenFile(1).Equals(path)) {
					newOpen = true;
					try {
						PCFile.Open(path,1);
						if(!fi.Extension.ToLower().Equals(".m4a")) {
							int		th = (int)PCFile.GetProperty(4353);
							if(th == 6) {
								int		r;
								r = (int)PCFile.GetProperty(4379);
								if(r == 0) {
									PCFile.Close(1);
									throw new ApplicationException("right non imported");
								}
								bool	b;
								b = PCFile.CheckPlayPermited(path);
								if(!b) {
									PCFile.Close(1);
									throw new ApplicationException("non play permited");
								}
							}
						}
					} catch(Exception) {ret = false;}
				}
				if(ret) {
					codec = (Codec)PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_codecId);
					try {
						discName = (string)PCFile.GetProperty((int)McOmgWrapperLib.FILE_PROPERTYID.Prop_album);
					} catch(Exception) {}
				}
			}
			return ret;
		}
		/// <summary>
		/// Closes both wrappers: PCFile in BothOpen mode, then WmfPlayer, whose errors are ignored.
		/// </summary>
		private void ImportFileClose() {
			PCFile.Close((int)FileOpenMode.BothOpen);
			try {WmfPlayer.Close();}catch(Exception){}
		}
		#endregion
		/// <summary>
		/// Registers this collection's identity and Collection with MusicLib as the playing
		/// collection at currentIndex; -1 clears the current entry.
		/// </summary>
		protected virtual void UpdateCurrent(int currentIndex) {
			MusicLib.SetCurrentInfo(currentIndex,ParentName,ParentClass,ParentObjectID,Collection);
		}
		/// <summary>
		/// ATRAC3plus at a bitrate of exactly 132000 is passed on as ATRAC3; every other codec and
		/// bitrate pair passes through unchanged.
		/// </summary>
		private Codec ConvertCodec(Codec codec, int bitrate) {
			Codec ret = codec;
			if(codec == Codec.ATRAC3plus && bitrate == 132000){
				ret = Codec.ATRAC3;
			}
			return ret;
		}
		/// <summary>
		/// Refreshes one .m4a track from XML metadata, only for an unknown parent using the XML
		/// method. A non-empty title, artist or genre that differs replaces the track's value. A
		/// different disc name moves the track to an import disc found or created for that name,
		/// trying "name(2)", "name(3)" when full. The old disc loses the containment and is deleted
		/// if its ChildCount is 1; if no disc is found, the old name and number are restored.
		/// Changes are committed once.
		/// </summary>
		public void UpdateM4AMetadata(string path) {
			FileInfo fi = new FileInfo(path);
			if(fi.Extension.ToLower().Equals(".m4a") &&
				ParentClass == ObjectClass.Unknown &&
				M4AInfo.Metod == GetM4AMetaMethod.XML ) {
					FileMetadata tempMetadata = new FileMetadata(path);
				if(M4AInfo.GetMetadataFrom_iTunesXml(ref tempMetadata)) {
					MusicLib.Reading(ObjectClass.Track);
					FilterOperation	filter = new FilterOperation(Property.FilePath,Operator.EqualNoCase,path);
					ObjectCollection col = GetFilterCollection(filter,null);
					if(col != null && col.Count > 0) {
						bool	flag = false;
						Track	track = (Track)col[0];
						if(!tempMetadata.Title.Equals("") && !track.Title1.Equals(tempMetadata.Title)) {
							track.Title1 = tempMetadata.Title;
							flag = true;
						}
						if(!tempMetadata.Artist.Equals("") && !track.Artist1.Equals(tempMetadata.Artist)) {
							track.Artist1 = tempMetadata.Artist;
							flag = true;
						}
						if(!tempMetadata.Genre.Equals("") && !track.Genre.Equals(tempMetadata.Genre)) {
							track.Genre = tempMetadata.Genre;
							flag = true;
						}
						if(!tempMetadata.DiscName.Equals("") && !track.DiscName.Equals(tempMetadata.DiscName) ) {
							bool	flag2 = false;
							Disc	tempDisc = null;
							int		trackNo = track.OriginalTrackNo;
							string	discName,realDiscName;
							string	baseTitle = "";
							int		retry = 2;
							int		importTrackNo = 0;
							Disc	getDisc = null;
							MusicLib.Reading(ObjectClass.Disc);
							tempDisc = (Disc)track.ParentDisc;
							track.OriginalDiscName = tempMetadata.DiscName;
							flag = true;

							realDiscName = track.OriginalDiscName;
							discName = track.OriginalDiscName;
							// The file's track number is used when positive; 0 lets the chosen
							// disc assign the number after its last track.
							if(tempMetadata.OriginalTrackNo > 0) importTrackNo = tempMetadata.OriginalTrackNo;
							else importTrackNo = 0;
							// アルバム作成
							for( int max_count = 0 ; max_count < VirtualMusicLibrary.MAX_ALBUM ; max_count++) {
									char[]	chars = {' '};
									discName = discName.TrimStart(chars);discName = discName.TrimEnd(chars);
									getDisc = MusicLib.AllDiscs.GetImportDiscByTitle( discName,
																							importTrackNo,ref baseTitle);
										if(getDisc == null) {
											DiscParam	param = new DiscParam(false, baseTitle, baseTitle);
											getDisc = MusicLib.AllDiscs.AddItem(param);
										}
										if(getDisc == null) break;
										TrackCollection trackCol = (TrackCollection)getDisc.ChildItems;
										int	count = trackCol.Count;
										if(count < VirtualMusicLibrary.MAX_TRACK) {
											track.OriginalDiscName = getDisc.Title1;
											if(importTrackNo == 0) {	// 何も指定されていない時
												if(count == 0) importTrackNo = 1;
												else importTrackNo = trackCol[count-1].OriginalTrackNo + 1;
											}
											track.OriginalTrackNo = importTrackNo;
											flag2 = true;
											break;
										}
										else {
											discName = realDiscName + "(" + retry.ToString() +")";
											retry++;
										}
							}
							if(flag2) {
								int		oldOrder;
								// GetContainmentOrder is 1-based, hence oldOrder - 1 for the
								// removal.
								oldOrder = TrueCollection.GetContainmentOrder(tempDisc.ObjectID,track.ObjectID);
								TrueCollection.DeleteContainment(tempDisc.ObjectID,oldOrder-1);
								TrueCollection.Update();
								if(tempDisc.ChildCount == 1) MusicLib.AllDiscs.DeleteItemFromObjectID(tempDisc.ObjectID);
								col.TrueCollection.AddContainment(getDisc.ObjectID,getDisc.ChildCount,track.ObjectID);
							} else {
								track.OriginalDiscName = tempDisc.Title1;
								track.OriginalTrackNo = trackNo;
							}
						}
						if(flag) col.Update();
					}
				}
			}
		}
	#region プロパティ
		/// <summary>
		/// MusicLib keeps one playing collection and an index into it. This collection counts as
		/// that one when, for artist and genre parents, class and name match, and for other
		/// parents, class and parent ID match. Then the shared index is returned; otherwise -1.
		/// </summary>
		public int CurrentTrack {
			get {
				int		ret = -1;
				if(MusicLib.CurrentTrackCollection != null) {
					if(ParentClass == ObjectClass.Artist || ParentClass == ObjectClass.Genre) {
						if(ParentClass == MusicLib.CurrentTrackCollection.ParentClass &&
							ParentName == MusicLib.CurrentTrackCollection.ParentName)
							ret = MusicLib.CurrentTrackIndex;
					} else if(ParentObjectID == MusicLib.CurrentTrackCollection.ParentObjectID &&
						ParentClass == MusicLib.CurrentTrackCollection.ParentClass)
						ret = MusicLib.CurrentTrackIndex;
				}
				return ret;
			}
		}
		/// <summary>
		/// Stopped unless this collection is the playing one. An exception while reading the track,
		/// such as a stale index, also reads as Stopped.
		/// </summary>
		public PlayStatus Status {
			get {
				PlayStatus	ret = PlayStatus.Stopped;
				if(CurrentTrack != -1) {
					try { ret = ((Track)this[CurrentTrack]).Status; } catch(Exception) {}
				}
				return ret;
			}
		}
		/// <summary>
		/// Prefers the database collection's own parent ID over the value given to Set.
		/// </summary>
		public override int ParentObjectID { get {
				int ret = PParentObjectID;
				if(Collection.HasParentID) ret = Collection.ParentID;
				return ret;
			} }
		/// <summary>
		/// Snapshot of child object IDs built from the database child list; if reading that list
		/// throws, null is passed through. Smart playlists use the constructor form with the
		/// leading true.
		/// </summary>
		public override ChildListCollection ChildList { get {
				CollectionChildList		chList = null;
				try {
					chList = Collection.CollectionChildList;
				} catch(Exception){}
				if(ParentClass != ObjectClass.SmartPlayList)
					return new ChildListCollection(Count, chList);
				return new ChildListCollection(true, Count, chList);
			} }
	#endregion

		/// <summary>
		/// Adding a handler that is already in the invocation list is ignored, so each handler is
		/// called once per event.
		/// </summary>
		public event ImportEventHandler ImportEvent {
			add {
				if(PImportEvent != null) {
					// 同じデリゲートが複数回呼ばれない
					Delegate[] dd = PImportEvent.GetInvocationList();
					for (int i = 0 ; i < dd.GetLength(0) ; i++)
						if(dd[i] == (Delegate)value)
							return;
				}
				PImportEvent += value;
			}
			remove {
				PImportEvent -= value;
			}
		}

		/// <summary>
		/// Import parameters for one run. The file-list form clones the path array and leaves
		/// DirectroySpec false. The directory forms clone the formats and set it true, which
		/// AsyncAddItemThreadProc uses to choose a directory walk. ModifyF is false unless the
		/// five-argument form or SyncAddItems sets it.
		/// </summary>
		private struct AsyncImportParam {
			public int			Count;
			public string[]		Pathes;
			public string		DirectoryPath;
			public Format[]		Formats;
			public bool			Explorer;
			public bool			DirectroySpec;	// ディレクトリを再帰的に探索する場合false;
			public RegistType		ImportType;
			public bool			ModifyF;
			public AsyncImportParam(int count, string[] pathes,
									RegistType importType,
									bool explorer) {
				Count			= count;
				Pathes			= (string[])pathes.Clone();
				Explorer		= explorer;
				DirectoryPath	= "";
				Formats			= null;
				DirectroySpec	= false;
				ImportType		= importType;
				ModifyF			= false;
			}
			public AsyncImportParam(	string directoryPath,
										Format[] formats,
										RegistType importType,
										bool explorer) {
				Count			= 0;
				Pathes			= null;
				Explorer		= explorer;
				DirectoryPath	= directoryPath;
				Formats			= (Format[])formats.Clone();
				DirectroySpec	= true;
				ImportType		= importType;
				ModifyF			= false;
			}
			public AsyncImportParam(	string directoryPath,
										Format[] formats,
										RegistType importType,
										bool explorer,
										bool modifyF) {
				Count			= 0;
				Pathes			= null;
				Explorer		= explorer;
				DirectoryPath	= directoryPath;
				Formats			= (Format[])formats.Clone();
				DirectroySpec	= true;
				ImportType		= importType;
				ModifyF			= modifyF;
			}
		}
	}
}
