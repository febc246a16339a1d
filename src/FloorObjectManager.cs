/*
 * Builds three parallax layers of hill sprites for each of five scenes, keeps them wrapped around
 * the camera, and recycles ten ground marks across the view. Init must be called first: it creates
 * the layer parents, instantiates hill groups per scene from prefabs named by scene, variant and
 * layer, and attaches a ColorLerper to every sprite. It then starts the mark coroutine and a
 * delayed SetScene that leaves only the default scene shown. On each "DoColorLerper" event, the
 * current and next background schemes are mapped to scene names, and SetScene activates just those
 * two scenes' hills and sets their fade flags. FixedUpdate moves the outermost hill of a layer
 * across by twice the layer width once it drifts too far from the camera, and SetHillsOnEdge
 * re-finds the edge hills after every move.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FloorObjectManager : MonoBehaviour {
	public List<GameObject> floorMarkPrefabs;
	public List<GameObject> hillObjects;
	float hillCount = 10;
	/// <summary>
	/// Depth step per layer: layer i sits at z = mainZ * (i + 1), so 200, 400 and 600.
	/// </summary>
	float mainZ = 200;
	/// <summary>
	/// Half of it widens the fill range on each side, so layer 0 is filled from -185 to 185.
	/// </summary>
	float overlap = 10;	//over the edge of the camera
	/// <summary>
	/// Added to the layer width to get how far a hill may be from the camera before it wraps; for
	/// layer 0 that is 180 + 50 = 230 units.
	/// </summary>
	private float moveOverlap = 50;	//before replenishing
	/// <summary>
	/// Marks more than this far outside a screen edge at their depth are moved to just this far
	/// outside the opposite edge.
	/// </summary>
	private float markOverlap = 10;	//after the edge of the camera

	private Camera _camera;
	private Transform _transform;

	private List <Transform> activeHills;
	private List <Transform> activeMarks;

	private float screenWidth;

	private int hillToCheck;
	/// <summary>
	/// Index of the mark CheckMarkPositions examines next; it cycles through 0..count-1, one mark
	/// per tick.
	/// </summary>
	private int markToCheck;

	private Dictionary <string, GameObject> spritePrefabIndex;

	private Dictionary <string, List <GameObject>> activeScenes;					// contains all the possible child gameobjects in the scene, deactive all but current & next
	private Dictionary <string, List <ColorLerper>> activeSpriteLerpers;		// contains all sprites in scene to change colors, set instant for those already loaded in

	private Dictionary <string, string> schemeIndex;	//conversion for color scheme to scene

	private Color currentColor;
	private Color nextColor;

	private string activeScene;

	/// <summary>
	/// The lists below are indexed by layer 0..2 and sized in Init; the left- and right-most lists
	/// hold each layer's outermost group as found by SetHillsOnEdge.
	/// </summary>
	private List <float> layerWidths;
	private List <Transform> leftMostHills;
	private List <Transform> rightMostHills;
	private List <List <Transform>> layerTransforms;

	/// <summary>
	/// When set, SetScene returns at once and leaves every scene's activation and fade flags
	/// unchanged.
	/// </summary>
	private bool showAll;

	/// <summary>
	/// Makes the first DoColorLerper event call SetScene even when both schemes map to the same
	/// scene.
	/// </summary>
	private bool firstLoad = true;

	private void SetScene (string _previous, string _next) {
		SetScene (_previous, _next, false);
	}

	/// <summary>
	/// Activates only the hill objects of _previous and _next, so at most two scenes are visible
	/// during a transition. Example: SetScene("hills", "city") shows hills and city; city's lerpers
	/// fade in, hills' fade out, and every other scene's lerpers are set to snap.
	/// </summary>
	private void SetScene (string _previous, string _next, bool instant) {
		if (showAll) { return; }

		foreach (KeyValuePair <string, List <GameObject>> pair in activeScenes) {
			bool active = pair.Key == _previous || pair.Key == _next;

			for (int i=0; i<pair.Value.Count; i++) {
				pair.Value [i].SetActive (active);
			}
		}

		foreach (KeyValuePair <string, List <ColorLerper>> pair in activeSpriteLerpers) {
			bool recolor = instant || !(pair.Key == _previous || pair.Key == _next);

			bool fadeOut = !(pair.Key == _next);
			bool fadeIn = (pair.Key == _next);

			for (int i = 0; i < pair.Value.Count; i++) {
				pair.Value [i].instant = recolor;
				pair.Value [i].fadeIn = fadeIn;
				pair.Value [i].fadeOut = fadeOut;

				// Only in instant mode are the lerpers run from here; otherwise only their flags
				// change.
				if (instant) {
					pair.Value[i].DoColorLerper();
				}
			}
		}


	}

	/// <summary>
	/// Per-layer spacing between hill groups, group scale, and y offset of the layer parent, all
	/// indexed 0..2.
	/// </summary>
	private List <float> layerSpacing;
	private List <Transform> layers;
	private List <float> layerYPositions;
	private List <float> layerScales;

	/// <summary>
	/// The lists and camera set here are read by FixedUpdate, DoColorLerper and the coroutines, so
	/// this must run before they are used.
	/// </summary>
	public void Init () {
		layerSpacing = new List<float> ();
		layerSpacing.Add (30f);
		layerSpacing.Add (60f);
		layerSpacing.Add (200f);
		layerScales = new List<float> ();
		layerScales.Add (8f);
		layerScales.Add (18f);
		layerScales.Add (60f);
		layerYPositions = new List<float> ();
		layerYPositions.Add (0);
		layerYPositions.Add (0);
		layerYPositions.Add (0);

		layerWidths = new List <float> ();
		layerWidths.Add (180f);
		layerWidths.Add (200f);
		layerWidths.Add (220f);

		layerTransforms = new List<List <Transform>> ();
		layerTransforms.Add (new List<Transform> ());
		layerTransforms.Add (new List<Transform> ());
		layerTransforms.Add (new List<Transform> ());

		leftMostHills = new List<Transform>();
		leftMostHills.Add (null);
		leftMostHills.Add (null);
		leftMostHills.Add (null);

		rightMostHills = new List<Transform> ();
		rightMostHills.Add (null);
		rightMostHills.Add (null);
		rightMostHills.Add (null);

		EventManager.StartListening ("DoColorLerper", DoColorLerper);

		_camera = Camera.main;
		// Cached once in pixels; CheckMarkPositions uses it as the right screen edge.
		screenWidth = _camera.pixelWidth;

		_transform = transform;

		layers = new List<Transform> ();
		for (int i = 0; i < 3; i++) {
			GameObject layerGO = new GameObject ();
			layerGO.transform.SetParent (_transform);
			layerGO.transform.localPosition = new Vector3 (0f, layerYPositions[i], 0f);
			layerGO.name = "Layer " + i;

			layers.Add (layerGO.transform);
		}

		// Several schemes share one scene; a scheme missing here makes DoColorLerper use an empty
		// name, which matches no scene.
		schemeIndex = new Dictionary <string, string> ();
		schemeIndex.Add ("default", "hills");
		schemeIndex.Add ("eveningSun", "grass");
		schemeIndex.Add ("city", "canyon");
		schemeIndex.Add ("purpleSky", "dunes");
		schemeIndex.Add ("hotDesert", "hills");
		schemeIndex.Add ("greenSpring", "city");
		schemeIndex.Add ("salmonDance", "city");
		schemeIndex.Add ("crispMorningBlue", "city");
		schemeIndex.Add ("seaGreen", "city");
		schemeIndex.Add ("morningMountainPink", "dunes");
		schemeIndex.Add ("fireWatch", "city");
		schemeIndex.Add ("rain", "city");

		spritePrefabIndex = new Dictionary<string, GameObject>();

		// Keyed by prefab name; Dictionary.Add throws on a duplicate name, and every name built in
		// the loop below must be present.
		foreach (GameObject go in hillObjects.ToArray()) {
			spritePrefabIndex.Add (go.name, go);
		}

		activeHills = new List<Transform> ();
		activeMarks = new List<Transform> ();

		// Overwritten by the loop below, which ends on "hills", the last scene listed, so
		// AfterFirstFrame shows the same scene as the "default" entry.
		activeScene = schemeIndex ["default"];

		List <string> scenes = new List<string> ();
		scenes.Add ("grass");
		scenes.Add ("canyon");
		scenes.Add ("city");
		scenes.Add ("dunes");
		scenes.Add ("hills");

		activeScenes = new Dictionary <string, List <GameObject>> ();
		activeSpriteLerpers = new Dictionary <string, List <ColorLerper>> ();
		// For each scene and layer, groups are placed left to right with random gaps of 0.8 to 1.2
		// times the layer spacing. Layer 0 (range 370, spacing 30) gets about 11 to 16 groups.
		for (int j = 0; j < scenes.Count; j++) {

			activeScene = scenes[j];
			activeScenes.Add (activeScene, new List<GameObject>());

			for (int i = 0; i < layers.Count; i++) {
				float z = mainZ * (i + 1);

				float xLeft = -layerWidths [i];
				float xRight = layerWidths [i];

				// Layer 0 has no suffix, so its colours come from the plain names "groundTop" and
				// "hillDarkSide".
				string suffix = "";

				if (i == 1) {
					suffix = "Layer02";
				} else if (i == 2) {
					suffix = "Layer03";
				}

				float distance = 0;

				float distanceRight = xLeft - overlap * 0.5f;
				while (distanceRight < xRight + overlap * 0.5f) {
					// Integer Range excludes 5, giving variants 01 to 05; scene "hills" with rand
					// 2 loads "hills03Layer01" and "hills03Layer02".
					int rand = UnityEngine.Random.Range (0, 5);

					// An empty parent holds both sprites, so they move and scale together and wrap
					// as one unit.
					GameObject newPrefab = new GameObject ();
					Transform _newTransform = newPrefab.transform;

					_newTransform.SetParent (layers [i]);

					GameObject newHills1 = Instantiate (spritePrefabIndex [activeScene + "0" + (rand + 1) + "Layer01"]);
					GameObject newHills2 = Instantiate (spritePrefabIndex [activeScene + "0" + (rand + 1) + "Layer02"]);

					newHills1.transform.SetParent (_newTransform);
					newHills2.transform.SetParent (_newTransform);

					SpriteRenderer sr1 = newHills1.GetComponent<SpriteRenderer> ();
					sr1.sortingLayerName = "GameplayBack";
					// Within a group the Layer01 sprite sorts just behind the Layer02 sprite (-101
					// vs -100), and farther layers sort farther back (-202/-200, -303/-300).
					sr1.sortingOrder = -101 * (i + 1);

					// Raising by half the rendered height puts the bottom edge at the group origin
					// when the sprite's pivot is centred.
					float yOffset = sr1.bounds.size.y;

					newHills1.transform.localPosition = new Vector3 (0, yOffset*0.5f, 0);

					sr1.color = ColorSystem.Instance.Get ("groundTop" + suffix);
					sr1.gameObject.AddComponent <ColorLerper> ().colorName = "groundTop" + suffix;

					SpriteRenderer sr2 = newHills2.GetComponent<SpriteRenderer> ();
					sr2.sortingLayerName = "GameplayBack";
					sr2.sortingOrder = -100 * (i + 1);

					float yOffset2 = sr2.bounds.size.y;

					newHills2.transform.localPosition = new Vector3 (0, yOffset2*0.5f, 0);

					sr2.color = ColorSystem.Instance.Get ("hillDarkSide" + suffix);
					sr2.gameObject.AddComponent <ColorLerper> ().colorName = "hillDarkSide" + suffix;

					// Each scene's list is created on its first group.
					if (!activeSpriteLerpers.ContainsKey (activeScene)) {
						activeSpriteLerpers [activeScene] = new List <ColorLerper> ();
					}

					activeSpriteLerpers [activeScene].Add (sr1.GetComponent <ColorLerper> ());
					activeSpriteLerpers [activeScene].Add (sr2.GetComponent <ColorLerper> ());

					Vector3 pos = new Vector3 (0f, -1.05f, z);
					pos.x = distanceRight;
					pos.y += distance;

					_newTransform.localPosition = pos;

					float scale = layerScales[i];

					distanceRight += layerSpacing [i] * UnityEngine.Random.Range(0.8f, 1.2f);

					// The farthest layer is stretched vertically: scale 60 gives (60, 96, 60).
					if (i == 2) {
						_newTransform.localScale = new Vector3(1, 1.6f, 1) * scale;
					} else {
						_newTransform.localScale = Vector3.one * scale;
					}

					// Each group goes into three lists: all hills for renaming, its scene for
					// toggling, and its layer for wrapping.
					activeHills.Add (_newTransform);
					activeScenes [activeScene].Add (_newTransform.gameObject);

					layerTransforms [i].Add (_newTransform);
				}
			}
		}

		SetHillsOnEdge ();
		
		// Reseeds from the current time before the mark prefabs are picked.
		UnityEngine.Random.InitState(System.DateTime.Now.GetHashCode ());

		GameObject markParent = new GameObject();
		markParent.name = "Floor Marks";
		markParent.transform.SetParent (GameVars.objectParent);

		// Ten fixed x/z spots; the loop below reads exactly ten, so the list must keep at least
		// that many.
		List <Vector3> markPositions = new List<Vector3>();

		markPositions.Add(new Vector3(-7, 0, -15));
		markPositions.Add(new Vector3(-9, 0, -25));
		markPositions.Add(new Vector3(-10, 0, 7));
		markPositions.Add(new Vector3(-10, 0, 9));
		markPositions.Add(new Vector3(-7, 0, 42));
		markPositions.Add(new Vector3(-15, 0, 66));

		markPositions.Add(new Vector3(12, 0, 66));
		markPositions.Add(new Vector3(4, 0, 22));
		markPositions.Add(new Vector3(4.3f, 0, -7.77f));
		markPositions.Add(new Vector3(8, 0, -3.77f));


		for(int i = 0; i < 10; i++) {
			Vector3 _pos = markPositions[i];

			float z = _pos.z;
			float x = _pos.x;

			GameObject newMark = Instantiate(floorMarkPrefabs[UnityEngine.Random.Range(0, floorMarkPrefabs.Count)]);
            SpriteRenderer spriteRend = newMark.GetComponent<SpriteRenderer>();
            spriteRend.color = ColorSystem.Instance.Get("groundMarks");
            // Marks at z 0 or beyond sort behind (-99); marks in front of z 0 sort at 1.
            if (z >= 0){
                spriteRend.sortingOrder = -99;
            }
            else{
                spriteRend.sortingOrder = 1;
            }

			newMark.AddComponent <ColorLerper> ().colorName = "groundMarks";

			// Set before parenting; SetParent keeps the world position, so these act as world
			// coordinates.
			newMark.transform.localPosition = new Vector3(x, 0, z);
			newMark.transform.SetParent(markParent.transform);

			activeMarks.Add(newMark.transform);
		}

		StartCoroutine (CheckMarkPositions ());

		StartCoroutine (AfterFirstFrame ());
	}

	/// <summary>
	/// Finds each layer's groups with the smallest and largest local x and stores them as its edge
	/// hills, then renames every group to its rounded x. Comparisons are strict, so on a tie the
	/// first group found is kept. FixedUpdate reads only the two edge lists.
	/// </summary>
	private void SetHillsOnEdge () {
		for (int j = 0; j < layerTransforms.Count; j++) {
			float minX = 10000000000000;
			float maxX = -10000000000000;

			for (int i = 0; i < layerTransforms[j].Count; i++) {
				float x = layerTransforms[j][i].localPosition.x;

				if (x < minX) {
					leftMostHills [j] = layerTransforms[j][i];
					minX = x;
				}

				if (x > maxX) {
					rightMostHills [j] = layerTransforms[j][i];
					maxX = x;
				}
			}
		}

		for (int i = 0; i < activeHills.Count; i++) {
			activeHills [i].gameObject.name = Mathf.Round(activeHills [i].localPosition.x).ToString ();
		}

		for (int i = 0; i < leftMostHills.Count; i++) {
			leftMostHills[i].SetAsFirstSibling ();
			leftMostHills[i].gameObject.name += "----- First";
		}

		for (int i = 0; i < rightMostHills.Count; i++) {
			rightMostHills[i].SetAsLastSibling ();
			rightMostHills[i].gameObject.name += "---- Last";
		}
	}

	/// <summary>
	/// Waits to the end of the first frame, then applies SetScene instantly with an empty previous
	/// name, so only "hills" stays active and every lerper snaps.
	/// </summary>
	private IEnumerator AfterFirstFrame () {
		yield return new WaitForEndOfFrame ();
		SetScene ("", activeScene, true);
	}

	/// <summary>
	/// Every 0.01 s it checks one mark against the screen edges projected at that mark's depth.
	/// Example: edges at x -20 and 20 with markOverlap 10: a mark at -31 is past -30, so it moves
	/// to 30.
	/// </summary>
	private IEnumerator CheckMarkPositions() {

		yield return new WaitForSeconds(1f);

		while (true) {
			int thisMark = markToCheck;

			Vector3 _pos = activeMarks[thisMark].localPosition;

			// The z argument is the distance in front of the camera, taken as the mark's z minus
			// the camera's local z.
			Vector3 screenZero = _camera.ScreenToWorldPoint(new Vector3(0, 0, _pos.z - _camera.transform.localPosition.z));
			Vector3 screenRight = _camera.ScreenToWorldPoint(new Vector3(screenWidth, 0, _pos.z - _camera.transform.localPosition.z));

			int direction = 0;

			if (_pos.x < screenZero.x - markOverlap){
				direction = -1;
			} else if (_pos.x > screenRight.x + markOverlap){
				direction = 1;
			}

			// newX starts at 0 but is written to the mark only when direction is non-zero.
			float newX = 0;
			if (direction == 1) {
				newX = screenZero.x - markOverlap;
			} else if (direction == -1){
				newX = screenRight.x + markOverlap;
			}

			_pos.x = newX;

			if (direction != 0) {
				activeMarks[thisMark].localPosition = _pos;
			}

			yield return new WaitForSeconds(0.01f);

			markToCheck++;
			if (markToCheck == activeMarks.Count) {
				markToCheck = 0;
			}
		}

	}

	/// <summary>
	/// Scenes change only when the mapped names differ, so a move between two schemes that share a
	/// scene, such as greenSpring to seaGreen (both city), leaves the hills as they are.
	/// </summary>
	private void DoColorLerper () {
		string currentScheme = BackgroundGradient.instance.currentScheme;
		string nextScheme = BackgroundGradient.instance.nextScheme;

		string currentSceneName = "";
		string nextSceneName = "";

		if (schemeIndex.ContainsKey (currentScheme)) {
			currentSceneName = schemeIndex [currentScheme];
		}

		if (schemeIndex.ContainsKey (nextScheme)) {
			nextSceneName = schemeIndex [nextScheme];
		}
		
		if (currentSceneName != nextSceneName || firstLoad) {
			firstLoad = false;

			SetScene (currentSceneName, nextSceneName);
		}
	}

	/// <summary>
	/// Repeats the edge check after every wrap, up to 200 passes per step, so a large camera jump
	/// is caught up within one step. Example for layer 0: camera at 300 and left-most hill at 60
	/// gives -240 &lt; -230, so that hill moves to 420.
	/// </summary>
	private void FixedUpdate()
	{
		bool reshapeHills = true;

		for(int j = 0; reshapeHills && j < 200; )
		{
			j++;
			reshapeHills = false;

			float camX = _camera.transform.localPosition.x;

			for (int i = 0; i < leftMostHills.Count; i++) {
				if (leftMostHills[i].localPosition.x - camX < -(layerWidths[i] + moveOverlap)) {
					Vector3 pos = leftMostHills [i].localPosition;
					pos.x += layerWidths [i] * 2;
					leftMostHills[i].localPosition = pos;
					reshapeHills = true;
				}
			}

			for (int i = 0; i < rightMostHills.Count; i++) {
				if (rightMostHills[i].localPosition.x - camX > (layerWidths[i] + moveOverlap)) {
					Vector3 pos = rightMostHills [i].localPosition;
					pos.x -= layerWidths [i] * 2;
					rightMostHills[i].localPosition = pos;
					reshapeHills = true;
				}
			}

			if (reshapeHills) {
				SetHillsOnEdge ();
			}
		}
	}

	private void OnDestroy()
	{
		// Removes the handler added in Init.
		EventManager.StopListening ("DoColorLerper", DoColorLerper);
	}
}
