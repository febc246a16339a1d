/*
 * Runs two endless coroutines on this object. One spawns a star every 0.2–0.5 s at a random angle
 * and 20–49 units away, passing the angle to the star. The other pulses the scale between 1.25 and
 * 0.8.
 */
using System.Collections;
using UnityEngine;

public class InSetEffect : MonoBehaviour
{
	public GameObject starPrefab;

	private void Start()
	{
		StartCoroutine(MakeStars());
		StartCoroutine(ScaleEffect());
	}

	private IEnumerator MakeStars()
	{
		while (true)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 0.5f));
			float angle = UnityEngine.Random.Range(0f, 360f);
			float distance = UnityEngine.Random.Range(20, 50);
			Vector2 power = LD.GetPower(angle, distance);
			GameObject star = Object.Instantiate(starPrefab);
			// Stars go under the grandparent as its last sibling, so they draw above this object's
			// own branch.
			star.transform.SetParent(base.transform.parent.parent);
			star.transform.SetAsLastSibling();
			star.transform.position = base.transform.position + (Vector3)power;
			star.GetComponent<MiniGameStar>().myAngle = angle;
		}
	}

	private IEnumerator ScaleEffect()
	{
		// The pulse duration is picked once per instance, and the random start delay keeps
		// instances out of step.
		float time = UnityEngine.Random.Range(0.3f, 0.6f);
		yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.5f));
		while (true)
		{
			iTween.ScaleTo(base.gameObject, iTween.Hash("time", time, "scale", Vector3.one * 1.25f, "easetype", iTween.EaseType.easeOutCubic));
			yield return new WaitForSeconds(time);
			iTween.ScaleTo(base.gameObject, iTween.Hash("time", time, "scale", Vector3.one * 0.8f, "easetype", iTween.EaseType.easeOutCubic));
			yield return new WaitForSeconds(time);
		}
	}
}
