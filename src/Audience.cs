/*
 * Spawns SimpleGrindable copies of the player's unlocked characters, except the active one, at
 * positions taken from GameSettings.
 */
using System.Collections.Generic;
using UnityEngine;

public class Audience : MonoBehaviour
{
    public GameObject simpleGrindable;
    public List<Vector3> possiblePositions;
    float gap = 2f;
    

    void Start()
    {
        // This is the List object GameSettings holds, so changes made through possiblePositions
        // also appear there.
        possiblePositions = GameSettings.instance.audiencePositions;
        
		LD.ShuffleList(possiblePositions);

		for ( int i = 0; i < possiblePositions.Count; i++ )
		{
			Vector3 pos = possiblePositions[i];
			possiblePositions[i] = pos;
		}
		LD.ShuffleList(possiblePositions);

		List<string> untappedCharacters = InventoryManager.instance.GetUnlockedCharacters();
		string activeCategoryID = Series.GetCategory(GameVars.activeCharacterData.categoryID).id;

		// Character index i also picks the position, so skipping the active character leaves its
		// position empty, and characters at or past the position count are not spawned.
		for ( int i = 0; i < untappedCharacters.Count; i++ )
		{
			string characterID = untappedCharacters[i];
			if ( characterID == GameVars.activeCharacter )
			{
				continue;
			}
			if ( i < possiblePositions.Count )
			{
				GameObject gObj = Instantiate(simpleGrindable);

				gObj.transform.localPosition = possiblePositions[i];
				gObj.GetComponent<SimpleGrindable>().Init(characterID);
			}
		}
	}
}
