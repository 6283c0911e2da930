// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/MnRadioCollection.cs (namespace renamed to McLogViewer).
// Copied from NordaLio.MusicServer.Appli.McAutolink/src/NordaLio/MusicServer/Appli/McAutolink/MnControl/MnRadioCollection.cs, namespace renamed.
using System.Collections;

namespace NordaLio.MusicServer.Appli.McLogViewer.MnControl
{
	/// <summary>
	/// MnRadioタイプのボタンを管理するためのクラス。
	/// </summary>
	class MnRadioCollection : CollectionBase
	{
		#region メソッド
		public int Add(MnOnOffButton button)
		{
			// Returns the index the new button gets, which RBtnAdd passes back to its caller.
			return this.List.Add(button);
		}

		public void Remove(MnOnOffButton button)
		{
			// CollectionBase throws ArgumentException when the button is not in the list.
			this.List.Remove(button);
		}
		#endregion

		#region プロパティ
		public MnOnOffButton this[int index]
		{
			get
			{
				// Typed view over CollectionBase's untyped list; an entry that is not an
				// MnOnOffButton fails this cast.
				return (MnOnOffButton)this.List[index];
			}
			set
			{
				this.List[index] = value;
			}
		}
		#endregion
	}
}
