/*
 * Marks a saved score on a UI canvas: the high score, or the last score when isLastGo is set. Only
 * high-score markers subscribe to HighScoreReached, which destroys the canvas object, and they
 * unsubscribe when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScoreMarker : MonoBehaviour
{
	public RectTransform canvasRect;

	public SVGImage image;

	public Text distanceText;

	public bool isLastGo;

	private RectTransform myRect;

	private Transform _transform;

	private Camera cam;

	private Vector3 worldPos;

	private float z = 30f;

	private void Start()
	{
		if (!isLastGo)
		{
			EventManager.StartListening("HighScoreReached", HighScoreReached);
		}
		cam = Camera.main;
		myRect = GetComponent<RectTransform>();
		image.enabled = true;
		_transform = base.transform;
		int score = SaveData.instance.myData.highScore;
		if (isLastGo)
		{
			score = SaveData.instance.myData.lastScore;
		}
		// The x offset is the score minus startAt: a high score of 500 with startAt 100 puts the
		// canvas at x 400. The label still shows the raw score.
		worldPos = new Vector3((float)score - (float)SaveData.instance.myData.startAt, 0f, 0f);
		canvasRect.anchoredPosition = new Vector3(worldPos.x, 0f, 0f);
		distanceText.text = LanguageManager.instance.MetreSuffix(score);
	}

	private void HighScoreReached()
	{
		Object.Destroy(canvasRect.gameObject);
	}

	private void OnDestroy()
	{
		if (!isLastGo)
		{
			EventManager.StopListening("HighScoreReached", HighScoreReached);
		}
	}
}
