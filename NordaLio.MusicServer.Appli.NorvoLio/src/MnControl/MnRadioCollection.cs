using System.Collections;
using System.Windows.Forms;



namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
	/// <summary>
	/// Summary description for MnRadioCollection.
	/// </summary>
	internal class MnRadioCollection : CollectionBase 
	{
		
		/// Add button
		
		public int Add(MnOnOffButton button)
		{
			// Returns the position the button was stored at, equal to the count before adding.
			return List.Add(button);
		}

		/// Remove member from collection
		
		public void Remove(MnOnOffButton button)
		{
			// CollectionBase throws ArgumentException when the button is not in the list.
			List.Remove(button);
		}

		/// This property will allow us to get or set
		/// an element in our collection using an
		/// indexer on this class
		

		public MnOnOffButton this[int index] {

			get {

				return(MnOnOffButton) List[index];
			}

			set {

				List[index] = value;
			}
		}
	}
}
