/*
 * Declares the handler signature for module-change events carrying InstEventArgs.
 */
namespace NordaLio.MusicServer.Appli.MCInstall.Install
{
	public delegate void ModuleChangeEventHandler(object sender, InstEventArgs e);
}
