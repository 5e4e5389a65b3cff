namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the positions where an ad can be placed on the screen.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Values are implicit from Top = 0, so inserting members shifts all later values.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center,
    }
}
