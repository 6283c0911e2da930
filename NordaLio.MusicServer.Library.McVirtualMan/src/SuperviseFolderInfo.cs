/*
 * Records one supervised folder: its key, its path, a recommend switch and a SuperviseFlag value,
 * all set together by the constructor.
 */
namespace NordaLio.MusicServer.Library.McVirtualMan
{
	using System;

	[Serializable]
	public struct SuperviseFolderInfo
	{
		public int KeyID;
		public string Path;
		public bool Recommend;
		public SuperviseFlag Flag;

		public SuperviseFolderInfo(int keyID, string path, bool recommend, SuperviseFlag flag)
		{
			this.KeyID = keyID;
			this.Path = path;
			this.Recommend = recommend;
			this.Flag = flag;
		}
	}
} // namespace NordaLio.MusicServer.Library.McVirtualMan
