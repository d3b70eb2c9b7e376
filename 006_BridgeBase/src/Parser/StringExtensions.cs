/*
 * The string extensions the condition elements call; they hand on to the static versions.
 */
namespace BridgeBase.Parser
{
    public static class StringExtensions
    {
        public static string RemoveEmptyChars(this string str)
        {
            return ParserWrapper2.RemoveEmptyChars(str);
        }

        public static string GetMD5Hash(this string textToHash)
        {
            return XMLWrapper.GetMD5Hash(textToHash);
        }
    }
}
