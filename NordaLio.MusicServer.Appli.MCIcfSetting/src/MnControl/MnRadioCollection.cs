// Copied from NordaLio.MusicServer.Appli.MCInstall/src/MnControl/MnRadioCollection.cs for MCIcfSetting (namespace renamed).
using System.Collections;
using System.Collections.Generic;

namespace NordaLio.MusicServer.Appli.MCIcfSetting.MnControl
{
	/// <summary>
	/// Typed list of MnOnOffButton over CollectionBase. Add returns the new index, and the indexer
	/// casts each stored entry back to MnOnOffButton.
	/// </summary>
	class MnRadioCollection : CollectionBase
	{
		public int Add(MnOnOffButton button)
		{
			return List.Add(button);
		}

		public void Remove(MnOnOffButton button)
		{
			List.Remove(button);
		}

		public MnOnOffButton this[int index]
		{
			get { return (MnOnOffButton)List[index]; } 
			set { List[index] = value; } 
		}
	}
}
