/*
 * Lists the four top-level views: adventure choice, character creation, character menu and
 * adventure.
 */
namespace NortaTec.Adventures.Enums
{
    public enum TopLevelViews
    {
        ChooseAdventure,
        CharacterCreation,
        CharacterMenu,
        Adventure
    }
}
