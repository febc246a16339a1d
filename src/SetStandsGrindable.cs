/*
 * Shows one stand's character. A non-empty grindableID hides the question mark and spawns an
 * NPCGrindable child with that id at the container's origin; an empty id leaves the question mark
 * showing.
 */
using UnityEngine;

public class SetStandsGrindable : MonoBehaviour
{
    public SpriteRenderer questionMarkSprite;
    public Transform grindableContainer;
    public string grindableID = "objectBanana";

    public void Init()
    {
        if (grindableID != "")
        {
            questionMarkSprite.enabled = false;
             
            GameObject _newThing = new GameObject();
            _newThing.transform.SetParent(grindableContainer);
            _newThing.transform.localPosition = Vector3.zero;
            _newThing.name = grindableID;

            NPCGrindable _npc = _newThing.AddComponent<NPCGrindable>();
            // The id is assigned after AddComponent returns, so the component's Awake runs before
            // it is set.
            _npc.id = grindableID;
        }
    }
}
