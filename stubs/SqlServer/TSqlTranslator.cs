// Stand-in for SQL Server for TelteNo's tests: rewrites the T-SQL forms that TelteNo's schema and
// DAOs use into SQLite SQL, and keeps the sequences (CREATE SEQUENCE / NEXT VALUE FOR).
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace TelteNo.Stubs.SqlServer
{
    internal sealed class TSqlTranslator
    {
        const RegexOptions I = RegexOptions.IgnoreCase;

        // name -> { next value, increment }
        readonly Dictionary<string, long[]> sequences = new Dictionary<string, long[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Backs the nextval() SQLite function that NEXT VALUE FOR becomes.</summary>
        public long NextValue(string name)
        {
            lock (sequences)
            {
                if (!sequences.TryGetValue(name, out long[] s)) throw new InvalidOperationException("Invalid object name '" + name + "'.");
                long value = s[0];
                s[0] += s[1];
                return value;
            }
        }

        /// <summary>parameterNames (with @) are the names the client bound; the SQL's spelling of them
        /// is matched case-insensitively, as SQL Server does.</summary>
        public string Translate(string sql, IEnumerable<string> parameterNames)
        {
            // Take string literals out (N'..' becomes '..') and drop -- comments, so that the
            // rewrites below never touch literal text.
            var literals = new List<string>();
            var code = new StringBuilder();
            for (int i = 0; i < sql.Length; i++)
            {
                if (sql[i] == '\'')
                {
                    int j = i + 1;
                    while (j < sql.Length && (sql[j] != '\'' || (j + 1 < sql.Length && sql[j + 1] == '\''))) j += sql[j] == '\'' ? 2 : 1;
                    literals.Add(sql.Substring(i, Math.Min(j + 1, sql.Length) - i));
                    if (code.Length > 0 && char.ToUpperInvariant(code[^1]) == 'N' && (code.Length == 1 || !IsWordChar(code[^2]))) code.Length--;
                    code.Append('\u0001').Append(literals.Count - 1).Append('\u0002');
                    i = j;
                }
                else if (sql[i] == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    while (i + 1 < sql.Length && sql[i + 1] != '\n') i++;
                }
                else code.Append(sql[i]);
            }

            string s = code.ToString();
            s = Regex.Replace(s, @"(?:\[dbo\]|\bdbo)\s*\.\s*", "", I);
            s = Regex.Replace(s, @"\bDELETE\s+(?!FROM\b)", "DELETE FROM ", I);
            s = Regex.Replace(s, @"\bINT\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)([^,]*?)\bPRIMARY\s+KEY\b", "INTEGER$1PRIMARY KEY AUTOINCREMENT", I);
            s = Regex.Replace(s, @"\bISNULL\s*\(", "IFNULL(", I);
            s = Regex.Replace(s, @"\bNEXT\s+VALUE\s+FOR\s+\[?(\w+)\]?", "nextval('$1')", I);
            s = Regex.Replace(s, @"\bCREATE\s+SEQUENCE\s+\[?(\w+)\]?(?:\s+AS\s+\w+)?(?:\s+START\s+WITH\s+(-?\d+))?(?:\s+INCREMENT\s+BY\s+(-?\d+))?", m =>
            {
                lock (sequences)
                    sequences[m.Groups[1].Value] = new[] { m.Groups[2].Success ? long.Parse(m.Groups[2].Value) : 1, m.Groups[3].Success ? long.Parse(m.Groups[3].Value) : 1 };
                return "";
            }, I);
            s = TranslateDecimalCasts(s);
            // Column types: DECIMAL(p, s) is stored as REAL; the type name keeps the scale for the
            // result columns ("REAL" in it gives SQLite's REAL affinity).
            s = Regex.Replace(s, @"\bDECIMAL\s*\(\s*\d+\s*,\s*(\d+)\s*\)", "REAL_DECIMAL_$1", I);
            foreach (string p in parameterNames)
                s = Regex.Replace(s, Regex.Escape(p) + @"\b", p, I);
            return Regex.Replace(s, "\u0001(\\d+)\u0002", m => literals[int.Parse(m.Groups[1].Value)]);
        }

        /// <summary>CAST(x AS DECIMAL(p, s)) becomes ROUND(CAST(x AS REAL), s); inner CASTs first.</summary>
        static string TranslateDecimalCasts(string s)
        {
            var starts = Regex.Matches(s, @"\bCAST\s*\(", I);
            for (int k = starts.Count - 1; k >= 0; k--)
            {
                int open = starts[k].Index + starts[k].Length, j = open, depth = 1;
                for (; j < s.Length && depth > 0; j++) depth += s[j] == '(' ? 1 : s[j] == ')' ? -1 : 0;
                if (depth != 0) continue;
                var m = Regex.Match(s.Substring(open, j - 1 - open), @"^(.*)\bAS\s+DECIMAL\s*\(\s*\d+\s*,\s*(\d+)\s*\)\s*$", I | RegexOptions.Singleline);
                if (m.Success)
                    s = s.Substring(0, starts[k].Index) + "ROUND(CAST(" + m.Groups[1].Value + " AS REAL), " + m.Groups[2].Value + ")" + s.Substring(j);
            }
            return s;
        }

        static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';
    }
}
