/*
 * Realm-persisted models: an account owns a list of user settings, each linking a domain to an
 * account Guid.
 */
using System;
using System.Collections.Generic;
using Realms;
using Scalable.Extensions;
using Scalable.Models;

namespace Scalable.Services
{
    public partial class RealmAccount : RealmObject
    {
        public IList<RealmUserSetting> RealmUsers { get; }
    }

    public partial class RealmUserSetting : RealmObject
    {
        public string Domain { get; set; }
        public Guid AccountId { get; set; }
    }
}
