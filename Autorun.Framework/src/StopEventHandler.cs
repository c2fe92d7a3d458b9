/*
 * Signature for stop event handlers, which receive a StopEventArgs instance.
 */
namespace Autorun
{
	public delegate void StopEventHandler(object sender, StopEventArgs e);
}
