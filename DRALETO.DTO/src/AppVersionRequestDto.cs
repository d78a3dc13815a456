namespace DRALETO.DTO {
    /// <summary>
    /// The device and the app version it runs, sent to learn whether the version is still supported; OperatingSystemId holds an OperatingSystemTypes value.
    /// </summary>
    public class AppVersionRequestDto
    {
        public string DeviceId { get; set; }
        public string Company { get; set; }
        public string Model { get; set; }
        public string OperatingSystemVersion { get; set; }
        public string VersionNumber { get; set; }
        public string BuildNumber { get; set; }
        public int UserId { get; set; }
        public int OperatingSystemId { get; set; }
    }
}
