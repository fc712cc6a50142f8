// Stand-in for UnityEngine.UI: Text, Slider and Outline hold their values; nothing is drawn.
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(1f, 1f, 1f, 1f);

        // Each line of text is 20 units tall.
        public float preferredHeight => string.IsNullOrEmpty(text) ? 0 : (text.Count(c => c == '\n') + 1) * 20f;
    }

    public class Slider : Behaviour
    {
        public float minValue;
        float max = 1, current;

        public float maxValue
        {
            get => max;
            set { max = value; this.value = current; }
        }

        // Kept within minValue and maxValue.
        public float value
        {
            get => current;
            set => current = System.Math.Clamp(value, minValue, max);
        }
    }

    public class Outline : Behaviour
    {
    }
}
