// Stand-in for the Redemption library (not to be had here): evaluates a search folder's AsSQL on
// each item. It knows what FrmMain builds: parentheses, AND, OR, =, <>, >=, <=, IN (list),
// LIKE with % and _, IS NULL; properties bare or in brackets; quoted literals,
// 'yyyy-MM-dd HH:mm:ss' for times. A property the item lacks is NULL and compares false.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Redemption
{
    internal class SqlCondition
    {
        static readonly Regex Token = new Regex(@"\s*(?:'(?<s>(?:[^']|'')*)'|(?<o><>|>=|<=|[=(),])|\[(?<w>[^\]]+)\]|(?<w>[A-Za-z_][\w.]*))");
        readonly List<string> m_Tokens = new List<string>();
        readonly List<bool> m_IsLiteral = new List<bool>();
        int m_Position;
        RDOMail m_Mail;

        /// <summary>
        /// Bare numbers cannot be tokenized here, because a word must start with a letter or
        /// underscore, so a condition such as Importance = 2 throws a FormatException, and NOT
        /// (including IS NOT NULL) is not understood, whereas Redemption's SQL accepts numeric
        /// literals and NOT.
        /// </summary>
        internal static SqlCondition Parse(string sql)
        {
            SqlCondition condition = new SqlCondition();
            int index = 0;
            sql = (sql ?? "").TrimEnd();
            while (index < sql.Length)
            {
                Match match = Token.Match(sql, index);
                if (!match.Success || match.Index != index)
                {
                    throw new FormatException("Cannot read the search condition at: " + sql.Substring(index));
                }
                condition.m_IsLiteral.Add(match.Groups["s"].Success);
                condition.m_Tokens.Add(match.Groups["s"].Success ? match.Groups["s"].Value.Replace("''", "'") : (match.Groups["o"].Success ? match.Groups["o"].Value : match.Groups["w"].Value));
                index += match.Length;
            }
            return condition;
        }

        internal bool Matches(RDOMail mail)
        {
            m_Mail = mail;
            m_Position = 0;
            bool result = Or();
            if (m_Position != m_Tokens.Count)
            {
                throw new FormatException("Unexpected '" + m_Tokens[m_Position] + "' in the search condition.");
            }
            return result;
        }

        bool Next(string word)
        {
            if (m_Position < m_Tokens.Count && !m_IsLiteral[m_Position] && string.Equals(m_Tokens[m_Position], word, StringComparison.OrdinalIgnoreCase))
            {
                m_Position++;
                return true;
            }
            return false;
        }

        void Expect(string word)
        {
            if (!Next(word))
            {
                throw new FormatException("'" + word + "' expected in the search condition.");
            }
        }

        string Take()
        {
            if (m_Position >= m_Tokens.Count)
            {
                throw new FormatException("The search condition ends too soon.");
            }
            return m_Tokens[m_Position++];
        }

        bool Or()
        {
            bool result = And();
            while (Next("OR"))
            {
                result = And() | result;
            }
            return result;
        }

        bool And()
        {
            bool result = Operand();
            while (Next("AND"))
            {
                result = Operand() & result;
            }
            return result;
        }

        bool Operand()
        {
            if (Next("("))
            {
                bool result = Or();
                Expect(")");
                return result;
            }
            return Comparison();
        }

        bool Comparison()
        {
            object left = m_Mail.Field(Take());
            if (Next("IS"))
            {
                Expect("NULL");
                return left == null;
            }
            if (Next("IN"))
            {
                Expect("(");
                bool found = false;
                do
                {
                    found |= Compare(left, Take()) == 0;
                } while (Next(","));
                Expect(")");
                return found;
            }
            if (Next("LIKE"))
            {
                string pattern = "^" + Regex.Escape(Take()).Replace("%", ".*").Replace("_", ".") + "$";
                return left != null && Regex.IsMatch(left.ToString(), pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }
            string op = Take();
            int? order = Compare(left, Take());
            switch (op)
            {
                case "=": return order == 0;
                case "<>": return order != null && order != 0;
                case ">=": return order >= 0;
                case "<=": return order <= 0;
            }
            throw new FormatException("Unknown operator " + op + " in the search condition.");
        }

        /// <summary>The order of a property's value against a literal; null where the value is NULL.</summary>
        static int? Compare(object value, string literal)
        {
            if (value == null)
            {
                return null;
            }
            if (value is DateTime)
            {
                return ((DateTime)value).CompareTo(DateTime.ParseExact(literal, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            }
            return string.Compare(value.ToString(), literal, StringComparison.OrdinalIgnoreCase);
        }
    }
}
