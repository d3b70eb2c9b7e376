/*
 * Builds the expression tree of the tokens of a LexAnalyzer, top down with one token of look-ahead:
 *   expression := term { or term }        term := factor { and factor }
 *   factor     := ( expression ) | Id op value | Id in|notin ( value {, value} )
 * so "and" binds tighter than "or". An and/or right after the Id is the bitwise operator of that
 * condition (F & 0x10), elsewhere it joins two conditions. No tokens give no tree (null); any other
 * malformed input throws SyntacticException.
 */
using System.Collections.Generic;

namespace BridgeBase.Parser
{
    public class LLAnalyzer<T> where T : ITestable
    {
        private readonly List<LexAnalyzer.Token> _tokens;
        private readonly IPropertyFinder _finder;
        private int _position;

        public LLAnalyzer(LexAnalyzer lexAnalyzer, IPropertyFinder finder)
        {
            _tokens = lexAnalyzer.Tokens;
            _finder = finder;
        }

        public IExpression<T> Analyze()
        {
            _position = 0;
            if (_tokens.Count == 0)
                return null;
            IExpression<T> expression = _Expression();
            if (_position < _tokens.Count)
                throw new SyntacticException("Unexpected token " + _tokens[_position]);
            return expression;
        }

        private IExpression<T> _Expression()
        {
            IExpression<T> left = _Term();
            while (_Accept(LexAnalyzer.TokenTypes.Or))
                left = new LogicalElement<T>(left, Operations.Or, _Term());
            return left;
        }

        private IExpression<T> _Term()
        {
            IExpression<T> left = _Factor();
            while (_Accept(LexAnalyzer.TokenTypes.And))
                left = new LogicalElement<T>(left, Operations.And, _Factor());
            return left;
        }

        private IExpression<T> _Factor()
        {
            if (_Accept(LexAnalyzer.TokenTypes.LBracket))
            {
                IExpression<T> inner = _Expression();
                _Next(LexAnalyzer.TokenTypes.RBracket, LexAnalyzer.TokenTypes.RBracket);
                return inner;
            }

            LexAnalyzer.Token left = _Next(LexAnalyzer.TokenTypes.Id, LexAnalyzer.TokenTypes.Id);
            LexAnalyzer.Token operation = _Next(LexAnalyzer.TokenTypes.Equal, LexAnalyzer.TokenTypes.NotIn);
            LexAnalyzer.Token right;
            if (operation.Type == LexAnalyzer.TokenTypes.In || operation.Type == LexAnalyzer.TokenTypes.NotIn)
            {
                // the list becomes one value, a,b (comma-joined, no spaces), as ConditionExpressionElement splits it
                _Next(LexAnalyzer.TokenTypes.LBracket, LexAnalyzer.TokenTypes.LBracket);
                var values = new List<string>();
                do
                {
                    values.Add(_Next(LexAnalyzer.TokenTypes.Id, LexAnalyzer.TokenTypes.String).Value);
                } while (_Accept(LexAnalyzer.TokenTypes.Comma));
                _Next(LexAnalyzer.TokenTypes.RBracket, LexAnalyzer.TokenTypes.RBracket);
                right = new LexAnalyzer.Token(LexAnalyzer.TokenTypes.String, string.Join(",", values));
            }
            else
            {
                right = _Next(LexAnalyzer.TokenTypes.Id, LexAnalyzer.TokenTypes.String);
            }
            return new ConditionExpressionElement<T>(new ConditionElement(left, operation, right), _finder);
        }

        private bool _Accept(LexAnalyzer.TokenTypes type)
        {
            if (_position >= _tokens.Count || _tokens[_position].Type != type)
                return false;
            _position++;
            return true;
        }

        /// <summary>
        /// Takes the next token, which must have a type from first to last (in TokenTypes order).
        /// </summary>
        private LexAnalyzer.Token _Next(LexAnalyzer.TokenTypes first, LexAnalyzer.TokenTypes last)
        {
            if (_position >= _tokens.Count)
                throw new SyntacticException("Unexpected end of condition");
            LexAnalyzer.Token token = _tokens[_position++];
            if (token.Type < first || token.Type > last)
                throw new SyntacticException("Unexpected token " + token);
            return token;
        }
    }
}
