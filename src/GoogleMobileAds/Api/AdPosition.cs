namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The screen position of the banner ad in the game.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// The banner ad should be displayed at the top of the screen.
        /// </summary>
        Top,

        /// <summary>
        /// The banner ad should be displayed at the bottom of the screen.
        /// </summary>
        Bottom,

        /// <summary>
        /// The banner ad should be displayed at the top-left of the screen.
        /// </summary>
        TopLeft,

        /// <summary>
        /// The banner ad should be displayed at the top-right of the screen.
        /// </summary>
        TopRight,

        /// <summary>
        /// The banner ad should be displayed at the bottom-left of the screen.
        /// </summary>
        BottomLeft,

        /// <summary>
        /// The banner ad should be displayed at the bottom-right of the screen.
        /// </summary>
        BottomRight,

        /// <summary>
        /// The banner ad should be displayed in the center of the screen.
        /// </summary>
        Center,
    }
}
