/*
 * Maps an energy percentage onto the image material's _Cutoff value.
 */
using System;
using UnityEngine;

[Serializable]
public class RadialEnergyBar : MonoBehaviour
{
    
    public GameObject image;

    public App app;

    private double minErrorThreshold = 2;
    
    public virtual void setEnergyValue(double energyPercentage)
    {
        // NaN, values above 100 or a missing image or renderer leave the bar unchanged; values
        // under 2 are raised to 2, so 1 gives 0.02 and 50 gives 0.5.
        if (image != null && image.renderer != null && !Double.IsNaN(energyPercentage) && !(energyPercentage > 100))
        {
            if (!(energyPercentage >= minErrorThreshold))
            {
                energyPercentage = minErrorThreshold;
            }
            
            image.renderer.material.SetFloat("_Cutoff", (float) (energyPercentage / 100));
        }
    }
}
