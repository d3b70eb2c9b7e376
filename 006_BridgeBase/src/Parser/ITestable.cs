/*
 * Element that conditions are evaluated against; LogicalElement.TestValidity passes it unchanged
 * to both operands. Values are looked up by integer or string id.
 */
using System.Collections.Generic;
using static BridgeBase.Parser.ParserWrapper2;

namespace BridgeBase.Parser
{
    public interface ITestable
    {
        string GetString(int id);
        string GetString(string id);
        List<string> GetListString(string id);

        bool IsString(string id);
        bool IsListString(string id);
        bool IsListStringAndEmpty(string id);

        bool IsDefined(string id);

        int GetInteger(int id);
        int GetInteger(string id);
    }
}
