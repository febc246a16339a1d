/*
 * A point on a predicted path; LevelMaker keeps the ones higher than 6.
 */
public class PredictionPoint
{
    public float y;
}
