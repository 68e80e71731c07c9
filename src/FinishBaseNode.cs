/*
 * Empty serializable base type that the per-mode finish node classes extend.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class FinishBaseNode
{
	public FinishBaseNode() {}
}
