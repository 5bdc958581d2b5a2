/*
 * A race adventure object that adds a Demonym, which Clone copies before the base CloneTo step.
 */
namespace NortaTec.Adventures.Data.AdventureModels
{
	public class CharacterRace : AdventureObject
	{
		public string Demonym { get; set; }

		public override AdventureObject Clone()
		{
			var clone = new CharacterRace { Demonym = Demonym };
			CloneTo(clone);
			return clone;
		}
	}
}
