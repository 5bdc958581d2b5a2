/*
 * Flat record of one earned achievement, combining the achievement's group, key, name, description
 * and image with when it was earned, the identity, name, race, type and image of who earned it,
 * and the adventure's image.
 */
using System;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class AchievementRecord
    {
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public string Key { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ImagePath { get; set; }
        public DateTime AchievedOn { get; set; }
        public Guid AchievedByGuid { get; set; }
        public string AchievedByName { get; set; }
        public string AchievedByRace { get; set; }
        public string AchievedByType { get; set; }
        public string AchievedByImagePath { get; set; }
        public string AdventureImagePath { get; set; }
    }
}
