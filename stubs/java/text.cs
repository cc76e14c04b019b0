// Stands in for the java.text package of the Java runtime: DateFormat and SimpleDateFormat with
// Java patterns of the letters y, M, d, H, h, m, s and a (d/M/yy, H:mm:ss, dd/MM/yyyy, MMM d, yyyy
// h:mm:ss a, ...), formatting and lenient parsing in the machine's time zone as Java does, and
// ParseException.
using java.lang;
using System.Collections.Generic;
using DateTime = System.DateTime;
using TimeSpan = System.TimeSpan;

namespace java.text
{
    public class ParseException : java.lang.Exception
    {
        public ParseException(string s) : base(s) { }
    }

    public abstract class DateFormat
    {
        public abstract string format(java.util.Date date);
        public abstract java.util.Date parse(string source);
        // Java's default date and time style (MEDIUM, English).
        public static DateFormat getDateTimeInstance() { return new SimpleDateFormat("MMM d, yyyy h:mm:ss a"); }
    }

    public class SimpleDateFormat : DateFormat
    {
        /// <summary>
        /// Month names and the AM/PM markers are fixed English text, whereas Java takes them from
        /// the default locale.
        /// </summary>
        private static readonly string[] Months = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
        private const string Letters = "yMdaHhms";

        private readonly string _pattern;
        private readonly List<string> _tokens = new List<string>(); // a pattern field ("dd") or a literal prefixed with '\''

