/*
 * Indexes a set of achievements for lookup by sorting them by runtime type into three
 * dictionaries. Event achievements are keyed by Key, attribute achievements by their Attribute,
 * and item achievements by Key. The constructor stamps each achievement with the group's id and
 * name, which changes the passed objects themselves. Key lookups return null on a miss. Item
 * lookup instead scans for the first item achievement whose criteria all match the item.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.Achievements {
    public class AchievementGroup {
        public string GroupId { get; private set; }
        public string GroupName { get; private set; }

        private readonly Dictionary<string, EventAchievment> m_eventAchievments = new Dictionary<string, EventAchievment>();
        private readonly Dictionary<string, AttributeAchievement> m_attributeAchievements = new Dictionary<string, AttributeAchievement>();
        private readonly Dictionary<string, ItemAchievement> m_itemAchievements = new Dictionary<string, ItemAchievement>();

        public AchievementGroup(string groupId, string groupName, IList<Achievement> achievements) {
            GroupId = groupId;
            GroupName = groupName;
            if (achievements != null) {
                foreach (var achievement in achievements) {
                    // This overwrites the achievement's own fields, so an object placed in several
                    // groups keeps the values of whichever group was built last.
                    achievement.GroupId = groupId;
                    achievement.GroupName = groupName;

                    var eventAchievment = achievement as EventAchievment;

                    if (eventAchievment != null) {
                        // Dictionary.Add throws ArgumentException on a duplicate key, so two
                        // achievements of one type sharing a key abort the whole construction.
                        m_eventAchievments.Add(eventAchievment.Key, eventAchievment);
                    } else {
                        var attributeAchievement = achievement as AttributeAchievement;

                        if (attributeAchievement != null) {
                            m_attributeAchievements.Add(attributeAchievement.Attribute, attributeAchievement);
                        } else {
                            var itemAchievement = achievement as ItemAchievement;

                            if (itemAchievement != null) {
                                m_itemAchievements.Add(itemAchievement.Key, itemAchievement);
                            } else {
                                // Achievements of any other type are logged and left out of every
                                // lookup.
                                Console.WriteLine("Invalid Achievement Type: " + achievement.GetType());
                            }
                        }
                    }
                }
            }
        }

        public EventAchievment GetEventAchievement(string key) {
            EventAchievment result;
            // TryGetValue leaves result null on a miss, and a null key throws
            // ArgumentNullException.
            m_eventAchievments.TryGetValue(key, out result);
            return result;
        }

        public AttributeAchievement GetAttributeAchievement(string key) {
            AttributeAchievement result;
            m_attributeAchievements.TryGetValue(key, out result);
            return result;
        }

        public ItemAchievement GetItemAchievement(string key) {
            ItemAchievement result;
            m_itemAchievements.TryGetValue(key, out result);
            return result;
        }

        /// <summary>
        /// This returns the first match in dictionary enumeration order. An achievement with no
        /// criteria matches every item, because All returns true on empty input.
        /// </summary>
        public ItemAchievement GetItemAchievement(AdventureObject item) {
            foreach (var itemAchievement in m_itemAchievements) {
                if (itemAchievement.Value.Criteria.All(t => t.MeetsCriteria(item))) {
                    return itemAchievement.Value;
                }
            }
            return null;
        }
    }
}
