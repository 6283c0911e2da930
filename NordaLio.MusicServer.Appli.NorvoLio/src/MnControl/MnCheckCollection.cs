/*
 * Keeps MnOnOffButton items in an ordered list built on CollectionBase, casting them to and from
 * its untyped inner list.
 */
using System.Collections.Generic;

namespace NordaLio.MusicServer.Appli.NorvoLio.MnControl
{
    internal class MnCheckCollection : System.Collections.CollectionBase
    {
        public int Add(MnOnOffButton button)
        {
            // Returns the zero-based index where the button was added.
            return this.List.Add(button);
        }

        public void Remove(MnOnOffButton button)
        {
            this.List.Remove(button);
        }

        public MnOnOffButton this[int index]
        {
            get { return (MnOnOffButton)List[index]; }
            set { List[index] = value; }
        }
    }
}
