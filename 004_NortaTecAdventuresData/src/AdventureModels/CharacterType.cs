/*
 * An adventure object with no extra fields; Clone fills a new instance through CloneTo.
 */
namespace NortaTec.Adventures.Data.AdventureModels
{
	public class CharacterType : AdventureObject
	{
		public override AdventureObject Clone()
		{
			var clone = new CharacterType();
			CloneTo(clone);
			return clone;
		}
	}
}
