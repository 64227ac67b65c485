/*
 * Maps licence codes to display names, and returns the code itself when no name is known.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AnalyticsLicensingExtensions
{
    public class LicenceFriendlyNameLookup
    {
        private Dictionary<string, string> m_Lookup;

        public LicenceFriendlyNameLookup(Dictionary<string, string> dictionary)
        {
            // Keeps the caller's dictionary itself, so later changes to it show up in lookups.
            m_Lookup = dictionary;
        }

        public LicenceFriendlyNameLookup(IEnumerable<string> codes, IEnumerable<string> friendlyNames)
        {
            // Mismatched lengths throw here, and a repeated code makes Add throw
            // ArgumentException.
            if (codes.Count() != friendlyNames.Count()) {
                throw new InvalidOperationException("List of codes and names must be the same length.");
            }

            m_Lookup = new Dictionary<string, string>();
            for (int i = 0; i < codes.Count(); i++) {
                m_Lookup.Add(codes.ElementAt(i), friendlyNames.ElementAt(i));
            }
        }

        public string GetFriendlyName(string code)
        {
            try {
                // A null code is not caught here, because the dictionary indexer throws
                // ArgumentNullException.
                return m_Lookup[code];
            }
            catch (KeyNotFoundException) {
                return code;
            }
        }
    }
}
