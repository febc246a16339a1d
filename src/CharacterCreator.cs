/*
 * Builds a playable character once, at Start, from the data looked up by id. It loads the body
 * sprite, adds a dynamic Rigidbody2D with a polygon collider built from the shape's paths, and
 * nests a face hierarchy (face, face inside, eyes, brows, mouth) under the sprite. Pixel offsets
 * from the character and face data are turned into units by dividing by pixelsPerUnit2. Crown,
 * key, flag, shadow, trail, ready text and audience objects are created around it. The built
 * references go to a new CharacterScript, and the creator then removes itself, so this setup runs
 * once per object.
 */
using UnityEngine;

public class CharacterCreator : MonoBehaviour
{
    private float pixelsPerUnit = 100f;
    /// <summary>
    /// Divisor that turns face-data pixel offsets into local units; an offset of 56 becomes 2.
    /// </summary>
    private float pixelsPerUnit2 = 28f;
    /// <summary>
    /// Scale applied to the summed hat offsets when placing the crown; an x sum of 100 becomes 4.2
    /// units.
    /// </summary>
    private float goldenNumber = 0.042f;
    
    /// <summary>
    /// Key used for the Series and Shapes lookups and as the game object's name; it must be set
    /// before Start runs.
    /// </summary>
    public string id;
    /// <summary>
    /// Not used here; it is handed unchanged to the CharacterScript.
    /// </summary>
    public Vector2 teePos;
    public Material blood1;
    public Material blood2;

    private FaceData myFaceData;

    private Transform _transform;

    private Transform faceTransform;
    private Transform faceInsideTransform;

    private EyeScript leftEyeScript;
    private Transform leftEyeTransform;
    private Transform eyesTransform;

    private EyeScript rightEyeScript;
    private Transform rightEyeTransform;

    private Transform leftEyeBrowTransform;
    private Transform rightEyeBrowTransform;

    private Transform mouthTransform;
    private MouthScript mouthScript;

    private CharacterData myData;

    private CharacterShape myShape;

    // Start is called before the first frame update

