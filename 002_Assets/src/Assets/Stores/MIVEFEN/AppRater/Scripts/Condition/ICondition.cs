/*
 * A condition reports whether it holds and a debug text; the operators name comparison kinds.
 */
namespace MIVEFEN.Rater.Controller
{
    public interface ICondition
    {
        bool IsSatisfied();
        string GetDebugString();
    }

    public enum ConditionOperator
    {
        Equal,
        NotEqual,
        LessThan,
        LEqualThan,
        GreaterThan,
        GEqualThan
    }
}
