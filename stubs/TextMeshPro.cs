// Stand-in for the TextMeshPro text package (not the package itself): text components whose
// bounds grow with the wrapped lines and the font size, written from the scripts' callers.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object
    {
    }

    public class TMP_Text : Graphic
    {
        Bounds measured;

        public string text { get; set; }
        public float fontSize { get; set; } = 36;
        public TMP_FontAsset font { get; set; }

        /// <summary>
        /// The size of the text as last laid out.
        /// </summary>
        public Bounds textBounds => measured;

        /// <summary>
        /// Lays the text out in its rectangle: a glyph is half the font size wide, a line 1.2
        /// times its height, and a line wraps at the rectangle's width.
        /// </summary>
        public void ForceMeshUpdate()
        {
            var width = ((RectTransform)transform).rect.width;
            var glyph = fontSize / 2;
            var plain = Regex.Replace(text ?? "", "<[^>]*>", "");
            var lines = plain.Split('\n').Sum(l => width > 0 ? Math.Max(1, (int)Math.Ceiling(l.Length * glyph / width)) : 1);
            var longest = plain.Split('\n').Max(l => l.Length) * glyph;
            measured = new Bounds(Vector3.zero, new Vector3(width > 0 ? Math.Min(width, longest) : longest, lines * fontSize * 1.2f));
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
