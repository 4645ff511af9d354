// Stand-in for Unity: the UI image, TextMeshPro's text and the scene manager's namespace.
using System.Linq;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public RectTransform rectTransform => GetComponent<RectTransform>();
    }
}

namespace UnityEngine.SceneManagement
{
    internal static class SceneManager
    {
    }
}

namespace TMPro
{
    // Measures its text as characters of 10 by 24 units
    public class TMP_Text : Component
    {
        public string text = "";
        public Color color = Color.white;

        public float renderedWidth { get; private set; }
        public float renderedHeight { get; private set; }

        public void ForceMeshUpdate()
        {
            string[] lines = text.Split('\n');
            renderedWidth = lines.Max(line => line.Length) * 10;
            renderedHeight = lines.Length * 24;
        }
    }
}
