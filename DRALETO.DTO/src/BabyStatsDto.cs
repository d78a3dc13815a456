using System;

namespace DRALETO.DTO {
    /// <summary>
    /// A baby's averages over its kick sessions; AverageKickSessionLength is in ticks.
    /// </summary>
    public class BabyStatsDto
    {
        public Guid BabyId { get; set; }
        public string BabyName { get; set; }
        public int Index { get; set; }
        public double AverageKickSessionLength { get; set; }
        /// <summary>
        /// Null while no session of this baby has a strength.
        /// </summary>
        public double? AverageMovementStrength { get; set; }
    }
}
