// The developer tool scenes. "AudienceLayout": an AudienceLayoutMaker whose children stand at the Gameplay scene's
// audience positions. "PNGMaker": the Gameplay scene (whose GameInit loads the character data) with the PNGMaker
// object: its capture camera with a 256x256 target texture, the canvas the grindables are built on, and the project's
// GrindableImages folder that the tool writes into.
using System.IO;
using UnityEngine;

public static partial class Scenes
{
    private static void BuildPNGMaker()
    {
        BuildGameplay();
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "GrindableImages"));
        PNGMaker maker = Obj("PNGMaker", null, typeof(PNGMaker)).GetComponent<PNGMaker>();
        maker._camera = Obj("PNGMakerCamera", maker.transform, typeof(Camera)).GetComponent<Camera>();
        maker._camera.targetTexture = new RenderTexture(256, 256, 24);
        maker.canvasTransform = Obj("PNGMakerCanvas", maker.transform, typeof(RectTransform), typeof(Canvas)).transform;
        maker.grindablePrefab = Resources.Load<GameObject>("Prefabs/Customise/Grindable UI");
    }

    private static void BuildAudienceLayout()
    {
        GameObject maker = Obj("AudienceLayoutMaker", null, typeof(AudienceLayoutMaker));
        for (int i = 0; i < audiencePositions.Length; i++)
            Obj("Position" + (i + 1), maker.transform).transform.localPosition = audiencePositions[i];
    }
}
