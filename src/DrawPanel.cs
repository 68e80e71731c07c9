/*
 * Shows one round of a tour draw at a time in a centred scroller, and lets the player step back
 * and forward through the rounds already reached. Early rounds are grouped four entries per item,
 * while the later rounds are shown as one combined item. create picks a two-sided prefab for the
 * quarter final, semi final and final, and a plain one otherwise; it must set the draw status and
 * tour before Start runs, since Start reads both. Start fills the intro text, builds the scroller,
 * loads the current round and wires the buttons with round navigation off. scrollToPlayerPosition
 * then scrolls to the player's group and turns navigation on. Play, save and forfeit are reported
 * through the three signals.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[Serializable]
public class DrawPanel : MonoBehaviour
{
	/// <summary>
	/// Raised when play is pressed, after every button handler has been removed, so a second press
	/// does nothing.
	/// </summary>
	public Signal0 startMatch = new Signal0();
	public Signal0 saveMatch = new Signal0();
	public Signal0 forfeitTour = new Signal0();

	public tk2dUIItem saveButton;
	public tk2dUIItem play;

	public tk2dUIItem nextRound;
	public tk2dUIItem prevRound;

	public tk2dTextMesh weekText;
	public tk2dTextMesh roundName;
	public tk2dTextMesh roundIntro;
	public tk2dTextMesh points;

	public GameObject scrollerGameObject;
	
	private TourDrawStatus drawStatus;
	private Tour tour;
	private CenteredList  drawScroller;

	/// <summary>
	/// Round on screen. It starts at the draw's current round and can move back to earlier rounds,
	/// but never forward past drawStatus.currentRound.
	/// </summary>
	private int currentRound;
	/// <summary>
	/// Index of the scroller item that holds the player's group, recomputed by setMenuData and used
	/// as the scroll target.
	/// </summary>
	private int playerPosition;
	/// <summary>
	/// Scroller position saved for a round when leaving it, indexed by round number from 0 to 6.
	/// </summary>
	private int[] roundPositions = new int[7]; 

	public static DrawPanel create(TourDrawStatus drawStatus, Tour tour)
	{
		DrawPanel panel = null;
		if (drawStatus.currentRound == TourProgress.Round.QF(drawStatus.totalRounds) ||
		    drawStatus.currentRound == TourProgress.Round.SF(drawStatus.totalRounds) ||
		    drawStatus.currentRound == TourProgress.Round.F(drawStatus.totalRounds))
		{
			panel = (DrawPanel)STUtils.createObject("Components/DrawPanel2Sided", typeof(DrawPanel));	
		}
		else
		{
			panel = (DrawPanel)STUtils.createObject("Components/DrawPanel", typeof(DrawPanel));
		}
		
		panel.tour = tour;
		panel.drawStatus = drawStatus; 
		return panel;
	}
	
	public virtual void Start()
	{
		this.currentRound = this.drawStatus.currentRound;

		// Picks the tour point value for the current round: R1 uses round, R2 round2, R3
		// quarterFinal, QF semiFinal, and both SF and F use winner. Any other round leaves 0.
		var nroPoints = 0;
		if (currentRound == TourProgress.Round.R1(drawStatus.totalRounds))
			nroPoints = this.tour.points.round;
		else if (currentRound == TourProgress.Round.R2(drawStatus.totalRounds))
			nroPoints = this.tour.points.round2;
		else if (currentRound == TourProgress.Round.R3(drawStatus.totalRounds))
			nroPoints = this.tour.points.quarterFinal;
		else if (currentRound == TourProgress.Round.QF(drawStatus.totalRounds))
			nroPoints = this.tour.points.semiFinal;
		else if (currentRound == TourProgress.Round.SF(drawStatus.totalRounds))
			nroPoints = this.tour.points.winner;
		else if (currentRound == TourProgress.Round.F(drawStatus.totalRounds))
			nroPoints = this.tour.points.winner;

		// roundIntro may be absent from the prefab. When present, the #points and #sets
		// placeholders in this round's template are filled in.
		if (this.roundIntro)
			this.roundIntro.text = TourProgress.roundIntro(this.currentRound, drawStatus.totalRounds).
				                            Replace("#points",nroPoints.ToString()).
			                                Replace("#sets",this.tour.numberOfSets.ToString());

		drawScroller = new CenteredList(this.scrollerGameObject);

		// Order matters here. enableButtons subscribes all four handlers, then disableNavigation
		// removes the round arrows again, so only save and play respond until
		// scrollToPlayerPosition has finished.
		this.setMenuData();			
		this.enableButtons();			
		this.disableNavigation();
	}
	
	private void setMenuData()
	{
		// A null or empty round returns early, leaving the title and scroller showing what they
		// held before.
		var nodes = this.drawStatus.rounds[this.currentRound];
		
		if (nodes == null || nodes.Count == 0)
			return;
		
		var dataItem = new List<DrawPanelItemData>(nodes.Count / 2);
		
		this.roundName.text = TourProgress.roundTitle(this.currentRound, drawStatus.totalRounds);
		
		var index = 0;
		var itemData = null as DrawPanelItemData;
		var endCondition = 0;
		
		// Round 1, Round 2, Round 3, Quarter finals
		if (this.currentRound >= TourProgress.Round.R1(drawStatus.totalRounds) &&
		    this.currentRound <= TourProgress.Round.QF(drawStatus.totalRounds))
		{
			// From R1 to QF the entries are split into halves: a player in the upper half sees
			// entries 0 to Count/2, otherwise Count/2 to Count. For example, with 32 entries in
			// the lower half, items start at 16, 20, 24 and 28, giving four items.
			endCondition = 0;
			var endCondition2 = 0;
			if (this.drawStatus.isPlayerInUpperHalf)
			{
				endCondition = 0;
				endCondition2 = nodes.Count / 2;
			}else
			{
				endCondition = nodes.Count / 2;
				endCondition2 = nodes.Count;
			}
				
			
			// The quarter final is one item of exactly eight entries with the player's half listed
			// first. The upper half passes entries 0 to 7 in order; the lower half passes 4 to 7,
			// then 0 to 3.
			if (this.currentRound == TourProgress.Round.QF(drawStatus.totalRounds))
			{
				if(this.drawStatus.isPlayerInUpperHalf)
					itemData = new DrawPanelItemData(nodes[index+ 0], 
			                                 nodes[index+ 1], 
			                                 nodes[index+ 2], 
			                                 nodes[index+ 3], 
			                                 nodes[index+ 4], 
			                                 nodes[index+ 5], 
			                                 nodes[index+ 6], 
			                                 nodes[index+ 7], 
			                                 drawStatus.totalRounds);
				else
					itemData = new DrawPanelItemData(nodes[index+ 4], 
			                                 nodes[index+ 5], 
			                                 nodes[index+ 6], 
			                                 nodes[index+ 7], 
			                                 nodes[index+ 0], 
			                                 nodes[index+ 1], 
			                                 nodes[index+ 2],
			                                 nodes[index+ 3],
			                                 drawStatus.totalRounds);				
				
				itemData.currentRound = currentRound;
									                         
				dataItem.Add(itemData);
				index = endCondition; 
				
				// index was just set to endCondition, so the position computed here is 0, the
				// single item.
				if (nodes[index + 0].player.isYou ||
				    nodes[index + 1].player.isYou ||
				    nodes[index + 2].player.isYou ||
				    nodes[index + 3].player.isYou)
					this.playerPosition = (index - endCondition) / 4;
				
			}else
			{
				index = endCondition;
				for(; index < endCondition2; index += 4)
				{
					itemData = new DrawPanelItemData(nodes[index + 0], 
			                                 nodes[index + 1], 
			                                 nodes[index + 2], 
			                                 nodes[index + 3], 
			                                 drawStatus.totalRounds);

					itemData.currentRound = currentRound;
					dataItem.Add(itemData);
					
					// The position is the item number within the half. In the 32-entry example, a
					// player at entry 22 matches in the group starting at 20, giving (20-16)/4 =
					// 1.
					if (nodes[index + 0].player.isYou ||
					    nodes[index + 1].player.isYou ||
					    nodes[index + 2].player.isYou ||
					    nodes[index + 3].player.isYou)
						this.playerPosition = (index - endCondition) / 4;
				}
			}
			
		}else if(this.currentRound == TourProgress.Round.SF(drawStatus.totalRounds))
		{
			// The semi final is one item of four entries with the player's pair first. Its boolean
			// arguments differ from the final's only in the last one.
			if (drawStatus.isPlayerInUpperHalf)
				itemData = new DrawPanelItemData(nodes[index + 0], 
		                                 nodes[index + 1], 
		                                 nodes[index + 2], 
		                                 nodes[index + 3], true, drawStatus.totalRounds, false, false);
			else
				itemData = new DrawPanelItemData(nodes[index + 2], 
		                                 nodes[index + 3], 
		                                 nodes[index + 0], 
		                                 nodes[index + 1],true, drawStatus.totalRounds, false, false);

			itemData.currentRound = currentRound;
			dataItem.Add(itemData);
			
				index = endCondition;
				
				if (nodes[index + 0].player.isYou ||
				    nodes[index + 1].player.isYou ||
				    nodes[index + 2].player.isYou ||
				    nodes[index + 3].player.isYou)
					this.playerPosition = (index - endCondition) / 4;
		}
		else // Final
		{
			// The final item is built from the semi final's entries (currentRound-1), again with
			// the player's pair first.
			var roundData = this.drawStatus.rounds[this.currentRound-1];
			var roundDataNodes = this.drawStatus.rounds[this.currentRound];

			index = 0;

			if (drawStatus.isPlayerInUpperHalf)
				itemData = new DrawPanelItemData(roundData[index + 0], 
		                                 roundData[index + 1], 
		                                 roundData[index + 2], 
		                                 roundData[index + 3],
		                                 true, drawStatus.totalRounds, false, true);
			else
				itemData = new DrawPanelItemData(roundData[index + 2], 
		                                 roundData[index + 3], 
		                                 roundData[index + 0], 
		                                 roundData[index + 1],true, drawStatus.totalRounds, false, true);

			itemData.currentRound = currentRound;
			dataItem.Add(itemData);							                         
		}


		// Every load resets the scroller to the first item, so callers that want the player's
		// group scroll again afterwards.
		drawScroller.setData(dataItem.ToArray());
		drawScroller.scrollToIndexInstantly(0);
	}
	
	/// <summary>
	/// Coroutine for the host to start once the panel is shown. It waits 0.2 s, animates to the
	/// player's item, and only then turns on round navigation.
	/// </summary>
	public virtual IEnumerator scrollToPlayerPosition()
	{
		yield return new WaitForSeconds(0.2f);
		yield return StartCoroutine(drawScroller.scrollToIndex(this.playerPosition));
		
		this.enableNavigation();
	}

	private void enableButtons()
	{
		this.saveButton.OnClick += this.onSaveButtonClick;
		this.play.OnClick += this.onPlayButtonClick;
		
		this.nextRound.OnClick += this.onNextRoundClicked;
		this.prevRound.OnClick += this.onPrevRoundClicked;
	}
	
	/// <summary>
	/// Removing a handler that is not subscribed has no effect, so this is harmless while
	/// navigation is already off.
	/// </summary>
	private void disableButtons()
	{
		this.saveButton.OnClick -= this.onSaveButtonClick;
		this.play.OnClick -= this.onPlayButtonClick;

		this.nextRound.OnClick -= this.onNextRoundClicked;
		this.prevRound.OnClick -= this.onPrevRoundClicked;
	}

	/// <summary>
	/// Runs once the first scroll animation ends. Adding again while already subscribed would make
	/// each arrow press run its handler twice.
	/// </summary>
	private void enableNavigation()
	{
		this.nextRound.OnClick += this.onNextRoundClicked;
		this.prevRound.OnClick += this.onPrevRoundClicked;
	}
	
	private void disableNavigation()
	{
		this.nextRound.OnClick -= this.onNextRoundClicked;
		this.prevRound.OnClick -= this.onPrevRoundClicked;
	}


	public virtual void onSaveButtonClick()
	{
		this.saveMatch.dispatch();	
	}
	
	public virtual void onForfeitButtonClick()
	{
		this.forfeitTour.dispatch();
	}

	public virtual void onPlayButtonClick()
	{
		// Unsubscribing first stops save, play and the round arrows from responding once a match
		// is starting.
		this.disableButtons();
		this.startMatch.dispatch();
	}

	public virtual void onNextRoundClicked()
	{
		// Moves forward only as far as the draw's actual current round. It stores the scroller
		// position of the round being left, rebuilds the items, then jumps to the player's item
		// without animation.
		if (this.currentRound + 1 <= this.drawStatus.currentRound)
		{
			this.roundPositions[this.currentRound] = this.drawScroller.currentPosition;
			this.currentRound++;
			this.setMenuData();
			this.drawScroller.scrollToIndexInstantly(this.playerPosition);
		}
	}

	public virtual void onPrevRoundClicked()
	{
		// Moves back only while an earlier round exists and has entries, so a round with no draw
		// data stops further backward steps.
		if (this.currentRound - 1 >= 0 && this.drawStatus.rounds[this.currentRound-1].Count > 0)
		{
			this.roundPositions[this.currentRound] = this.drawScroller.currentPosition;
			this.currentRound--;
			this.setMenuData();
			this.drawScroller.scrollToIndexInstantly(this.playerPosition);
		}
	}
}
