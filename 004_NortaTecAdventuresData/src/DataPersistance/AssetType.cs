namespace NortaTec.Adventures.Data.DataPersistance
{
    /// <summary>
    /// Kind of IP asset, one per cache folder. The other names used for the same folder are
    /// aliases.
    /// </summary>
    public enum AssetType
    {
        Adventure = 0,
        Character,
        CharacterImage,
        ContentMetadata,
        CharacterCustomizations,
        AudioSoundbank,

        AdventureLua = Adventure,
        Text = Adventure,
        DefaultCharacter = Character,
        AssetBundle = Character,
        Image = CharacterImage,
        PackImage = CharacterImage,
        MetaData = ContentMetadata,
        Lua = ContentMetadata
    }
}
