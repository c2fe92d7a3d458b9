/*
 * Signature for start event handlers, which receive a StartEventArgs with no data.
 */
namespace Autorun
{
	public delegate void StartEventHandler(object sender, StartEventArgs e);
}
