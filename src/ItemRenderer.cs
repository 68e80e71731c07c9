/*
 * Base class for tile renderers, and the factory that builds one from tile data. create compares
 * the data's exact runtime type against each known tile data type and calls the matching
 * renderer's create. A subclass of one of these types, or any other type, yields null. The virtual
 * members give no-op defaults, a null getData and a zero length for subclasses to override.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemRenderer : MonoBehaviour
{
	public static ItemRenderer create(TileData data)
	{
		ItemRenderer newItemRenderer = null;

		// Uses GetType equality rather than is-checks, so only exact types match; data must not be
		// null here.
		var dataClass = data.GetType();
		if (dataClass == typeof(MainMenuTileData))
		{
			newItemRenderer = (ItemRenderer)MainMenuItemRenderer.create(data);
		}
		else
		{
			if (dataClass == typeof(PracticeTileData))
			{
				newItemRenderer = PracticeItemRenderer.create(data);
			}
			else
			{
				if (dataClass == typeof(ClubTileData))
				{
					newItemRenderer = (ItemRenderer)ClubItemRenderer.create(data);
				}
				else
				{
					if (dataClass == typeof(ClotheTileData))
					{
						newItemRenderer = ClotheItemRenderer.create(data);
					}
					else
					{
						if (dataClass == typeof(RacquetTileData))
						{
							newItemRenderer = RacquetItemRenderer.create(data);
						}
						else
						{
							if (dataClass == typeof(ShoeTileData))
							{
								newItemRenderer = ShoeItemRenderer.create(data);
							}
							else
							{
								if (dataClass == typeof(TourTileData))
								{
									newItemRenderer = (ItemRenderer)TourItemRenderer.create(data);
								}
								else
								{
									if (dataClass == typeof(TourScheduleTileData))
									{
										newItemRenderer = (ItemRenderer)TourScheduleItemRenderer.create(data);
									}
									else
									{
										if (dataClass == typeof(EnergyTileData))
										{
											newItemRenderer = EnergyItemRenderer.create(data);
										}
										else
										{
											if (dataClass == typeof(EnergyDrinkTileData))
											{
												newItemRenderer = EnergyDrinkItemRenderer.create(data);
											}
											else
											{
												if (dataClass == typeof(PlayerRankTileData))
												{
													newItemRenderer = (ItemRenderer)PlayerRankItemRenderer.create(data);
												}
												else
												{
													if (dataClass == typeof(FriendTileData))
													{
														newItemRenderer = (ItemRenderer)FriendItemRenderer.create(data);
													}
													else
													{
														if (dataClass == typeof(TrophyTileData))
														{
															newItemRenderer = TrophyItemRenderer.create(data);
														}
														else
														{
															if (dataClass == typeof(DrawPanelItemData))
															{
																newItemRenderer = DrawPanelContent.create(data);
															}
															else
															{
																if (dataClass == typeof(RankTileData))
																{
																	newItemRenderer = (ItemRenderer)RankItemRenderer.create(data);
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		return newItemRenderer;
	}

	/// <summary>
	/// The subclasses shown store the data and then call prepareTile to refresh the view.
	/// </summary>
	public virtual void setData(TileData data)
	{
	}

	public virtual TileData getData()
	{
		return null;
	}

	/// <summary>
	/// Subclasses return the tile's extent: fixed values such as 15 or 3.5, or a collider height.
	/// </summary>
	public virtual float length
	{
		get { return 0; }
	}

	public virtual void STClicked()
	{
	}

	/// <summary>
	/// Empty defaults. Awake and OnDestroy are Unity message names, so Unity calls them on
	/// components of this type.
	/// </summary>
	public virtual void Awake() {}
	public virtual void prepareTile() {}
	public virtual void OnDestroy() {}
	public virtual void selectItem() {}
	public virtual void unselectItem() {}
	public virtual void clearPrice() {}
}
