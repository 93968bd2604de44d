// Stand-in for Unity: the UnityEngine.UI Text and Image components (state only, nothing is drawn).
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.black;
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public float lineSpacing { get; set; } = 1f;
    }

    public class Image : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }
}
