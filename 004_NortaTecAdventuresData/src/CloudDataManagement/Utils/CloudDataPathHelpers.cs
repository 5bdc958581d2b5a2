/*
 * Builds per-ip cloud storage names and index names from a fixed set of name parts. Storage names
 * go through IpStorageFormat and index names through IpIndexFormat, so for the same ipId the two
 * kinds differ in letter case and separator.
 */
namespace NortaTec.Adventures.Data.CloudDataManagement.Utils
{
    public static class CloudDataPathHelpers
    {
        //Path & Name Parts
        const string CreatorAchievement = "creatorachievements";
        const string CreatorAchievementNameIndex = "creatorachievementindex";
        const string CreatorAdventuresName = "creatoradventures";
        const string CreatorAdventuresIndexName = "creatoradventureindex";
        const string PlayerAdventuresName = "playeradventures";
        const string PlayerAdventuresIndexName = "playeradventureindex";
        const string ImagesName = "images";
        const string ImageIndexName = "imageindex";
        const string ItemIndexName = "itemindex";
        const string MonsterIndexName = "monsterindex";


        /// <summary>
        /// Each public helper only chooses a name part; the formatting rules live in the two
        /// private methods below.
        /// </summary>
        public static string CreatorAchievementStorage(string ipId)
        {
            return IpStorageFormat(ipId, CreatorAchievement);
        }
        public static string CreatorAchievementIndex(string ipId)
        {
            return IpIndexFormat(ipId, CreatorAchievementNameIndex);
        }
        public static string CreatorAdventureStorage(string ipId)
        {
            return IpStorageFormat(ipId, CreatorAdventuresName);
        }
        public static string CreatorAdventureIndex(string ipId)
        {
            return IpIndexFormat(ipId, CreatorAdventuresIndexName);
        }
        public static string PlayerAdventureStorage(string ipId)
        {
            return IpStorageFormat(ipId, PlayerAdventuresName);
        }
        public static string PlayerAdventureIndex(string ipId)
        {
            return IpIndexFormat(ipId, PlayerAdventuresIndexName);
        }
        public static string ImageStorage(string ipId)
        {
            return IpStorageFormat(ipId, ImagesName);
        }
        public static string ImageIndex(string ipId)
        {
            return IpIndexFormat(ipId, ImageIndexName);
        }
        public static string ItemIndex(string ipId)
        {
            return IpIndexFormat(ipId, ItemIndexName);
        }
        public static string MonsterIndex(string ipId)
        {
            return IpIndexFormat(ipId, MonsterIndexName);
        }
        private static string IpStorageFormat(string ipId, string pathName)
        {
            // Lowercases ipId and joins it to the part with a hyphen, e.g. "Abc" and images give
            // "abc-images". ToLower uses the current culture, and a null ipId throws
            // NullReferenceException.
            return string.Format("{0}-{1}", ipId.ToLower(), pathName);
        }
        private static string IpIndexFormat(string ipId, string pathName)
        {
            // Uppercases ipId and appends the part with no separator, e.g. "Abc" and imageindex
            // give "ABCimageindex"; a null ipId throws here as well.
            return string.Format("{0}{1}", ipId.ToUpper(), pathName);
        }
    }
}
