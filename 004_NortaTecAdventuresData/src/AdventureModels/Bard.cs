/*
 * An AdventureObject that adds only a display index.
 */
namespace NortaTec.Adventures.Data.AdventureModels
{
    public class Bard : AdventureObject
    {
        public int DisplayIndex { get; set; }
    }
}
