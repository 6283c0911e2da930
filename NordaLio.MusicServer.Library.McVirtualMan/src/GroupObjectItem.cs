/*
 * Wraps one database group entry (an artist, genre or disc name) and lets its name be renamed
 * across the library. A name change trims and clips the text, marks the item Modified and queries
 * the tracks that still hold the old name. It then writes the new name into each of those tracks,
 * and Update later commits them. Set must supply the group before Name or Duration is read. The
 * members that query the library need an object built with the two-argument constructor.
 */
using System;
using NordaLio.MusicServer.Library.McDatabase;

namespace NordaLio.MusicServer.Library.McVirtualMan

{
	// Macro GroupObjectItem.
	public class GroupObjectItem
	{
		private	Group			Item			;
		private	Property		Prop			;
		/// <summary>
		/// Created on first use and refilled by every CreateObjectCollection call, so each caller
		/// shares one instance; Update commits it.
		/// </summary>
		private TrackCollection	TrackCollect	;
		private VirtualMusicLibrary	MusicLib;
		private	ErrorCode		Error;
		/// <summary>
		/// Set to Modified only by the Name setter and reset by Update.
		/// </summary>
		private	ItemState		State		= ItemState.Unchanged;
		
		// Constructor.
		internal GroupObjectItem(Property property, VirtualMusicLibrary ppvMusicLib)
		{
			MusicLib	= ppvMusicLib	;
			Prop		= property		;
		}

		internal GroupObjectItem(Property property)
		{
			Prop		= property		;
		}

		internal void	Set(Group ppvDBItem)
		{
			Item		= ppvDBItem		;
		}

		// GetLastError.
		// Return		None.
		// Description	LastError を返すインタフェース.
		// 				デモ用にエラーを返すインタフェースを追加.
		public ErrorCode	GetLastError()
		{
			ErrorCode	ret = Error;

			// Both error kinds are reported to callers as Failed; every other code is returned
			// unchanged.
			if (Error == ErrorCode.OpenMGError ||
				Error == ErrorCode.GenericError)
				ret = ErrorCode.Failed;

			return ret;
		}

		// ObjectCollABC *CreateObjectCollection() const.
		// Return		成功時:ObjectCollABC.
		//				失敗時:NULL.
		// Description	指定オブジェクトのコレクションを返す.
		//				<周辺情報>
		//				 呼び出しもとで開放処理を行う.
		private TrackCollection		CreateObjectCollection()
		{
			TrackCollection		ret					= null;
			DataItemCollection	collection		;
			Filter				filter			= null;

			// Only Artist1, Genre and DiscName build a filter; for any other property the method
			// returns null. The filter matches tracks whose value equals the current Name.
			if (Prop == Property.Artist1)
				filter	= new Filter(PropertyID.Artist1,	FilterOp.Equal,	this.Name	);
			else if (Prop == Property.Genre)
				filter	= new Filter(PropertyID.Genre,		FilterOp.Equal,	this.Name	);
			else if (Prop == Property.DiscName)
				filter	= new Filter(PropertyID.DiscName,	FilterOp.Equal,	this.Name	);
			else
				return ret;
			SortCondition		sort			= null;
			// Genre groups order tracks by artist, then disc, then original track number; artist
			// and disc groups order by disc, then track number.
			if (Prop	== Property.Genre)
			{
				sort	= new SortCondition(PropertyID.Artist1,			true	);
				sort.Add(new SortCondition(PropertyID.DiscName,			true	));
				sort.Add(new SortCondition(PropertyID.OriginalTrackNo,	true	));
			}
			else
			{
				sort	= new SortCondition(PropertyID.DiscName,		true	);
				sort.Add(new SortCondition(PropertyID.OriginalTrackNo,	true	));
			}
			collection	= MusicLib.GetCollectionDirect(filter, sort);
			if (TrackCollect	== null)
				TrackCollect	= new TrackCollection(MusicLib);
			// The cast reuses Prop's numeric value as the object class.
			TrackCollect.Set(this.Name, (ObjectClass)Prop, collection);
			// The shared instance is returned, so a later call refills the object that an earlier
			// caller still holds.
			ret	= TrackCollect;

			return ret;
		}

