/*
 * Pairs a building part with the device references and child parts collected for it during export.
 */
using System.Collections.Generic;

namespace ETS
{
	public class BuildingPartHelper
	{
		public BuildingPart_t BuildingPart { get; set; }
		public List<DeviceInstanceRef_t> DeviceInstanceRefs { get; set; }
		public List<BuildingPartHelper> BuildingParts { get; set; }
	}
}
