/*
 * Delegate signature for handlers of glove input link events.
 */
namespace HandDriverWPF.Events
{
    public delegate void GloveInputLinkEventHandler(object sender, GloveInputLinkEventArgs e);
}
