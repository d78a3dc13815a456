using System;

namespace DRALETO.Mobile.Config
{
    /// <summary>
    /// The configuration the app runs with; Initialize reads it before any service is resolved.
    /// </summary>
    public static class Configuration
    {
        public static AppConfiguration CurrentConfiguration { get; private set; }

        /// <summary>
        /// The web API address comes from the DRALETO_API_URL setting, else this machine's port 5080.
        /// </summary>
        public static void Initialize()
        {
            CurrentConfiguration = new AppConfiguration
            {
                BaseApiUrl = Environment.GetEnvironmentVariable("DRALETO_API_URL") ?? "http://127.0.0.1:5080/",
#if DEBUG
                BuildType = "Debug"
#else
                BuildType = "Release"
#endif
            };
        }
    }
}
