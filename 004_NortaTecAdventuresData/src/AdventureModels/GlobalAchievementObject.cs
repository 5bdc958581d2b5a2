/*
 * Groups an adventure's achievement definitions with that adventure's id, name and image path.
 */
using System.Collections.Generic;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class GlobalAchievementObject
    {
        public string adventureId { get; set; }
        public string adventureName { get; set; }
        public string adventureImagePath { get; set; }
        public List<Achievement> Achievements { get; set; }
    }
}
