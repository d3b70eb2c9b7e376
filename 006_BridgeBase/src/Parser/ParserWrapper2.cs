using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridgeBase.SmallClasses;

namespace BridgeBase.Parser
{
    public class ParserWrapper2
    {
        #region Inner Classes

        public class Finder : IPropertyFinder
        {
            public string GetId(string name, out bool isString)
            {
                isString = true;
                //here you have to call your code to get the corrects information about this property,
                //remember that this is where you determine if this is a string or integer "variable",
                // most of the times you can return the same string while isString is set to true, but
                // for cases where you want to define constants or integers you will have to do proper
                // checks for the operators and the format as not everything is an integer - string
                return name;
            }
        }
        public class Element : ITestable
        {
            public Dictionary<string, object> Values;

            readonly string _listType = typeof(List<string>).Name;
            readonly string _stringType = typeof(string).Name;

            public string GetString(int id)
            {
                throw new PropertyNotFoundException();
            }

            public bool IsDefined(string id)
            {
                return Values.ContainsKey(id);
            }

            public int GetInteger(int id)
            {
                throw new PropertyNotFoundException();
            }


            private bool _IsType(string id, string expectedType)
            {
                return (Values.ContainsKey(id) && Values[id].GetType().Name == expectedType);
            }

            public bool IsString(string id)
            {
                return _IsType(id, _stringType);
            }

            public bool IsListString(string id)
            {
                return _IsType(id, _listType);
            }

            public string GetString(string id)
            {
                if (Values.ContainsKey(id))
                {
                    return (string)Values[id];
                }

                return null;
            }

            public List<string> GetListString(string id)
            {
                if (Values.ContainsKey(id))
                {
                    return (List<string>)Values[id];
                }

                return null;
            }

            public int GetInteger(string id)
            {
                if (Values.ContainsKey(id))
                {
                    return (int)Values[id];
                }

                return 0;
            }

            public bool IsListStringAndEmpty(string id)
            {
                return (Values.ContainsKey(id) &&
                        Values[id].GetType().Name == _listType &&
                        (((List<string>)Values[id]).Count == 0));
            }

        }
        #endregion

        #region Pulbic properties and methods
        public IExpression<Element> Expression;
        readonly LexAnalyzer _lexAnalyser = new LexAnalyzer();

        protected string _condition = string.Empty;
        private Element _applicability;
        bool _isParserWrapperDirty = true;
        private bool _requireAllQueryDataAvailableInConditionMode = false;

        /// <summary>
        /// Enable / Disable the require all query data available in condition mode.
        /// </summary>
        /// <param name="activate"></param>
        public void SetRequireAllQueryDataMode(bool activate)
        {
            _requireAllQueryDataAvailableInConditionMode = activate;
            _isParserWrapperDirty = true;
        }

        public void SetCondition(string condition)
        {
            if (string.IsNullOrEmpty(condition))
            {
                _condition = condition;
                _isParserWrapperDirty = true;
                _cachedResult = true;
                return;
            }
            if (condition != _condition)
            {
                _lexAnalyser.Parse(condition);
                var lla = new LLAnalyzer<Element>(_lexAnalyser, new Finder());
                Expression = lla.Analyze();
                _condition = condition;
                _isParserWrapperDirty = true;
            }
        }

        private bool _cachedResult = false;
        public bool TestValidity()
        {
            if (!_isParserWrapperDirty)
            {
                return _cachedResult;
            }

            if (string.IsNullOrEmpty(_condition) || _condition.Trim().Length == 0)
            {
                if (_requireAllQueryDataAvailableInConditionMode)
                {
                    _isParserWrapperDirty = false;
                    _cachedResult = false;
                    return false;
                }
                else
                {
                    _isParserWrapperDirty = false;
                    _cachedResult = true;
                    return true;
                }
            }

            if (_requireAllQueryDataAvailableInConditionMode)
            {
                if (_lexAnalyser.Tokens.Count == 0)
                {
                    _lexAnalyser.Parse(_condition);
                }

                // _applicability.Values --> applic value - Key/value pairs
                // _lexAnalyser --> all parameters of condition
                foreach (var dicKey in _applicability.Values.Keys)
                {
                    if (_lexAnalyser.Tokens.Count(item => item.Type == LexAnalyzer.TokenTypes.Id
                        && string.Compare(item.Value, dicKey, StringComparison.OrdinalIgnoreCase) == 0) == 0)
                    {
                        _isParserWrapperDirty = false;
                        _cachedResult = false;
                        return false;
                    }
                }
            }

            bool toReturn = Expression.TestValidity(_applicability);
            _isParserWrapperDirty = false;
            _cachedResult = toReturn;
            return toReturn;
        }

