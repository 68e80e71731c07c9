// Stand-in for 2D Toolkit's tk2dUITextInput: a text entry field. The host or a test types by setting Text;
// the placeholder label shows while the field is empty.
using UnityEngine;

public class tk2dUITextInput : MonoBehaviour
{
    string inputText = "";

    public string emptyDisplayText { get; set; } = "";

    public tk2dTextMesh emptyDisplayLabel;

    /// <summary>
    /// The entered text; never null, so an empty field reads "".
    /// </summary>
    public string Text
    {
        get { return inputText; }
        set
        {
            inputText = value ?? "";
            if (emptyDisplayLabel != null) emptyDisplayLabel.gameObject.SetActive(inputText.Length == 0);
        }
    }

    public void Awake()
    {
        if (emptyDisplayLabel != null) return;
        GameObject label = new GameObject("emptyDisplayLabel");
        label.transform.parent = transform;
        emptyDisplayLabel = label.AddComponent<tk2dTextMesh>();
    }
}
