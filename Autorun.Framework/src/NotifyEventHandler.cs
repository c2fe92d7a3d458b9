/*
 * Signature for handlers that receive a severity and message through NotifyEventArgs.
 */
namespace Autorun
{
	public delegate void NotifyEventHandler(object sender, NotifyEventArgs e);
}
