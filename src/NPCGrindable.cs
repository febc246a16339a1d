/*
 * Builds a character's visual rig once at start and then hands it off. Start looks up the
 * character, shape and face data by id and instantiates the body sprite prefab. It lowers the
 * object by half the shape's lowest point. It then nests a face, an inner face, eyes, brows and a
 * mouth under the sprite, placing each from pixel-based data. Finally it adds an NPCScript, passes
 * it the references it animates, and removes itself, so only the built hierarchy and the NPCScript
 * remain.
 */
using UnityEngine;

public class NPCGrindable : MonoBehaviour
{
    public string id;
    float pixelsPerUnit = 100F;
    float pixelsPerUnit2 = 28F;
    float goldenNumber = 0.062F;
    FaceData myFaceData;


    Transform _transform;

    Transform faceTransform;
    Transform faceInsideTransform;

    EyeScript leftEyeScript;
    Transform leftEyeTransform;
    Transform eyesTransform;
    EyeScript rightEyeScript;
    Transform rightEyeTransform;

    Transform leftEyeBrowTransform;
    Transform rightEyeBrowTransform;

    Transform mouthTransform;
    MouthScript mouthScript;


    CharacterData myData;
    CharacterShape myShape;


    void Start()
    {
        // Removes this object's own SpriteRenderer; the visible body comes from the prefab
        // instantiated below.
        Destroy(GetComponent<SpriteRenderer>());

        myData = Series.GetCharacterById(id);

        gameObject.layer = LayerMask.NameToLayer("Character");

        myShape = Shapes.GetShape(id);
        float minY = 0;

        // Faces.data is indexed by the character's faceType, so myData must be loaded before this
        // line.
        myFaceData = Faces.data[myData.faceType];
        //  ADD SPRITE

        gameObject.name = id;

        _transform = transform;

        GameObject sprite = Instantiate(Resources.Load<GameObject>("CharacterAssets/objects/SVG/" + myData.sprite));
        sprite.transform.SetParent(_transform, false);
        sprite.transform.localPosition = Vector3.zero;
        sprite.transform.localEulerAngles = Vector3.zero;


        // Finds the lowest y over every point of every shape; minY starts at 0, so only negative
        // points lower it.
        for (var i = 0; i < myShape.shapes.Count; i++)
        {
            Vector2[] coords = new Vector2[myShape.shapes[i].points.Count];
            for (var p = 0; p < myShape.shapes[i].points.Count; p++)
            {
                if (myShape.shapes[i].points[p].y < minY)
                {
                    minY = myShape.shapes[i].points[p].y;
                }
            }
        }

        // Half the lowest point sets the height: a lowest point of -40 puts the object at y = -20.
        _transform.localPosition = new Vector3(0, minY * 0.5F, 0);

        // FACE TRANSFORMS


        GameObject outsideFace = new GameObject();
        GameObject insideFace = new GameObject();

        outsideFace.name = "Face";
        insideFace.name = "Face Inside";

        faceTransform = outsideFace.transform;
        faceInsideTransform = insideFace.transform;

        faceInsideTransform.localPosition = Vector3.zero;

        // Face data is in pixels and is divided by 28 to get units: a face at (56, 14) sits at (2,
        // 0.5).
        faceTransform.localPosition = new Vector3(myData.facePos.pos.x, myData.facePos.pos.y) / pixelsPerUnit2;

        // Rotation is negated, so a positive stored angle turns the face clockwise.
        faceTransform.localEulerAngles = new Vector3(0, 0, -myData.facePos.rotation);
        faceTransform.localScale = new Vector3(myData.facePos.scale, myData.facePos.scale, myData.facePos.scale);


        // SetParent with worldPositionStays false keeps the local position, rotation and scale set
        // above as values relative to the new parent.
        faceTransform.SetParent(sprite.transform, false);
        faceInsideTransform.SetParent(faceTransform, false);

        // EYES

        GameObject eyesObject = new GameObject();
        eyesObject.name = "Eyes";
        eyesTransform = eyesObject.transform;
        eyesTransform.SetParent(faceInsideTransform, false);
        eyesTransform.localPosition = Vector3.zero;


        GameObject leftEye = Instantiate(Resources.Load<GameObject>("Prefabs/Eye"));
        leftEyeTransform = leftEye.transform;
        leftEyeTransform.SetParent(eyesTransform, false);
        leftEyeScript = leftEye.GetComponent<EyeScript>();
        GameObject rightEye = Instantiate(Resources.Load<GameObject>("Prefabs/Eye"));
        rightEyeTransform = rightEye.transform;
        rightEyeTransform.SetParent(eyesTransform, false);
        rightEyeScript = rightEye.GetComponent<EyeScript>();


        // Both eyes are nested under Eyes, so NPCScript can scale them together through
        // eyesTransform.
        leftEyeTransform.localPosition = new Vector3(myFaceData.eyeLeft.pos.x,
                                                                         myFaceData.eyeLeft.pos.y) / pixelsPerUnit2;
        rightEyeTransform.localPosition = new Vector3(myFaceData.eyeRight.pos.x, myFaceData.eyeRight.pos.y) / pixelsPerUnit2;

        leftEyeTransform.localScale = new Vector3(myFaceData.eyeLeft.scale, myFaceData.eyeLeft.scale, myFaceData.eyeLeft.scale);
        rightEyeTransform.localScale = new Vector3(myFaceData.eyeRight.scale, myFaceData.eyeRight.scale, myFaceData.eyeRight.scale);

        if (myFaceData.justPupils)
        {
            leftEyeScript.NoBack();
            rightEyeScript.NoBack();
        }

        // BROWS

        GameObject leftEyeBrow = Instantiate(Resources.Load<GameObject>("Prefabs/Eyebrow"));
        leftEyeBrowTransform = leftEyeBrow.transform;
        leftEyeBrowTransform.SetParent(eyesTransform, false);
        // Each brow shares its eye's x and sits 16 pixels higher, about 0.57 units above the eye.
        leftEyeBrowTransform.localPosition = new Vector3(myFaceData.eyeLeft.pos.x, myFaceData.eyeLeft.pos.y + 16) / pixelsPerUnit2;

        GameObject rightEyeBrow = Instantiate(Resources.Load<GameObject>("Prefabs/Eyebrow"));
        rightEyeBrowTransform = rightEyeBrow.transform;
        rightEyeBrowTransform.SetParent(eyesTransform, false);
        rightEyeBrowTransform.localPosition = new Vector3(myFaceData.eyeRight.pos.x, myFaceData.eyeRight.pos.y + 16) / pixelsPerUnit2;


        // MOUTH

        GameObject mouthObject = Instantiate(Resources.Load<GameObject>("Prefabs/Mouth"));
        mouthTransform = mouthObject.transform;
        mouthScript = mouthObject.GetComponent<MouthScript>();
        mouthTransform.SetParent(faceInsideTransform, false);
        mouthTransform.localPosition = new Vector3(myFaceData.mouth.pos.x, myFaceData.mouth.pos.y) / pixelsPerUnit2;
        mouthTransform.localScale = new Vector3(myFaceData.mouth.scale, myFaceData.mouth.scale, myFaceData.mouth.scale);
        mouthTransform.localEulerAngles = new Vector3(0, 0, -myFaceData.mouth.rotation);


        // Only the right eye object is hidden; its EyeScript is still handed to NPCScript below
        // and keeps receiving calls.
        if (myFaceData.oneEye)
        {
            rightEye.SetActive(false);
        }

        // ADD NPCSCRIPT

        NPCScript addScript = gameObject.AddComponent<NPCScript>();

        // These fields are set right after AddComponent, before Unity calls the new NPCScript's
        // Start, which reads leftEyeScript.
        addScript.myData = myData;
        addScript.eyesTransform = eyesTransform;
        addScript.faceInsideTransform = faceInsideTransform;
        addScript.leftEyeScript = leftEyeScript;
        addScript.rightEyeScript = rightEyeScript;

        addScript.leftEyeBrowTransform = leftEyeBrowTransform;
        addScript.rightEyeBrowTransform = rightEyeBrowTransform;
        addScript.mouthScript = mouthScript;

        addScript.objectTransform = sprite.transform;





        // Destroys only this component, not the game object, so the rig and the NPCScript stay.
        Destroy(this);

    }
}
