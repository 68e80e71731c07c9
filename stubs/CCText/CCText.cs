// Stand-in for the vendor text component CCText (a "text box" label with its own colour). It keeps the text
// and colour; nothing is drawn.
using UnityEngine;

public class CCText : MonoBehaviour
{
    public string Text { get; set; } = "";

    public Color Color { get; set; } = Color.white;
}
