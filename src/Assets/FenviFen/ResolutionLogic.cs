/*
 * Chooses how level conditions combine: all must hold, or any one suffices.
 */
namespace Assets.FenviFen
{
    public enum ResolutionLogic
    {
        AllConditions, AnyCondition
    }
}
