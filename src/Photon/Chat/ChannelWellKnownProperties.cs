/*
 * Defines two byte constants, 255 and 254, named after channel settings.
 */
#pragma warning disable 1591

namespace Photon.Chat
{
    public class ChannelWellKnownProperties
    {
        public const byte MaxSubscribers = 255;
        public const byte PublishSubscribers = 254;
    }
}
