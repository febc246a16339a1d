/*
 * Sets up the modal that offers a prize mini-game and closes it again. Init picks the game's cost
 * and label and fills a row of GrindableUI previews from the active character's category, padded
 * with locked characters from other sets. SetAsAdvert can then turn the same modal into a free,
 * ad-backed offer. Both exits destroy the modal: NoThanks writes GameVars.gamePrompt first, and
 * GoToGame starts the mini-game first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class GameModal : MonoBehaviour
{
    public ArmButton armButton;
    public Text title;
    public Text buttonText;
    public Text buttonCost;
    public SVGImage currencyIcon;
    public SVGImage adIcon;
    public List<GrindableUI> grindables;

    private int myCost;
    private int myGame;

    public void Init(int _gameNum)
    {
        adIcon.enabled = false;
        title.text = LanguageManager.instance.Get("Win stuff!");
        myGame = _gameNum;

        Price costs = GameManager.instance.GetPrice(ItemValue.MiniGame);

        // Game 1 takes its cost from the MiniGame price. Any other number gets a fixed cost of 250
        // and a label that does not go through LanguageManager.
        if (_gameNum == 1)
        {
            armButton.isPoke = true;
            myCost = costs.amount;
            buttonText.text = LanguageManager.instance.Get("Play Grabber Game");
        } else {
            armButton.isPoke = false;
            
            myCost = 250;
            buttonText.text = "Play Slider Prize Game";
        }        
        
        buttonCost.text = myCost.ToString();

        List<string> allGrindables = new List<string>();

        CharacterCategory characterCategory = Series.GetCategory(GameVars.activeCharacterData.categoryID);
        for (int i = 0; i < characterCategory.characters.Length; i++)
        {
            if (!InventoryManager.instance.IsGrindableUnlocked(characterCategory.characters[i].id))
            {
                allGrindables.Add(characterCategory.characters[i].id);
            }
        }
        
        // This counts the unlocked characters so the list can be padded back to the category size.
        // For example, 5 characters with 2 unlocked give 3 locked ids and numToGrab = 2, so two
        // more ids are added, for a total of 5.
        int numToGrab = characterCategory.characters.Length-allGrindables.Count;

        if (numToGrab > 0)
        {
            //add new ones from other sets
            List<string> lockedCharacters = InventoryManager.instance.GetLockedCharacters();
            
            for (int i = 0; i < numToGrab; i++)
            {
                // Each padding slot gets a random locked character, and repeats are possible. When
                // no character is locked anywhere, the category's own ids are reused from index 0.
                allGrindables.Add(lockedCharacters.Count > 0 ? lockedCharacters[UnityEngine.Random.Range(0,lockedCharacters.Count)] : characterCategory.characters[i].id);
            }
        }        

        for (int i = 0; i < grindables.Count; i++)
        {
            grindables[i].Init(Series.GetCharacterById(allGrindables[i]),true);
        }

        GameVars.gamePrompt = 2;
    }

    /// <summary>
    /// Call this after Init, because Init disables adIcon and sets the title that this method
    /// overrides.
    /// </summary>
    public void SetAsAdvert()
    {
        myCost = 0;
        buttonCost.enabled = false;
        currencyIcon.enabled = false;
        adIcon.enabled = true;
        title.text = "Play again?";
    }

    public void NoThanks()
    {
        GameVars.gamePrompt = 5;
        Destroy(gameObject);
    }

    public void GoToGame()
    {
        GameManager.instance.MiniGameButton();
       
        Destroy(gameObject);
    }
}
