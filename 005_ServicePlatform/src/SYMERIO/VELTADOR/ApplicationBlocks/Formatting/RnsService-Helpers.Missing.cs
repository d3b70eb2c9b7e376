// Types RnsService-Helpers.cs uses but doesn't hold: the member filter contract of ObjectVisitor and the few
// JetBrains annotation types missing beside the ones it has (markers for code analysis).
namespace SYMERIO.VELTADOR.ApplicationBlocks.Formatting
{
    using System.Reflection;

    /// <summary>Chooses the members ObjectVisitor recurses into.</summary>
    public interface IMemberFilter
    {
        bool DoesPassFilter(MemberInfo member);
    }
}

namespace JetBrains.Annotations
{
    using System;

    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3,
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public class PathReferenceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class NotNullAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.GenericParameter)]
    public sealed class MeansImplicitUseAttribute : Attribute
    {
    }
}
