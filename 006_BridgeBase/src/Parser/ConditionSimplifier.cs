/*
 * Turns a condition into readable text. LogicSimplyfier returns the wrapped expression's string
 * form. ConvertFormulaToAndOrs then rewrites a formula of single-character brace macros. Adjacent
 * macros are joined with "and" and wrapped in parentheses, and "+" becomes "or".
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace BridgeBase.Parser
{
    public class ConditionSimplifier
    {
        private readonly IExpression<ParserWrapper2.Element> _expression;

        public ConditionSimplifier(IExpression<ParserWrapper2.Element> expression) 
        {
            _expression = expression;
        }

        /// <summary>
        /// Simplifies the boolean logic 
        /// </summary>
        public string LogicSimplyfier()
        {
            // The result is whatever the wrapped expression's ToString produces.
            string get = _expression.ToString();
            return get;
        }

        public string ConvertFormulaToAndOrs(string reducedResult)
        {
            return _ConvertFormulaToAndOrs(reducedResult);
        }

        private string _ConvertFormulaToAndOrs(string reducedResult)
        {
            // Matches runs of brace macros with exactly one word character inside, such as
            // "{a}{b}"; a name like "{ab}" is left as it is. Because of "*" the pattern also
            // matches empty text, and the callback turns those matches into nothing.
            Regex multipleMacros = new Regex(@"({\w})*", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            reducedResult = multipleMacros.Replace(reducedResult, _SimpleMacroReplaceCallback);
            // Trace of "{a}{b}+{c}": the macro runs become "({a} and {b})" and "{c}", then "+"
            // becomes " or ", giving "({a} and {b}) or {c}".
            reducedResult = reducedResult.Replace("+", " or ");
            return reducedResult;
        }

        private string _SimpleMacroReplaceCallback(Match match)
        {
            // add an and for macros that are not seperated by + signs ( and were originally void or )
            string c = match.Groups[0].ToString().Replace("}{", "} and {");

            // add parenthesis for macros of different types
            int numberOfOpenBrackets = c.Count(item => item == '{');

            // Several macros in one run become an and-group that must be bracketed. That keeps it
            // together once "+" turns into "or".
            if (numberOfOpenBrackets > 1)
            {
                return "(" + c + ")";
            }
            if (numberOfOpenBrackets == 1)
            {
                return c;
            }
            return string.Empty;
        }
    }
}
