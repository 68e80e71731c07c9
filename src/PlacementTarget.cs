/*
 * Ten placement targets paired by value: left members even, right members odd.
 */
using UnityEngine;

[System.Serializable]
public  enum PlacementTarget
{
	netLeft				=0,  netRight	= 1,
	farLeft				=2,  farRight	= 3,
	nearLeft			=4,  nearRight	= 5,
	sideLeft			=6,  sideRight	= 7,
	farBackLeft			=8,  farBackRight	= 9,	
}
