/*
 * Models a profile whose ClientInfo lists, comma separated, the terminal IDs and "terminal_button"
 * pairs it is assigned to, together with a collection of profiles. GetProfileInfo parses that list
 * from one terminal's point of view. ProfileCollection.AddItem appends an "ID_n" entry when the
 * collection belongs to a client. DeleteContainment undoes this by writing the free marker and
 * removing the containment. The overload that takes a MediaManager first removes the profile's
 * playlists from the generic DB and stops at the first failure.
 */
using System;
using System.Collections;
using NordaLio.MusicServer.Library.McDatabase;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	/// プロファイル(端末のプレイリストの入れ物)。ClientInfo は「端末ID_ボタン番号」をカンマで並べたもの。
	/// </summary>
	public class Profile : ObjectItem
	{
		/// <summary>どの端末にも割り当てられていないプロファイルの ClientInfo</summary>
		public const string FREE_PROFILE_STRING = "none";

		internal Profile(VirtualMusicLibrary ppvMusicLib) : base(ppvMusicLib) { }

		protected override ObjectCollection CreateObjectCollection(DataItemCollection collection)
		{
			PlayListCollection list = new PlayListCollection(MusicLib);
			// A null ClientInfo is passed as "", so the playlist collection is set up with no
			// terminal.
			list.Set(IsNull(Property.ClientInfo) ? "" : ClientInfo, ObjectClass.Profile, collection);
			ObjectCollect = list;
			return list;
		}

		public override string ClientInfo
		{
			get { return ItemData.ClientInfo; }
			set { ItemData.ClientInfo = value; }
		}

		/// <summary>
		/// 端末(clientInfo)から見たこのプロファイルの割り当て
		/// </summary>
		public ProfileInfo GetProfileInfo(string clientInfo)
		{
			// An entry equal to clientInfo marks a plain assignment, and clientInfo_N entries
			// collect N. Buttons take priority: for "A", the ClientInfo "A,A_2,B_1" gives
			// ProfileBtn with [2]. A non-numeric suffix makes int.Parse throw.
			ProfileInfo info = new ProfileInfo(ProfileType.Free);
			ArrayList btn = new ArrayList();
			if (!IsNull(Property.ClientInfo))
			{
				foreach (string s in ClientInfo.Split(','))
				{
					if (s == clientInfo) info.Type = ProfileType.Assign;
					else if (s.StartsWith(clientInfo + "_")) btn.Add(int.Parse(s.Substring(clientInfo.Length + 1)));
				}
			}
			if (btn.Count > 0)
			{
				info.Type = ProfileType.ProfileBtn;
				info.ProfileBtnIndex = (int[])btn.ToArray(typeof(int));
			}
			return info;
		}
	}

	/// <summary>
	/// プロファイルの割り当て情報
	/// </summary>
	public class ProfileInfo
	{
		public ProfileType Type;
		/// <summary>割り当てボタン番号(1から)</summary>
		public int[] ProfileBtnIndex = new int[0];
		public ProfileInfo(ProfileType type) { Type = type; }
	}

	/// <summary>
	/// プロファイルのコレクション(全プロファイル、または端末の子プロファイル)
	/// </summary>
	public class ProfileCollection : ObjectCollection
	{
		/// <summary>端末に作るプロファイル数(プロファイルボタン数)</summary>
		public const int DEFAULT_PROFILE = 5;
		/// <summary>
		/// The terminal ID added to new profiles; it is "" unless Set supplies one.
		/// </summary>
		private string ClientInfo = "";

		internal ProfileCollection(VirtualMusicLibrary ppvMusicLib) : base(ppvMusicLib)
		{
			PCollectionID = ObjectClass.Profile;
		}

		internal void Set(string clientInfo, ObjectClass parentClass, DataItemCollection ppvDBCollection)
		{
			ClientInfo = clientInfo;
			PParentClass = parentClass;
			base.Set(ppvDBCollection);
		}

		/// <summary>
		/// 端末の子として追加したプロファイルには「端末ID_ボタン番号」を付け、末尾に登録する。
		/// </summary>
		public Profile AddItem(ProfileParam param)
		{
			Profile item = (Profile)base.AddItem(ObjectClass.Profile);
			if (item != null)
			{
				item.Title1 = param.Title1;
				item.Title2 = param.Title2;
				if (ParentClass == ObjectClass.Client)
				{
					// Count is the button number and Count − 1 the containment order; for example,
					// Count 3 gives "ID_3" at order 2.
					item.ClientInfo = ClientInfo + "_" + Count;
					Collection.AddContainment(Count - 1, item.ObjectID);
				}
			}
			return item;
		}

		/// <summary>
		/// 端末からプロファイルを外す(プロファイル自体は残り、空きプロファイルに戻る)。
		/// </summary>
		public override bool DeleteContainment(int order)
		{
			Error = ErrorCode.NoError;
			if (ParentClass != ObjectClass.Client)
			{
				Error = ErrorCode.Failed;
				return false;
			}
			try
			{
				// The profile itself remains and is marked free before its containment is removed.
				// Update saves both, and any exception becomes DatabaseError.
				this[order].ClientInfo = Profile.FREE_PROFILE_STRING;
				Collection.DeleteContainment(order);
				return Update();
			}
			catch (Exception)
			{
				Error = ErrorCode.DatabaseError;
				return false;
			}
		}

		/// <summary>
		/// プロファイルのプレイリストを汎用DBから消してから端末から外す。
		/// </summary>
		public bool DeleteContainment(MCGSWRAPPERLib.MediaManager mediaMan, int order)
		{
			// Playlists are processed in order. The first refusal stops with that playlist's
			// error, leaving earlier playlists already removed from the generic DB and the profile
			// still attached.
			ObjectCollection lists = this[order].ChildItems;
			for (int i = 0; lists != null && i < lists.Count; i++)
			{
				if (!((PlayList)lists[i]).AcceptToGenricDB(mediaMan, GenericAcceptMode.Deleted, null))
				{
					Error = lists[i].GetLastError();
					return false;
				}
			}
			return DeleteContainment(order);
		}
	}
}
