namespace DRALETO.DTOs.DatabaseDtos {
    /// <summary>
    /// A baby of a pregnancy; BabyIndex is its place among its siblings, from zero.
    /// </summary>
    public class BabyDto : BaseDbObjectDto
    {
        public string Name { get; set; }
        public int BabyIndex { get; set; }
    }
}
