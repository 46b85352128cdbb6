// Stand-in for Unity's UnityEngine.UI.Image: a colour on a RectTransform.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }
    }
}
