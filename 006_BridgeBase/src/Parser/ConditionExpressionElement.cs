/*
 * Turns one parsed condition (field, operator, right value) into a testable expression and
 * evaluates it against records that expose fields by id. The constructor resolves the field
 * through the property finder, which also reports whether the field holds text. Equality against
 * non-numeric text, in and notin stay textual; every other operator, and equality against a
 * number, becomes an integer comparison. TestValidity then branches on that choice and hands list
 * membership to the in and notin helpers. ToString, Flatten and LogicSimplyfier render the same
 * state as text for display, keying and logic simplification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BridgeBase.Parser
{
    /// <summary>
    /// Represents an element of a condition of type:
    /// <id><!=,=,<,<=,>,>=,|,&> <string constant:'xxx' o number constant or simple integer>
    /// it does not represent a boolean condition.
    /// </summary>
    public class ConditionExpressionElement<T> : TreeElement, IExpression<T> where T : ITestable
    {
        /// <summary>
        /// Separator used to flatten the string
        /// This char '§' helps to get a C verbatim string
        /// </summary>
        public const char FlattenSeparator = '§';

        /// <summary>
        /// Id of the field that is being tested
        /// </summary>
        private string _LeftId { get; set; }

        /// <summary>
        /// Set by the finder for the field and then forced to false for numeric conditions; it
        /// decides which branch TestValidity, ToString and Flatten take.
        /// </summary>
        private readonly bool _isString;
        private readonly string _leftName = "??";
        private readonly string _rightString = "";

        /// <summary>
        /// Stores a numeric value if it corresponds.
        /// </summary>
        private int? _rightValue;

        /// <summary>
        /// Stores the operators
        /// </summary>
        private readonly ConditionOperations _operation;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="element">
        /// Container of an Id value, an operation value and a value Id, string or number.
        /// </param>
        public ConditionExpressionElement(ConditionElement element, IPropertyFinder finder)
            : base(TreeCode.Expression)
        {
            //Validate the input element
            if (element.Left.Type == LexAnalyzer.TokenTypes.Id)
            {
                _leftName = element.Left.Value;
                // GetId fills _isString from the field it finds; any left token other than an
                // identifier is rejected with a SyntacticException.
                _LeftId = finder.GetId(_leftName, out _isString);
            }
            else
            {
                throw new SyntacticException("Unexpected token " +
                                             element.Operation.ToString());
            }

            //determines if the expression is simple or complex.
            //simple if it contains a string or a number right argument.
            bool isSimple = true;

            // The raw right-hand text is kept for every operator: textual conditions use it
            // directly, and numeric ones parse it again below.
            _rightString = element.Right.Value;
            LexAnalyzer.TokenTypes type = element.Operation.Type;
            {
                switch (type)
                {
                    case LexAnalyzer.TokenTypes.Equal:
                        _operation = ConditionOperations.Eq;

                        //if right value is not numeric, it should be an enum
                        int n;
                        // An equality whose right side parses as an integer, such as Size=3,
                        // becomes a numeric comparison, while Color=Red stays textual.
                        if (Int32.TryParse(_rightString, out n))
                        {
                            isSimple = false; //complex
                        }
                        break;

                    case LexAnalyzer.TokenTypes.In:
                        _operation = ConditionOperations.In;
                        break;

                    case LexAnalyzer.TokenTypes.NotIn:
                        _operation = ConditionOperations.NotIn;
                        break;

                    // Every other operator, including the bitwise and and or, is numeric.
                    default:
                        isSimple = false;
                        break;
                }
            }

            if (!isSimple)
            {
                // Numeric conditions override the finder's verdict, so TestValidity compares
                // integers even when the field holds text.
                _isString = false;
                // An empty right side leaves _rightValue null, which renders as '' and makes
                // TestValidity accept every record that has the field.
                if (element.Right.Value != string.Empty)
                {
                    _GetRightNmr(element.Right);
                }

                // In and NotIn never reach this switch because they stay simple, so any operator
                // not listed here is a syntax error.
                switch (element.Operation.Type)
                {
                    case LexAnalyzer.TokenTypes.Equal:
                        _operation = ConditionOperations.Eq;
                        break;

                    case LexAnalyzer.TokenTypes.GE:
                        _operation = ConditionOperations.GE;
                        break;

                    case LexAnalyzer.TokenTypes.Greater:
                        _operation = ConditionOperations.Greater;
                        break;

                    case LexAnalyzer.TokenTypes.Less:
                        _operation = ConditionOperations.Less;
                        break;

                    case LexAnalyzer.TokenTypes.LE:
                        _operation = ConditionOperations.LE;
                        break;

                    case LexAnalyzer.TokenTypes.And:
                        _operation = ConditionOperations.And;
                        break;

                    case LexAnalyzer.TokenTypes.Or:
                        _operation = ConditionOperations.Or;
                        break;

                    default:
                        throw new SyntacticException(String.Format(
                            "Unexpected token {0} with value {1}.", element.Operation.Type,
                            element.Operation.Value));

                }

            }
            IsExpr = true;
        }

        private void _GetRightNmr(LexAnalyzer.Token token)
        {
            //1 or 1110111
            if (token.Type == LexAnalyzer.TokenTypes.Number
                || token.Type == LexAnalyzer.TokenTypes.Id)
            {
                // An Id token is converted like a number, so it must consist of digits, as in
                // 1110111; anything else makes Convert throw.
                _rightValue = Convert.ToInt32(token.Value);
            }
            //0x123456 or 0x123ABCD
            else if (token.Type == LexAnalyzer.TokenTypes.Hex)
            {
                //convert to hexadecimal first
                _rightValue = Convert.ToInt32(token.Value.Substring(2), 16);
            }
            else
            {
                throw new SyntacticException("Unexpected token " + token);
            }
        }

        /// <summary>
        /// Retrieves the expression in string format
        /// </summary>
        public override string ToString()
        {
            // Builds the condition in source-like form, such as Color='Red' or Size>=10, adding
            // the closing quote or parenthesis after the right side.
            StringBuilder sb = new StringBuilder();

            sb.Append(_leftName);

            switch (_operation)
            {
                case ConditionOperations.And:
                    sb.Append(" and ");
                    break;
                case ConditionOperations.Or:
                    sb.Append(" or ");
                    break;
                case ConditionOperations.Eq:
                    sb.Append("=");
                    if (_isString)
                        sb.Append("'");
                    break;
                case ConditionOperations.Less:
                    sb.Append("<");
                    break;
                case ConditionOperations.LE:
                    sb.Append("<=");
                    break;
                case ConditionOperations.Greater:
                    sb.Append(">");
                    break;
                case ConditionOperations.GE:
                    sb.Append(">=");
                    break;
                case ConditionOperations.In:
                    sb.Append(" in (");
                    break;
                case ConditionOperations.NotIn:
                    sb.Append(" notin (");
                    break;
            }

            if (_isString)
            {
                sb.Append(_rightString);
                sb.Append(_operation == ConditionOperations.In ||
                          _operation == ConditionOperations.NotIn
                              ? ")"
                              : "'");
            }
            else if (_rightValue == null)
            {
                // A numeric condition with no right value is shown with an empty quoted literal.
                sb.Append("''");
            }
            else
            {
                sb.Append(_rightValue);
            }

            return sb.ToString();
        }

        public bool TestValidity(T element)
        {
            // A record that lacks the field is never rejected by this condition.
            if (!element.IsDefined(_LeftId))
            {
                return true; //valid, skip
            }
            // Field of type ListString is empty
            if (element.IsListStringAndEmpty(_LeftId))
            {
                return true;
            }
            // Textual conditions are built only for Eq, In and NotIn, so no other operator reaches
            // this branch.
            if (_isString)
            {
                if (_operation == ConditionOperations.Eq)
                {
                    // A list field matches when any entry equals the literal ignoring case,
                    // whereas a scalar field uses the case-sensitive == below; in both cases empty
                    // characters are first removed from the literal.
                    if (element.IsListString(_LeftId))
                    {
                        List<string> list = element.GetListString(_LeftId);

                        return list.Contains(_rightString.RemoveEmptyChars(), StringComparer.OrdinalIgnoreCase);
                    }
                    return element.GetString(_LeftId) == _rightString.RemoveEmptyChars();
                }
                else if (_operation == ConditionOperations.In)
                {
                    return _HandleInOperation(element);
                }
                else if (_operation == ConditionOperations.NotIn)
                {
                    return _HandleNotInOperation(element);
                }
            }
            else
            {
                int nLeft;
                if (element.IsListString(_LeftId))
                {
                    List<string> listString = element.GetListString(_LeftId);
                    // With several entries, an equality checks whether the number's text is among
                    // them, so entries 3 and 7 match =7; in every other case only the first entry
                    // is parsed and compared.
                    if (listString.Count > 1 && _operation == ConditionOperations.Eq)
                    {
                        return listString.Contains(_rightValue.ToString(), StringComparer.OrdinalIgnoreCase);
                    }

                    // First() relies on the empty-list case having returned above; a first entry
                    // that is not an integer fails the condition.
                    if (!int.TryParse(element.GetListString(_LeftId).First(), out nLeft))
                    {
                        return false;
                    }
                }
                else
                {
                    nLeft = element.GetInteger(_LeftId);
                }

                //can only compare if _rightValue is not null
                if (!_rightValue.HasValue)
                {
                    // Without a right value the comparison cannot be made, so the record passes.
                    return true;
                }
                switch (_operation)
                {
                    case ConditionOperations.And:
                        // And requires every bit of the mask: 0x13 & 0x10 equals 0x10, so it
                        // passes, while 0x03 & 0x10 is 0 and fails.
                        return (nLeft & _rightValue) == _rightValue;
                    case ConditionOperations.Or:
                        // Or requires any bit of the mask: 0x05 & 0x04 is nonzero, so it passes,
                        // while 0x03 & 0x04 is 0 and fails.
                        return (nLeft & _rightValue) != 0;
                    case ConditionOperations.Eq:
                        return nLeft == _rightValue;
                    case ConditionOperations.Less:
                        return nLeft < _rightValue;
                    case ConditionOperations.LE:
                        return nLeft <= _rightValue;
                    case ConditionOperations.Greater:
                        return nLeft > _rightValue;
                    case ConditionOperations.GE:
                        return nLeft >= _rightValue;
                }
            }

            // Reached when the chosen path has no branch for the operator, such as In or NotIn on
            // a numeric condition.
            return false;
        }

        /// <summary>
        /// logic for "in" operation
        /// </summary>
        private bool _HandleInOperation(T element)
        {
            // The literal is split on commas and stripped of single quotes, so 'a','b' gives a and
            // b; items are not trimmed, so a space after a comma stays part of the next item.
            var splitRightStr = _rightString.Split(new[] {','});
            var rightList = splitRightStr.Select(currentValue => currentValue.Replace("'", "")).ToList();

            // A list field passes when any listed value occurs in it, ignoring case; a scalar
            // field passes when its text is one of the values.
            if (element.IsListString(_LeftId))
            {
                var leftList = element.GetListString(_LeftId);
                var comparer = StringComparer.OrdinalIgnoreCase;

                foreach (string myStr in rightList)
                {
                    bool containsMyStr = leftList.Contains(myStr, comparer);
                    if (containsMyStr)
                    {
                        return true;
                    }
                }
            }
            else
            {
                return rightList.Contains(element.GetString(_LeftId), StringComparer.OrdinalIgnoreCase);
            }

            return false;
        }

        /// <summary>
        /// logic for "notin" operation  
        /// </summary>
        private bool _HandleNotInOperation(T element)
        {
            var splitRightStr = _rightString.Split(new[] { ',' });
            var rightList = splitRightStr.Select(currentValue => currentValue.Replace("'", "")).ToList();

            if (element.IsListString(_LeftId))
            {
                var leftList = element.GetListString(_LeftId);
                var comparer = StringComparer.OrdinalIgnoreCase;

                // Complement of the in test: any shared value rejects a list field, and a scalar
                // field must match none of the values.
                foreach (string myStr in rightList)
                {
                    bool containsMyStr = leftList.Contains(myStr, comparer);
                    if (containsMyStr)
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return !rightList.Contains(element.GetString(_LeftId), StringComparer.OrdinalIgnoreCase);
            }
        }


        /// <summary>
        /// Is the input operation of the same "type"?
        /// And is an and operation.
        /// This is an operator type, inpired in Z3, having a
        /// Boolean and theories.
        /// </summary>
        /// <param name="op">operation to test</param>
        /// <returns></returns>
        public bool IsOperationOfType(Operations op)
        {
            // Comparison operators count as compatible with either boolean type, whereas and
            // matches only Operations.And and or matches only Operations.Or.
            return (_operation != ConditionOperations.And &&
                    _operation != ConditionOperations.Or)
                   || (_operation == ConditionOperations.And && op == Operations.And)
                   || (_operation == ConditionOperations.Or && op == Operations.Or);
        }

        public string Flatten()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(_leftName);
            builder.Append(FlattenSeparator);
            // The enum is written by name, so Size>=10 flattens to Size§GE§10, and a missing
            // numeric value leaves the third part empty.
            builder.Append(_operation);
            builder.Append(FlattenSeparator);
            if (_isString)
            {
                builder.Append(_rightString);
            }
            else if (_rightValue.HasValue)
            {
                builder.Append(_rightValue);
            }

            return builder.ToString();

        }

        public IExpression<ParserWrapper2.Element> Clone()
        {
            // The fields declared in this class are strings, a bool, a nullable int and an enum,
            // so the shallow copy shares no mutable state of its own.
            return (IExpression<ParserWrapper2.Element>)MemberwiseClone(); //Shallow copy
        }

        public string LogicSimplyfier(Dictionary<string, string> variableDictionary)
        {
            string exp = ToString();
            // Identical condition texts hash to the same name, so repeated conditions share one
            // dictionary entry, and the text stored first is kept.
            string varName = exp.GetMD5Hash();
            
            if (!variableDictionary.ContainsKey(varName)) // add
            {
                variableDictionary[varName] = exp;
            }
            return varName;
        }
        
    }
}
