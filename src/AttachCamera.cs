/*
 * On enable, also in the editor, anchors the required tk2dCameraAnchor to the screen camera of the
 * "Main Camera" tk2dCamera.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[RequireComponent(typeof(tk2dCameraAnchor))]
[ExecuteInEditMode]
public class AttachCamera : MonoBehaviour
{
    public virtual void OnEnable()
    {
        tk2dCameraAnchor component = gameObject.GetComponent<tk2dCameraAnchor>();
        component.AnchorCamera = GameObject.Find("Main Camera").GetComponent<tk2dCamera>().ScreenCamera;
    }
}
