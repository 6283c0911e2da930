using System.Collections;

namespace NordaLio.MusicServer.Service.McFolderWatcher
{
	/// <summary>
	/// Missing from the first commit; written from its callers in FolderWatcher (the paths whose import
	/// failed): a list that keeps at most Limit entries, dropping the oldest when a new one is added.
	/// </summary>
	public class LimitArrayList
	{
		public const int Limit = 1000;
		private ArrayList List = new ArrayList();

		public int Add(object value)
		{
			if (List.Count >= Limit)
			{
				List.RemoveAt(0);
			}
			return List.Add(value);
		}

		public int IndexOf(object value)
		{
			return List.IndexOf(value);
		}

		public void RemoveAt(int index)
		{
			List.RemoveAt(index);
		}
	}
}
