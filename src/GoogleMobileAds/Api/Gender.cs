namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The user's gender.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Indicates an error occured while attempting to retrieve the user's gender.
        /// </summary>
        Unknown,

        /// <summary>
        /// Indicates the user is male.
        /// </summary>
        Male,

        /// <summary>
        /// Indicates the user is female.
        /// </summary>
        Female
    }
}
