// The "Gameplay" scene: the objects that no code creates, with the inspector values the scripts need.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void BuildGameplay()
    {
        Obj("GameTests", null, typeof(GameTests));
    }
}
