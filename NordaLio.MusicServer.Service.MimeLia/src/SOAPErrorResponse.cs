/*
 * Appends the open and close tags for the SOAP Fault, detail and UPnPError elements to the body
 * inherited from SOAPResponse; callers must call them in matching nested order inside the SOAP
 * body.
 */
namespace NordaLio.MusicServer.Service.MimeLia
{
	public class SOAPErrorResponse : SOAPResponse
	{
		public SOAPErrorResponse() : base()
		{}


		public void SetStartFault()
		{
			sBody	= sBody + "\t\t<s:Fault>\r\n";
		}

		public void SetStartDetail()
		{
			sBody	= sBody + "\t\t\t<detail>\r\n";
		}

		public void SetStartUPnPError()
		{
			sBody	= sBody + "\t\t\t\t<UPnPError xmlns=\"urn:schemas-upnp-org:control-1-0\">\r\n";
		}

		public void SetEndUPnPError()
		{
			sBody	= sBody + "\t\t\t\t</UPnPError>\r\n";
		}

		public void SetEndDetail()
		{
			sBody	= sBody + "\t\t\t</detail>\r\n";
		}

		public void SetEndFault()
		{
			sBody	= sBody + "\t\t</s:Fault>\r\n";
		}

	}
}
