// Stand-in for Unity's UI system, namespace UnityEngine.UI, and UnityEngine.RectOffset (engine not rebuilt):
// the components hold their values (texts, colours, sprites, slider values, layout settings); nothing is drawn.
namespace UnityEngine
{
    public class RectOffset
    {
        public int top { get; set; }
        public int bottom { get; set; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        string value = "";
        public virtual string text { get { return value; } set { this.value = value ?? ""; } }
        public int fontSize { get; set; } = 14;
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public SpriteState spriteState { get; set; }
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        float current;
        // Kept within Unity's default range [0, 1], as Unity's slider keeps it.
        public virtual float value { get { return current; } set { current = Mathf.Clamp01(value); } }
    }

    public class Dropdown : Selectable
    {
        /// <summary>
        /// Any integer is stored as given here; Unity's Dropdown clamps the value to the option
        /// indices and raises onValueChanged when it changes.
        /// </summary>
        public int value { get; set; }
    }

    public class GraphicRaycaster : MonoBehaviour { }

    public class LayoutElement : MonoBehaviour
    {
        public float minHeight { get; set; } = -1f;
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();

        internal override void CopyState() { padding = new RectOffset { top = padding.top, bottom = padding.bottom }; }
    }

    public class VerticalLayoutGroup : LayoutGroup { }
}
