/*
 * Stand-in for Unity's UI package (UnityEngine.UI): the graphic, image, button and scroll view
 * components this project uses, holding their state without drawing it.
 */
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;

        /// <summary>Sizes the image's rectangle to its sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            if (sprite)
            {
                ((RectTransform)transform).sizeDelta = sprite._size;
            }
        }
    }

    /// <summary>A button takes taps only while enabled.</summary>
    public class Button : Behaviour
    {
    }

    public class ScrollRect : Behaviour
    {
        /// <summary>1 is the top of the content, 0 the bottom.</summary>
        public float verticalNormalizedPosition = 1;
    }
}

/*
 * Stand-in for TextMesh Pro's UI text (TMPro): a graphic that holds its text.
 */
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = string.Empty;
    }
}

/*
 * Stand-in for the EasyTouch input library (HedgehogTeam.EasyTouch): SetView names the namespace
 * and uses nothing in it.
 */
namespace HedgehogTeam.EasyTouch
{
}
