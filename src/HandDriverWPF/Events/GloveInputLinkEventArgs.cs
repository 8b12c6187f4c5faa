/*
 * Event data wrapping one GloveInputLib InputData value for glove input events.
 */
using GloveInputLib;

namespace HandDriverWPF.Events
{
    public class GloveInputLinkEventArgs
    {
        public GloveInputLinkEventArgs(InputData data)
        {
            Data = data;
        }

        public InputData Data { get; }
    }
}
