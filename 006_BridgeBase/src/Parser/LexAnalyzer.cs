/*
 * Splits a condition such as "F in ('a','b') and (G>=300 or H & 0x10)" into tokens. Keywords
 * (and, or, in, notin) are matched in any case; "&" and "|" give the same And and Or tokens as the
 * words, and LLAnalyzer tells the logical from the bitwise use by position. A quoted literal loses
 * its quotes and counts as a Number when its text is an integer. Parse replaces Tokens each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BridgeBase.Parser
{
    public class LexAnalyzer
    {
        /// <summary>
        /// The order matters to LLAnalyzer: values first (Id..String), then operators (Equal..NotIn).
        /// </summary>
        public enum TokenTypes
        {
            Id, Number, Hex, String,
            Equal, Less, LE, Greater, GE, And, Or, In, NotIn,
            LBracket, RBracket, Comma
        }

        public class Token
        {
            public TokenTypes Type;
            public string Value;

            public Token(TokenTypes type, string value)
            {
                Type = type;
                Value = value;
            }

            public override string ToString()
            {
                return Type + " '" + Value + "'";
            }
        }

        private static readonly Dictionary<string, TokenTypes> _Symbols = new Dictionary<string, TokenTypes>(StringComparer.OrdinalIgnoreCase)
        {
            { "=", TokenTypes.Equal }, { "<", TokenTypes.Less }, { "<=", TokenTypes.LE }, { ">", TokenTypes.Greater },
            { ">=", TokenTypes.GE }, { "&", TokenTypes.And }, { "|", TokenTypes.Or }, { "(", TokenTypes.LBracket },
            { ")", TokenTypes.RBracket }, { ",", TokenTypes.Comma }, { "and", TokenTypes.And }, { "or", TokenTypes.Or },
            { "in", TokenTypes.In }, { "notin", TokenTypes.NotIn }
        };

        public List<Token> Tokens = new List<Token>();

        public void Parse(string condition)
        {
            Tokens = new List<Token>();
            int i = 0;
            while (i < condition.Length)
            {
                char c = condition[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '\'')
                {
                    int end = condition.IndexOf('\'', i + 1);
                    if (end < 0)
                        throw new SyntacticException("Missing closing quote at position " + i);
                    string text = condition.Substring(i + 1, end - i - 1);
                    int n;
                    Tokens.Add(new Token(Int32.TryParse(text, out n) ? TokenTypes.Number : TokenTypes.String, text));
                    i = end + 1;
                }
                else if (char.IsLetterOrDigit(c) || c == '_' || c == '-' || c == '.')
                {
                    while (i < condition.Length && (char.IsLetterOrDigit(condition[i]) || "_-.".IndexOf(condition[i]) >= 0))
                        i++;
                    string word = condition.Substring(start, i - start);
                    TokenTypes type;
                    if (!_Symbols.TryGetValue(word, out type))
                    {
                        if (word.Length > 2 && word.StartsWith("0x", StringComparison.OrdinalIgnoreCase) && word.Skip(2).All(Uri.IsHexDigit))
                            type = TokenTypes.Hex;
                        else
                            type = word.All(char.IsDigit) ? TokenTypes.Number : TokenTypes.Id;
                    }
                    Tokens.Add(new Token(type, word));
                }
                else
                {
                    TokenTypes type;
                    if (i + 1 < condition.Length && _Symbols.TryGetValue(condition.Substring(i, 2), out type))
                        i += 2;
                    else if (_Symbols.TryGetValue(c.ToString(), out type))
                        i++;
                    else
                        throw new SyntacticException("Unexpected character '" + c + "' at position " + i);
                    Tokens.Add(new Token(type, condition.Substring(start, i - start)));
                }
            }
        }
    }
}
