namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// Enum that specifies where a banner should be positioned on the screen.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Positioned at the top of the screen.
        /// </summary>
        Top,

        // Positioned at the bottom of the screen.
        Bottom,

        /// <summary>
        /// Positioned at the top left of the screen.
        /// </summary>
        TopLeft,

        /// <summary>
        /// Positioned at the top right of the screen.
        /// </summary>
        TopRight,

        /// <summary>
        /// Positioned at the bottom left of the screen.
        /// </summary>
        BottomLeft,

        /// <summary>
        /// Positioned at the bottom right of the screen.
        /// </summary>
        BottomRight,

        /// <summary>
        /// Positioned at the center of the screen.
        /// </summary>
        Center
    }
}
