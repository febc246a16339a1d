/*
 * The last tutorial step number for AnalyticsManager.LogTutorialStepComplete (after FTUEStepNum.GIFT).
 */
public static class TutorialStep
{
    public const int END_OF_TUTORIAL = 9;
}
