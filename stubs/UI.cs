// Stand-in for Unity's UI package (UnityEngine.UI): only the state that the scripts set and the
// host shows; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}
