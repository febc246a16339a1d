using System.Collections.Generic;

/*
 * Every face layout, indexed by a character's faceType; filled by ParseCharacterData.
 */
public static class Faces
{
    public static List<FaceData> data;
}
