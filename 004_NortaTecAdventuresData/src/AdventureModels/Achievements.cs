/*
 * Achievement definitions and the criteria that test an item against them. Each subclass's Clone
 * creates its own concrete type, fills its extra fields, then calls CloneTo for the shared fields,
 * so a copy keeps its runtime type. Equality and hashing depend on Key alone. ItemAchievement
 * holds a list of IItemCriteria. AttributeCriteria compares a numeric attribute of an
 * AdventureObject, TagCriteria compares a tag string, and both return false for a null target.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class Achievement
    {
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public string Key { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public string UnlockedDescription { get; set; }

        public bool Deleted { get; set; }
        public bool Modified { get; set; }

        /// <summary>
        /// Returns a plain Achievement; every subclass shown overrides it so the copy keeps the
        /// concrete type.
        /// </summary>
        public virtual Achievement Clone()
        {
            var clone = new Achievement();
            CloneTo(clone);
            return clone;
        }

        protected virtual void CloneTo(Achievement clone)
        {
            clone.GroupId = GroupId;
            clone.GroupName = GroupName;
            clone.Key = Key;
            clone.Name = Name;
            clone.Description = Description;
            clone.Image = Image;
            clone.UnlockedDescription = UnlockedDescription;
            clone.Deleted = Deleted;
            clone.Modified = Modified;
        }

        /// <summary>
        /// Two achievements are equal when their Key strings match, whatever their names, groups or
        /// flags, so hashed collections treat achievements with the same Key as one.
        /// </summary>
        public override bool Equals(Object obj)
        {
            var other = obj as Achievement;
            if (other == null)
            {
                return false;
            }

            return Key == other.Key;
        }

        /// <summary>
        /// Hashes Key only, matching Equals; a null Key makes this throw NullReferenceException.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Key.GetHashCode();
        }
    }

    public class EventAchievment : Achievement
    {
        public override Achievement Clone()
        {
            var clone = new EventAchievment();
            CloneTo(clone);
            return clone;
        }
    }

    public class AttributeAchievement : Achievement
    {
        public string Target { get; set; }
        public string Attribute { get; set; }
        public float Amount { get; set; }

        public override Achievement Clone()
        {
            var clone = new AttributeAchievement()
            {
                Target = Target,
                Attribute = Attribute,
                Amount = Amount
            };

            CloneTo(clone);

            return clone;
        }
    }

    public class ItemAchievement : Achievement
    {
        public List<IItemCriteria> Criteria { get; set; }

        /// <summary>
        /// Each criterion is copied through IItemCriteria.Clone, so the copy gets its own list and
        /// its own criteria objects; Criteria must not be null here or Select throws.
        /// </summary>
        public override Achievement Clone()
        {
            var clone = new ItemAchievement
            {
                Criteria = Criteria.Select(t=>t.Clone()).ToList()
            };

            CloneTo(clone);

            return clone;
        }
    }

    public class AttributeCriteria : IItemCriteria
    {
        public string Attribute { get; set; }
        public float Value { get; set; }
        public CompareOperator Compare { get; set; }

        /// <summary>
        /// With this default, a criterion given only Attribute and Value passes once the attribute
        /// reaches Value.
        /// </summary>
        public AttributeCriteria()
        {
            Compare = CompareOperator.GreaterOrEqualTo;
        }

        public IItemCriteria Clone()
        {
            return new AttributeCriteria
            {
                Attribute = Attribute,
                Value = Value,
                Compare = Compare
            };
        }

        public bool MeetsCriteria(AdventureObject target)
        {
            if (target == null)
            {
                return false;
            }

            // For example, with Value 10 and the default operator, an attribute value of 12 passes
            // and 9 fails.
            var attributeValue = target.GetAttributeValueOrZero(Attribute);

            switch (Compare)
            {
                case CompareOperator.Equal:
                    return attributeValue == Value;
                case CompareOperator.GreaterOrEqualTo:
                    return attributeValue >= Value;
                case CompareOperator.GreaterThan:
                    return attributeValue > Value;
                case CompareOperator.LowerOrEqualTo:
                    return attributeValue <= Value;
                case CompareOperator.LowerThan:
                    return attributeValue < Value;
            }

            // Reached only when Compare holds a value outside the five handled operators; such a
            // criterion never matches.
            System.Console.WriteLine("Invalid CompareOperator: " + Compare);
            return false;
        }
    }

    public class TagCriteria : IItemCriteria
    {
        public string Tag { get; set; }
        public string Value { get; set; }

        public IItemCriteria Clone()
        {
            return new TagCriteria
            {
                Tag = Tag,
                Value = Value
            };
        }

        public bool MeetsCriteria(AdventureObject target)
        {
            if (target == null)
            {
                return false;
            }

            var tag = target.GetTagOrNull(Tag);

            // A missing or empty tag matches only a criterion whose Value is also null or empty.
            if (string.IsNullOrEmpty(tag))
            {
                return string.IsNullOrEmpty(Value);
            }

           

            // Compares ignoring case under the invariant culture, so tag "Fire" matches Value
            // "fire"; a null Value never matches a non-empty tag.
            return tag.Equals(Value, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
