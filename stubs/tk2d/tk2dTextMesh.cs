// Stand-in for 2D Toolkit's tk2dTextMesh: a text label. It keeps the text, colour and wrap width; nothing
// is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text { get; set; } = "";

    public Color color { get; set; } = Color.white;

    public int wordWrapWidth { get; set; }
}
