using System.Collections.Generic;

namespace BelteLor.Classes
{
    class Cache
    {
        /// <summary>
        /// Keyed by article number; null until website_specialOffer.Initialize runs.
        /// </summary>
        public static Dictionary<string, Dictionary<string, object>> articles;
    }
}
