/*
 * Keeps MnOnOffButton items in an untyped CollectionBase list, so callers add, remove and index
 * buttons without casting.
 */
using System.Collections.Generic;

namespace NordaLio.MusicServer.Appli.McAutolink.MnControl
{
    class MnCheckCollection : System.Collections.CollectionBase
    {
        public int Add(MnOnOffButton button)
        {
            // Returns the zero-based index the button was stored at.
            return this.List.Add(button);
        }

        public void Remove(MnOnOffButton button)
        {
            this.List.Remove(button);
        }

        public MnOnOffButton this[int index]
        {
            get
            {
                // The cast assumes only buttons were stored.
                return (MnOnOffButton)this.List[index];
            }

            set
            {
                this.List[index] = value;
            }
        }
    }
}
