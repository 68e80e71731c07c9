using System;
using UnityEngine;

/// <summary>
/// The trophy cabinet's panel for one trophy: its title, description, the day it was won, the game
/// mode and its picture. The cabinet fades it in and out; a tap on the panel closes it the way the
/// back button does.
/// </summary>
[Serializable]
public class TrophyDetailPanel : MonoBehaviour
{
	public TrophyCabinet trophyCabinet;
	public App app;
	public tk2dTextMesh title;
	public tk2dTextMesh description;
	public tk2dTextMesh date;
	public tk2dTextMesh gameMode;
	public SmartSprite trophyImage;
	private tk2dUIItem uiItem;

	public virtual void Awake()
	{
		uiItem = gameObject.GetComponent<tk2dUIItem>();
		uiItem.OnClick += close;
	}

	/// <summary>
	/// The time is in unix seconds and shows as the tiles do ("MM/dd/yy").
	/// </summary>
	public virtual void setData(TrophyTileData data)
	{
		STTrophy trophy = data.trophy;
		title.text = trophy.title;
		description.text = trophy.description;
		date.text = timestamp.unixTimeStampToDateTime((uint)trophy.time).ToString("MM/dd/yy");
		gameMode.text = trophy.gameMode;
		trophyImage.load(trophy.image.normalURL, "trophySilhouette");
	}

	private void close()
	{
		trophyCabinet.handleBackButton();
	}
}
