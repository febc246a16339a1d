/*
 * Builds the game's static lookup tables from JSON text assets: face layouts go into Faces.data,
 * each series' categories and characters into Series, and outline paths into Shapes.data. Init is
 * a coroutine, so it must be started with StartCoroutine, and it waits for end of frame between
 * stages to spread the parsing over several frames. MakeStats and secretList are filled first
 * because the character loop reads both. When every table is stored, hasCompleted is set and the
 * loader destroys its own GameObject, so other code can poll the flag to know the tables are
 * ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
public class ParseCharacterData : MonoBehaviour
{
    /// <summary>
    /// Divisor that turns shape path coordinates into Unity units, so a coordinate of 250 becomes
    /// 2.5.
    /// </summary>
    private float pixelsPerUnit = 100f;
    /// <summary>
    /// Set only at the very end of Init, after all three tables are filled. Because it is static,
    /// it stays true after this object is destroyed.
    /// </summary>
    public static bool hasCompleted;
    public TextAsset faceData, shapeData;
    public List<TextAsset> seriesData;
    /// <summary>
    /// Maps a character sprite id to its secret game number and secret number; characters that are
    /// not listed get no secret values.
    /// </summary>
    private Dictionary<string, SecretGrindable> secretList;
    private List<GrindableStats> grindableClasses;
    public IEnumerator Init()
    {
        MakeStats();
        secretList = new Dictionary<string, SecretGrindable>();
        // Add throws on a repeated key, so each id may appear only once.
        secretList.Add("objectCakeSlice", new SecretGrindable(1, 1));
        secretList.Add("objectCoffeeCold", new SecretGrindable(1, 2));
        secretList.Add("objectTeethGold", new SecretGrindable(1, 3));
        secretList.Add("objectComb", new SecretGrindable(1, 4));
        secretList.Add("objectPencil", new SecretGrindable(2, 1));
        secretList.Add("objectSteakKnife", new SecretGrindable(2, 2));
        secretList.Add("objectNokia", new SecretGrindable(2, 3));
        secretList.Add("objectHeadphonesApple", new SecretGrindable(2, 4));
        secretList.Add("objectSausage", new SecretGrindable(3, 1));
        secretList.Add("objectFirstAid", new SecretGrindable(3, 2));
        secretList.Add("objectFloppyDisk", new SecretGrindable(3, 3));
        secretList.Add("objectMushroom", new SecretGrindable(3, 4));
        Faces.data = new List<FaceData>();
        JSONNode parsedFaceData = JSON.Parse(faceData.ToString());
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < parsedFaceData.AsArray.Count; i++)
        {
            JSONNode _fData = parsedFaceData.AsArray[i];
            FaceData addFace = new FaceData();
            // y is cast to int, which drops any fraction, and then negated, so values that grow
            // downward in the data grow upward in Unity; x keeps its fraction.
            addFace.mouth.pos = new Vector2((float)_fData["mouth"]["x"], (float)(-(int)_fData["mouth"]["y"]));
            addFace.mouth.scale = (float)_fData["mouth"]["scale"];
            addFace.mouth.rotation = (float)_fData["mouth"]["rotation"];
            addFace.eyeLeft.pos = new Vector2((float)_fData["eyeLeft"]["x"], (float)-(int)_fData["eyeLeft"]["y"]);
            addFace.eyeLeft.scale = (float)_fData["eyeLeft"]["scale"];
            addFace.eyeRight.pos = new Vector2((float)_fData["eyeRight"]["x"], (float)-(int)_fData["eyeRight"]["y"]);
            addFace.eyeRight.scale = (float)_fData["eyeRight"]["scale"];
            // These flags test only whether the key is present, so even a false value in the data
            // sets them to true.
            addFace.oneEye = _fData["oneEye"] != null;
            addFace.justPupils = _fData["justPupils"] != null;
            Faces.data.Add(addFace);
        }
        
        yield return new WaitForEndOfFrame();

        Series.data = new List<CharacterSeries>();
        Series.characterDictionary = new Dictionary<string, CharacterData>();
        Series.characterIds = new List<string>();
        Series.characterCategories = new Dictionary<string, CharacterCategory>();
        // Each TextAsset in seriesData becomes one series, in list order. Indexes 0 to 4 get fixed
        // display names; any further series keeps whatever name CharacterSeries starts with.
        for (int sI = 0; sI < seriesData.Count; sI++)
        {
            CharacterSeries thisSeries = new CharacterSeries();
            switch (sI)
            {
                case 0:
                    thisSeries.name = "Series 1";
                    break;
                case 1:
                    thisSeries.name = "Series  2";
                    break;
                case 2:
                    thisSeries.name = "Series  3";
                    break;
                case 3:
                    thisSeries.name = "Xmas Special";
                    break;
                case 4:
                    thisSeries.name = "Series 4";
                    break;
            }
            JSONNode parsedSeriesData = JSON.Parse(seriesData[sI].ToString());
            for (int cA = 0; cA < parsedSeriesData["categories"].AsArray.Count; cA++)
            {
                CharacterCategory thisCategory = new CharacterCategory();
                // A category id joins the series index and the category index, so the third
                // category of the second series is "1_2". These ids are the keys of
                // Series.characterCategories.
                thisCategory.id = sI + "_" + cA;
                thisCategory.myType = GrindablePages.GetType(thisCategory.id);
                thisCategory.name = (string)parsedSeriesData["categories"].AsArray[cA];
                thisSeries.categoryList.Add(thisCategory);
                Series.characterCategories.Add(thisCategory.id, thisCategory);
            }
            int catNum = 0, charNum = 0;
            for (int cD = 0; cD < parsedSeriesData["characters"].AsArray.Count; cD++)
            {
                JSONNode parsedCharData = parsedSeriesData["characters"].AsArray[cD];
                CharacterData charData = new CharacterData();
                charData.id = (string)parsedCharData["sprite"];
                // Seeding from the id makes the stats pick repeatable for the same id. It also
                // resets the shared UnityEngine.Random state, and later Random calls continue from
                // it.
                Random.InitState(charData.id.GetHashCode());
                // All six entries that MakeStats builds hold 1 for bounce, power and shotHeight,
                // so the stats are the same whichever entry is picked.
                charData.myStats = grindableClasses[Random.Range(0, grindableClasses.Count)];
                // Characters fill categories in file order, four to each: characters 0 to 3 go to
                // category 0, characters 4 to 7 to category 1, and so on. The data must therefore
                // list at least one category for every four characters.
                charData.categoryID = thisSeries.categoryList[catNum].id;
                // A secret also marks its whole category with hasSecret.
                if (secretList.ContainsKey(charData.id))
                {
                    charData.secretGameNumber = secretList[charData.id].gameNum;
                    charData.secretNumber = secretList[charData.id].secretNum;
                    Series.characterCategories[charData.categoryID].hasSecret = true;
                }
                charData.series = sI;
                charData.price = 50;
                charData.priceCurrency = GameCurrency.HC;
                Series.characterIds.Add(charData.id);
                charData.sprite = (string)parsedCharData["sprite"];
                charData.blood1 = new Color((float)parsedCharData["colors"]["blood1"][0], (float)parsedCharData["colors"]["blood1"][1], (float)parsedCharData["colors"]["blood1"][2]);
                charData.blood2 = new Color((float)parsedCharData["colors"]["blood2"][0], (float)parsedCharData["colors"]["blood2"][1], (float)parsedCharData["colors"]["blood2"][2]);
                charData.facePos.pos = new Vector2((float)parsedCharData["facePos"]["x"], (float)(-(int)parsedCharData["facePos"]["y"]));
                charData.facePos.rotation = (float)parsedCharData["facePos"]["rotation"];
                charData.facePos.scale = (float)parsedCharData["facePos"]["scale"];
                // Converts the 1-based value in the data to 0-based, so a faceType of 1 becomes 0.
                charData.faceType = (int)parsedCharData["faceType"] - 1;
                charData.myType = GrindablePages.GetType(charData.categoryID);
                // Hat data is optional; without it, hasHat and hat keep their defaults.
                if (parsedCharData["hat"] != null)
                {
                    charData.hasHat = true;
                    charData.hat.pos = new Vector2((float)parsedCharData["hat"]["x"], (float)(-(int)parsedCharData["hat"]["y"]));
                    charData.hat.rotation = (float)parsedCharData["hat"]["rotation"];
                }
                charData.angel.pos = new Vector2((float)parsedCharData["angel"]["x"], (float)(-(int)parsedCharData["angel"]["y"]));
                // haloDistance is stored negated, like the y coordinates.
                charData.haloDistance = -parsedCharData["angel"]["haloDistance"].AsInt;
                charData.name = (string)parsedCharData["name"];
                charData.voice = parsedCharData["voice"].AsInt;
                // Sprite ids must be unique across all series, because Add throws on a repeat.
                Series.characterDictionary.Add(charData.id, charData);
                // characters is indexed 0 to 3 by charNum, which resets after every fourth
                // character.
                thisSeries.categoryList[catNum].characters[charNum] = charData;
                charNum++;
                if (charNum == 4)
                {
                    charNum = 0;
                    catNum++;
                }
                if (cD % 30 == 0)
                    yield return new WaitForEndOfFrame();
            }
            Series.data.Add(thisSeries);
        }

        Shapes.data = new Dictionary<string, CharacterShape>();
        JSONNode parsed = JSON.Parse(shapeData.ToString());
        // Each shape entry has a name and a list of paths. Each path is a flat array of
        // alternating x and y pixel values, read two at a time.
        for (int n = 0; n < parsed.AsArray.Count; n++)
        {
            CharacterShape addShape = new CharacterShape();
            addShape.id = (string)parsed.AsArray[n]["name"];
            JSONArray shape = parsed.AsArray[n]["paths"].AsArray;
            for (int d = 0; d < shape.Count; d++)
            {
                CharacterShapeList thisList = new CharacterShapeList();
                for (int i = 0; i < shape[d].AsArray.Count; i += 2)
                {
                    // Divides by pixelsPerUnit and flips y as above, so the pair [250, 40] becomes
                    // (2.5, -0.4).
                    thisList.points.Add(new Vector2((float)shape[d][i] / pixelsPerUnit, -(int)shape[d][i + 1] / pixelsPerUnit));

                }
                addShape.shapes.Add(thisList);
            }
            Shapes.data.Add(addShape.id, addShape);
        }
        yield return new WaitForEndOfFrame();


        hasCompleted = true;
        // Destroying the GameObject ends this loader, but the static tables it filled remain.
        Destroy(gameObject);
    }
    /// <summary>
    /// Fills grindableClasses with six entries of equal stats; Init must call this before the
    /// character loop.
    /// </summary>
    private void MakeStats()
    {
        grindableClasses = new List<GrindableStats>();
        GrindableStats gsOne = new GrindableStats();
        gsOne.bounce = 1f;
        gsOne.power = 1f;
        gsOne.shotHeight = 1f;
        grindableClasses.Add(gsOne);
        GrindableStats gsTwo = new GrindableStats();
        gsTwo.bounce = 1f;
        gsTwo.power = 1f;
        gsTwo.shotHeight = 1f;
        grindableClasses.Add(gsTwo);
        GrindableStats gsThree = new GrindableStats();
        gsThree.bounce = 1f;
        gsThree.power = 1f;
        gsThree.shotHeight = 1f;
        grindableClasses.Add(gsThree);
        GrindableStats gsFour = new GrindableStats();
        gsFour.bounce = 1f;
        gsFour.power = 1f;
        gsFour.shotHeight = 1f;
        grindableClasses.Add(gsFour);
        GrindableStats gsFive = new GrindableStats();
        gsFive.bounce = 1f;
        gsFive.power = 1f;
        gsFive.shotHeight = 1f;
        grindableClasses.Add(gsFive);
        GrindableStats gsSix = new GrindableStats();
        gsSix.bounce = 1f;
        gsSix.power = 1f;
        gsSix.shotHeight = 1f;
        grindableClasses.Add(gsSix);
    }
}
