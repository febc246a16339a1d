// Stand-in for UnityEngine's TextAsset (Unity engine, not rebuilt): the text of a file under Resources.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public override string ToString() { return text; }
    }
}
