/*
 * Stores, reads and deletes string values by key in the string repository of the local repository
 * factory held by GameState. Each method returns false or "" when the state, key, factory or
 * repository is missing.
 */
using System;
using Domain;
using Common;

namespace Services
{
    public class LocalRepositoryService: IService
    {
        #region Methods

        /// <summary>
        /// The "as" cast yields null when gs.repoFact is some other factory type, which turns every
        /// other method into a no-op.
        /// </summary>
        public LocalRepositoryFactory GetFact(GameState gs)
        {
            if (gs == null) return null;
            return gs.repoFact as LocalRepositoryFactory;
        }

        public bool Save(GameState gs, string key, string val)
        {
            if (gs == null || String.IsNullOrEmpty(key)) return false;
            LocalRepositoryFactory fact = GetFact(gs);
            if (fact == null) return false;
            IStringRepository rep = fact.GetStringRepository();
            if (rep == null) return false;
            rep.Save(key, val);
            return true;
        }

        /// <summary>
        /// An empty string is returned on any failure, so callers comparing against a stored value
        /// fall through to their default branch.
        /// </summary>
        public string Load(GameState gs, string key)
        {
            if (gs == null || String.IsNullOrEmpty(key)) return "";
            LocalRepositoryFactory fact = GetFact(gs);
            if (fact == null) return "";
            IStringRepository rep = fact.GetStringRepository();
            if (rep == null) return "";
            return rep.Load(key);
        }

        public bool Delete(GameState gs, string key)
        {
            if (gs == null || String.IsNullOrEmpty(key)) return false;
            LocalRepositoryFactory fact = GetFact(gs);
            if (fact == null) return false;
            IStringRepository rep = fact.GetStringRepository();
            if (rep == null) return false;
            rep.Delete(key);
            return true;
        }
        #endregion
    }
}
