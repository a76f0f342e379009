/*
 * Maps between manufacturer names and numeric KNX ids by searching a Classification table whose
 * entries carry typed external ids. Without a classification, as after the parameterless
 * constructor, both lookups return their fallback.
 */
using System;

namespace ETS.Entities
{
    public class ManufacturerInfo
    {
        private Classification m_classification;

        public ManufacturerInfo(Classification classification)
        {
            m_classification = classification;
        }

        public ManufacturerInfo()
        {
        }

        /// <summary>
        /// Returns the name of the first entry with a KNX external id whose value equals the id's
        /// decimal text, so 5 matches "5" but not "05". Returns an empty string when nothing
        /// matches.
        /// </summary>
        public string sGetNameFromId(ushort id)
        {
            if (m_classification != null)
            {
                foreach (var entry in m_classification.Table)
                {
                    foreach (var externId in entry.ExternID)
                    {
                        if (externId.Type == "KNX" && externId.Value == id.ToString())
                            return entry.Name;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Takes the first KNX id of the first entry whose name matches exactly. An entry with that
        /// name but no KNX id lets the search go on. Returns 0 when nothing matches, so a result of
        /// 0 is ambiguous.
        /// </summary>
        public ushort GetIdFromName(string sName)
        {
            if (m_classification != null)
            {
                foreach (var entry in m_classification.Table)
                {
                    if (entry.Name == sName)
                    {
                        foreach (var externId in entry.ExternID)
                        {
                            if (externId.Type == "KNX")
                                return UInt16.Parse(externId.Value);
                        }
                    }
                }
            }

            return 0;
        }
    }
}
