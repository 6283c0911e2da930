/*
 * Keeps a filtered view of the library's file-backed tracks together with the disc, artist and
 * genre lists drawn from them, for narrowing a search step by step. The constructor and Reading
 * load every Track row with a FilePath, sorted by Title1 then GenericID, and fill all four
 * collections. SetFilter stores the chosen names for disc, artist or genre and rebuilds the
 * combined condition. It requeries only when the condition's text differs from the last one, then
 * refreshes the other two lists from the matching tracks.
 */
using System;

using System.Collections;					// ArrayList, Hashtable
using System.Runtime.InteropServices;		// for DllImport
using NordaLio.MusicServer.Library.McDatabase;


namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	/// アーティスト、楽曲、アルバム、ジャンルの集合クラス。
	/// </summary>
	public class SearchCollection
	{
		private VirtualMusicLibrary MusicLib;
		private GroupObjectCollection		Discs, Artists, Genres;
		private TrackCollection				Tracks;
		private ChildListCollectionExtension	DiscChildExtension;
		private string[]					DiscNameFilter, ArtistNameFilter, GenreNameFilter;
		private ErrorCode					Error;
		private FilterOperation				OldFilter;
		private SortOperation				Sort;

		internal SearchCollection(VirtualMusicLibrary ppvMusicLib)
		{
			// GenericID orders tracks that share a Title1; the same sort is reused by Reading and
			// SetFilter.
			Sort = new SortOperation(Property.Title1, true);
			Sort.Add(new SortOperation(Property.GenericID, true));
			DataItemCollection otAll;
			Filter filter;
			filter = new Filter("Not IsNull( FilePath )");
			filter &= new Filter(PropertyID.ObjectClassID, FilterOp.Equal, (int)ObjectClass.Track);
			MusicLib = ppvMusicLib;
			otAll = MusicLib.GetCollectionDirect(filter, Sort.ToSortCondition());
			Artists = new GroupObjectCollection(MusicLib);
			Artists.Set(otAll.AllArtists1);
			Genres = new GroupObjectCollection(MusicLib);
			Genres.Set(otAll.AllGenres);
			Discs  = new GroupObjectCollection(MusicLib);
			Discs.Set(otAll.AllDiscs);
			Tracks = new TrackCollection(MusicLib);
			Tracks.Set(otAll);
		}

		/// <summary>
		/// 最後に発生したエラーを返却する。 参照後は、 <c>Failed</c> に初期化される。
		/// </summary>
		/// <returns>
		///  発生したエラーが成功もしくは失敗の場合、 <c>Failed</c> が返却される。
		///  発生したエラーがOpenMGもしくはその他のエラーの場合、 <c>Failed</c>  を除いたエラーが返却される。
		/// </returns>
		public ErrorCode GetLastError()
		{
			ErrorCode retErr = Error;
			// OpenMGError and GenericError are both reported as Failed; any other code is returned
			// as stored.
			if ((Error == ErrorCode.OpenMGError)  ||  (Error == ErrorCode.GenericError))
			{
				retErr = ErrorCode.Failed;
			}
			return retErr;
		}

		/// <summary>
		/// 最新のCDフォルダのデータを読み込みます。
		/// </summary>
		public void Reading()
		{
			Filter queryFilter = new Filter("Not IsNull( FilePath )");
			queryFilter &= new Filter(PropertyID.ObjectClassID, FilterOp.Equal, (int)ObjectClass.Track);
			DataItemCollection otAll = MusicLib.GetCollectionDirect(queryFilter, Sort.ToSortCondition());
			Artists.Set(otAll.AllArtists1);
			Genres.Set(otAll.AllGenres);
			Discs.Set(otAll.AllDiscs);
			Tracks.Set(otAll);
		}

		/// <summary>
		/// データ値の変更によるフィルター情報のセットを行ないます
		/// </summary>
		/// <param name="property">データ値</param>
		/// <param name="parames">データ値の値</param>
		public void SetFilter(Property property, string[] parames)
		{
			// Only Genre, DiscName and Artist1 are handled; any other property changes nothing and
			// runs no query. The array is cloned so later changes by the caller do not alter the
			// stored criteria, and null clears that criterion.
			bool SetFilterExecute = true;
			switch (property)
			{
				case Property.Genre:
					if (parames != null)
					{
						GenreNameFilter = (string[])parames.Clone();
					}
					else
					{
						GenreNameFilter = null;
					}
					break;
				case Property.DiscName:
					if (parames != null)
					{
						DiscNameFilter = (string[])parames.Clone();
					}
					else
					{
						DiscNameFilter = null;
					}
					break;
				case Property.Artist1:
					if (parames != null)
					{
						ArtistNameFilter = (string[])parames.Clone();
					}
					else
					{
						ArtistNameFilter = null;
					}
					break;
				default:
                    SetFilterExecute = false;
					break;
			}
			if (SetFilterExecute)
			{
				SetFilter(property);
			}
		}

		/// <summary>
		/// データ値の変更によるフィルターにかかわらず、フィルター情報のセットを行ないます
		/// </summary>
		/// <param name="property">データ値</param>
		private void SetFilter(Property property)
		{
			// Names within one property are ORed, the three properties are ANDed, and a
			// FilePath-present term is added. Example: discs A and B with artist X give (DiscName
			// = A | DiscName = B) & Artist1 = X & Not IsNull( FilePath ), each match ignoring
			// case.
			FilterOperation filter = null;
			FilterOperation filter1 = null;
			FilterOperation filter2 = null;
			FilterOperation filter3 = null;
			int i;
			if (DiscNameFilter != null  &&  DiscNameFilter.GetLength(0) != 0)
			{
				filter1 = new FilterOperation(Property.DiscName, Operator.EqualNoCase, DiscNameFilter[0]);
				for (i = 1; i < DiscNameFilter.GetLength(0); i++)
				{
					filter1 |= new FilterOperation(Property.DiscName, Operator.EqualNoCase, DiscNameFilter[i]);
				}
				if (filter == null)
				{
					filter = filter1;
				}
				else
				{
					filter &= filter1;
				}
			}
			if (ArtistNameFilter != null  &&  ArtistNameFilter.GetLength(0) != 0)
			{
				filter2 = new FilterOperation(Property.Artist1, Operator.EqualNoCase, ArtistNameFilter[0]);
				for (i = 1; i < ArtistNameFilter.GetLength(0); i++)
				{
					filter2 |= new FilterOperation(Property.Artist1, Operator.EqualNoCase, ArtistNameFilter[i]);
				}
				if (filter == null)
				{
					filter = filter2;
				}
				else
				{
					filter &= filter2;
				}
			}
			if (GenreNameFilter != null  &&  GenreNameFilter.GetLength(0) != 0)
			{
				filter3 = new FilterOperation(Property.Genre, Operator.EqualNoCase, GenreNameFilter[0]);
				for (i = 1; i < GenreNameFilter.GetLength(0); i++)
				{
					filter3 |= new FilterOperation(Property.Genre, Operator.EqualNoCase, GenreNameFilter[i]);
				}
				if (filter == null)
				{
					filter = filter3;
				}
				else
				{
					filter &= filter3;
				}
			}
			if (filter == null)
			{
				filter = new FilterOperation("Not IsNull( FilePath )");
			}
			else
			{
				filter &= new FilterOperation("Not IsNull( FilePath )");
			}
			// Conditions are compared by their text form, so an identical request skips the
			// database; the first call always queries because OldFilter starts null.
			if (OldFilter == null  ||  ! OldFilter.ToFilter().ToString().Equals(filter.ToFilter().ToString()))
			{
				Tracks = MusicLib.GetTracksDirect(filter, Sort);
				// The list for the property just changed is left as it was, so it keeps offering
				// its earlier choices while the other two shrink to values present in the matching
				// tracks.
				if (property != Property.DiscName)
				{
					Discs.Set(Tracks.TrueCollection.AllDiscs);
				}
				if (property != Property.Genre)
				{
					Genres.Set(Tracks.TrueCollection.AllGenres);
				}
				if (property != Property.Artist1)
				{
					Artists.Set(Tracks.TrueCollection.AllArtists1);
				}
			}
			OldFilter = (FilterOperation)filter.Clone();
		}

		public void SetNullFilter(Property property)
		{
			// Clears stored criteria without querying; the cleared property drops out of the
			// condition at the next SetFilter call, and other properties are ignored.
			switch (property)
			{
				case Property.Artist1:
					ArtistNameFilter = null;
					break;
				case Property.Genre:
					GenreNameFilter = null;
					break;
				case Property.DiscName:
					DiscNameFilter = null;
					break;
			}
		}

		public GroupObjectCollection AllDiscs
		{
			get { return Discs; }
		}
		public TrackCollection AllTracks
		{
			get { return Tracks; }
		}
		public GroupObjectCollection AllArtists
		{
			get { return Artists; }
		}
		public GroupObjectCollection AllGenres
		{
			get { return Genres; }
		}

		/// <summary>
		/// The disc objects named as AllDiscs' entries, one child list per entry in the same
		/// order; the last slot stays null to end the sequence.
		/// </summary>
		public ChildListCollection AllDiscsChildList
		{
			get
			{
				// Runs one database query per disc entry, so each read costs Discs.Count queries;
				// a fresh ChildListCollectionExtension is built every time and also kept in
				// DiscChildExtension.
				CollectionChildList[] lists = new CollectionChildList[Discs.Count + 1];
				for (int i = 0; i < Discs.Count; i++)
				{
					// Matches disc objects whose Title1 equals the entry's name ignoring case,
					// limited to the CDDisc and ImportDisc classes.
					Filter filter = new Filter(PropertyID.Title1, FilterOp.EqualNoCase, Discs[i].Name);
					filter &= Filter.GetObjectClassIDFilter(ObjectClassID.CDDisc, ObjectClassID.ImportDisc);
					lists[i] = MusicLib.GetCollectionDirect(filter, null).CollectionChildList;
				}
				DiscChildExtension = new ChildListCollectionExtension(Discs.Count, lists);
				return DiscChildExtension;
			}
		}
	}    
}
