using System.Text.RegularExpressions;

namespace BellaRex
{
    public class SoltaRiaRegion
    {
        /// <summary>
        /// Matches a number with an extension marker ("x" or "ext"). Group 1 is the number before
        /// the marker ("555-123-4567 x 204" gives "555-123-4567"); group 2 is the extension when
        /// no number stands before the marker ("x204" gives "204").
        /// </summary>
        public static readonly Regex PBX_REGEX = new Regex(
            @"^\s*(?:(\+?[\d\s().\-]*\d)\s*(?:ext\.?|x)\s*\d+|(?:ext\.?|x)\s*(\d+))\s*$",
            RegexOptions.IgnoreCase);
    }
}
