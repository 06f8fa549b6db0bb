namespace Photon.Chat {
    /// <summary>Options for creating a channel.</summary>
    public class ChannelCreationOptions
    {
        /// <summary>
        /// One shared instance. Changing its properties changes the defaults for every caller that
        /// uses it.
        /// </summary>
        public static ChannelCreationOptions Default = new ChannelCreationOptions();

        /// <summary>Enables MaxSubscribers feature (with value over 0). Default: 0.</summary>
        public int MaxSubscribers { get; set; }

        /// <summary>Enables PublishSubscribers feature. Default: False.</summary>
        public bool PublishSubscribers { get; set; }
    }


}
