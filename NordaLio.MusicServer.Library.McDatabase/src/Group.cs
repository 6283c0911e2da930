using System;
using System.Data;

namespace NordaLio.MusicServer.Library.McDatabase {

	/// <summary>
	/// データベースプロパティによる分類のクラスです。
	/// </summary>
	public class Group : ICloneable {

		/// <summary>
		/// t_object テーブルへの参照です。
		/// </summary>
		protected DataTable _TableObject;

		/// <summary>
		/// t_containment テーブルへの参照です。
		/// </summary>
		protected DataTable _TableContainment;

		/// <summary>
		/// 分類で使用したプロパティ ID です。
		/// </summary>
		protected PropertyID _GroupPropertyID;

		/// <summary>
		/// 分類名です。
		/// </summary>
		protected string     _Name;

		/// <summary>
		/// 分類内の要素数です。
		/// </summary>
		protected int        _ChildCount;

		/// <summary>
		/// 分類内の要素数の再生時間の合計です。
		/// </summary>
		protected int        _TotalDuration;

		/// <summary>
		/// 元の分類名です。
		/// </summary>
		protected string     _OriginalName;

		/// <summary>
		/// データベースの元データと反映された状態かを保持するために使用します。
		/// </summary>
		protected DataRowState _State = DataRowState.Unchanged;


		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="tableObject">データベースの子要素テーブル</param>
		/// <param name="tableContainment">データベースのコンテナ関係テーブル</param>
		/// <param name="groupPropertyID">分類で使用したプロパティ ID</param>
		/// <param name="groupName">分類名</param>
		/// <param name="childCount">子要素数</param>
		/// <param name="totalDuration">再生時間の合計</param>
		public Group(DataTable tableObject, DataTable tableContainment,
				PropertyID groupPropertyID, string groupName,
				int childCount, int totalDuration) {

			// Only string-valued properties are accepted, since AcceptChanges matches rows by
			// comparing the column value with the old name as a string.
			if (groupPropertyID.ValueType != typeof(string)) {
				throw new ArgumentException("Illegal value type of property.");
			}

			_TableObject      = tableObject;
			_TableContainment = tableContainment;
			_GroupPropertyID  = groupPropertyID;
			_OriginalName     = groupName;
			_Name             = groupName;
			_ChildCount       = childCount;
			_TotalDuration    = totalDuration;
		}


		/// <summary>
		/// コピーコンストラクタです。
		/// </summary>
		/// <param name="original">複製もととなる Groupクラスのインスタンスです。</param>
		protected Group(Group original) {
			// _State is not copied, so a clone always starts Unchanged. This holds even when the
			// original has an unaccepted rename, in which case the clone's _Name and _OriginalName
			// differ.
			_TableObject      = original._TableObject;
			_TableContainment = original._TableContainment;
			_GroupPropertyID  = original._GroupPropertyID;
			_OriginalName     = original._OriginalName;
			_Name             = original._Name;
			_ChildCount       = original._ChildCount;
			_TotalDuration    = original._TotalDuration;

		}

		/// <summary>
		/// Groupクラスのインスタンスのコピーを作成する。
		/// </summary>
		/// <returns>コピーされた Groupクラスのインスタンス</returns>
		public object Clone() {

			return new Group(this);
		}


		/// <summary>
		/// 分類名です。
		/// </summary>
		public string Name {
			get {
				if (_State == DataRowState.Deleted) {
					throw new InvalidOperationException("This instance is deleted.");
				}

				return _Name;
			}
			set {
				if (_State == DataRowState.Deleted) {
					throw new InvalidOperationException("This instance is deleted.");
				}

				_Name = value;	
				// Any assignment, even of the same name, marks the group Modified.
				_State = DataRowState.Modified;
			}
		}

		/// <summary>
		/// 分類内の要素数です。
		/// </summary>
		public int ChildCount {
			get {
				return _ChildCount;
			}
		}

		/// <summary>
		/// 再生時間の合計です。
		/// </summary>
		public int TotalDuration {
			get {
				return _TotalDuration;
			}
		}

		/// <summary>
		/// このオブジェクトに対して行われている変更をないことにします。
		/// </summary>
		public void RejectChanges() {

			_State = DataRowState.Unchanged;
			_Name =  _OriginalName;
		}

		/// <summary>
		/// このオブジェクトに対して行われている変更をデータベースに反映します。
		/// </summary>
		public void AcceptChanges() {

			// This check comes before the state check, so it throws even when nothing has changed.
			if (_TableObject == null || _TableContainment == null) {
				throw new InvalidOperationException("Assigned table is not set.");
			}

			if (_State == DataRowState.Modified) {

				//
				// データベースを変更
				//
				for (int i = 0; i < _TableObject.Rows.Count; i++) {
					DataRow row = _TableObject.Rows[i];
					object name = row[_GroupPropertyID.ColumnName];

					// Only t_object rows are updated, matched by exact, case-sensitive equality
					// with the old name. Rows holding DBNull are skipped. The change is made in
					// the DataTable rows.
					if (name != null && name is string && (string)name == _OriginalName) {
						row[_GroupPropertyID.ColumnName] = _Name;
					}
				}
			}

			// The accepted name becomes the new original, so a later RejectChanges returns to it.
			_State = DataRowState.Unchanged;
			_OriginalName = _Name;
		}
	}
}
