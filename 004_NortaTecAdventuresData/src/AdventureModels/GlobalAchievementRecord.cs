/*
 * Groups earned AchievementRecord entries under one adventure's id, name and image path, unlike
 * GlobalAchievementObject, which holds definitions.
 */
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureModels
{
    //A achievment record that contains achievments
    public class GlobalAchievementRecord
    {
        public string adventureId { get; set; }
        public string adventureName { get; set; }
        public string adventureImagePath { get; set; }
        public List<AchievementRecord> Achievements { get; set; }
    }
}
