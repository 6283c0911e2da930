/*
 * Keeps the library's client records as a collection. Set takes a database item collection and
 * records, in order, the ObjectIDs of the items whose IsEquipment is true. Count and the indexer
 * work only through that ID list, so Set must run before either is used. Update writes pending
 * edits back, first passing an edited Title1 through DoublePrevention so that it does not clash
 * with another title. AddItem creates a client, saves it and then gives it a fixed number of
 * numbered profiles. The two delete methods remove the child profiles, the matching MediaManager
 * access entry and the record itself, then save.
 */
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	/// クライアントコレクション
	/// </summary>
	public class ClientCollection : ObjectCollection
	{
		//=================================
		// private フィールド
		//=================================
		/// <summary>仮想クライアント登録プロファイルの一覧</summary>
		private ArrayList VirtualClients = new ArrayList();

		internal ClientCollection(VirtualMusicLibrary ppvMusicLib):base(ppvMusicLib)
		{
            // Both constructors set the collection type to Client because they go through
            // different base constructors.
            this.PCollectionID = ObjectClass.Client;    // コレクションのタイプを設定
		}
		internal ClientCollection()
		{
			this.PCollectionID = ObjectClass.Client;	// コレクションのタイプを設定
		}

        /// <summary>
        /// プロパティ更新メソッド（内部用）
        /// </summary>
        /// <param name="ppvDBCollection">更新するデータベースのCollection</param>
		internal override void Set(NordaLio.MusicServer.Library.McDatabase.DataItemCollection ppvDBCollection)
		{
			this.Collection = ppvDBCollection;
			// The ID list is emptied and rebuilt from the new collection, so no ObjectID from an
			// earlier Set remains; an item that CreateObjectItem returns as null, or that is not
			// equipment, is left out, so Count can be smaller than Collection.Count.
			this.VirtualClients.Clear();//初期化

			// 仮想クライアントIDのリストを作る
			ObjectItem item = null;
			for(int i=0; i<this.Collection.Count; i++)
			{
				// Example: in five rows where only rows 1 and 3 are equipment, VirtualClients
				// becomes [id1, id3], Count is 2 and this[1] is the client of row 3.
				item = this.CreateObjectItem(this.Collection[i]);
				if((item!=null)&&(item.IsEquipment)) this.VirtualClients.Add(item.ObjectID);
			}				
			return;
		}

        /// <summary>
        /// フィルタソートプロパティ更新メソッド
        /// </summary>
        /// <param name="filter">フィルタ条件</param>
        /// <param name="sort">ソート条件</param>
        /// <returns>条件に従ったObjectCollectionのReference</returns>
		public override ObjectCollection  GetFilterCollection(FilterOperation filter,SortOperation sort)
		{
			this.Error=ErrorCode.NoError;

			// フィルタ・ソート条件が設定された、新規コレクションを生成 
			NordaLio.MusicServer.Library.McDatabase.DataItemCollection conditionalCollection = this.GetConditionalCollection(filter,sort);	// 指定されたOperationで絞込み
			// The filtered rows are wrapped in a new ClientCollection that builds its own ID list
			// in Set; this instance and its Collection are left unchanged.
			ObjectCollection updateCollection = new ClientCollection(this.MusicLib);
			updateCollection.Set(conditionalCollection);	// 自身のプロパティを更新
			return updateCollection;
		}

		/// <summary>
		/// プロパティ更新メソッド
		/// </summary>
		/// <returns>更新成功可否</returns>
		public override bool Update()
		{
			this.Error = ErrorCode.NoError;
			bool retValue = true;

			DataRowState rowState;//データベースの更新状態取得用
			int collectionCount = this.Count;//コレクション数

			ObjectItem	editedItem = null;
			NordaLio.MusicServer.Library.McDatabase.DataItemCollection confirm = null;
			NordaLio.MusicServer.Library.McDatabase.Filter modifiedFilter = null;
			try
			{
				// Only the first client found modified has its Title1 checked and possibly
				// renamed; every path inside the if leaves the loop with break, so later modified
				// clients are not checked before Collection.Update is called.
				for(int i = 0; i < collectionCount; i++)
				{
					//Title1の編集処理
					rowState = this.IsRowModified((int)this.VirtualClients[i]) ? DataRowState.Modified : DataRowState.Unchanged;
					if(rowState == DataRowState.Modified)
					{
						editedItem = this[i];

						//プロパティが更新されている最も先頭のデータを取得する
						modifiedFilter = new NordaLio.MusicServer.Library.McDatabase.Filter(
							NordaLio.MusicServer.Library.McDatabase.PropertyID.ObjectID,
							NordaLio.MusicServer.Library.McDatabase.FilterOp.Equal,
							editedItem.ObjectID
							);

						// The stored record is read straight from the database by ObjectID; since
						// the edit is not saved yet, it still holds the old Title1, which the
						// comparison below relies on.
						confirm = MusicLib.GetCollectionDirect( modifiedFilter, null );
						// With no stored record there is nothing to rename; retValue stays true,
						// so Collection.Update still runs.
						if(confirm.Count <= 0)
						{
							//ここでBreakするということは編集する対象がいなかったこと
							break;
						}
						NordaLio.MusicServer.Library.McDatabase.DataItem confirmAudio = confirm[0];


						//更新する（以下２つは更新しない)
						// 		変更のTitle空白チェック
						//		メモリ上の変更前プロパティと動的に更新したプロパティの一致チェック
						if(	(confirmAudio != null) 					&&
							(!confirmAudio.IsNull(NordaLio.MusicServer.Library.McDatabase.PropertyID.Title1))	&& 
							(editedItem.Title1 == confirmAudio.Title1)

						)
						{
							//編集する対象も、プロパティが変更されていない。
							break;
						}

						//重複チェックを行う
						string newTitle1 = DoublePrevention(
							editedItem.ObjectID    ,
							Property.Title1        ,
							editedItem.Title1      
							);

						// DoublePrevention may append a space and a number, so the length is
						// checked afterwards; a result longer than TitleLimit leaves the title as
						// edited, makes retValue false and skips the save.
						if(newTitle1.Length <= editedItem.TitleLimit)
						{
							//Titleの長さは問題ない
							editedItem.Title1=newTitle1;
							break;
						}
						else
						{
							//Titleの長さが長すぎる
							retValue = false;
							break;
						}

					}//if

				}//for

				// Pending changes are written only when the title check above did not fail.
				if (retValue)
				{
					this.Collection.Update();
				}
			}
			catch(System.Exception)
			{
				// An exception from the lookup, the rename or the save ends as DatabaseError and
				// false.
				this.Error = ErrorCode.DatabaseError;
				retValue = false;
			}
		
			return retValue;
		}

		/// <summary>
		/// クライアントの追加
		/// </summary>
		/// <param name="param">クライアントパラメータ</param>
		/// <returns>追加したクライアントのReference</returns>
		public Client AddItem( ClientParam param )
		{
			this.Error = ErrorCode.NoError;
			Client retClient = null;

			//---クライアント
			retClient = (Client)base.AddItem(ObjectClass.Client);
			// base.AddItem can return null, in which case nothing else is done and null is
			// returned.
			if(retClient != null)
			{
				retClient.Title1		= param.Title1;
				retClient.Title2		= param.Title2;
				retClient.ClientInfo 		= param.ClientInfo ;

				// The client row is saved before its profiles are created, and the profiles are
				// built only if that save succeeds.
				if(this.Update() == true)
				{
					//---プロファイル(CE接続時に必要となる)
					//全てのプロファイルは挿入出来ないので、プロファイルプロパティの作りかえが必要
					MusicLib.Reading(ObjectClass.Profile); // 未読のプロファイルを読み込む
					// Unread profiles are loaded first so AllProfiles.Count includes every
					// existing profile, and new names continue from it. Example: with 4 profiles
					// already present, the first new one is named PF-No.05; the format 00 pads to
					// two digits but sets no upper limit, so count 100 gives PF-No.100.
					int nowCount = MusicLib.AllProfiles.Count;
					ProfileCollection profiles = (ProfileCollection)retClient.ChildItems;
					for(int i=0;i<ProfileCollection.DEFAULT_PROFILE; i++)
					{
						nowCount ++;
						ProfileParam prfParam = new ProfileParam("PF-No."+nowCount.ToString("00"),"PF-No."+nowCount.ToString("00"));
						//プロファイルだけは検証しない。。
						profiles.AddItem(prfParam);
					}
					//プロファイルを更新する
					profiles.Update();
				}
				else
				{
					//データベースが更新できない。
					//後始末
					//追加したクライアントを削除する。
					this.Error = ErrorCode.DatabaseError;

					// After a failed save, the half-created client is removed again and null is
					// returned.
					this.DeleteItemFromObjectID(retClient.ObjectID);

					retClient = null;
				}
			}
			return retClient;
		}

		/// <summary>
		/// ObjectIDからクライアントを削除
		/// MediaManagerも削除する
		/// </summary>
		/// <param name="ObjectID">削除するObjectID</param>
		/// <returns>成功可否</returns>
		public override bool DeleteItemFromObjectID(int ObjectID)
		{
			bool retValue = true;
			this.Error=ErrorCode.NoError;
			try
			{
				//プロファイルを先に削除する。
				ObjectItem target;
				// If no client has this ObjectID, the dereference below throws, and the catch
				// turns that into DatabaseError and false.
				target = this.GetItemFromObjectID(ObjectID);
				ObjectCollection prfCollection = target.ChildItems;

				int childCount = 0;
				if(prfCollection	!= null)
				{
					//一応Nullチェック
					childCount = prfCollection.Count;
				}

				// Profiles are deleted from the last index down, so removing one does not shift
				// the indexes that are still to be visited.
				for(int i = childCount-1; i >= 0; i--)
				{
					((ProfileCollection)prfCollection).DeleteContainment(i);
				}

				//MediaManagerの削除
				//MediaManagerのAccessList削除
				//MediaManagerとは、
				//		ボタンを一つしか使えなくするようにするためのAccessListを持っていて、
				//		他のボタンが押されたときにそのレベルでそのボタンを押す事ができるか
				//		できないかを判定するのに使われるクラス
				if((MusicLib != null) && (MusicLib.MediaMan != null))
				{
					MCGSWRAPPERLib.MediaManager media = MusicLib.MediaMan;
					// Access list positions run from 1 to GetAccessListCount inclusive, and the
					// count is read again on each pass; only the first entry whose address equals
					// the client's ClientInfo is removed.
					for(int i=1;i<=media.GetAccessListCount();i++)
					{
						string stMacAddress	= media.GetMacAddress(i);
						if(stMacAddress==target.ClientInfo)
						{
							media.RemoveFromAccessList(i);
							break;
						}
					}
				}
				//元々Collectionにあるレコードを削除する
				this.Collection.DeleteItemFromObjectID(ObjectID);
				// Update runs the title check and, if it passes, saves the deletion through
				// Collection.Update, so its result becomes this method's result.
				retValue = this.Update();
			}//try
			catch(System.Exception)
			{
				this.Error=ErrorCode.DatabaseError;
				retValue = false;
			}
			return retValue;
		}//DeleteItemFromObjectID(int ObjectID)

		/// <summary>
		/// 要素番号からクライアントを削除
		/// MediaManagerも削除する
		/// </summary>
		/// <param name="order">削除する要素番号</param>
		/// <returns>成功可否</returns>
		public override bool DeleteItem(int order)
		{
			this.Error=ErrorCode.NoError;
			bool retValue = true;
			try
			{
				// order is a position in the equipment ID list, not in Collection; a value out of
				// range throws and ends in the catch.
				int ObjectID = this[order].ObjectID;
				//プロファイルを先に削除する。
				ObjectCollection prfCollection = this[order].ChildItems;

				int childCount = 0;
				if(prfCollection	!= null)
				{
					//一応Nullチェック
					childCount = prfCollection.Count;
				}

				for(int i = childCount-1; i >= 0; i--)
				{
					((ProfileCollection)prfCollection).DeleteContainment(i);
				}


				//MediaManagerの削除
				//MediaManagerのAccessList削除
				//MediaManagerとは、
				//		ボタンを一つしか使えなくするようにするためのAccessListを持っていて、
				//		他のボタンが押されたときにそのレベルでそのボタンを押す事ができるか
				//		できないかを判定するのに使われるクラス
				if((MusicLib != null) && (MusicLib.MediaMan != null))
				{
					MCGSWRAPPERLib.MediaManager media = MusicLib.MediaMan;
					for(int i=1;i<=media.GetAccessListCount();i++)
					{
						string stMacAddress	= media.GetMacAddress(i);
						// this[order] is looked up again on each comparison; it resolves through
						// the ID list, which this method leaves unchanged, so it names the same
						// client each time.
						if(stMacAddress==this[order].ClientInfo)
						{
							media.RemoveFromAccessList(i);
							break;
						}
					}
				}
				//元々Collectionにあるレコードを削除する
				this.Collection.DeleteItemFromObjectID(ObjectID);

				//MusicLibからコールされた物はUpdateにすべて解決させる
				if(MusicLib!=null) retValue = this.Update();
				else   this.Collection.Update();//単独で更新

			}//try
			catch(System.Exception)
			{
				this.Error=ErrorCode.DatabaseError;
				retValue = false;
			}
			return retValue;
		}

		/// <summary>
		/// 指定ObjectIDの行が更新状態かどうかを返す
		/// </summary>
		private bool IsRowModified(int objectID)
		{
			// Rows not in Modified state are skipped before any item is built, so CreateObjectItem
			// runs only for changed rows; the first modified row with a matching ObjectID gives
			// true.
			for(int j = 0; j < this.Collection.Count; j++)
			{
				if(this.Collection[j].RowState != DataRowState.Modified) continue;
				ObjectItem row = this.CreateObjectItem(this.Collection[j]);
				if((row != null) && (row.ObjectID == objectID)) return true;
			}
			return false;
		}

        /// <summary>
        /// 文字列の重複を防ぐために作成された文字列を返すメソッド
        /// ※プロパティ変更時のみ使用可
        /// </summary>
        /// <returns>作成された文字列</returns>
		protected override string DoublePrevention(int objectID , Property property , string title)
		{
			string retTitle;

			int accessListCount;//アクセスリストの数
			int number;//使われている一番大きい数から作られ，AccessListに含まれている値
			
			ObjectCollection searchCollection  = null;
			// The first search finds titles equal to the given one, ignoring case, among records
			// whose TitleReadOnly is not 1, sorted ascending by the property.
			FilterOperation editPrevent = new FilterOperation(property , Operator.EqualNoCase,title);

			//CDsaとオブジェクトをつける
			editPrevent =(editPrevent & (new FilterOperation(Property.TitleReadOnly , Operator.NotEqual , 1)));

			SortOperation editPSort = new SortOperation(property,true);

			//渡された条件に適したCollectionを作成
			searchCollection = this.GetFilterCollection( editPrevent , editPSort );

			// If nothing matches, or the only match is the object itself, the title is already
			// unique and is returned unchanged.
			if(searchCollection.Count == 0)
			{
				retTitle = title;
			}
			else
			{
				if((searchCollection.Count == 1) && (searchCollection[0].ObjectID == objectID ))
				{
					//アクセスリストの中でタイトルが被っているものがなく，
					//自分がコレクションにある場合
					retTitle = title;
				}
				else
				{
					//アクセスリストの中にタイトルが被っているものが存在し，同じタイトルがついてしまう場合

					//Title1が被っている物が存在する場合は
					//末尾に半角スペース＋番号で重複を回避する。
					string editTitle = System.Text.RegularExpressions.Regex.Escape(title).ToLower();
					// The title is escaped and lowercased, so the pattern accepts only that exact
					// text followed by one space and digits, compared in lower case; for Room it
					// matches room 2 but not room 2b or room2.
					Regex regEx = new Regex("^" + editTitle + "\\ [0-9]+$");

					// The second search gathers candidates through LikeNoCase on the title plus a
					// space; the regex below then keeps only the exact numbered forms.
					editPrevent =(new FilterOperation(property , Operator.LikeNoCase  , title + " " ));

					//コレクションを作る
					searchCollection = this.GetFilterCollection( editPrevent , editPSort );

					//アクセスリストの中でタイトルが被っているものがあり，
					//同じタイトルがついてしまう場合
					int collCount = searchCollection.Count;
					if(collCount != 0)
					{
						ChildListCollection collectInfo = searchCollection.ChildList;
						ArrayList accessList = new ArrayList();
					
						int number2 = 2;
					
						retTitle = "";

						for(int i=0;i<collCount;i++)
						{

							//正規表現を使って取得した値がIndex No. 末文字から
							//「半角スペース＋整数値」の形になっている物をリスト化する。
							Match match = regEx.Match(collectInfo.Title1[i].ToLower());

							if(match.Success == true)
							{
								//正規表現にマッチした物

								//今まさにEdit中のものは番号の対象から外す

								editTitle = collectInfo.Title1[i];
								int test_lastIndexOf = editTitle.LastIndexOf(" ");
								int test_length = editTitle.Length;
								// The digits after the last space are parsed as the suffix number;
								// a suffix too large for int makes Convert.ToInt32 throw.
								string test_substring = editTitle.Substring(test_lastIndexOf+1,test_length-(test_lastIndexOf+1));
								number  = System.Convert.ToInt32(test_substring);

								// The object being edited is stored as -1, so its own number does
								// not block reuse of that number.
								if(	(collectInfo.ObjectID[i] == objectID) )
								{
									//Editプロパティ変更の物である
									number = -1;
								}

								accessList.Add(number);
							}
						}

						if(accessList.Count != 0)
						{
							// After sorting, number2 starts at 2 and is raised by one each time an
							// entry is at most number2, skipping -1 and 1. Example: Room 2 and
							// Room 3 give [2,3], so number2 goes from 2 to 3 to 4 and the result
							// is Room 4; Room 3 and Room 5 give [3,5], neither step applies, and
							// the result is Room 2.
							accessList.Sort();
							accessListCount = accessList.Count;

							for(int i=0;i<accessListCount;i++)
							{
								number = (int)accessList[i];
								if((number != -1) && (number != 1) && (number2 >= number))
								{
									number2++;
								}
							}
						}
					
						// When no candidate matched the regex, number2 is still 2, so both
						// branches give the title plus 2.
						if(editTitle.Equals(""))
						{
							retTitle = title + " 2";
						}
						else
						{
							retTitle = title + " " + number2;
						}
					}
					else
                    {
                        // The second search found nothing, so the first numbered form, with suffix
                        // 2, is free.
                        retTitle = title + " 2";
                    }
				}
			}
			return retTitle;
		}

		//=====================================
		// protected overrideメソッド(呼び出しクラス関連)
		//=====================================
		/// <summary>
		/// コレクションのCount値取得（読み取り専用）
		/// </summary>
		public override int Count
		{
			get 
			{
				// Counts only the equipment IDs gathered by Set, not every row of Collection.
				return this.VirtualClients.Count;
			}
		}

		/// <summary>
		/// 要素の取得（読み取り専用）
		/// </summary>
		public override ObjectItem this[int index]
		{
			get
			{
				// Each access looks the item up again by its ObjectID, so every call does a fresh
				// lookup.
				return this.GetItemFromObjectID((int)this.VirtualClients[index]);
			}
		}

	}
}
