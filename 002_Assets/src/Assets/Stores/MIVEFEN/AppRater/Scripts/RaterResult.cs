/*
 * Outcomes of the rating prompt, and whether a show request went ahead.
 */
namespace MIVEFEN.Rater.Controller
{
    public enum RaterResult
    {
        NotShown,
        Later,
        Low,
        High,
        CameBackAfterHigh
    }

    public enum RaterShowResult
    {
        Ok,
        ConditionsNotSatisfied
    }
}
