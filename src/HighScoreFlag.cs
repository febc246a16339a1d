/*
 * Places the object at x equal to the given high-score position. It destroys itself when
 * HighScoreReached fires and removes that listener in OnDestroy.
 */
using UnityEngine;

public class HighScoreFlag : MonoBehaviour
{
	private Transform _transform;

	private Vector3 worldPos;

	public void Init(int _highScorePos)
	{
		_transform = base.transform;
		EventManager.StartListening("HighScoreReached", HighScoreReached);
		worldPos = new Vector3(_highScorePos, 0f, 0f);
		_transform.position = new Vector3(worldPos.x, 0f, 0f);
	}

	private void HighScoreReached()
	{
		Object.Destroy(base.gameObject);
	}

	private void OnDestroy()
	{
		EventManager.StopListening("HighScoreReached", HighScoreReached);
	}
}
