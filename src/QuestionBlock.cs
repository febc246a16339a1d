/*
 * On start, replaces itself with a random pickup at the same position and under the same parent.
 * It picks the HC bag with chance 1/4, otherwise the grindable pickup with chance 1/20 (3/80
 * overall), and otherwise the SC bag (57/80).
 */
using UnityEngine;

public class QuestionBlock : MonoBehaviour {

    public GameObject scBag;
    public GameObject hcBag;
    public GameObject grindablePickup;
    // Use this for initialization
    void Start () {
        Transform _transform = transform;
        Vector2 startPos = _transform.position;
        GameObject getPickup = scBag;
        if (Random.Range(0, 4) == 0) { 
            getPickup = hcBag;
        }
        else if (Random.Range(0, 20) == 0)
        {
            getPickup = grindablePickup;
        }
        GameObject instantiate = Instantiate(getPickup);
        instantiate.transform.SetParent(_transform.parent);
        instantiate.transform.position = _transform.position;
        Destroy(gameObject);
    }
}
