/*
 * Persistent singleton that indexes the inspector's sprite list by sprite name; for duplicate
 * names the first one is kept. GetSprite returns null for unknown names. GetSpriteFromPath tries
 * the last part of a path in the index before loading from Resources.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteManager : MonoBehaviour {

	public static SpriteManager instance;

	public List<Sprite> spriteList;
	private Dictionary<string, Sprite> spriteIndex;

	/// <summary>
	/// The index is built in Start, so it is null until this runs. A second manager destroys itself
	/// without building one.
	/// </summary>
	private void Start () {

		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);

			spriteIndex = new Dictionary<string, Sprite> ();

			for (int i = 0; i < spriteList.Count; i++) {
				if (!spriteIndex.ContainsKey (spriteList[i].name)) {
					spriteIndex.Add (spriteList [i].name, spriteList [i]);
				}else{
					print ("Already have sprite named " + spriteList[i].name);
				}
			}

		} else {
			Destroy (gameObject);
		}

	}

	public Sprite GetSprite (string _name) {

		if (spriteIndex.ContainsKey (_name)) {
			return spriteIndex [_name];
		}

		print ("No sprite found for " + _name);
		return null;

	}

	public Sprite GetSpriteFromPath (string _path) {

		string[] chunks = _path.Split ('/');

		// "UI/Icons/star" is looked up as "star"; if that name is not indexed, the full path is
		// loaded from Resources.
		string fileName = chunks [chunks.Length - 1];

		if (spriteIndex.ContainsKey (fileName)) {
			return spriteIndex [fileName];
		}

		return Resources.Load<Sprite> (_path);

	}

}
