namespace DRALETO.DTO.Constants 
{
	/// <summary>
	/// Codes for how a client app version stands against the current release.
	/// </summary>
	public class AppVersionStatus {
		/// <summary>
		/// Value: 1
		/// </summary>
        public const int Latest = 1;
		/// <summary>
		/// Value: 2
		/// </summary>
        public const int Supported = 2;
		/// <summary>
		/// Value: 3
		/// </summary>
        public const int Retired = 3;
	}
}
