// Stand-in for the ArabicSupport package's ArabicFixer (written here from the Unicode charts, not copied): shapes each
// Arabic letter into its isolated, initial, medial or final presentation form (Arabic Presentation Forms-B) by how it
// joins its neighbours, joins lam + alef into their ligatures, and orders each line for left-to-right display:
// the line is reversed, while runs of Latin letters and digits keep their own order.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        // Number of presentation forms of each letter from U+0621 to U+064A, in chart order from U+FE80:
        // 1 = non-joining (isolated only), 2 = joins the letter before it only (isolated, final),
        // 4 = joins both sides (isolated, final, initial, medial), 0 = not in the chart (U+063B..U+0640).
        private const string FormCounts = "122224242444442222444444440000004444444224";
        private const char FirstLetter = '\u0621';
        private const char Tatweel = '\u0640';
        private static readonly Dictionary<char, char> IsolatedForm = new Dictionary<char, char>();
        private static readonly Dictionary<char, char> LamAlef = new Dictionary<char, char>
        {
            { '\u0622', '\uFEF5' }, { '\u0623', '\uFEF7' }, { '\u0625', '\uFEF9' }, { '\u0627', '\uFEFB' }
        };

        static ArabicFixer()
        {
            var form = '\uFE80';
            for (var i = 0; i < FormCounts.Length; i++)
            {
                if (FormCounts[i] == '0') continue;
                IsolatedForm[(char)(FirstLetter + i)] = form;
                form += (char)(FormCounts[i] - '0');
            }
        }

        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            if (str == null) return null;
            return string.Join("\n", str.Split('\n').Select(line => FixLine(line, showTashkeel, useHinduNumbers)));
        }

        private static string FixLine(string line, bool showTashkeel, bool useHinduNumbers)
        {
            // A line without Arabic letters (English, or one already fixed) is shown as it is.
            if (!line.Any(IsArabicLetter)) return line;
            if (useHinduNumbers)
                line = new string(line.Select(c => c >= '0' && c <= '9' ? (char)('\u0660' + c - '0') : c).ToArray());
            return Reorder(Shape(line, showTashkeel));
        }

        private static bool IsArabicLetter(char c)
        {
            return IsolatedForm.ContainsKey(c) || (c >= '\u0671' && c <= '\u06D3');
        }

        private static bool IsTashkeel(char c)
        {
            return (c >= '\u064B' && c <= '\u065F') || c == '\u0670';
        }

        private static int Forms(char c)
        {
            if (c == Tatweel) return 4;
            return IsolatedForm.ContainsKey(c) ? FormCounts[c - FirstLetter] - '0' : 0;
        }

        // Shapes the line in logical order; each element is one letter (or ligature) with the marks that follow it.
        private static List<string> Shape(string line, bool showTashkeel)
        {
            var letters = line.Where(c => !IsTashkeel(c)).ToList();
            var marks = new List<string>();
            foreach (var c in line)
            {
                if (!IsTashkeel(c)) marks.Add(string.Empty);
                else if (showTashkeel && marks.Count > 0) marks[marks.Count - 1] += c;
            }

            var shaped = new List<string>();
            for (var i = 0; i < letters.Count; i++)
            {
                var c = letters[i];
                var forms = Forms(c);
                var prevJoins = i > 0 && Forms(letters[i - 1]) == 4;
                if (c == '\u0644' && i + 1 < letters.Count && LamAlef.ContainsKey(letters[i + 1]))
                {
                    shaped.Add((char)(LamAlef[letters[i + 1]] + (prevJoins ? 1 : 0)) + marks[i] + marks[i + 1]);
                    i++;
                    continue;
                }
                if (forms <= 1 || c == Tatweel)
                {
                    shaped.Add((forms == 1 ? IsolatedForm[c] : c) + marks[i]);
                    continue;
                }
                var nextJoins = forms == 4 && i + 1 < letters.Count && Forms(letters[i + 1]) >= 2;
                var offset = prevJoins ? (nextJoins ? 3 : 1) : (nextJoins ? 2 : 0);
                shaped.Add((char)(IsolatedForm[c] + offset) + marks[i]);
            }
            return shaped;
        }

        // Reverses the line for left-to-right display, keeping each run of Latin letters and digits (with the spaces
        // and signs between them) in reading order, and mirroring brackets.
        private static string Reorder(List<string> shaped)
        {
            var result = new StringBuilder();
            var i = shaped.Count - 1;
            while (i >= 0)
            {
                if (!IsLeftToRight(shaped[i][0]))
                {
                    result.Append(Mirror(shaped[i]));
                    i--;
                    continue;
                }
                var start = i;
                while (start > 0 && !IsRightToLeft(shaped[start - 1][0]) &&
                       (IsLeftToRight(shaped[start - 1][0]) || RunGoesOn(shaped, start - 1)))
                    start--;
                for (var k = start; k <= i; k++) result.Append(shaped[k]);
                i = start - 1;
            }
            return result.ToString();
        }

        // A neutral sign belongs to a left-to-right run when a Latin letter or digit comes before it with no
        // Arabic letter between.
        private static bool RunGoesOn(List<string> shaped, int index)
        {
            for (var k = index - 1; k >= 0; k--)
            {
                if (IsRightToLeft(shaped[k][0])) return false;
                if (IsLeftToRight(shaped[k][0])) return true;
            }
            return false;
        }

        private static bool IsLeftToRight(char c)
        {
            return char.IsLetterOrDigit(c) && !IsRightToLeft(c);
        }

        private static bool IsRightToLeft(char c)
        {
            return (c >= '\u0600' && c <= '\u06FF' && !(c >= '\u0660' && c <= '\u0669')) ||
                   (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFC');
        }

        private static string Mirror(string s)
        {
            switch (s)
            {
                case "(": return ")";
                case ")": return "(";
                case "[": return "]";
                case "]": return "[";
                case "{": return "}";
                case "}": return "{";
                case "<": return ">";
                case ">": return "<";
                default: return s;
            }
        }
    }
}
