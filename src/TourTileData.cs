/*
 * Holds a tour, its draw and its result for a list tile, and derives the tile state from them. A
 * tour after the first stays Closed until the previous tour is completed, and otherwise
 * updateState chooses the state.
 */
using System;
using UnityEngine;

[Serializable]
public class TourTileData : TileData
{
    [Serializable]
    public enum State
    {
        Closed,
        Open,
        InProgress,
        PresentSynced,
        PresentNotSynced,
        Future,
        Invalid
    }
	
	private string _id;
	public Tour tour;
	public TourDrawStatus drawStatus;
	public TournamentResult result;
	public State state;
	public bool isCompleted;
	
	public TourTileData (Tour tour, TourDrawStatus drawStatus, TournamentResult tourResult, bool previousTourCompleted)
	{
		this.tour = tour;
		this.drawStatus = drawStatus;
		this.result = tourResult;
		this.isCompleted = false;
		
		// Tours whose matchId parses to 1 or less skip the previous-tour check.
		if(!previousTourCompleted && int.Parse(tour.matchId)>1) {
			state = State.Closed;
		} else {
			updateState();
		}
	}
	
	public TourTileData (string id) : base()
	{
		this.id = id;
	}
	
	public override void updateState ()
	{
		// A stored result wins over any draw state and marks the tour completed.
		if(this.result!=null)
		{
			if(result.syncRequired)
			{
				state = State.PresentNotSynced;
			}
			else
			{
				state = State.PresentSynced;
			}

			isCompleted = true;
		}
		else if (this.drawStatus == null || this.drawStatus.playedAnyMatch() == false)
		{
			state = State.Open;
		}
		else if (this.drawStatus.getNextPlayerMatch() != null)
		{
			state = State.InProgress;
		}
		else
		{
			// Reached when the draw has started but you have no pending match, so the tour counts
			// as completed.
			state = State.Closed;
			isCompleted = true;
		}
	}
	
	public override object id {
		get { return _id; }
		// Assigning a value that is not a string throws an InvalidCastException.
		set { _id = (string)value; }
	}
}
