/*
 * Shows an energy value as five hearts, each worth 20 points. setEnergyValue picks how many hearts
 * are full by bands, resetting every heart's mask on the way. It then sizes the mask of the last
 * partly filled heart from the remainder.
 */
using System;
using UnityEngine;

[Serializable]
public class HeartEnergyBar : MonoBehaviour
{
    public tk2dSprite heart1;
    public tk2dSprite heart2;
    public tk2dSprite heart3;
    public tk2dSprite heart4;
    public tk2dSprite heart5;
    /// <summary>
    /// Full mask scale; the y and z axes always use it, and x runs from 0 to it.
    /// </summary>
    private readonly float maskSizeMaxValue;
    
    public HeartEnergyBar()
    {
        maskSizeMaxValue = 5;
    }
    
    /// <summary>
    /// Exactly 0 shows no hearts. Up to 20 shows one, up to 40 two, and so on; above 80 shows five.
    /// At 50, three hearts are full and heart3 gets the partial mask. At 100 or more, no heart is
    /// masked.
    /// </summary>
    public virtual void setEnergyValue(double energyValue)
    {
        tk2dSprite lastHeart = null;

        if(energyValue <= 80)
            if(energyValue <= 60)
                if(energyValue <= 40)
                    if(energyValue <= 20)
                        if(energyValue == 0)
                            setHeartSprites(false, false, false, false, false);
                        else
                        {
                            setHeartSprites(true,false,false,false, false);
                            lastHeart = heart1;
                        }
                    else
                    {
                        setHeartSprites(true, true, false, false, false);
                        lastHeart = heart2;
                    }
                else
                {
                    setHeartSprites(true, true, true, false, false);
                    lastHeart = heart3;
                }
            else
            {
                setHeartSprites(true, true, true, true, false);
                lastHeart = heart4;
            }
        else
        {
            setHeartSprites(true, true, true, true, true);
            if( energyValue < 100 ) 
                lastHeart = heart5;
        }
        
        if(lastHeart != null)
            setHeartMaskSize(lastHeart, energyValue);      
    }
    
    public virtual void makeEnergyBarFull()
    {
        setHeartSprites(true, true, true, true, true);
    }
    
    public virtual void makeEnergyBarEmpty()
    {
        setHeartSprites(false, false, false, false, false);
    }
    
    private void setHeartSprite(tk2dSprite heart, bool isEnergyFull)
    {
        if(heart != null)
		{
			heart.SetSprite(!isEnergyFull ? "icon_heart_empty" : "icon_heart_full");
			// 100 % 20 is 0, so this leaves the mask's x scale at 0.
			setHeartMaskSize(heart, 100);
		}
    }
    
    private void setHeartMaskSize(tk2dSprite heart, double energyValue)
    {
        tk2dUIMask heartMask = heart.GetComponentInChildren<tk2dUIMask>();
        if(heartMask != null)
        {
            // The remainder sets the mask width. For 30: 10 gives 2.5, and 5 - 2.5 = 2.5. For 35:
            // 15 gives 3.75, and 1.25 is left, so a fuller heart gets a narrower mask. An exact
            // multiple, such as 40, keeps x at 0.
            energyValue = energyValue % 20;
            float value = (float)((energyValue / 20) * maskSizeMaxValue);
                
            value = value != 0 ? maskSizeMaxValue - value : value;
            heartMask.gameObject.transform.localScale = new Vector3(value, maskSizeMaxValue, maskSizeMaxValue);
        }
    }
    
    private void setHeartSprites(bool isHeart1EnergyFull, bool isHeart2EnergyFull, bool isHeart3EnergyFull, bool isHeart4EnergyFull, bool isHeart5EnergyFull)
    {
        setHeartSprite(heart1, isHeart1EnergyFull);
        setHeartSprite(heart2, isHeart2EnergyFull);
        setHeartSprite(heart3, isHeart3EnergyFull);
        setHeartSprite(heart4, isHeart4EnergyFull);
        setHeartSprite(heart5, isHeart5EnergyFull);
    }
}
