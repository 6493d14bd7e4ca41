using System.Collections.Generic;

namespace BelteLor.Classes
{
    class Cache
    {
        /// <summary>
        /// Keyed by article number; null until a screen that looks articles up first loads them.
        /// </summary>
        public static Dictionary<string, Dictionary<string, object>> articles;

        /// <summary>
        /// Loads the article table once; later calls keep what is loaded until articles is reset
        /// to null.
        /// </summary>
        public static void LoadArticles()
        {
            if (articles == null)
            {
                articles = new MySql().Get_Articles();
            }
        }
    }
}
