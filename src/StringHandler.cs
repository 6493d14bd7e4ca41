/*
 * Replaces the six German umlaut HTML entities with their characters; other entities stay as they
 * are.
 */
namespace BelteLor
{
    static class StringHandler
    {
        public static string RemoveHtmlChars(string input)
        {
            return input.Replace("&auml;", "ä").Replace("&ouml;", "ö").Replace("&uuml;", "ü").Replace("&Auml;", "Ä").Replace("&Ouml;", "Ö").Replace("&Uuml;", "Ü");
        }
    }
}
