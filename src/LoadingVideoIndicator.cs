/*
 * Shows a pop-up loading indicator built from the "Components/LoadingVideoIndicator" prefab;
 * create shows it immediately, and hide destroys its game object once the hide animation finishes.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class LoadingVideoIndicator : MonoBehaviour
{
    private PopUp popUp;
    
    public static LoadingVideoIndicator create()
    {
        LoadingVideoIndicator loadingVideoIndicator = (LoadingVideoIndicator)STUtils.createObject("Components/LoadingVideoIndicator", typeof(LoadingVideoIndicator));
        loadingVideoIndicator.popUp = (PopUp) STUtils.AddComponentIfNotAdded(loadingVideoIndicator.gameObject, typeof(PopUp));
        loadingVideoIndicator.popUp.intensity = 3;
        loadingVideoIndicator.popUp.show();

        return loadingVideoIndicator;
    }

    public virtual void hide()
    {
        // The one-shot destroy is registered before hide, so it is already in place when
        // hideComplete fires.
        popUp.hideComplete.addOnce(() => Destroy(gameObject));
        popUp.hide();
    }
}
