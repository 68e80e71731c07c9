/*
 * At Start, cuts the TextMesh text to 12 characters; a 15-character name loses its last three.
 */
using System;
using UnityEngine;		

[Serializable]
public class TruncatePlayerName : MonoBehaviour
{   
    public TruncatePlayerName() {}

    public virtual void Start() {
        TextMesh textMesh = gameObject.GetComponent<TextMesh>();
        if (textMesh.text.Length > 12) textMesh.text = textMesh.text.Substring(0, 12);
    }
}
