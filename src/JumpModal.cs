/*
 * Shows a popup titled "Jump unlocked!" when the jump stat is 1 and "Extra jump unlocked!"
 * otherwise, plays its sound, and destroys itself when closed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class JumpModal : MonoBehaviour
{
	public Text title;
	private void Start()
	{
		if (InventoryManager.instance.GetGrindStat(GrindStat.Jump)==1)
		{
			title.text = LanguageManager.instance.Get("Jump unlocked!");
		}
		else
		{
			title.text = LanguageManager.instance.Get("Extra jump unlocked!");
		}
		AudioManager.instance.Play("jumpUnlocked");
	}
	public void CloseModal()
	{
		Destroy(gameObject);
	}
}
