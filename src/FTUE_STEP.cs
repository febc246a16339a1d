/*
 * The first-time tutorial steps as stored in SaveData's ftueStep. Step 0 (no value) means no first
 * character has been chosen yet; each step is left by FTUE.IncrementStep.
 */
public enum FTUE_STEP
{
    FirstRun = 1,
    SecondRun = 2,
    GiveGift = 3,
    Upgrade = 4,
    EndOfFTUE = 5
}
