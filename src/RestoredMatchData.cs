/*
 * Holds a match configuration together with the view, extra data and start time needed to resume
 * it.
 */
#pragma warning disable 1591
using System;
using Boo.Lang.Runtime;

[Serializable]
public class RestoredMatchData
{
	public MatchConfig match;

	public string oldView;

	public object additionalData;

	public int matchStartTime;

	public RestoredMatchData()
	{
	}
}
