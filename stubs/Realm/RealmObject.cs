// Stand-in for Realm's RealmObject and PreserveAttribute: a plain base class for the objects the
// store keeps, and an attribute that only marks members (nothing here strips them).
using System;

namespace Realms
{
    public abstract class RealmObject
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }
}
