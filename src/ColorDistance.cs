/*
 * A colour scheme key that starts at a distance, with the world's display name.
 */
public class ColorDistance
{
    public float distance;
    public string key;
    public string name;

    public ColorDistance(float _distance, string _key, string _name)
    {
        distance = _distance;
        key = _key;
        name = _name;
    }
}
