/*
 * One face layout from the face data file: where the mouth and both eyes sit, their scale and the
 * mouth's rotation, and whether the face has one eye or just pupils.
 */
[System.Serializable]
public class FaceData
{
    public ObjectItemData mouth;
    public ObjectItemData eyeLeft;
    public ObjectItemData eyeRight;
    public bool oneEye;
    public bool justPupils;

    public FaceData()
    {
        this.mouth = new ObjectItemData();
        this.eyeLeft = new ObjectItemData();
        this.eyeRight = new ObjectItemData();
    }
}
