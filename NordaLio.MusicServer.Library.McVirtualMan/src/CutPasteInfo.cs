namespace NordaLio.MusicServer.Library.McVirtualMan {

	using System;

	// ---------------------------------
	// struct: CutPasteInfo
	// ---------------------------------
	/// <summary>
	/// CutPasteを実行するときに使用する引数情報
	/// </summary>
	public struct CutPasteInfo : ICloneable {
		/// <summary>
		/// PasteするlocationのClass指定
		/// </summary>
		public ObjectClass ParentClass;
		/// <summary>
		/// PasteするlocationのObjectID指定
		/// </summary>
		public int ParentObjectID;
		/// <summary>
		/// 移動されるObjectIDs
		/// </summary>
		public int[] ChildObjectIDs;

		// ---------------------------------
		// method: CutPasteInfo
		// ---------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentClass">移動先のClassId</param>
		/// <param name="parentObjectID">移動先のObjectID</param>
		/// <param name="childObjectIDs">移動されるObjectIDs</param>
		public CutPasteInfo(ObjectClass parentClass, int parentObjectID, int[] childObjectIDs) {
			ParentObjectID = parentObjectID;
			ParentClass = parentClass;
			if (childObjectIDs != null) {
				// The array is copied, so later edits by the caller do not change the IDs to move.
				// A null array stays null.
				ChildObjectIDs = (int[])childObjectIDs.Clone();
			} else {
				ChildObjectIDs = childObjectIDs;
			}
		}

		/// <summary>
		/// コピーを作ります
		/// </summary>
		/// <returns>コピー</returns>
		public object Clone() {
			// Returns a boxed copy that shares the ChildObjectIDs array with the source.
			return this;
		}
	}
}// NordaLio.MusicServer.Library.McVirtualMan
