// Stand-in for 2D Toolkit's tk2dUIMask: hides what lies behind its area, sized by its transform's scale.
using UnityEngine;

public class tk2dUIMask : MonoBehaviour
{
}
