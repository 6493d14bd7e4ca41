using System.Collections.Generic;

namespace BelteLor.Classes
{
    class Cache
    {
        /// <summary>
        /// Keyed by article number; null until a screen that looks articles up first loads them.
        /// </summary>
        public static Dictionary<string, Dictionary<string, object>> articles;
    }
}