        /// <summary>
        /// This methode is only used in TestApplicRulesWithMLR() to determine the validity of a applicabilty to a condition
        /// </summary>
        /// <param name="dicValues">The key is the applicability Name and the Value is a List of values</param>
        /// <returns>Test result.</returns>
        public bool TestValidity(IDictionary dicValues)
        {
            if (string.IsNullOrEmpty(_condition) || _condition.Trim() == string.Empty)
            {
                return true;
            }

            Element _applicability = new Element();

            Dictionary<string, object> dicValues1 = new Dictionary<string, object>();
            foreach (string key in dicValues.Keys)
            {
                IList<string> monoList = dicValues[key] as IList<string>;
                if (monoList != null)
                {
                    // This line catch e.g. ChangeType=*[ ;,$],; ChangeType= * [;,$],;
                    List<string> cleanedMonovalues = monoList.Select(item => RemoveEmptyChars(item)).ToList();
                    dicValues1.Add(key, cleanedMonovalues);
                    continue;
                }

                // Value that is not a list comes by here
                dicValues1.Add(key, dicValues[key]);
            }

            _applicability.Values = dicValues1;

            bool result = Expression.TestValidity(_applicability);

            return result;
        }

        public void SetApplicability(IDictionary dicValues)
        {
            _isParserWrapperDirty = true;

            _applicability = new Element();
            Dictionary<string, object> dicValues1 = new Dictionary<string, object>();

            foreach (string key in dicValues.Keys)
            {
                // This part was added to remove empty chars, so Condition=* works also if the list contains a $ or a space
                IList<string> monoList = dicValues[key] as IList<string>;
                if (monoList != null)
                {
                    List<string> cleanedMonovalues = monoList.Select(item => RemoveEmptyChars(item)).ToList();
                    dicValues1.Add(key, cleanedMonovalues);
                    continue;
                }

                dicValues1.Add(key, dicValues[key]);
            }

            _applicability.Values = dicValues1;
        }

        /// <summary>
        /// Removes spaces and quote signs
        /// </summary>
        /// <param name="str">Condition or applicability</param>
        /// <returns></returns>
        public static string RemoveEmptyChars(string str)
        {
            return str.Replace(" ", string.Empty)
                      .Replace("'", string.Empty);
        }

        public override string ToString()
        {
            return Expression.ToString();
        }

        #region simplify

        public string LogicSimplyfier()
        {
            var condSimplifyer = new ConditionSimplifier(Expression);
            return condSimplifyer.LogicSimplyfier();
        }

        #endregion

        #region flatten

        public Dictionary<string, List<string>> Flatten(bool withOperation = false)
        {
            var dict = new Dictionary<string, List<string>>();
            string[] splitted;
            string key;
            string value;
            string operation;
            string valueWithOperation;

            //split with ';' because it could be more than one expression
            string condition = Expression.Flatten();
            var conObj = condition.Split(';');

            foreach (var item in conObj)
            {
                splitted = item.Split('§');
                key = splitted[0];
                operation = splitted[1];
                value = splitted[2];

                if (withOperation)
                {

                    if (operation == "LE")
                    {
                        operation = "≤ ";
                    }
                    else if (operation == "GE")
                    {
                        operation = "≥ ";
                    }
                    else
                    {
                        operation = string.Empty;
                    }
                    valueWithOperation = operation + value.Trim();
                }
                else
                {
                    valueWithOperation = value.Trim();
                }

                //If the key already exist, add to the list else create new list with one entry
                if (dict.ContainsKey(key))
                {
                    dict[key].Add(valueWithOperation);
                }
                else
                {
                    dict[key] = new List<string>();
                    dict[key].Add(valueWithOperation);
                }
            }

            return dict;
        }

