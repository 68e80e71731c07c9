/*
 * On Start, uses the current text of a tk2dTextMesh or CCText on the same object as a StringsStore
 * key and replaces it with the looked-up string; a CCText tagged "clothTile" is left unchanged.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class LocalizedText : MonoBehaviour
{
    public virtual void Start()
    {
        tk2dTextMesh tk2dTextObject = gameObject.GetComponent<tk2dTextMesh>();
        if (tk2dTextObject != null)
        {
            tk2dTextObject.text = StringsStore.Get(tk2dTextObject.text);
        }

        CCText ccTextObject = gameObject.GetComponent<CCText>();
        if (ccTextObject != null)
        {
            if (ccTextObject.tag != "clothTile")
                ccTextObject.Text = StringsStore.Get(ccTextObject.Text);
        }
    }
}
