/*
 * Region location of country, state and zip code, carrying two separate Guids, RegionId and Id.
 */
using System;

namespace DRALETO.DTO.DatabaseDtos {
	public class RegionDto
	{
		public Guid RegionId { get; set; }
		public Guid Id { get; set; }
		public string Country { get; set; }
		public string State { get; set; }
		public string Zipcode { get; set; }
	}

}