    void Start()
    {
        // Registers this character as the active one; the blood colors below are read from that
        // global, so this assignment must come first.
        this.myData = Series.GetCharacterById(this.id);
        GameVars.activeCharacterData = this.myData;

        // The blood materials are recolored only when blood1 is assigned.
        if(this.blood1 != null) {
            this.blood1.color = GameVars.activeCharacterData.blood1;
            this.blood2.color = GameVars.activeCharacterData.blood2;
        }

        VoiceManager.instance.InitCharacterVoice(this.myData.voice);

        this.gameObject.layer = LayerMask.NameToLayer("Character");

        this.myShape = Shapes.GetShape(this.id);

        // faceType is used as an index into Faces.data, so it must be a valid index there.
        this.myFaceData = Faces.data[this.myData.faceType];

        this.gameObject.name = this.id;
        this._transform = this.transform;

        // Groups the sprite and its attachments under the character so they move with its
        // transform.
        GameObject container = new GameObject();
        container.name = "Container";
        container.transform.SetParent(this._transform, false);

        GameObject sprite_obj = Instantiate(Resources.Load<GameObject>("CharacterAssets/objects/SVG/" + this.myData.sprite));
        sprite_obj.transform.SetParent(container.transform, false);
        sprite_obj.transform.localPosition = Vector3.zero;
        sprite_obj.transform.localEulerAngles = Vector3.zero;
        SpriteRenderer spriteR = sprite_obj.GetComponent<SpriteRenderer>();
        spriteR.sortingLayerName = "Face";
        // Order -1 draws the body below anything in the Face layer with a higher order, such as
        // the face parts.
        spriteR.sortingOrder = -1;

        Rigidbody2D rigidbody = this.gameObject.AddComponent<Rigidbody2D>();
        rigidbody.bodyType = RigidbodyType2D.Dynamic;

        rigidbody.sharedMaterial = Resources.Load<PhysicsMaterial2D>("CharacterPhysicsMaterial");

        float perc = InventoryManager.instance.GetGrindStat(GrindStat.Bounce) / 50f;

        // Bounciness grows linearly with the bounce stat: 0.2 at 0, 0.5 at 1.
        float bounciness = 0.2f + 0.3f * GameVars.activeCharacterData.myStats.bounce;

        Vector2 baseHatPos = this.myData.angel.pos;

        // Crown offset is the angel position plus halo distance and hat offset, scaled by
        // goldenNumber; angel (10,20), halo 5 and hat (0,5) give (10,30) × 0.042 = (0.42,1.26).
        Vector2 newPos = new Vector2(baseHatPos.x + this.myData.hat.pos.x, baseHatPos.y + this.myData.haloDistance + this.myData.hat.pos.y) * goldenNumber;

        // The angle is negated, so positive data values turn the crown clockwise.
        Vector3 newRot = new Vector3(0, 0, -myData.hat.rotation);

        GameObject crown = Instantiate(Resources.Load<GameObject>("Prefabs/HighScoreCrown"));
        crown.transform.SetParent(container.transform);
        crown.transform.localPosition = newPos;
        crown.transform.localEulerAngles = newRot;

        GameObject key = Instantiate(Resources.Load<GameObject>("Prefabs/Key"));
        key.transform.SetParent(container.transform);
        key.transform.localPosition = new Vector2(-0.01f, -0.01f);

        GameObject flag = Instantiate(Resources.Load<GameObject>("Prefabs/Flag"));
        flag.transform.SetParent(container.transform);
        flag.transform.localPosition = new Vector2(-0.15f, 0.1f);

        // Bounciness is applied through the shared physics material assigned above.
        rigidbody.sharedMaterial.bounciness = bounciness;

        PolygonCollider2D polygonCollider2D = this.gameObject.AddComponent<PolygonCollider2D>();

        // One collider path per shape entry; each shape's points are copied into an array for
        // SetPath.
        polygonCollider2D.pathCount = myShape.shapes.Count;

        for (int x = 0; x < myShape.shapes.Count; x++)
        {
            var points = new Vector2[myShape.shapes[x].points.Count];

            for (int p = 0; p < myShape.shapes[x].points.Count; p++)
            {
                points[p] = myShape.shapes[x].points[p];
            }

            polygonCollider2D.SetPath(x, points);
        }


        // When the character's shape yields no paths, the collider is rebuilt from the
        // objectOrange shape so the body still gets an outline.
        if (polygonCollider2D.pathCount == 0) {
            myShape = Shapes.GetShape("objectOrange");
            polygonCollider2D.pathCount = myShape.shapes.Count;

            for (int x = 0; x < myShape.shapes.Count; x++)
            {
                var points = new Vector2[myShape.shapes[x].points.Count];

                for (int p = 0; p < myShape.shapes[x].points.Count; p++)
                {
                    points[p] = myShape.shapes[x].points[p];
                }

                polygonCollider2D.SetPath(x, points);
            }            
        }

        //FACE ======================================

        GameObject faceObject = new GameObject();
        GameObject faceInsideObject = new GameObject();

        faceObject.name = "Face";
        faceInsideObject.name = "Face Inside";
        this.faceTransform = faceObject.transform;
        this.faceInsideTransform = faceInsideObject.transform;

        this.faceInsideTransform.localPosition = Vector3.zero;

        // facePos is in pixels; (56, -28) becomes (2, -1) units.
        this.faceTransform.localPosition = new Vector3(this.myData.facePos.pos.x, this.myData.facePos.pos.y, 0) / this.pixelsPerUnit2;
        this.faceTransform.localEulerAngles = new Vector3(0, 0, -this.myData.facePos.rotation);
        this.faceTransform.localScale = new Vector3(this.myData.facePos.scale, this.myData.facePos.scale, this.myData.facePos.scale);

        // Local values were set before parenting; passing false to SetParent keeps them as local
        // values under the sprite.
        this.faceTransform.SetParent(sprite_obj.transform, false);
        this.faceInsideTransform.SetParent(this.faceTransform, false);

        GameObject eyes = new GameObject();
        eyes.name = "Eyes";
        this.eyesTransform = eyes.transform;
        this.eyesTransform.SetParent(this.faceInsideTransform, false);

        this.eyesTransform.localPosition = Vector3.zero;

        // LEFT EYE

        GameObject leftEyeObj = Instantiate(Resources.Load<GameObject>("Prefabs/Eye"));
        this.leftEyeTransform = leftEyeObj.transform;
        this.leftEyeTransform.SetParent(this.eyesTransform, false);

        this.leftEyeScript = leftEyeObj.GetComponent<EyeScript>();

        //RIGHT EYE

        GameObject rightEye = Instantiate(Resources.Load<GameObject>("Prefabs/Eye"));
        this.rightEyeTransform = rightEye.transform;
        this.rightEyeTransform.SetParent(this.eyesTransform, false);

        this.rightEyeScript = rightEye.GetComponent<EyeScript>();

        //POSITIONING
        this.leftEyeTransform.localPosition = new Vector3(this.myFaceData.eyeLeft.pos.x, this.myFaceData.eyeLeft.pos.y, 0) / this.pixelsPerUnit2;
        this.rightEyeTransform.localPosition = new Vector3(this.myFaceData.eyeRight.pos.x, this.myFaceData.eyeRight.pos.y, 0) / this.pixelsPerUnit2;

        // Scales are taken directly from the face data, with no pixel conversion.
        this.leftEyeTransform.localScale = new Vector3(this.myFaceData.eyeLeft.scale, this.myFaceData.eyeLeft.scale, this.myFaceData.eyeLeft.scale);
        this.rightEyeTransform.localScale = new Vector3(this.myFaceData.eyeRight.scale, this.myFaceData.eyeRight.scale, this.myFaceData.eyeRight.scale);

        // For pupil-only faces both eyes drop their background via NoBack.
        if (this.myFaceData.justPupils)
        {
            this.leftEyeScript.NoBack();
            this.rightEyeScript.NoBack();
        }

        //EYEBROWS
        GameObject leftBrow = Instantiate(Resources.Load<GameObject>("Prefabs/Eyebrow"));
        this.leftEyeBrowTransform = leftBrow.transform;
        this.leftEyeBrowTransform.SetParent(this.eyesTransform, false);

        // Each brow sits 16 face pixels above its eye, about 0.57 units after dividing by 28.
        this.leftEyeBrowTransform.localPosition = new Vector3(this.myFaceData.eyeLeft.pos.x, this.myFaceData.eyeLeft.pos.y + 16, 0) / this.pixelsPerUnit2;

        GameObject rightBrow = Instantiate(Resources.Load<GameObject>("Prefabs/Eyebrow"));
        this.rightEyeBrowTransform = rightBrow.transform;
        this.rightEyeBrowTransform.SetParent(this.eyesTransform, false);

        this.rightEyeBrowTransform.localPosition = new Vector3(this.myFaceData.eyeRight.pos.x, this.myFaceData.eyeRight.pos.y + 16, 0) / this.pixelsPerUnit2;

        //MOUTH:
        GameObject mouth = Instantiate(Resources.Load<GameObject>("Prefabs/Mouth"));
        this.mouthTransform = mouth.transform;
        this.mouthScript = mouth.GetComponent<MouthScript>();

        this.mouthTransform.SetParent(this.faceInsideTransform, false);

        this.mouthTransform.localPosition = new Vector3(this.myFaceData.mouth.pos.x, this.myFaceData.mouth.pos.y, 0) / this.pixelsPerUnit2;
        this.mouthTransform.localScale = new Vector3(this.myFaceData.mouth.scale, this.myFaceData.mouth.scale, this.myFaceData.mouth.scale);
        this.mouthTransform.localEulerAngles = new Vector3(0, 0, -this.myFaceData.mouth.rotation);

        // One-eyed faces hide only the right eye object; its brow stays active and its script is
        // still passed to CharacterScript.
        if (this.myFaceData.oneEye)
        {
            rightEye.SetActive(false);
        }

        // CharacterScript receives every part it works with, and it is added before this creator
        // removes itself.
        CharacterScript characterScript = this.gameObject.AddComponent<CharacterScript>();
        characterScript.myData = this.myData;

        characterScript.eyesTransform = this.eyesTransform;
        characterScript.faceInsideTransform = this.faceInsideTransform;
        characterScript.leftEyeScript = this.leftEyeScript;
        characterScript.rightEyeScript = this.rightEyeScript;
        characterScript.leftEyeBrowTransform = this.leftEyeBrowTransform;
        characterScript.rightEyeBrowTransform = this.rightEyeBrowTransform;
        characterScript.mouthScript = this.mouthScript;
        characterScript.objectTransform = sprite_obj.transform;
        characterScript.teePos = this.teePos;
        characterScript.key = key;    
        characterScript.highScoreCrown = crown;
        characterScript.flag = flag;

        characterScript.container = container.transform;
       
        GameObject objectShadow = Instantiate(Resources.Load<GameObject>("Prefabs/ObjectShadow"));
        // The shadow lives under the shared object parent rather than the character and is linked
        // back through myParent.
        objectShadow.transform.SetParent(GameVars.objectParent);
        ShadowScript shadowScript = objectShadow.GetComponent<ShadowScript>();
        shadowScript.myParent = this._transform;
        shadowScript.maxScale = 1.75f;

        GameObject trail = Instantiate(Resources.Load<GameObject>("Particles/CharacterTrail"));
        // The trail is first placed at the container origin, then reparented to objectParent while
        // keeping that world position, so it stops moving with the character's transform.
        trail.transform.SetParent(container.transform);
        trail.transform.localPosition = Vector3.zero;
        trail.transform.SetParent(GameVars.objectParent);

        GameObject textObj = Instantiate(Resources.Load<GameObject>("Prefabs/CharacterTextReady"));
        // With no parent yet, this local position equals the world position, and the later
        // SetParent keeps it.
        textObj.transform.localPosition = new Vector3(-6.5f, -0, 20);
        CharacterTextReady characterText = textObj.GetComponent<CharacterTextReady>();
        characterText.Init(GameVars.activeCharacterData);

        characterScript.readyTextObject = textObj;

        textObj.transform.SetParent(GameVars.objectParent);

        GameObject audience = Instantiate(Resources.Load<GameObject>("Prefabs/Audience"));
        audience.name = "Audience";
        audience.transform.SetParent(GameVars.objectParent);

        // Removes only this component; the built hierarchy and the CharacterScript stay on the
        // game object.
        Destroy(this);
    }
}
