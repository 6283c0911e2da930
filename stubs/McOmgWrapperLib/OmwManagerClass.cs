// TEMPORARY compile shell of the managed stand-in for the COM class OmwManagerClass (replaced by the real stand-in).
using System;

namespace McOmgWrapperLib
{
	public class OmwManagerClass : IOmwManager, OmwManager
	{
		public virtual void InitOmg( int appId) { throw new NotImplementedException(); }
		public virtual System.Object GetPcObject( int interfaceId) { throw new NotImplementedException(); }
	}
}
