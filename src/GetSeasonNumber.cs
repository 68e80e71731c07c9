/*
 * Writes the current season id into a text field with a space after each character, e.g. 12
 * becomes "1 2 ", and falls back to the current year when the id is 0.
 */
using System;
using UnityEngine;

[Serializable]
public class GetSeasonNumber : MonoBehaviour
{

    public CCText text;

    public virtual void Start()
    {
        if(text != null)
        {           
            double seasonIdNumber = App.Instance().storeManager.tourService.getCurrentSeasonId();
            string seasonIdText = seasonIdNumber != 0 ? seasonIdNumber.ToString() : DateTime.Now.ToString("yyyy");
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < seasonIdText.Length; i++)
                sb.Append(seasonIdText[i] + " ");
            seasonIdText = sb.ToString();
            text.Text = seasonIdText;
        }
    }
}
