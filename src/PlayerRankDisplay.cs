/*
 * Displays one player's name, points and rank in three text meshes; enabling and disabling the
 * component call start and stop, which do nothing here and can be overridden.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerRankDisplay : MonoBehaviour
{
    
    public tk2dTextMesh displayName;

    public tk2dTextMesh points;

    public tk2dTextMesh rank;
    
    public virtual void Awake()
    {
    }
    
    public virtual void setPlayerRank(string name , int pointInt , int rankInt)
    {
        displayName.text = name;
        points.text = String.Format("{0}", pointInt);
        rank.text = String.Format("{0}", rankInt);
    }
    
    public virtual void OnEnable()
    {
        start();
    }
    
    public virtual void OnDisable()
    {
        stop();
    }
    
    public virtual void start()
    {
    }
    
    public virtual void stop()
    {
    }
}
