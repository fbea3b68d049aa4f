/// <summary>
/// Alignment of promotion content: centered, right aligned or left aligned.
/// </summary>
public enum PromotionLayout
{
    CENTERED,
    RIGHT_ALIGNED,
    LEFT_ALIGNED
}
