/*
 * Carries the draw nodes that one draw panel tile shows, in a left tree of up to four nodes and a
 * right tree of up to four. Each constructor fills one layout: two nodes, four, eight, or two on
 * each side. Any node a constructor does not take stays null. No constructor sets currentRound, so
 * it starts at 0.
 */
using System;

[Serializable]
public class DrawPanelItemData : TileData
{
    public DrawNode player1Node;
    public DrawNode player2Node;
    public DrawNode player3Node;
    public DrawNode player4Node;
    public DrawNode rightTreePlayer1Node;
    public DrawNode rightTreePlayer2Node;
    public DrawNode rightTreePlayer3Node;
    public DrawNode rightTreePlayer4Node;
    public int currentRound;
    public int totalRounds;
    /// <summary>
    /// Starts true, and only the last constructor can turn it off.
    /// </summary>
    public bool displayScore = true;
    /// <summary>
    /// Stays false unless the last constructor sets it.
    /// </summary>
    public bool isBlurringRequired;

    /// <summary>
    /// Fills the left tree only, with two nodes, so every right-tree node stays null.
    /// </summary>
    public DrawPanelItemData(DrawNode player1Node, DrawNode player2Node, int totalRounds)
    {
        this.player1Node = player1Node;
        this.player2Node = player2Node;
        this.totalRounds = totalRounds;
    }

    public DrawPanelItemData(DrawNode player1Node, DrawNode player2Node, DrawNode player3Node, DrawNode player4Node,
        int totalRounds)
    {
        this.player1Node = player1Node;
        this.player2Node = player2Node;
        this.player3Node = player3Node;
        this.player4Node = player4Node;
        this.totalRounds = totalRounds;
    }

    public DrawPanelItemData(DrawNode player1Node, DrawNode player2Node, DrawNode player3Node, DrawNode player4Node,
        DrawNode rightTreePlayer1Node, DrawNode rightTreePlayer2Node, DrawNode rightTreePlayer3Node,
        DrawNode rightTreePlayer4Node, int totalRounds)
    {
        this.player1Node = player1Node;
        this.player2Node = player2Node;
        this.player3Node = player3Node;
        this.player4Node = player4Node;
        this.rightTreePlayer1Node = rightTreePlayer1Node;
        this.rightTreePlayer2Node = rightTreePlayer2Node;
        this.rightTreePlayer3Node = rightTreePlayer3Node;
        this.rightTreePlayer4Node = rightTreePlayer4Node;
        this.totalRounds = totalRounds;
    }

    /// <summary>
    /// Fills two nodes on each side, so player3Node, player4Node and the third and fourth
    /// right-tree nodes stay null.
    /// </summary>
    public DrawPanelItemData(DrawNode player1Node, DrawNode player2Node, DrawNode rightTreePlayer1Node,
        DrawNode rightTreePlayer2Node, bool is2Sided, int totalRounds, bool displayScore, bool isBlurringRequired)
    {
        this.player1Node = player1Node;
        this.player2Node = player2Node;
        this.rightTreePlayer1Node = rightTreePlayer1Node;
        this.rightTreePlayer2Node = rightTreePlayer2Node;
        this.totalRounds = totalRounds;
        this.displayScore = displayScore;
        this.isBlurringRequired = isBlurringRequired;
    }
}
