// Stand-in for the Unity engine's UI package (UnityEngine.UI): texts, images and buttons as plain data,
// with only the members the game's scripts call. Nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Transform rectTransform { get { return transform; } }
    }

    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Button : Behaviour
    {
        public ColorBlock colors;

        /// <summary>The button that was selected last, for the host to print.</summary>
        public static Button Selected { get; internal set; }

        public void Select() { Selected = this; }
    }
}
