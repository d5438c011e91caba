// Stand-in for Unity's UnityEngine.UI.Text and its TextGenerator: a text in a box, shrunk to fit by best fit.
namespace UnityEngine.UI
{
    public sealed class Text : Component
    {
        public string text = "";
        public int fontSize = 14;

        /// <summary>
        /// The width of the text's box.
        /// </summary>
        public float width = 160f;

        public TextGenerator cachedTextGenerator
        {
            get
            {
                // One line, a glyph taken as half the size wide: the largest size not above fontSize that fits.
                int fits = text.Length == 0 ? fontSize : (int)(2f * width / text.Length);
                return new TextGenerator(fits < fontSize ? fits : fontSize);
            }
        }
    }

    public sealed class TextGenerator
    {
        internal TextGenerator(int fontSizeUsedForBestFit)
        {
            this.fontSizeUsedForBestFit = fontSizeUsedForBestFit;
        }

        public int fontSizeUsedForBestFit { get; private set; }
    }
}
