using System;
using System.Collections.Generic;
using Realms;
using Scalable.Extensions;
using Scalable.Models;

namespace Scalable.Services
{
    public class RealmAccount : RealmObject
    {
        public IList<RealmUserSetting> RealmUsers { get; }
    }

    public class RealmUserSetting : RealmObject
    {
        public string Domain { get; set; }
        public Guid AccountId { get; set; }
    }
}
