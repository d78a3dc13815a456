namespace DRALETO.Mobile.Config
{
    /// <summary>
    /// Build type and web API address of the running app.
    /// </summary>
    public class AppConfiguration
    {
        public string BuildType { get; set; }
        public string BaseApiUrl { get; set; }
    }
}
