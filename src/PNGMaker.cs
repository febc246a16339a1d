/*
 * Renders every loaded character to PNG files. After waiting a second, the coroutine goes through
 * each id in Series.characterIds, which ParseCharacterData.Init fills. For each one it builds a
 * character UI from grindablePrefab, moves it to the PNGMaker layer, saves one capture with eyes
 * open and one with a _blink suffix after ShutEyes, and then destroys it. The waits for end of
 * frame let the UI update between building, blinking and capturing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
public class PNGMaker : MonoBehaviour
{
    public Camera _camera;
    public GameObject grindablePrefab;
    public Transform canvasTransform;
    private int resWidth = 256;
    private int resHeight = 256;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(DoScreenShot());
    }
    private void DoScreenShot(string _fileName)
    {
        Camera camera = _camera;
        // Captures use the camera's target texture, so the image size follows that texture.
        // RenderTexture.active is swapped for ReadPixels and restored afterwards.
        camera.targetTexture.Release();
        //capturing the picture
        RenderTexture activeRenderTexture = RenderTexture.active;
        RenderTexture.active = camera.targetTexture;
        camera.Render();
        Texture2D image = new Texture2D(camera.targetTexture.width, camera.targetTexture.height);
        image.ReadPixels(new Rect(0, 0, camera.targetTexture.width, camera.targetTexture.height), 0, 0);
        image.Apply();
        RenderTexture.active = activeRenderTexture;
        byte[] bytes = image.EncodeToPNG();
        Destroy(image);
        // The GrindableImages folder under the data path must exist, because File.WriteAllBytes
        // does not create directories; it overwrites an existing file of the same name.
        File.WriteAllBytes(Application.dataPath + "/GrindableImages/" + _fileName + ".png", bytes);
        camera.targetTexture.Release();
    }
    IEnumerator DoScreenShot()
    {
        yield return new WaitForSeconds(1);
        List<string> characterIds = Series.characterIds;
        for (int i = 0; i < characterIds.Count; i++)
        {
            CharacterData charData = Series.GetCharacterById(characterIds[i]);
            GameObject displayedGrindable = Instantiate(grindablePrefab);
            displayedGrindable.transform.SetParent(canvasTransform);
            displayedGrindable.transform.localPosition = Vector3.zero;
            GrindableUI grindableUI = displayedGrindable.GetComponent<GrindableUI>();
            grindableUI.Init(charData, true);
            // A layer named PNGMaker must exist. Only the root and its direct children are moved
            // to it; deeper descendants keep their layer.
            LayerMask myLayerMask = LayerMask.NameToLayer("PNGMaker");
            displayedGrindable.layer = myLayerMask;
            foreach (Transform child in displayedGrindable.transform)
            {
                child.gameObject.layer = myLayerMask;
            }
            yield return new WaitForEndOfFrame();
            DoScreenShot(charData.id);
            yield return new WaitForEndOfFrame();
            grindableUI.ShutEyes();
            yield return new WaitForEndOfFrame();
            DoScreenShot(charData.id + "_blink");

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            Destroy(displayedGrindable);
            yield return new WaitForEndOfFrame();
        }
    }
}
