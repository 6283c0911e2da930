using System.Collections;

namespace NordaLio.MusicServer.Library.McVirtualMan
{
	/// <summary>
	/// Import before event structure
	/// </summary>
	public struct ImportInfo
	{
		/// <summary>
		/// インポート前の総数を外部でわかるようにしていました（例／プログレスバーなど）
		/// </summary>
		public int	Count;
		/// <summary>
		/// 旧内部処理のための残骸
		/// </summary>
		public ArrayList FileArray;
		/// <summary>
		/// 旧内部処理のための残骸
		/// </summary>
		public ArrayList FilesizeArray;

		/// <summary>
		/// Import before event structure constructor
		/// </summary>
		public ImportInfo(int count, ArrayList fileArray, ArrayList filesizeArray)
		{
			// Count is the total known before the import begins, meant for things like progress
			// bars.
			this.Count		= count;
			this.FileArray	= fileArray;

			// Both lists may be null, as they are in the placeholder that ImportEventArgs builds.
			this.FilesizeArray	= filesizeArray;
		}

	}
}
