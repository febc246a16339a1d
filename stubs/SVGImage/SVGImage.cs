// Stand-in for the Vector Graphics package's SVGImage (plug-in, not rebuilt): a UI graphic that keeps its sprite;
// nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

public class SVGImage : Graphic
{
    public Sprite sprite;
    public bool preserveAspect;
}
