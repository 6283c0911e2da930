/*
 * Models a control terminal in the virtual music library on top of ObjectItem, reading and writing
 * its fields through ItemData. Most setters filter input rather than fail: empty client info or
 * model names, non-ASCII or over-long titles, and any write to Title2, TitleLimit or ProfileCount
 * are silently dropped. TitleLimit and ProfileCount supply defaults when ItemData holds no value,
 * which is why IsNull reports them as never null. CreateObjectCollection builds the child profile
 * collection keyed by ClientInfo, and IsEquipment asks the media manager whether that same value
 * is registered.
 */
using System;
using System.Runtime.InteropServices;
using MCGSWRAPPERLib;
using NordaLio.MusicServer.Library.McDatabase;


namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	///		このクラスは制御端末Object用のクラスである。
	/// </summary>
	public class Client : ObjectItem
	{
		#region 定数
		/// <summary>
		/// Title length that TitleLimit returns when ItemData stores no limit; in that case the
		/// Title1 setter rejects a 15-character name.
		/// </summary>
		private const Int32				CZ1_NAME_MAX  = 14;
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="ppvMusicLib">VirtualMusicLibrary object</param>
		internal Client(VirtualMusicLibrary ppvMusicLib) : base(ppvMusicLib)
		{
		}

		/// <summary>
		///	プロファイルを含むObjectCollectionを作成する
		/// </summary>
		/// <param name="collection">子要素のデータコレクション</param>
		protected override ObjectCollection CreateObjectCollection(NordaLio.MusicServer.Library.McDatabase.DataItemCollection collection)
		{						
			ObjectCollection result = null;
			// プロファイルのコレクションオブジェクトを作る		
			ObjectCollect = new ProfileCollection(MusicLib);
			// The terminal's ClientInfo is the collection key, or an empty string when it is null.
			// Each call builds a new collection and replaces the inherited ObjectCollect.
			if (!IsNull(Property.ClientInfo))
			{
				((ProfileCollection)ObjectCollect).Set(ClientInfo, (ObjectClass)ItemData.ObjectClassID, collection);				
			}
			else
			{
				((ProfileCollection)ObjectCollect).Set("", (ObjectClass)ItemData.ObjectClassID, collection);				
			}
			result = ObjectCollect;
			return result;
		}

		/// <summary>
		///	指定されたプロパティがNULLかどうかのチェック
		/// </summary>
		/// <param name="property">チェックするプロパティのID</param>
		/// <returns>プロパティの値： True ＝ NULL ，　false ＝ NULLじゃない</returns>
		public override bool IsNull(Property property)
		{
			// Clears Error first, so every check, including the one CreateObjectCollection makes,
			// leaves a fresh status.
			Error = ErrorCode.NoError;
			// TitleLimitとProfileCountは必ずNullではない
			bool result;
			// The getters for these two substitute CZ1_NAME_MAX and
			// ProfileCollection.DEFAULT_PROFILE when ItemData has no value, so callers always get
			// a number.
			if (property == Property.TitleLimit || 
				property == Property.ProfileCount)
			{
				result = false;
			}else{
				result = base.IsNull(property);
			}
			return result;
		}

		#region プロパティ
		/// <summary>
		/// クライアントデバイスのMacアドレスを取得/設定する
		/// </summary>
		public override string ClientInfo
		{
			get{
				return ItemData.ClientInfo;
			}
			set{
				// 空文字の設定は禁止する
				if (!value.Equals("") )	{
					ItemData.ClientInfo = value;
				}
			}
		}

		/// <summary>
		/// 制御端末名を取得/設定する。
		/// </summary>
		public override string Title1{
			get{
				return base.Title1;
			}
			set{	
				// ASCII文字のみで最大長以内の場合のみ設定する
				if (VirtualMusicLibrary.IsASCIIOnly(value) && value.Length <= TitleLimit){
					base.Title1 = value;
				}
			}
		}

		/// <summary>
		/// Title2は使用しない
		/// </summary>
		public override string Title2{
			get { return "";}
			set { }
		}
		
		/// <summary>
		/// Titleの最大長を取得する
		/// </summary>
		/// <remarks>未設定の場合はCZ1_NAME_MAXを返す。</remarks>
		public override int TitleLimit{
			get{
				int result;
				if (ItemData.IsNull(PropertyID.TitleLimit))
				{
					result = CZ1_NAME_MAX;
				}else{
					result = ItemData.TitleLimit;;
				}
				return result;
			}
			set{}
		}

		/// <summary>
		/// クライアントが持っているプロファイルの数を取得する。
		/// </summary>
		public override int ProfileCount{
			get{
				int result;
				if(ItemData.IsNull(PropertyID.ProfileCount))
				{
					// 未設定の場合はデフォルト値
					result = ProfileCollection.DEFAULT_PROFILE;
				}else{
					// 制御端末のデータからProfileCountを求める
					result = ItemData.ProfileCount;
				}
				return result;
			}
			set{
			}
		}

		/// <summary>
		/// 子要素が２つ以上の場合はtrueを返す。
		/// </summary>
		public override bool HasProfileBtn{
			get{
				// Zero or one child gives false; the profile button needs at least two.
				if(ChildCount > 1){
					return true;					
				}else{
					return false;
				}
			}
		}

		/// <summary>
		/// Clientが設置されている制御端末かどうかを取得する。
		/// </summary>
		/// <returns>Macアドレスが登録済みなら真</returns>
		public override bool IsEquipment{
			get{
				bool result = false;
				// Without a library or media manager the terminal counts as installed. With one, a
				// COMException from the registration lookup leaves the result false.
				if (MusicLib != null && MusicLib.MediaMan != null){
					MCGSWRAPPERLib.MediaManager localMediaMan = MusicLib.MediaMan;
					if (localMediaMan != null){
						try{
							if (localMediaMan.IsMacAddressRegistered(ClientInfo)){
								result = true;
							}
						}catch (COMException){}
					}
				}else{
					// MediaManagerが無い場合は設置端末とみなす
					result = true;
				}
				return result;
			}
		}

		/// <summary>
		/// タイトルが読み取り専用かどうかを取得する
		/// </summary>
		public override bool TitleReadOnly{
			get{
				bool result = false;
				// Only the stored value 1 counts as read-only; any other value reads as editable.
				if(ItemData.TitleReadOnly == 1){
					result = true;
				}else{
					result = false;
				}
				return result;
			}
		}

		/// <summary>
		///		機種名を取得/設定する
		/// </summary>
		public override string ModelName{
			get{
				return ItemData.ModelName;
			}
			set{
				// 空文字は設定しない
				if (!value.Equals("") ) {
					ItemData.ModelName = value;
				}
			}
		}

		/// <summary>
		///		制御端末の表示名を取得する
		/// </summary>
		public override string ClientDispName{
			get{
				string CZ1Dname;
				string[] tmpstr = new string[6];
				// タイトルが読み取り専用なら
				if(ItemData.TitleReadOnly == 1){
					// 「タイトル (MACアドレス)」の形式にする
					for(int i = 0; i < 6; i++){
						tmpstr[i] = ItemData.ClientInfo.Substring(i*2, 2);
					}
					string tmpMacAddr = String.Join("-", tmpstr );
					CZ1Dname = ItemData.Title1 + " (" + tmpMacAddr + ")";
				} else {
					CZ1Dname = ItemData.Title1;
				}
				return CZ1Dname;
			}
			set{}
		}
		#endregion
	}
}
