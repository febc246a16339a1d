/*
 * Stops the ChooseFirstCharacter sequence when this button is pressed.
 */
using UnityEngine;

public class SelectFirstGrindableButton : MonoBehaviour 
{
    public ChooseFirstCharacter chooseFirstCharacter;

    public void PointerDown()
    {
        chooseFirstCharacter.StopSequence();
    }
}
