/*
 * Binary node of a condition-expression tree that joins two IExpression operands with And or Or.
 * Evaluation, printing, flattening and conversion to a simplifier string all recurse into A and B,
 * so a whole tree is handled from its root node.
 */
using System.Collections.Generic;
using BridgeBase.Parser;
using static BridgeBase.Parser.ParserWrapper2;

namespace BridgeBase.Parser
{
    public enum Operations
    {
        And,
        Or
    }

    public class LogicalElement<T> : TreeElement, IExpression<T> where T : ITestable
    {
        /// <summary>
        /// Both operands must be non-null before any method runs, since every method calls into
        /// them.
        /// </summary>
        public IExpression<T> A, B;
        public Operations Operation;

        public bool IsOperationOfType(Operations op)
        {
            return Operation == op;
        }

        public LogicalElement(IExpression<T> a, Operations op, IExpression<T> b)
            : base(TreeCode.Expression)
        {
            // Marks the node as a composite expression rather than a single condition.
            IsExpr = true;
            A = a;
            B = b;
            Operation = op;
        }

        /// <summary>
        /// Example: an And node whose A reports Or prints as "(A) and B" when B reports And, so two
        /// And children of an And print with no brackets at all.
        /// </summary>
        public override string ToString()
        {
            if (A.IsOperationOfType(Operations.And) &&
                Operation == Operations.And &&
                B.IsOperationOfType(Operations.And))
                return A + " and " + B;

            if (A.IsOperationOfType(Operations.Or) &&
                Operation == Operations.Or &&
                B.IsOperationOfType(Operations.Or))
                return A + " or " + B;

            // brackets are added for operands whose operation differs from this one
            string s;
            if (!A.IsOperationOfType(Operation))
                s = "(" + A + ")";
            else
                s = A.ToString();
            s += Operation == Operations.And ? " and " : " or ";
            if (!B.IsOperationOfType(Operation))
                s += "(" + B + ")";
            else
                s += B.ToString();

            return s;
        }

        public bool TestValidity(T element)
        {
            // Short-circuits: Or skips B when A is true, and And, the default branch covering
            // every non-Or value, skips B when A is false.
            switch (Operation)
            {
                case Operations.Or:
                    if (A.TestValidity(element))
                        return true;
                    else
                        return B.TestValidity(element);
                default:
                    if (!A.TestValidity(element))
                        return false;
                    else
                        return B.TestValidity(element);
            }
        }

        public string Flatten()
        {
            // Operands are joined with ";" for both And and Or, so the flat form does not record
            // the operation.
            return A.Flatten() + ";" + B.Flatten();
        }

        public IExpression<Element> Clone()
        {
            // MemberwiseClone is shallow, so the copy shares the same A and B operand objects.
            return (IExpression<Element>)MemberwiseClone();
        }

        public string LogicSimplyfier(Dictionary<string, string> variableDictionary)
        {
            // And becomes "&" and Or becomes "+", with each operand in brackets, e.g. "(a) & (b)";
            // the dictionary is passed down unchanged.
            if (this.Operation == Operations.And)
            {
                return "(" + this.A.LogicSimplyfier(variableDictionary) + ") & (" + this.B.LogicSimplyfier(variableDictionary) + ")";
            }
            else
            {
                return "(" + this.A.LogicSimplyfier(variableDictionary) + ") + (" + this.B.LogicSimplyfier(variableDictionary) + ")";
            }
        }
    }
}
