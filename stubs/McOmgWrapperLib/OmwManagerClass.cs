// Stands in for the COM class OmwManagerClass (McOmgWrapperLib): hands out the audio-file (128) and
// CD-drive (129) objects of this library's stand-ins.
using System;

namespace McOmgWrapperLib
{
	public class OmwManagerClass : IOmwManager, OmwManager
	{
		public virtual void InitOmg(int appId) { }

		public virtual object GetPcObject(int interfaceId)
		{
			if (interfaceId == (int)INTERFACE_ID.ID_PCFILE) return new OmwPCFileClass();
			if (interfaceId == (int)INTERFACE_ID.ID_PCCD) return new OmwPCCDClass();
			throw AudioFile.Error(ERR_RESULT.E_ERR_NOTSUPPORT);
		}
	}
}
