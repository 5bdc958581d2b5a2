/*
 * Lists the portrait image paths for one combination of gender, race name and type name.
 */
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class HeroPortraitDefinition
	{
		public string Gender { get; set;}
		public string RaceName { get; set;}
		public string TypeName { get; set; }
		public List<string> ImagePaths { get; set; }
	}
}
