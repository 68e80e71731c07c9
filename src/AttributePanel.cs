/*
 * Drives six attribute bars on a stat panel: speed, serve, forehand, backhand, reaction and
 * accuracy. computePanelValues builds one AttributePanelValues entry per attribute. Each entry
 * draws on the account's own player config, the config being shown and, optionally, a shoe or
 * racquet tile whose effect appears as a second "increased" bar. setPanelAttributes2 routes each
 * entry to its bar object, and setAttribute2 sizes the ActualValue and IncreasedValue child
 * sprites with valueToBar and sets the Label text. The public entry points differ only in which
 * config is shown, whether a tile is previewed and whether energy impact is applied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AttributePanel : MonoBehaviour
{
    /// <summary>
    /// Each of these six bar objects needs children named ActualValue and IncreasedValue carrying a
    /// tk2dSlicedSprite, and Label carrying a tk2dTextMesh, because setAttribute2 finds them by
    /// those exact names.
    /// </summary>
    public GameObject speed;

    public GameObject serveSpeed;

    public GameObject forhandSpeed;

    public GameObject backhandSpeed;

    public GameObject reactionTime;

    public GameObject accuracy;

    public AttributePanel()
    {
    }

    /// <summary>
    /// Shows the account's own stats with the given shoe or racquet tile previewed, without energy
    /// impact.
    /// </summary>
    public virtual void setData(TileData tileData)
    {
        playerConfigToAttributePanel(tileData);
    }

    /// <summary>
    /// Shows the given config with no tile, so every increased value stays 0 and the increased bars
    /// are hidden; energy impact is not applied.
    /// </summary>
    public virtual void setPlayerData(PlayerConfig opponentPlayerConfig)
    {
        playerConfigToAttributePanel(null, opponentPlayerConfig, false);
    }
    /// <summary>
    /// Draws all six bars straight from a PlayerConfig with one shared min and max; each increased
    /// value is passed per attribute, and setAttribute2 hides that bar when it is 0 or less.
    /// </summary>
    public virtual void setPanelAttributes2(PlayerConfig playerConfig, double runSpeedValue, double accuracyValue, double serveSpeedValue, double forehandSpeedValue, double backhandSpeedValue, double reactionTimeValue, double minValue, double maxValue)
    {
        AttributePanel attributePanel = this;
        setAttribute2(speed, StringsStore.Get("speed"), runSpeedValue, (double)playerConfig.runSpeed, minValue, maxValue);
        setAttribute2(accuracy, StringsStore.Get("accuracy"), accuracyValue, (double)playerConfig.accuracy, minValue, maxValue);
        setAttribute2(serveSpeed, StringsStore.Get("serve"), serveSpeedValue, (double)playerConfig.serveSpeed, minValue, maxValue);
        setAttribute2(forhandSpeed, StringsStore.Get("forehandSpeed"), forehandSpeedValue, (double)playerConfig.forehandSpeed, minValue, maxValue);
        setAttribute2(backhandSpeed, StringsStore.Get("backhandSpeed"), backhandSpeedValue, (double)playerConfig.backhandSpeed, minValue, maxValue);
        setAttribute2(reactionTime, StringsStore.Get("reaction"), reactionTimeValue, (double)playerConfig.reactionTime, minValue, maxValue);
    }

    /// <summary>
    /// Entries are matched to bars by their attribute field, so list order does not matter; a list
    /// from computePanelValues or one built by hand both work.
    /// </summary>
    public virtual void setPanelAttributes2(List<AttributePanelValues> values)
    {
        AttributePanel attributePanel = this;
        string label = string.Empty;
        GameObject attributeObject = null;
        for (int i = 0; i < values.Count; i++)
        {
            AttributePanelValues.AttributeType attribute = values[i].attribute;
            if (attribute == AttributePanelValues.AttributeType.speed)
            {
                attributeObject = speed;
                label = StringsStore.Get("speed");
            }
            else
            {
                if (attribute == AttributePanelValues.AttributeType.serveSpeed)
                {
                    attributeObject = serveSpeed;
                    label = StringsStore.Get("serve");
                }
                else
                {
                    if (attribute == AttributePanelValues.AttributeType.forhandSpeed)
                    {
                        attributeObject = forhandSpeed;
                        label = StringsStore.Get("forehandSpeed");
                    }
                    else
                    {
                        if (attribute == AttributePanelValues.AttributeType.backhandSpeed)
                        {
                            attributeObject = backhandSpeed;
                            label = StringsStore.Get("backhandSpeed");
                        }
                        else
                        {
                            if (attribute == AttributePanelValues.AttributeType.reactionTime)
                            {
                                attributeObject = reactionTime;
                                label = StringsStore.Get("reaction");
                            }
                            else
                            {
                                if (attribute == AttributePanelValues.AttributeType.accuracy)
                                {
                                    attributeObject = accuracy;
                                    label = StringsStore.Get("accuracy");
                                }
                            }
                        }
                    }
                }
            }
            // Each entry carries its own min and max, so every bar is scaled independently.
            attributePanel.setAttribute2(attributeObject, label, values[i].increased, values[i].actual, values[i].min, values[i].max);
        }
    }

    public virtual void playerConfigToAttributePanel(TileData tileData)
    {
        playerConfigToAttributePanel(tileData, null, false);
    }

    public virtual void playerConfigToAttributePanel(TileData tileData, bool applyEffectOfEnergy)
    {
        playerConfigToAttributePanel(tileData, null, applyEffectOfEnergy);
    }

    /// <summary>
    /// All overloads end here: compute the values, then draw them.
    /// </summary>
    public virtual void playerConfigToAttributePanel(TileData tileData, PlayerConfig opponentConfig, bool applyEffectOfEnergy)
    {
        setPanelAttributes2(computePanelValues(tileData, opponentConfig, applyEffectOfEnergy));
    }
    /// <summary>
    /// Builds one entry per AttributePanelValues.AttributeType, in the order Enum.GetValues returns
    /// them (ascending underlying value). Each range's max comes from the account's own config and
    /// training multipliers, and the actual value from the config being shown. The increased value
    /// comes from the previewed tile and stays 0 when no matching tile applies.
    /// </summary>
    public virtual List<AttributePanelValues> computePanelValues(TileData tileData, PlayerConfig opponentConfig, bool applyEffectOfEnergy)
    {
        List<AttributePanelValues> attributePanelValues = new List<AttributePanelValues>();
        // playerConfig, built from the account, is the base for every max and for the shoe-based
        // increases, whichever config is being shown.
        PlayerAccount playerAccount = App.Instance().storeManager.accountStore.playerAccount;
        PlayerConfig playerConfig = playerAccount.toPlayerConfig(null);
        Shoe shoe = null;
        Racquet racquet = null;
        // With no config given, the account's userConfig is shown, and the avatar's equipped shoe
        // and racquet are looked up so the item not being previewed can be filled from equipment.
        if (opponentConfig == null)
        {
            opponentConfig = (PlayerConfig)App.Instance().storeManager.accountStore.userConfig.clone();
            shoe = App.Instance().storeManager.configStore.retrieveShoe(App.Instance().storeManager.accountStore.retrievePlayerAvatar().shoes);
            racquet = App.Instance().storeManager.configStore.retrieveRacquet(App.Instance().storeManager.accountStore.retrievePlayerAvatar().racquet);
        }
        else
        {
            // Works on the clone() result rather than the passed object for the energy adjustment
            // below.
            opponentConfig = (PlayerConfig)opponentConfig.clone();
        }
        if (applyEffectOfEnergy)
        {
            // Energy impact replaces the shown config before any actual or increased value is
            // read, so both bars reflect it.
            opponentConfig = EnergyImpactManager.calculateEnergyImpactOnPlayer(opponentConfig);
        }
        float maxValue = (float)0;
        float minValue = (float)0;
        float actualValue = (float)0;
        float increasedValue = (float)0;
        ShoeTileData shoeTileData = null;
        RacquetTileData racquetTileData = null;
        // A RacquetTileData preview keeps the equipped shoe as the shoe tile; any other tile is
        // cast to ShoeTileData and paired with the equipped racquet. With no tile both stay null
        // and no increased bar appears.
        if (tileData != null)
        {
            if (tileData.GetType() == typeof(RacquetTileData))
            {
                racquetTileData = (RacquetTileData)tileData;
                shoeTileData = ShoeTileData.shoeToShoeTile(shoe);
            }
            else
            {
                shoeTileData = (ShoeTileData)tileData;
                racquetTileData = RacquetTileData.racquetToRacquetTile(racquet);
            }
        }
        IEnumerator enumerator = Enum.GetValues(typeof(AttributePanelValues.AttributeType)).GetEnumerator();
        while (enumerator.MoveNext())
        {
            AttributePanelValues.AttributeType attributeType = (AttributePanelValues.AttributeType)enumerator.Current;
            // Reset for every attribute so a value from the previous pass never carries over;
            // minValue stays 0 except for reaction time.
            increasedValue = 0;
            minValue = 0;
            maxValue = 0;
            AttributePanelValues.AttributeType currentType = attributeType;
            if (currentType == AttributePanelValues.AttributeType.speed)
            {
                // Max speed adds a bonus of getMaxRunSpeed()/100 of the base run speed to the base
                // scaled by the training multiplier plus one.
                maxValue = (float)(playerAccount.getMaxRunSpeed() / 100 * playerConfig.runSpeed + (playerAccount.getTrainingEnhancedMultiplier(PlayerAccount.EnhancedAttributeType.RunSpeed) + 1) * playerConfig.runSpeed);
                actualValue = (float)opponentConfig.runSpeed;
                // The shoe with id "stickBasic" adds no speed preview; any other shoe adds
                // actualSpeed percent of the base run speed on top of the shown speed.
                if (shoeTileData != null && !object.Equals(shoeTileData.id, "stickBasic"))
                {
                    increasedValue = (float)(shoeTileData.actualSpeed / 100 * playerConfig.runSpeed + opponentConfig.runSpeed);
                }
            }
            else
            {
                if (currentType == AttributePanelValues.AttributeType.serveSpeed)
                {
                    // Power attributes scale the trained base by getMaxPowerValue(): e.g. a max
                    // power value of 1.2, a multiplier of 0.5 and a base serve speed of 10 give
                    // 1.2 × 1.5 × 10 = 18.
                    maxValue = (float)(playerAccount.getMaxPowerValue() * ((playerAccount.getTrainingEnhancedMultiplier(PlayerAccount.EnhancedAttributeType.ServeSpeed) + 1) * playerConfig.serveSpeed));
                    actualValue = (float)opponentConfig.serveSpeed;
                    if (racquetTileData != null)
                    {
                        // Racquet values multiply the shown value, so actualPower acts as a
                        // factor, not an additive bonus.
                        increasedValue = (float)(racquetTileData.actualPower * opponentConfig.serveSpeed);
                    }
                }
                else
                {
                    if (currentType == AttributePanelValues.AttributeType.forhandSpeed)
                    {
                        maxValue = (float)(playerAccount.getMaxPowerValue() * ((playerAccount.getTrainingEnhancedMultiplier(PlayerAccount.EnhancedAttributeType.ForehandSpeed) + 1) * playerConfig.forehandSpeed));
                        actualValue = (float)opponentConfig.forehandSpeed;
                        if (racquetTileData != null)
                        {
                            increasedValue = (float)(racquetTileData.actualPower * opponentConfig.forehandSpeed);
                        }
                    }
                    else
                    {
                        if (currentType == AttributePanelValues.AttributeType.backhandSpeed)
                        {
                            maxValue = (float)(playerAccount.getMaxPowerValue() * ((playerAccount.getTrainingEnhancedMultiplier(PlayerAccount.EnhancedAttributeType.BackhandSpeed) + 1) * playerConfig.backhandSpeed));
                            actualValue = (float)opponentConfig.backhandSpeed;
                            if (racquetTileData != null)
                            {
                                increasedValue = (float)(racquetTileData.actualPower * opponentConfig.backhandSpeed);
                            }
                        }
                        else
                        {
                            if (currentType == AttributePanelValues.AttributeType.reactionTime)
                            {
                                maxValue = (float)(playerAccount.getMaxReactionTime() / 100 * playerConfig.reactionTime + (playerAccount.getTrainingEnhancedMultiplier(PlayerAccount.EnhancedAttributeType.ReactionTime) + 1) * playerConfig.reactionTime);
                                actualValue = (float)opponentConfig.reactionTime;
                                // Reaction time is the only attribute with a non-zero floor; the
                                // check below lowers that floor if the shown value is smaller.
                                minValue = 0.3f;
                                if (shoeTileData != null)
                                {
                                    // Any shoe tile adds actualReaction percent of the base
                                    // reaction time; unlike speed, no shoe id is excluded here.
                                    increasedValue = (float)(shoeTileData.actualReaction / 100 * playerConfig.reactionTime + opponentConfig.reactionTime);
                                }
                            }
                            else
                            {
                                if (currentType == AttributePanelValues.AttributeType.accuracy)
                                {
                                    maxValue = (float)(playerAccount.getMaxAccuracyValue() * ((playerAccount.getTrainingEnhancedMultiplier(PlayerAccount.EnhancedAttributeType.Accuracy) + 1) * playerConfig.accuracy));
                                    actualValue = (float)opponentConfig.accuracy;
                                    if (racquetTileData != null)
                                    {
                                        increasedValue = (float)(racquetTileData.actualAccuracy * opponentConfig.accuracy);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Widens the range so the actual value always falls inside it: e.g. a computed max of
            // 8 with an actual of 10 becomes a max of 10, giving a full 300-unit bar. For reaction
            // time the comparison uses opponentConfig.reactionTime, which equals actualValue at
            // this point.
            if (attributeType == AttributePanelValues.AttributeType.reactionTime)
            {
                if (!((double)opponentConfig.reactionTime >= (double)minValue))
                {
                    minValue = (float)opponentConfig.reactionTime;
                }
                if (!((double)opponentConfig.reactionTime <= (double)maxValue))
                {
                    maxValue = (float)opponentConfig.reactionTime;
                }
            }
            else
            {
                if (!((double)actualValue >= (double)minValue))
                {
                    minValue = actualValue;
                }
                if (!((double)actualValue <= (double)maxValue))
                {
                    maxValue = actualValue;
                }
            }
            attributePanelValues.Add(new AttributePanelValues(attributeType, minValue, maxValue, actualValue, increasedValue));
        }
        return attributePanelValues;
    }

    /// <summary>
    /// Walks only the direct children of component and updates them by name; children with any
    /// other name are left untouched.
    /// </summary>
    private void setAttribute2(GameObject component, string labelValue, double increasedValue, double actualValue, double min, double max)
    {
        AttributePanel attributePanel = this;
        IEnumerator enumerator = component.transform.GetEnumerator();
        while (enumerator.MoveNext())
        {
            Transform current = (Transform)enumerator.Current;
            if (current.name.Equals("ActualValue") || current.name.Equals("IncreasedValue"))
            {
                // dimensions is a Vector2 struct, so the change below only takes effect through
                // the assignment back to the sprite.
                Vector2 dimensions = current.gameObject.GetComponent<tk2dSlicedSprite>().dimensions;
                if (current.name.Equals("ActualValue"))
                {
                    dimensions.x = valueToBar((float)actualValue, (float)min, (float)max);
                }
                else
                {
                    if (current.name.Equals("IncreasedValue"))
                    {
                        // A positive increased value shows the second bar at full scale with its
                        // own width. A value of 0 or less hides that bar by scaling it to 0, which
                        // is the case whenever computePanelValues found no tile.
                        if (increasedValue > (double)0)
                        {
                            attributePanel.setObjectScale(current.gameObject, 1);
                            dimensions.x = valueToBar((float)increasedValue, (float)min, (float)max);
                        }
                        else
                        {
                            attributePanel.setObjectScale(current.gameObject, 0);
                        }
                    }
                }
                current.gameObject.GetComponent<tk2dSlicedSprite>().dimensions = dimensions;
            }
            else
            {
                if (!current.name.Equals("Label"))
                {
                    continue;
                }
                // Labels are always shown upper-cased, however StringsStore returns them.
                current.GetComponent<tk2dTextMesh>().text = labelValue.ToUpper();
            }
        }
    }

    /// <summary>
    /// Maps a value linearly onto a bar width of 0 to 300: min gives 0 and max gives 300, e.g. 5 in
    /// a range of 0 to 10 gives 150. Values outside the range give widths below 0 or above 300;
    /// equal min and max divide by zero.
    /// </summary>
    public static float valueToBar(float oldValue, float oldMin, float oldMax)
    {
        return (oldValue - oldMin) / (oldMax - oldMin) * 300f;
    }

    private void setObjectScale(GameObject gameObject, double scale)
    {
        // Only x and y are set to scale; assigning the Vector2 back to localScale converts it to a
        // Vector3 with z of 0.
        Vector2 vector2 = gameObject.transform.localScale;
        vector2.x = vector2.y = (float)scale;
        gameObject.transform.localScale = vector2;
    }
}
