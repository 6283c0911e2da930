/*
 * Builds a UPnP event notification body by appending XML text to the sBody string inherited from
 * HTTPMessage. The methods must be called in document order: the start methods, then one property
 * block per argument, then SetEndPropertySet.
 */
namespace NordaLio.MusicServer.Service.MimeLia
{
	/// <summary>
	/// GENANotify の概略の説明です。
	/// </summary>
	public class GENANotify : HTTPMessage
	{
		public GENANotify() : base()
		{
		}

		public void SetStartXML()
		{
			this.sBody = this.sBody + "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + HTTPMessage.CRLF;
		}
		public void SetStartPropertySet()
		{
			this.sBody = this.sBody + "<e:propertyset xmlns:e=\"urn:schemas-upnp-org:event-1-0\">" + HTTPMessage.CRLF;
		}
		public void SetStartProperty()
		{
			this.sBody = this.sBody + "\t<e:property>" + HTTPMessage.CRLF;
		}
		public void SetEndProperty()
		{
			this.sBody = this.sBody + "\t</e:property>" + HTTPMessage.CRLF;
		}
		public void SetEndPropertySet()
		{
			this.sBody = this.sBody + "</e:propertyset>" + HTTPMessage.CRLF;
		}

		public void SetArgument(string argName, string argValue)
		{
			// Name and value are inserted as given, with no XML escaping, so callers must pass
			// text that is already valid XML.
			this.sBody = this.sBody + "<" + argName + ">" + argValue + "</" + argName + ">" + HTTPMessage.CRLF;
		}

		////////////////////////// API /////////////////////

		public string XML
		{
			set{ this.sBody = value; }
			get{ return this.sBody; }
		}
	}
}
