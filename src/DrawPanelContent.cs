/*
 * Fills a tournament draw panel from a DrawPanelItemData. create picks one of four prefabs by
 * which player nodes are present and records whether the four-player fields apply. setData then
 * stores the data and calls prepareTile, which writes names, scores, colours and blur overlays.
 * Awake caches and disables the box collider, whose height later serves as the panel's length.
 * Player labels get a rank or seed suffix from getPlayerName, and the signed-in player is drawn in
 * green.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DrawPanelContent : ItemRenderer
{
	public tk2dTextMesh player1;
	public tk2dTextMesh player2;
	public tk2dTextMesh player3;
	public tk2dTextMesh player4;
	public GameObject player1BlurImage;
	public GameObject player2BlurImage;
	public GameObject player3BlurImage;
	public GameObject player4BlurImage;
	public tk2dTextMesh rightTreePlayer1;
	public tk2dTextMesh rightTreePlayer2;
	public tk2dTextMesh rightTreePlayer3;
	public tk2dTextMesh rightTreePlayer4;
	public tk2dTextMesh score1;
	public tk2dTextMesh score2;
	public tk2dTextMesh score3;
	public tk2dTextMesh score4;
	public tk2dTextMesh rightTreeScore1;
	public tk2dTextMesh rightTreeScore2;
	public tk2dTextMesh rightTreeScore3;
	public tk2dTextMesh rightTreeScore4;
	public tk2dSprite lines;
	private DrawPanelItemData tileData;
	/// <summary>
	/// Set only by create; prepareTile reads it to decide whether the third and fourth player and
	/// score fields are filled.
	/// </summary>
	private bool fourPlayerPanel;
	private bool twoSided;
	private BoxCollider box;

	/// <summary>
	/// Chooses the prefab by node presence. With player3Node and player4Node both null it is a
	/// two-player panel, two-sided only if right-tree nodes 1 and 2 both exist. Otherwise it is
	/// four-player, two-sided only if all four right-tree nodes exist. For example, player3Node
	/// null but player4Node set falls into the four-player branch.
	/// </summary>
	public static DrawPanelContent create(TileData tileData)
	{
		DrawPanelContent panel = null;
		DrawPanelItemData panelData = tileData as DrawPanelItemData;
		if (panelData.player3Node == null && panelData.player4Node == null)
		{
			if (panelData.rightTreePlayer1Node != null && panelData.rightTreePlayer2Node != null)
			{
				panel = (DrawPanelContent)STUtils.createObject("Components/Draw2Panel2SidedContent", typeof(DrawPanelContent));
			}
			else
			{
				panel = (DrawPanelContent)STUtils.createObject("Components/Draw2PanelContent", typeof(DrawPanelContent));
			}
			panel.fourPlayerPanel = false;
		}
		else
		{
			if (panelData.rightTreePlayer1Node != null && panelData.rightTreePlayer2Node != null && panelData.rightTreePlayer3Node != null && panelData.rightTreePlayer4Node != null)
			{
				panel = (DrawPanelContent)STUtils.createObject("Components/Draw4Panel2SidedContent", typeof(DrawPanelContent));
			}
			else
			{
				panel = (DrawPanelContent)STUtils.createObject("Components/Draw4PanelContent", typeof(DrawPanelContent));
			}
			panel.fourPlayerPanel = true;
		}
		panel.tileData = (DrawPanelItemData)tileData;
		return panel;
	}

	public void Awake()
	{
		box = gameObject.GetComponent<BoxCollider>();
		// Disabled so the collider takes no physics or raycast hits; its size is still read by
		// length.
		box.enabled = false;
	}

	public void prepareTile()
	{
		// Unity's object bool test skips this when no lines sprite is assigned. The sprite is
		// hidden when currentRound equals the value TourProgress.Round.F gives for totalRounds.
		if (lines)
		{
			lines.gameObject.SetActive(!(tileData.currentRound == TourProgress.Round.F(tileData.totalRounds)));
		}
		player1.text = getPlayerName(tileData.player1Node.player);
		player2.text = getPlayerName(tileData.player2Node.player);
		// displayScore governs only scores 1 and 2 here and right-tree scores 1 and 2 below.
		// Scores 3 and 4 and right-tree scores 3 and 4 are always written.
		if (tileData.displayScore)
		{
			score1.text = scoreToDisplayString(tileData.player1Node.score);
		}
		else
		{
			score1.text = string.Empty;
		}
		if (tileData.displayScore)
		{
			score2.text = scoreToDisplayString(tileData.player2Node.score);
		}
		else
		{
			score2.text = string.Empty;
		}
		player1.color = tileData.player1Node.player.isYou ? Color.green : Color.white;
		player2.color = tileData.player2Node.player.isYou ? Color.green : Color.white;
		// The third and fourth nodes are read without null checks, so a four-player panel needs
		// all four nodes set.
		if (fourPlayerPanel)
		{
			player3.text = getPlayerName(tileData.player3Node.player);
			player4.text = getPlayerName(tileData.player4Node.player);
			score3.text = scoreToDisplayString(tileData.player3Node.score);
			score4.text = scoreToDisplayString(tileData.player4Node.score);
			player3.color = tileData.player3Node.player.isYou ? Color.green : Color.white;
			player4.color = tileData.player4Node.player.isYou ? Color.green : Color.white;
		}
		// An overlay is shown for a node that has played and not won. The third and fourth
		// overlays follow right-tree nodes 1 and 2, not player3Node and player4Node.
		if (tileData.isBlurringRequired && player1BlurImage && tileData.player1Node != null)
		{
			player1BlurImage.SetActive(tileData.player1Node.played && !tileData.player1Node.won);
		}
		if (tileData.isBlurringRequired && player2BlurImage && tileData.player2Node != null)
		{
			player2BlurImage.SetActive(tileData.player2Node.played && !tileData.player2Node.won);
		}
		if (tileData.isBlurringRequired && player3BlurImage && tileData.rightTreePlayer1Node != null)
		{
			player3BlurImage.SetActive(tileData.rightTreePlayer1Node.played && !tileData.rightTreePlayer1Node.won);
		}
		if (tileData.isBlurringRequired && player4BlurImage && tileData.rightTreePlayer2Node != null)
		{
			player4BlurImage.SetActive(tileData.rightTreePlayer2Node.played && !tileData.rightTreePlayer2Node.won);
		}
		// Right-tree labels are filled only when their text mesh is assigned, and they are always
		// white, with no green for the user.
		if (rightTreePlayer1)
		{
			rightTreePlayer1.text = getPlayerName(tileData.rightTreePlayer1Node.player);
			if (tileData.displayScore)
			{
				rightTreeScore1.text = scoreToDisplayString(tileData.rightTreePlayer1Node.score);
			}
			else
			{
				rightTreeScore1.text = string.Empty;
			}
			rightTreePlayer1.color = Color.white;
		}
		if (rightTreePlayer2)
		{
			rightTreePlayer2.text = getPlayerName(tileData.rightTreePlayer2Node.player);
			if (tileData.displayScore)
			{
				rightTreeScore2.text = scoreToDisplayString(tileData.rightTreePlayer2Node.score);
			}
			else
			{
				rightTreeScore2.text = string.Empty;
			}
			rightTreePlayer2.color = Color.white;
		}
		if (rightTreePlayer3)
		{
			rightTreePlayer3.text = getPlayerName(tileData.rightTreePlayer3Node.player);
			rightTreeScore3.text = scoreToDisplayString(tileData.rightTreePlayer3Node.score);
			rightTreePlayer3.color = Color.white;
		}
		if (rightTreePlayer4)
		{
			rightTreePlayer4.text = getPlayerName(tileData.rightTreePlayer4Node.player);
			rightTreeScore4.text = scoreToDisplayString(tileData.rightTreePlayer4Node.score);
			rightTreePlayer4.color = Color.white;
		}
	}

	private int getUserRank()
	{
		// Used when no stats list exists; otherwise the first entry's rank is taken.
		int rank = 64;
		List<TournamentResult> stats = App.Instance().storeManager.progressStore.getPlayerCurrentTourStats();
		if (stats != null)
		{
			rank = stats[0].rank;
		}
		return rank;
	}

	private string getPlayerName(SeedConfig player)
	{
		// Example: the user with rank 12 gives "Name (12)", an opponent with seed 3 gives "Name
		// (3)", and seed 0 or below gives just the short name.
		string suffix;
		if (player.isYou)
		{
			suffix = " (" + getUserRank().ToString() + ")";
		}
		else if (player.seed > 0)
		{
			suffix = " (" + player.seed.ToString() + ")";
		}
		else
		{
			suffix = string.Empty;
		}
		return string.Format("{0}{1}", player.player.shortName, suffix);
	}

	private string scoreToDisplayString(TennisScore score)
	{
		return score.ToString();
	}

	public override void setData(TileData data)
	{
		tileData = data as DrawPanelItemData;
		prepareTile();
	}

	public override TileData getData()
	{
		return tileData;
	}

	/// <summary>
	/// Height of the collider cached in Awake, so reading length depends on Awake having run.
	/// </summary>
	public override float length
	{
		get { return box.size.y; }
	}
}
