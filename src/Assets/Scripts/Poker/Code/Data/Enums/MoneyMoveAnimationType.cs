/// <summary>
/// Money movement animation with explicit values: none is 0, from the pot is 1, into the pot is 2.
/// </summary>
public enum MoneyMoveAnimationType
{
    ANIMATION_NONE = 0,
    ANIMATION_FROM_POT = 1,
    ANIMATION_INTO_POT = 2
}
