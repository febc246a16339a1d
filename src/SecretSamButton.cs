/*
 * Forwards a press on one memory-game pad to SecretSamGame, passing its pad index myNum.
 */
using UnityEngine;

public class SecretSamButton : MonoBehaviour 
{
    public SecretSamGame secretSamGame;
    public int myNum = 1;

    private void Start()
    {

    }

    public void PointerDown()
    {
    	secretSamGame.RegisterButtonPress(myNum);
    }
}
