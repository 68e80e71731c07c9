// Stand-in for 2D Toolkit's tk2dUIProgressBar: a bar filled by Value, from 0 (empty) to 1 (full).
using UnityEngine;

public class tk2dUIProgressBar : MonoBehaviour
{
    float fill;

    public float Value
    {
        get { return fill; }
        set { fill = Mathf.Clamp01(value); }
    }
}