        public SimpleDateFormat(string pattern)
        {
            if (pattern == null) throw new NullPointerException();
            _pattern = pattern;
            for (int i = 0; i < pattern.Length;)
            {
                char c = pattern[i];
                if (c == '\'')
                {
                    var lit = new System.Text.StringBuilder();
                    int j = i + 1;
                    if (j < pattern.Length && pattern[j] == '\'') { lit.Append('\''); i = j + 1; }
                    else
                    {
                        for (; j < pattern.Length; j++)
                        {
                            if (pattern[j] != '\'') lit.Append(pattern[j]);
                            else if (j + 1 < pattern.Length && pattern[j + 1] == '\'') { lit.Append('\''); j++; }
                            else break;
                        }
                        if (j >= pattern.Length) throw new IllegalArgumentException("Unterminated quote");
                        i = j + 1;
                    }
                    _tokens.Add("'" + lit);
                }
                else if (c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z')
                {
                    // Java also accepts further pattern letters such as E, S and z; here any
                    // letter outside these eight throws.
                    if (Letters.IndexOf(c) < 0) throw new IllegalArgumentException("Illegal pattern character '" + c + "'");
                    int j = i; while (j < pattern.Length && pattern[j] == c) j++;
                    _tokens.Add(pattern.Substring(i, j - i)); i = j;
                }
                else { _tokens.Add("'" + c); i++; }
            }
        }

        public virtual string toPattern() { return _pattern; }

        private static string pad(long v, int n) { return v.ToString().PadLeft(n, '0'); }

        public override string format(java.util.Date date)
        {
            // A null date fails with .NET's NullReferenceException, not Java's
            // NullPointerException.
            var utc = System.DateTimeOffset.FromUnixTimeMilliseconds(date.getTime());
            DateTime d = System.TimeZoneInfo.ConvertTime(utc, System.TimeZoneInfo.Local).DateTime;
            var b = new System.Text.StringBuilder();
            foreach (string tok in _tokens)
            {
                int n = tok.Length;
                switch (tok[0])
                {
                    case '\'': b.Append(tok, 1, n - 1); break;
                    case 'y': b.Append(n == 2 ? pad(d.Year % 100, 2) : pad(d.Year, n)); break;
                    case 'M': b.Append(n >= 4 ? Months[d.Month - 1] : n == 3 ? Months[d.Month - 1].Substring(0, 3) : pad(d.Month, n)); break;
                    case 'd': b.Append(pad(d.Day, n)); break;
                    case 'a': b.Append(d.Hour < 12 ? "AM" : "PM"); break;
                    case 'H': b.Append(pad(d.Hour, n)); break;
                    case 'h': b.Append(pad(d.Hour % 12 == 0 ? 12 : d.Hour % 12, n)); break;
                    case 'm': b.Append(pad(d.Minute, n)); break;
                    case 's': b.Append(pad(d.Second, n)); break;
                }
            }
            return b.ToString();
        }

        private static bool numeric(string tok) { return tok[0] != '\'' && tok[0] != 'a' && !(tok[0] == 'M' && tok.Length >= 3); }

        // Lenient parsing from the start of the text (trailing text is ignored); fields not in
        // the pattern default to 1 January 1970 00:00:00 local time; out of range values roll over.
        public override java.util.Date parse(string text)
        {
            if (text == null) throw new NullPointerException();
            long year = 1970, month = 1, day = 1, hour = 0, min = 0, sec = 0; int pm = -1; bool h12 = false;
            int p = 0;
            for (int k = 0; k < _tokens.Count; k++)
            {
                string tok = _tokens[k]; int n = tok.Length; char c = tok[0];
                if (c == '\'')
                {
                    string lit = tok.Substring(1);
                    if (string.CompareOrdinal(text, p, lit, 0, lit.Length) != 0 || p + lit.Length > text.Length) throw fail(text);
                    p += lit.Length; continue;
                }
                while (p < text.Length && char.IsWhiteSpace(text[p])) p++;
                if (numeric(tok))
                {
                    int max = k + 1 < _tokens.Count && numeric(_tokens[k + 1]) ? n : int.MaxValue;
                    int s = p;
                    while (p < text.Length && p - s < max && text[p] >= '0' && text[p] <= '9') p++;
                    if (p == s) throw fail(text);
                    long v = long.Parse(text.Substring(s, p - s));
                    switch (c)
                    {
                        case 'y':
                            year = v;
                            if (n <= 2 && p - s == 2)
                            {
                                // The window reaching 80 years back is fixed by the current year
                                // at each parse and compared by year alone, whereas Java fixes it
                                // when the format is built and compares whole dates.
                                int now = DateTime.Now.Year, start = now - 80;
                                year = start / 100 * 100 + v; if (year < start) year += 100;
                            }
                            break;
                        case 'M': month = v; break;
                        case 'd': day = v; break;
                        case 'H': hour = v; break;
                        case 'h': hour = v == 12 ? 0 : v; h12 = true; break;
                        case 'm': min = v; break;
                        case 's': sec = v; break;
                    }
                    continue;
                }
                int i;
                switch (c)
                {
                    case 'M':
                        i = match(text, ref p, Months, 3); if (i < 0) throw fail(text); month = i + 1; break;
                    default: // a
                        i = match(text, ref p, new[] { "AM", "PM" }, 2); if (i < 0) throw fail(text); pm = i; break;
                }
            }
            if (h12 && pm == 1) hour += 12;
            DateTime local;
            try
            {
                // DateTime covers only years 1 to 9999 of the proleptic Gregorian calendar, so
                // dates outside that fail to parse. Java's calendar takes such years and switches
                // to the Julian calendar before 1582.
                local = new DateTime(1, 1, 1).AddYears((int)year - 1).AddMonths((int)month - 1).AddDays(day - 1)
                    .AddHours(hour).AddMinutes(min).AddSeconds(sec);
            }
            catch (System.ArgumentException) { throw fail(text); }
            TimeSpan o = System.TimeZoneInfo.Local.GetUtcOffset(local);
            return new java.util.Date(new System.DateTimeOffset(local, TimeSpan.Zero).ToUnixTimeMilliseconds() - (long)o.TotalMilliseconds);
        }

        private static ParseException fail(string text) { return new ParseException("Unparseable date: \"" + text + "\""); }

        // The longest of the names (or of their first `shortLen` letters) found at p, case ignored.
        private static int match(string text, ref int p, string[] names, int shortLen)
        {
            for (int pass = 0; pass < 2; pass++)
                for (int i = 0; i < names.Length; i++)
                {
                    string nm = pass == 0 ? names[i] : names[i].Substring(0, System.Math.Min(shortLen, names[i].Length));
                    if (p + nm.Length <= text.Length && string.Compare(text, p, nm, 0, nm.Length, System.StringComparison.OrdinalIgnoreCase) == 0)
                    { p += nm.Length; return i; }
                }
            return -1;
        }
    }
}
