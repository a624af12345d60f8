/*
 * Builds and serves English translation strings stored as Local entries in GameData. Editor and
 * game setup both go through CreateTranslationNodes. InnerCreateTranslationNodes walks an object
 * graph by reflection and stores string properties through AddToLocals. SimpleTranslate finds a
 * string by its lowercase key in a dictionary built lazily from gs.data.Locals and cached under a
 * lock. FullTranslate adds @1 to @9 argument substitution on top.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Domain;
using Common;

namespace Services
{
    public class LocalizationService: ILocalizationService, IService
    {

        #region ILocalizationService implementation

        public void SetupForEditor(GameData data)
        {
            CreateTranslationNodes(data, false);
        }

        public void SetupForGame(GameData data)
        {
            CreateTranslationNodes(data, true);
        }

        /// <summary>
        /// Both setup entry points end up in Local.SetupForGame.
        /// </summary>
        protected void CreateTranslationNodes(GameData data, bool replaceStringsInData)
        {
            Local.SetupForGame(data);
        }

        /// <summary>
        /// Recursively records every string property of obj, including those of items in generic
        /// lists. Keys join the prefix with the property name; item N of type Quest adds "Quest"
        /// plus N. Example: property Title of the third Quest item gives "Quest2Title", stored as
        /// "quest2title".
        /// </summary>
        protected void InnerCreateTranslationNodes(GameData data, object obj, bool replaceStringsInData, string prefix)
        {
            if (prefix == null) prefix = "";
            ReflectionService rs = new ReflectionService();

            if (data == null || obj == null ) return;

            if (data.Locals == null)
            {
                data.Locals = new List<Local>();
            }
            Type objType = obj.GetType();

            // WeightedName is kinda weird because it's base class is a string so i treat it special.
            if (objType.Name == "WeightedName")
            {
              return;
            }

            PropertyInfo[] subPropAry = objType.GetProperties();
            foreach (PropertyInfo subProp in subPropAry)
            {
                object val = obj.GetObjectValue(subProp);
                if (val == null)
                {
                    continue;
                }

                // We have to treat a string special b/c the child of a string is an Int32
                // (the StringId is really an Int32 but the parent String it contains is an object)
                if (val.GetType().FullName == "System.String")
                {
                    string localkey = prefix + subProp.Name;
                    AddToLocals(data, localkey, val.ToString());
                    continue;
                }

                // If it's not a generic list or a string, we don't need to do anything
                if (!rs.IsGenericList(val.GetType())) 
                {
                    continue;
                }

                // Count is read by reflection and parsed; a missing, unparsable or zero count
                // skips the list.
                object countObj = rs.GetObjectValue(val, "Count");
                if (countObj == null) continue;

                int count = 0;
                Int32.TryParse(countObj.ToString(), out count);
                if (count < 1) continue;

                // "Item" is the reflected name of the list indexer, so each element is fetched by
                // index.
                PropertyInfo itemProp = val.GetType().GetProperty("Item");
                if (itemProp == null) continue;

                for (int i = 0; i < count; i++)
                {
                    object[] indices = new object[] { i };
                    object item = itemProp.GetValue(val, indices);
                    if (item == null) continue;
                    Type itemType = item.GetType();

                    string newprefix = prefix + itemType.Name + i;
                    InnerCreateTranslationNodes(data, item, replaceStringsInData, newprefix);
                }
            }
        }
        #endregion

        protected void AddToLocals(GameData data, string key, string val)
        {
            if (data == null || String.IsNullOrEmpty(key)) return;
            if (String.IsNullOrEmpty(val)) return;
            
            // Lowercasing makes keys case-insensitive; GetLocal and the translation dictionary
            // compare in lowercase too.
            key = key.ToLower();

            // Some stuff we don't use
            if (key.IndexOf("url") >= 0
                || key.LastIndexOf("id") == key.Length-2
                || key.IndexOf("local") >= 0
                || key.IndexOf("tutorialaction") >= 0
                || key.IndexOf("texture") >= 0
                )
            {
                return;
            }

            if (data.Locals == null) data.Locals = new List<Local>();

            // Find the local and add it
            Local local = GetLocal(data, key);
            // An existing key keeps its entry, but its English text is overwritten, so the last
            // value recorded wins.
            if (local == null)
            {
                local = new Local();
                local.Key = key;
                data.Locals.Add(local);
            }
            local.ENDescription = val;
        }

        /// <summary>
        /// Linear, case-insensitive search that returns the first match.
        /// </summary>
        protected Local GetLocal(GameData data, string name)
        {
            if (data == null || data.Locals == null || String.IsNullOrEmpty(name)) return null;
            string lower = name.ToLower();
            foreach (Local item in data.Locals)
            {
                if (item.Key!=null && item.Key.ToLower() == lower)
                {
                    return item;
                }
            }
            return null;
        }

        protected string GetCurrentLanguage(GameState gs)
        {
            return "EN";
        }

        public string FullTranslate(GameState gs, string text, params string[] args)
        {
            if (gs == null || String.IsNullOrEmpty(text)) return text;

            string ret = SimpleTranslate(gs, text);

            if (args != null)
            {
                // Only the first nine arguments are used, so "@10" is never substituted as a
                // whole.
                for (int i = 0; i < args.Length && i < 9; i++)
                {
                    string subtext = args[i];
                    string subtrans = SimpleTranslate(gs, args[i]);
                    if (String.IsNullOrEmpty(subtrans) && !String.IsNullOrEmpty(subtext))
                    {
                        subtrans = subtext;
                    }
                    ret = ret.Replace("@"+(i+1), subtrans);
                }
            }
            return ret;
        }


        public string SimpleTranslate(GameState gs, string txt)
        {

            // The cached dictionary is read once; it is built on first use from gs.data.
            IDictionary<string, Local> localDict = _localDict;
            if (localDict == null)
            {
                localDict = SetupLocalizationDictionary(gs);
            }

            if (String.IsNullOrEmpty(txt)) return txt;
            string lower = txt.ToLower();
            Local item = null;
            // For a known key, the French text is used when the language is "FR" and that text is
            // present, otherwise the English one. An empty result falls back to the input, and
            // unknown keys return the input unchanged.
            if (localDict.ContainsKey(lower))
            {
                item = localDict[lower];

                string lang = GetCurrentLanguage(gs);
                string def = item.ENDescription;
                if (lang == "FR")
                {
                    if (!String.IsNullOrEmpty(item.FRDescription))
                    {
                        def = item.FRDescription;
                    }
                }

                if (String.IsNullOrEmpty(def))
                {
                    def = txt;
                }
                return def;
            }
            return txt;
        }

        protected void ClearCache(GameState gs)
        {
            _localDict = null;
        }

        /// <summary>
        /// The lock and the repeated null check let only one caller build the cache. Entries with
        /// empty keys are skipped, and a later duplicate key replaces an earlier one. When data is
        /// missing, an empty dictionary is returned uncached, so the next call tries again.
        /// </summary>
        protected IDictionary<string, Local> SetupLocalizationDictionary(GameState gs)
        {
            lock (_cacheLock)
            {
                if (_localDict != null || gs == null)
                {
                    return _localDict;
                }

                IDictionary<string, Local> val = new Dictionary<string, Local>();

                if (gs.data == null || gs.data.Locals == null)
                {
                    return val;
                }
                foreach (Local item in gs.data.Locals)
                {
                    if (String.IsNullOrEmpty(item.Key)) continue;
                    string lower = item.Key.ToLower();
                    if (val.ContainsKey(lower))
                    {
                        val.Remove(lower);
                    }
                    val[lower] = item;

                }

                _localDict = val;
                return val;
            }
        }

        /// <summary>
        /// Guards creation of _localDict; ClearCache sets it back to null to force a rebuild.
        /// </summary>
        protected object _cacheLock = new object();
        protected IDictionary<string, Local> _localDict = null;
    }
}
