/*
 * Tutorial step numbers for AnalyticsManager.LogTutorialStepComplete that have a name; steps 2 to 7
 * are passed as literals by their callers.
 */
public static class FTUEStepNum
{
    public const int GIFT = 8;
}
