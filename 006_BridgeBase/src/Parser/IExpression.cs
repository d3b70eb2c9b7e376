/*
 * Contract shared by condition-expression nodes. LogicalElement holds two of these, so evaluation,
 * operation checks, flattening and simplification recurse through a tree of them.
 */
using System.Collections.Generic;
using BridgeBase.Parser;
using static BridgeBase.Parser.ParserWrapper2;

namespace BridgeBase.Parser
{

    public interface IExpression<T> where T : ITestable
    {
        bool TestValidity(T element);

        bool IsOperationOfType(Operations op);

        string Flatten();

        IExpression<Element> Clone();

        string LogicSimplyfier(Dictionary<string, string> variableDictionary);
    }
}
