/*
 * Lists animation kinds: basic, X or Y slides, bright, and slide-with-bright combinations.
 */
namespace NordaLio.MusicServer.Appli.NorvoLio
{
	public enum TypeAnimation
	{
		Basic,
		SlideX,
		SlideY,
		Bright,
		SlideXBright,
		SlideYBright
	}
}
