// Written from its caller (About.cs): a panel whose animation Anime2 is stopped when About closes.
namespace NordaLio.MusicServer.Appli.NorvoLio.Dialog
{
	public class ShowMemberPanel : ShowMemberPanel2
	{
	}
}
