/*
 * Turns a GamePrize into an on-screen prize piece and reacts when a collider tagged Toucher enters
 * its trigger. Init picks a sprite for each prize type. Grindable prizes instead get a built
 * hierarchy: the GrindableUI, an optional shadow, an in-set effect, and a polygon trigger shaped
 * from Shapes. isGrabber chooses between the grabber game, which hands contacts to GrabberGame,
 * and the touch game, which asks TouchGameScript whether the prize wins.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class GamePrizeObject : MonoBehaviour {

	public GameObject grindableUIPrefab;
	public GameObject inSetEffectPrefab;
    public Sprite altFluffSprite;
	public Sprite hcSprite;
	public Sprite scSprite;

    public SVGImage crateSprite;
    public SVGImage prizeImage;
    public SVGImage prizeShadowImage;

    public bool isGrabber;
	public bool isInActiveSet;

	public Rigidbody2D rb;
	private Transform _transform;
	private CircleCollider2D cc;
	private BoxCollider2D bc;

	public GamePrize prize;

	public void Init(GamePrize _prize)
	{
		// OnTriggerEnter2D and MakeGrindable use these cached references, so Init must run before
		// any contact.
		rb = GetComponent<Rigidbody2D>();		
		_transform = transform;	
		prize = _prize;


		//DISPLAY PRIZE		
		if (_prize.myType == PrizeType.Dud)
		{      
            // A dud keeps the prefab's sprite unless LD.FlipACoin returns true. In that case it
            // takes the alternative fluff sprite, and the shadow does too outside the grabber.
            if (LD.FlipACoin())
            {
                prizeImage.sprite = altFluffSprite;                
                if (!isGrabber)
                {
                    prizeShadowImage.sprite = altFluffSprite;
                }
            }			
		}
		else if (_prize.myType == PrizeType.HC)
        {
            prizeImage.sprite = hcSprite;

            if (!isGrabber) {
				prizeShadowImage.sprite = hcSprite;
			}					
		}
		else if (_prize.myType == PrizeType.SC)
        {
            prizeImage.sprite = scSprite;

            if (!isGrabber) {
				prizeShadowImage.sprite = scSprite;
			}					
		}
		else if (_prize.myType == PrizeType.Grindable)
        {
            // Both images are hidden because MakeGrindable draws the grindable's own UI and shadow
            // in their place.
            prizeImage.enabled = false;
            if (!isGrabber)
            {
                 prizeShadowImage.enabled = false;
            }
			
			MakeGrindable(_prize.grindableID);
		}

		// This runs after the type branch, so in test mode the prize image shows even for
		// grindables.
		if (GameTests.instance.testGrabberPrizes)
		{
			prizeImage.enabled = true;
            prizeImage.raycastTarget = true;
            gameObject.AddComponent<TestPrizes>();
		}
	}




	//MAKES AN ATTACHMENT GRINDABLE
	private void MakeGrindable(string _id)
	{
		Destroy(cc);

		//WHICH SET IS THE GAME PLAYED IN
		SeriesStat mys = Series.GetSetStat(Series.GetCategory(GameVars.activeCharacterData.categoryID).id);

        //CHECK IF IT'S IN THE ACTIVE SET OR ACTIVE SET IS COMPLETE
		if (GrindablePages.IsGrindableInActiveSet(_id) || mys.unlocked == 4)
		{
			// Either condition marks the prize as in-set. The in-set effect is centred on the
			// prize, a StarTrail from Resources is attached, and isInActiveSet is set.
			GameObject inSetEffect = Instantiate(inSetEffectPrefab);
			inSetEffect.transform.SetParent(_transform,false);
			inSetEffect.transform.localPosition = Vector3.zero;
			
			GameObject starTrail = Instantiate(Resources.Load<GameObject>("Particles/StarTrail"));
			starTrail.transform.SetParent(_transform,false);
			
			isInActiveSet = true;		
		}		
		
		

		// The holder carries the rotation and the 1.25 scale. The shadow (0.8) and the GrindableUI
		// (0.7) therefore end up at 1.0 and 0.875 of the prize's scale.
		GameObject grindableHolder = new GameObject("Grindable",typeof(RectTransform));
		grindableHolder.transform.SetParent (_transform, false);
		if (!isGrabber) {
			grindableHolder.transform.localEulerAngles = new Vector3 (0, 0, UnityEngine.Random.Range (0f, 360f));
		}
		grindableHolder.transform.localScale = Vector2.one * 1.25f;
		grindableHolder.transform.localPosition = Vector3.zero;
		
		if (!isGrabber)
		{
		    //MAKE SHADOW IMAGE
		    GameObject shadowMaker = new GameObject("Shadow",typeof(RectTransform));
		    // The shadow is a black copy of the grindable's sprite at 0.2 alpha.
		    // GameGrindableShadow receives the prize's RectTransform as myParent.
		    shadowMaker.AddComponent<GameGrindableShadow>().myParent = _transform.GetComponent<RectTransform>();
		    shadowMaker.transform.SetParent(grindableHolder.transform,false);
		    shadowMaker.transform.localScale = Vector2.one*0.8f;
		    shadowMaker.transform.localPosition = Vector2.zero;
		    Image shadowImage = shadowMaker.AddComponent<Image>();
		    shadowImage.sprite = SpriteManager.instance.GetSprite(_id);
		    shadowImage.SetNativeSize();
		    Color col = Color.black;
		    col.a = 0.2f;
		    shadowImage.color = col;
		}


		GameObject sidImage = Instantiate(grindableUIPrefab);
		sidImage.transform.SetParent(grindableHolder.transform,false);
        sidImage.transform.localScale = Vector2.one * 0.7f;
		CharacterData cd = Series.GetCharacterById(_id);
		
		sidImage.GetComponent<GrindableUI>().Init(cd,true);
	
		CharacterShape shapes = Shapes.GetShape(_id);
		// Builds a trigger collider with one path per shape, scaling each point by 62; for
		// example, (0.5, -0.25) becomes (31, -15.5). pathCount is set before the loop so that
		// every SetPath index is valid.
		PolygonCollider2D newPC = gameObject.AddComponent<PolygonCollider2D>();
		newPC.isTrigger = true;
		newPC.pathCount = shapes.shapes.Count;	
		
		for (int a = 0; a < shapes.shapes.Count; a++) {
			Vector2 [] newPoints = new Vector2[shapes.shapes[a].points.Count];
			for (int i = 0; i < shapes.shapes[a].points.Count; i++) {
				newPoints[i] = shapes.shapes[a].points[i] * 62;
			}
			newPC.SetPath(a,newPoints);
		}		
	}

	/// <summary>
	/// In the grabber, the rigidbody goes to GrabberGame. Otherwise the win sequence runs only when
	/// TouchGameScript.Win returns true.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Toucher") {
			if (isGrabber) {
				GrabberGame.instance.GrabPrize(rb);
			} else
            {
                if (TouchGameScript.instance.Win(prize))
                {
                    StartCoroutine(WinSequence());
                }		
			}
		}
	}

    private IEnumerator WinSequence()
    {
        transform.localScale = Vector2.one*2;
        // Moving the prize to the last sibling draws it above the other children of the same UI
        // parent.
        transform.SetAsLastSibling();
        LD.ScalePop(gameObject, 2);
        AudioManager.instance.Play("pop01");
        yield return new WaitForSeconds(0.1f);
    }

}
