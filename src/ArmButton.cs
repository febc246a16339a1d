/*
 * Animates a pointing arm beside a purchase button while myCost is affordable. In poke mode a
 * coroutine thrusts the arm in and out and then picks a new angle, and Update places the container
 * on that angle. Otherwise Update slides the container back and forth. Each "UpdateCurrency" event
 * rechecks affordability and hides the arm and Update's work when the cost cannot be met.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class ArmButton : MonoBehaviour
{
	public RectTransform armContainer;
    public RectTransform arm;
    public bool isPoke = true;
	public ItemValue myCost; 

    float armRotation;
    float pos;
    float armHidden = -370f;
    float armPoke = -170f;
    float speed = 1f;
	float diff = 100f;

    List<float> rotations;
	bool canAfford;

	Coroutine pokeRoutine;

	void Start()
	{
		EventManager.StartListening("UpdateCurrency", Init);
		Init();
	}

	private void Init()
	{
		canAfford = GameManager.instance.CanAffordItem(myCost);
		rotations = new List<float>();
		// Duplicates weight the choice: 40, 100 and 146 each have 2/7 odds, and -150 has 1/7.
		rotations.Add(40f);
		rotations.Add(40f);
		rotations.Add(100f);
		rotations.Add(100f);
		rotations.Add(146f);
		rotations.Add(146f);
		rotations.Add(-150f);
		DoCoroutine();
		arm.gameObject.SetActive(canAfford);
	}

	void DoCoroutine()
	{
		// Coroutines start only on an active object, so OnEnable retries. Stopping the old loop
		// keeps repeated Init calls from stacking loops.
		if ( gameObject.activeInHierarchy && isPoke && canAfford )
		{
			if ( pokeRoutine != null )
			{
				StopCoroutine(pokeRoutine);
			}
			pokeRoutine = StartCoroutine(PokeSequence());
		}
	}

	void OnEnable()
	{
		DoCoroutine();
	}

    IEnumerator PokeSequence()
    {
        while ( true )
        {
			float time = 0.35f;
			for ( int i = 0; i < 2; i++ )
			{
				LD.ValueTo(ChangeArmPos, iTween.Hash("time", time, "from", armHidden, "to", armPoke, "onupdate", "ChangeArmPos", "easetype", iTween.EaseType.easeOutQuad));
				yield return new WaitForSeconds(time);
				LD.ValueTo(ChangeArmPos, iTween.Hash("time", time, "to", armHidden, "from", armPoke, "onupdate", "ChangeArmPos", "easetype", iTween.EaseType.easeInQuad));
				yield return new WaitForSeconds(time);
			}
			// Each cycle is two 0.7 s pokes and a 0.7 s pause, 2.1 s in all, before a new angle.
			yield return new WaitForSeconds(time * 2);
            ChangeRotation();
            
        }   
    }

    void ChangeRotation()
    {
        armRotation = rotations[Random.Range(0, rotations.Count)];
    }

    void ChangeArmYPos(float _y)
    {
    }
    void ChangeArmPos(float _x)
    {
        if ( isPoke )
        {
            arm.anchoredPosition = new Vector3(_x, 0f, 0f);
        }
    }
	

    void Update()
    {
		if ( ! canAfford )
		{
			return;
		}

		float ux;

        if ( isPoke )
        {
			armContainer.rotation = Quaternion.Euler(0f, 0f, armRotation);
            // Angle 40 gives x = -205 + 76.6 ≈ -128.4, and angle -150 gives -205 - 86.6 ≈ -291.6.
            ux = -205f + Mathf.Cos(armRotation  * Mathf.Deg2Rad) * 100;
            armContainer.localPosition = new Vector2(ux, 0);
        }
        else 
        {
			pos += speed * Time.deltaTime;
			// PingPong runs 0 to 1 and back every 2 s of pos, SmoothStep eases it, and (s - 1) * 2
			// + 1 maps it to -1..1, so posX swings between -310 and -110.
			float smooth = (Mathf.SmoothStep(0, 1, Mathf.PingPong(pos, 1f))  - 1 ) * 2 + 1;
			float posX = -210 + diff * smooth;

			armContainer.anchoredPosition = new Vector2(posX, 0);
        }
    }

	void OnDestroy()
	{
		EventManager.StopListening("UpdateCurrency", Init);
	}
}
