namespace lormeTra.Areas.HelpPage
{
    /// <summary>
    /// Indicates whether the sample is used for request or response
    /// </summary>
    public enum SampleDirection
    {
        /// <summary>
        /// Explicit 0 makes Request the default value of the enum.
        /// </summary>
        Request = 0,
        Response,
    }
}
