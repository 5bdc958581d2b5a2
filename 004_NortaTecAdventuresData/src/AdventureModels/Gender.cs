/*
 * A named gender option paired with the path of its image.
 */
namespace NortaTec.Adventures.Data.AdventureModels
{
	public class Gender
	{
		public string Name { get; set; }
		public string ImagePath { get; set; }
	}
}
