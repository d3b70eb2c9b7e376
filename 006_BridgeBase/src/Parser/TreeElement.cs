/*
 * Codes for parsed condition-tree nodes and the comparison operators a condition may use;
 * LogicalElement passes Expression to its base.
 */
namespace BridgeBase.Parser
{
    public enum TreeCode
    {
        Or,
        And,
        Not,
        LBracket,
        RBracket,
        Condition,
        End,
        Expression
    }

    public enum ConditionOperations
    {
        Eq,
        Greater,
        Less,
        GE,
        LE,
        And,
        Or,
        In,
        NotIn
    }
}