		// Update.
		// Return		成功:TRUE.
		//				失敗:FALSE.
		// Description	Update ABC IF.
		//				さらに subitem に対して Update 行う
		internal bool	Update()
		{
			bool	ret	= true;

			// Tracks are committed only after a rename; the state returns to Unchanged even when
			// the commit returns false.
			if (State == ItemState.Modified && TrackCollect != null)
				ret	= TrackCollect.Update();
			State	= ItemState.Unchanged;

			return ret;
		}

		// Name.
		// Return		None.
		// Description	Property を返す
		//				<周辺情報>
		//				 内部変数に記憶している値を元の値として返す
		public String	Name
		{
			get{return Item.Name;}
			set{
				value	= ObjectItem.CutEndSpace(value);	// 項目の頭、終わりのブランクを除去
				// An empty trimmed value, or one equal to the current name, returns early without
				// marking anything modified.
				if(value.Equals(""))
					return;
				if(Name.Equals(value))
					return;

				String	newValue	= value;
				// Genre names are clipped to 50 characters and others to 255; for example, a
				// 60-character genre keeps its first 50.
				if (Prop == Property.Genre)
				{
					if (value.Length > 50)
						newValue	= value.Substring(0, 50);
				}
				else
				{
					if (value.Length > 255)
						newValue	= value.Substring(0, 255);
				}
				State	= ItemState.Modified;
				// Must run before Item.Name changes, because the filter uses the old name to find
				// the tracks that still carry it.
				CreateObjectCollection();
				// Compared against the clipped value: a name whose clipped form equals the old one
				// rewrites no tracks but still leaves State Modified.
				if (TrackCollect != null && !Item.Name.Equals(newValue))
				{
					TrackCollect.SetAllItemProperty(Prop, newValue);
				}
				Item.Name	=	newValue;
			}
		}

		// ObjectID.
		// Return		num.
		// Description	オブジェクト ID を覚えておき、返す.
		//				他ユーザのファイル削除・移動に対応するために
		//				ユーザがその情報を取得したときに更新する.
		public int		ObjectID
		{
			get{
				int	id	= -1;

				// Only disc groups have an ID: the first disc whose Title1 matches Name
				// case-insensitively; otherwise -1.
				switch (Prop)
				{
					case Property.DiscName:
						ObjectCollection	col	= MusicLib.AllDiscs.GetFilterCollection(
							new FilterOperation(Property.Title1, Operator.EqualNoCase, Name),
							null);
						if (col != null && col.Count > 0)
						{
							ObjectItem	disc	= col[0];
							if (disc != null)
								id	= disc.ObjectID;
						}
						break;
					default:
						break;
				}

				return id;
			}
		}

		// ClassID.
		// Return		num.
		// Description	指定オブジェクト ID のクラス ID を返す.
		public ObjectClass	ClassID
		{
			get{
				ObjectClass		classID	= ObjectClass.Unknown;

				// Disc groups take the class of the first matching disc, or Unknown if none match;
				// the others cast Prop.
				switch (Prop)
				{
					case Property.DiscName:
						ObjectItem			track	= null;
						ObjectCollection	ocol	= null;

						ocol	= MusicLib.AllDiscs.GetFilterCollection(
							new FilterOperation(Property.Title1, Operator.EqualNoCase
													,this.Name	), null);
						if (ocol != null && ocol.Count > 0)
						{
							track	= ocol[0];
							classID	= track.ClassID;
						}
						break;
					default:
						classID	= (ObjectClass) Prop;
						break;
				}

				return classID;
			}
		}

		// ChildItems.
		// Return		num.
		// Description	指定オブジェクト ID の子要素を返す.
		//				成功時 KOSureCollABC を返す.
		//				失敗時 NULL を返す.
		//				<周辺情報>
		//				 戻り値で返すインスタンスの開放は、呼出し側の責務とする
		public ObjectCollection	ChildItems
		{
			get{return CreateObjectCollection();}	// Track と Store の違いがあるので
		}

		// Duration.
		// Return		num.
		// Description	指定オブジェクト ID の再生時間を返す.
		public int		Duration
		{
			get{
				int	duration	= 0;

				duration	= Item.TotalDuration;
				// Integer division drops the remainder, so 245999 gives 245.
				return duration / 1000;
			}
		}

		internal Group	TrueItem
		{
			get{return Item;}
		}
	}
}
