/*
 * Unity component that carries one Shoe on its GameObject.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class ShoesComponent : MonoBehaviour {
    public Shoe shoe;
}
