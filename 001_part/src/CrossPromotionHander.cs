/*
 * Cross-promotion settings, started once the ad weights are known.
 */
public static class CrossPromotionHander
{
    public static void Initialize()
    {
    }
}
