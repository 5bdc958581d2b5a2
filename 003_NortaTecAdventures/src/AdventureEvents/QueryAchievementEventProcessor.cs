/*
 * Routes a query-achievement event by checking whether the profile's current character has
 * unlocked the named achievement. When it has, the first entry in Criteria supplies the next event
 * id; otherwise, or when the name is empty, DefaultNextEventId stays. The result is built, the
 * event is Reset and the result is recorded in the context log before returning. Any exception is
 * dispatched as an error log and rethrown.
 */
using System;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEvents
{
    public class QueryAchievementEventProcessor : AdventureEventProcessor<NortaTec.Adventures.Data.AdventureEvents.QueryAchievementEvent>
    {
        public override IAdventureEventResult Process(NortaTec.Adventures.Data.AdventureEvents.QueryAchievementEvent adventureEvent, IAdventureContext context)
        {
            try
            {
                // Null and empty names both become null, so the else branch handles them alike.
                var targetString = string.IsNullOrEmpty(adventureEvent.Achievement) ? null : adventureEvent.Achievement;
                var nextEventId = adventureEvent.DefaultNextEventId;

                if (targetString != null)
                {
                    // Only achievements whose AchievedByGuid matches the current character count;
                    // those earned by other characters on the same profile are ignored.
                    var characterAchiements = context.UserProfile.Achievements.Where(a => a.AchievedByGuid == context.UserProfile.CurrentCharacterGuid).Select(a => a.Key).ToList();
                    var achievementUnlockedByCharacter = characterAchiements.Contains(targetString);
                    // The criteria's own conditions are not evaluated here. When the achievement
                    // is unlocked the first criterion wins, and an empty Criteria list keeps the
                    // default.
                    foreach (var criteria in adventureEvent.Criteria)
                    {
                        if (achievementUnlockedByCharacter)
                        {
                            nextEventId = criteria.NextEventId;
                            break;
                        }
                    }

                    // This compares ids, so it also prints when the first criterion's id equals
                    // the default.
                    if (nextEventId == adventureEvent.DefaultNextEventId)
                    {
                        Console.WriteLine("Target value of {0} for achievement does not meet any criteria", targetString);
                    }
                }
                else
                {
                    Console.WriteLine("Achievement Query Event achievement not found: " + adventureEvent.Achievement);
                }

                var result = new QueryAchievementEventResult(adventureEvent) { NextEventId = nextEventId };
                adventureEvent.Reset();
                context.Log.Record(result);
                return result;
            }
            catch (Exception e)
            {
                ErrorSignals.LogError.Dispatch(new ErrorLog(e.Message, "QueryAchievementEventProcessor", "Process", e));
                throw e;
            }
        }
    }
}
