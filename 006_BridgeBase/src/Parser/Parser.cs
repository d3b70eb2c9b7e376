/*
 * Defines the condition tree element types and ParserWrapper, which evaluates one condition
 * string. The constructor tokenizes the string with LexAnalyzer and builds an expression with an
 * LLAnalyzer over ParserWrapper2.Element, using ParserWrapper2.Finder. TestValidity copies the
 * supplied values into an Element, removing spaces and quotes from list entries, and asks that
 * expression for the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BridgeBase.Parser
{
	/// <summary>
	/// Base class for tree elements
	/// </summary>
	public class TreeElement
	{
		public Boolean IsMarked, IsExpr;
		public TreeCode TreeCode;


		public TreeElement(TreeCode code)
		{
			TreeCode = code;
		}

		public override string ToString()
		{
			return "Token " + (IsMarked ? "<" : "") + " " + TreeCode;
		}
	}

	/// <summary>
	/// Represents standart condition, for example "A=B"
	/// A and B are operands
	/// </summary>
	public class ConditionElement : TreeElement
	{
		public LexAnalyzer.Token Left;
		public LexAnalyzer.Token Operation;
		public LexAnalyzer.Token Right;


		public ConditionElement(LexAnalyzer.Token left,
								  LexAnalyzer.Token operation,
								  LexAnalyzer.Token right) : base(TreeCode.Condition)
		{
			Left = left;
			Right = right;
			Operation = operation;
		}
	}

	public class ParserWrapper
	{
		private readonly string _conditions;
        private readonly LexAnalyzer _lexAnalyser = new LexAnalyzer();

		public IExpression<ParserWrapper2.Element> Expression;

		public ParserWrapper(string conditions)
		{
			_conditions = conditions;
			// Parsing and analysis run once here, so every TestValidity call reuses the same
			// expression.
			_lexAnalyser.Parse(_conditions);
		    var syntacticAnalyzer = new LLAnalyzer<ParserWrapper2.Element>(_lexAnalyser, new ParserWrapper2.Finder());
		    Expression = syntacticAnalyzer.Analyze();
		}

		/// <summary>
		/// returns true if Expression is valid (Expression is true) with current dictionary values
	    /// </summary>
		/// <param name="dicValues">IDictionary</param>
		/// <param name="requireAllQueryDataAvailableInCondition">bool</param>
		public bool TestValidity(IDictionary dicValues, bool requireAllQueryDataAvailableInCondition)
		{
			// A blank condition matches anything, unless every query key must appear in it, in
			// which case nothing matches.
			if (_conditions.Trim() == string.Empty)
			{
				if (requireAllQueryDataAvailableInCondition)
					return false;
				return true;
			}

			var element = new ParserWrapper2.Element();
			var list = new Dictionary<string, object>();
			foreach (string dicKey in dicValues.Keys)
			{
				var valueAsList = dicValues[dicKey] as IList<string>;
				if (valueAsList != null)
				{
					// List values lose all spaces and quotes, e.g. "'MX '" becomes "MX"; values
					// that are not lists are passed unchanged.
					var cleanedUpList = valueAsList.Select(RemoveEmptyChars).ToList();
					list.Add(dicKey,cleanedUpList);
				}
				else
					list.Add(dicKey, dicValues[dicKey]);
			}

			element.Values = list;

			// Strict mode returns false as soon as any query key is missing from the condition's
			// identifier tokens, compared case-insensitively. Example: keys FX and FY with the
			// condition 'FX=A' fail because FY never appears.
			if (requireAllQueryDataAvailableInCondition)
			{
				if (_lexAnalyser.Tokens.Count == 0)
					_lexAnalyser.Parse(_conditions);

				foreach (string dicKey in dicValues.Keys)
				{
				    var keyFound = _lexAnalyser.Tokens.Count(item => item.Type == LexAnalyzer.TokenTypes.Id && string.Compare(item.Value, dicKey, StringComparison.OrdinalIgnoreCase) == 0);
				    if (keyFound == 0)
						return false;
				}
			}
		    
			var retVal = Expression.TestValidity(element);

			return retVal;
		}

		public override string ToString()
		{
			return Expression.ToString();
		}

        /// <summary>
        /// Removes every space and single quote anywhere in the text, so "'A B'" becomes "AB".
        /// </summary>
        public static String RemoveEmptyChars(String str)
		{
			return str.Replace(" ", string.Empty).Replace("'", string.Empty);
		}

        /// <summary>
        /// Passes the arguments unchanged to ParserWrapper2.PreFilterList.
        /// </summary>
        public static List<String> PreFilterList(Dictionary<String, List<String>> flattenedCondition, List<String> sortedList, String conditionKey)
        {
            return ParserWrapper2.PreFilterList(flattenedCondition, sortedList, conditionKey);
        }
	}
}
