// Stand-in for 2D Toolkit's tk2dCameraAnchor: keeps an object at a point of a camera's view.
using UnityEngine;

public class tk2dCameraAnchor : MonoBehaviour
{
    public Camera AnchorCamera { get; set; }
}
