/*
 * Identifies a log by application version, adventure and character.
 */
namespace NortaTec.Adventures.Data.AdventureLogs.Interfaces
{
    public interface IAdventureLogHeader
    {
        string ApplicationVersion { get; }
        string AdventureId { get; }
        string CharacterId { get; }
    }
}