        /// <summary>
        /// returns all part of sortedList which are inside condition according to the parameter conditionKey
        /// </summary>
        /// <param name="flattenedCondition"></param>
        /// <param name="sortedList"></param>
        /// <param name="conditionKey"></param>
        /// <returns></returns>
        public static List<string> PreFilterList(Dictionary<string, List<string>> flattenedCondition, List<string> sortedList, string conditionKey)
        {
            var filteredList = new List<string>();

            if (flattenedCondition.ContainsKey(conditionKey))
            {
                List<string> preFilterValues = flattenedCondition[conditionKey];

                foreach (var currentCondition in preFilterValues)
                {
                    //values can be comma separated, so we split them
                    string[] splittedValues = currentCondition.Split(',');

                    foreach (var splittedCondition in splittedValues)
                    {
                        if (sortedList.Any(item => splittedCondition.Contains(item)))
                        {
                            filteredList.Add(splittedCondition);
                        }
                    }
                }
            }
            else
            {
                //no prefilter, e.g. FPARTSCLASS, whole list needed
                return filteredList;
            }

            return filteredList;
        }

        #endregion flatten

        #region IshQuery conversion

        /// <summary>
        /// Converts an ISH SearchEdit condition to an ISH query applicability conform condition
        /// </summary>
        /// <param name="condition">The starting condition.</param>
        /// <returns>The converted condition.</returns>
        public string IshConvertConditionToApplic(string condition)
        {
            if (string.IsNullOrEmpty(condition))
            {
                return string.Empty;
            }

            ParserWrapper2 pw = new ParserWrapper2();
            pw.SetCondition(condition);
            var flattened = pw.Flatten(withOperation: true);
            string conditionResult = _IshConditionCompGroupPartsClass(flattened);

            foreach (var item in flattened)
            {
                if (item.Key == "FCOMPONENTGROUP" || item.Key == "FPARTSCLASS")
                {
                    continue;
                }

                string result = _ConcateString(item.Value);
                conditionResult += result + ", ";
            }

            // Remove last chars ', ' or ','
            return conditionResult.TrimEnd().TrimEnd(',');
        }

        /// <summary>
        /// Convert a component group or partsclass if no applic is set given from the applicability string
        /// </summary>
        /// <param name="flattened">Key/value condition.</param>
        /// <returns>Prepared string.</returns>
        private string _IshConditionCompGroupPartsClass(Dictionary<string, List<string>> flattened)
        {
            string conditionResult = string.Empty;
            if (flattened.ContainsKey("FCOMPONENTGROUP") && !flattened.ContainsKey("FPARTSCLASS"))
            {
                var componentListUnique = flattened["FCOMPONENTGROUP"].Distinct();
                string result = _ConcateString(componentListUnique);
                conditionResult = "[CmpGrp/PCC: " + result + "], ";
            }
            else if (!flattened.ContainsKey("FCOMPONENTGROUP") && flattened.ContainsKey("FPARTSCLASS"))
            {
                var partsListUnique = flattened["FPARTSCLASS"].Distinct();
                string result = _ConcateString(partsListUnique);
                conditionResult = "[CmpGrp/PCC: " + result + "], ";
            }
            else if (flattened.ContainsKey("FCOMPONENTGROUP") && flattened.ContainsKey("FPARTSCLASS"))
            {
                var combine = new List<string>();
                var partsListUnique = flattened["FPARTSCLASS"].Distinct();
                var componentListUnique = flattened["FCOMPONENTGROUP"].Distinct();

                foreach (var componenGroup in componentListUnique)
                {
                    if (!partsListUnique.Any(item => item.StartsWith(componenGroup)))
                    {
                        combine.Add(componenGroup);
                    }
                }

                string result1 = _ConcateString(combine);
                string result2 = _ConcateString(partsListUnique);
                conditionResult = "[CmpGrp/PCC: " + result1 + (string.IsNullOrEmpty(result1) ? "" : ", ") + result2 + "], ";
            }

            return conditionResult;
        }

        /// <summary>
        /// Concates all items from parameter mylist with comma seperated string.
        /// </summary>
        /// <param name="myList">List with string to concate.</param>
        /// <returns>Comma separated string of list content.</returns>
        private string _ConcateString(IEnumerable<string> myList)
        {
            string returnValue = string.Empty;
            if (myList.Any())
            {
                returnValue = myList.Aggregate((x, y) => x + "," + y);
                returnValue = returnValue.Replace(",", ", "); // Add space after each comma
            }

            return returnValue;
        }


        #endregion ishQuery

        public ParserWrapper2 Clone()
        {
            ParserWrapper2 wrapper = new ParserWrapper2();
            wrapper.Expression = this.Expression.Clone();
            wrapper._condition = this._condition;
            wrapper._applicability = this._applicability;
            wrapper._requireAllQueryDataAvailableInConditionMode = this._requireAllQueryDataAvailableInConditionMode;
            return wrapper;
        }

        #endregion

    }
}
