namespace DRALETO.DTO.Constants 
{
	/// <summary>
	/// Client operating system codes; 0 is used when the platform is not known.
	/// </summary>
	public class OperatingSystemTypes {
		/// <summary>
		/// Value: 0
		/// </summary>
        public const int Unknown = 0;		
		/// <summary>
		/// Value: 1
		/// </summary>
        public const int Android = 1;
		/// <summary>
		/// Value: 2
		/// </summary>
        public const int iOS = 2;
		/// <summary>
		/// Value: 3
		/// </summary>
        public const int watchOS = 3;
	}
}
