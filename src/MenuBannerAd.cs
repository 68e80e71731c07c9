using System;
using UnityEngine;

/// <summary>
/// The banner advert shown under the menus; App holds one but never shows it.
/// </summary>
[Serializable]
public class MenuBannerAd : MonoBehaviour
{
}
