/*
 * Builds a SOAP response body as text by appending XML fragments, starting from the XML
 * declaration the constructor sets. Calls must follow document order: envelope, encoding style,
 * body, action start, arguments, then the matching end calls in reverse.
 */
namespace NordaLio.MusicServer.Service.MimeLia
{
	public class SOAPResponse : HTTPMessage
	{
		/// <summary>
		/// Holds the response element name, so that SetEndSOAPAction or SetEndSOAPActionCX can
		/// write the matching close tag; for example, "Browse" becomes "BrowseResponse".
		/// </summary>
		private string SOAPAction;

		public SOAPResponse() : base()
		{
			SOAPAction	= "";
			sBody = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n";
		}

		public void SetStartEnvelope(string sEnvelopeNameSpaceUri)
		{
			// The envelope tag is left open; SetEncodingStyle writes the closing ">", so it must
			// be called next.
			sBody	= sBody + "<s:Envelope xmlns:s=\"" + sEnvelopeNameSpaceUri + "\"\r\n";
		}

		public void SetEncodingStyle(string sEncodingStyle)
		{
			sBody	= sBody + " s:encodingStyle=\"" + sEncodingStyle + "\">\r\n";
		}

		public void SetStartBody()
		{
			sBody	= sBody + "\t<s:Body>\r\n";
		}

		public void SetStartSOAPAction(string sSOAPAction, string sSOAPActionNameSpaceUri)
		{
			sBody = sBody + "\t\t<u:" + sSOAPAction + "Response xmlns:u=\"" + sSOAPActionNameSpaceUri + "\">\r\n";
			SOAPAction = sSOAPAction + "Response";
		}

		public void SetEndSOAPAction()
		{
			sBody = sBody + "\t\t</u:" + SOAPAction + ">\r\n";
		}

		public void SetStartSOAPActionCX(string sSOAPAction, string sSOAPActionNameSpaceUri)
		{
			sBody = sBody + "\t\t<cx:" + sSOAPAction + "Response xmlns:cx=\"" + sSOAPActionNameSpaceUri + "\">\r\n";
			SOAPAction = sSOAPAction + "Response";
		}

		public void SetStartSOAPActionNonTagCX(string sSOAPAction, string sSOAPActionNameSpaceUri)
		{
			// This writes a self-closing element, so no end call is needed after it.
			sBody = sBody + "\t\t<cx:" + sSOAPAction + "Response xmlns:cx=\"" + sSOAPActionNameSpaceUri + "\" />\r\n";
			SOAPAction = sSOAPAction + "Response";
		}


		public void SetEndSOAPActionCX()
		{
			sBody = sBody + "\t\t</cx:" + SOAPAction + ">\r\n";
		}

		public void SetEndBody()
		{
			sBody	= sBody + "\t</s:Body>\r\n";
		}

		public void SetEndEnvelope()
		{
			sBody	= sBody + "</s:Envelope>\r\n";
		}

		public void SetArgument(string argName, string argValue)
		{
			sBody = sBody + "<" + argName + ">" + argValue + "</" + argName + ">\r\n";
		}

		public string XML
		{
			set{sBody = value;}
			get{return sBody;}
		}

	}
}
