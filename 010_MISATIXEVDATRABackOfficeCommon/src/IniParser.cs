using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace MISATIX.EVDATRA.BackOffice.Common
{
    public static class IniParser
    {
        /// <summary>
        /// Has everything be on a line starting in column 1
        /// </summary>
        private static string pattern = @"
^                           # Beginning of the line
((?:\[)                     # Section Start     
     (?<Section>[^\]]*)     # Actual Section text into Section Group 
 (?:\])                     # Section End then EOL/EOB 
 (?:[\r\n]{0,}|\Z))         # Match but don't capture the CRLF or EOB 
 (                          # Begin capture groups (Key Value Pairs)  
  (?!\[)                    # Stop capture groups if a [ is found; new section  
  (?<Key>[^=]*?)            # Any text before the =, matched few as possible  
  (?:=)                     # Get the = now  
  (?<Value>[^\r\n]*)        # Get everything that is not an Line Changes  
  (?:[\r\n]{0,4})           # MBDC \r\n  
  )*                        # End Capture groups";

        /// <summary>
        /// Parses strings that are in the following format  
        /// [MySection]  
        /// KeyValuePair1=Value1  
        /// KeyValuePair2=Value2  
        /// Each section and have any number of Key Value pairs  
        /// </summary>  
        /// <param name="data">String to be parsed</param>  
        /// <returns>Dictionary of sections with Dictionary key value pairs</returns>  
        public static Dictionary
          <string, Dictionary<string, string>>
          ParseIniFile(string data)
        {
            return Regex.Matches(data, pattern, RegexOptions.Multiline      /* ^ EOL matches \n not \r\n */
                                 | RegexOptions.IgnorePatternWhitespace) /* allow comments and formatting of pattern */
               .Cast<Match>()
               .Select(m =>
                          new
                          {
                              Section = m.Groups["Section"].Value,
                              kvps =
                              m.Groups["Key"].Captures.Cast<Capture>()
                                   .Select((a, i) => new { Value = a.Value, i })
                          .Join(m.Groups["Value"].Captures.Cast<Capture>()
                                   .Select((b, i) => new { Value = b.Value, i }),  /* join the Key Values  */
                                    cpKey => cpKey.i,
                                    cpValue => cpValue.i,
                                    (cpKey, cpValue) =>
                                         new KeyValuePair<
                                                string, string>(
                                                cpKey.Value, cpValue.Value)
                          ).ToDictionary(
                              kvp => kvp.Key, /* KVP key */
                              kvp => kvp.Value) /* KVP value */
                          }).ToDictionary(
                             itm => itm.Section, /* Dictionary Section */
                             itm => itm.kvps /* Dictionary<string, string> */);
        }
    }
}
