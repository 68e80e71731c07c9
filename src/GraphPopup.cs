/*
 * Draws one or two seasons' tournament results as line graphs, by rank or by points, with buttons
 * to switch mode, open the schedule and request help text. create loads the prefab, the line
 * prefabs and the ranking scene controller, draws the graph and wires the buttons. Switching mode
 * redraws only when the mode actually changes. setUpGraph toggles the axes and buttons for the
 * mode, removes old segments and builds each polyline from one LineRenderer per tournament: the
 * first season goes under greenLine and the second under greyLine. The help button dispatches the
 * string keys for the current mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GraphPopup : MonoBehaviour
{
    public tk2dTextMesh title;
    public bool isRankingGraph;
    public GameObject pointsAxesLabel;
    public GameObject rankAxesLabel;
    public GameObject pointsAxesNumbering;
    public GameObject rankAxesNumbering;
    public GameObject greenLine;
    public GameObject greyLine;
    public GameObject greyLegend;
    public GameObject greenLegend;
    public tk2dUIItem rankButton;
    public tk2dUIItem pointButton;
    public tk2dUIItem scheduleButton;
    public tk2dUIItem helpButton;    
    public Dictionary<int, object> tournamentResults;
    public tk2dTextMesh greyLineLegendText;
    public tk2dTextMesh greenLineLegendText;
    /// <summary>
    /// Dispatches two strings: a title key and a description key.
    /// </summary>
    public Signal2 helpButtonPressed;
    public tk2dUIItem facebookButton;
    public tk2dUIItem twitterButton;
    private GameObject greenLinePrefab;
    private GameObject greyLinePrefab;
    /// <summary>
    /// Graph origin in local space; every polyline starts here, and the coordinate formulas reuse
    /// its x and y.
    /// </summary>
    private Vector3 zeroPoint = new Vector3(-19.5f, -8.9f, 0f);
    private RankingSceneController rankingScene;

    public GraphPopup()
    {
        helpButtonPressed = new Signal2(typeof(string), typeof(string));
    }

    public static GraphPopup create(bool isRankingGraph, Dictionary<int, object> tournamentResults, int currentSeasonId)
    {
        GraphPopup GraphPopup = (GraphPopup)STUtils.createObject("Components/GraphPopup", typeof(GraphPopup));
        GraphPopup.gameObject.name = "GraphPopup";
        GraphPopup.isRankingGraph = isRankingGraph;
        GraphPopup.tournamentResults = tournamentResults;
        // A season id of 0 leaves the title empty.
        GraphPopup.title.text = currentSeasonId != 0 ? currentSeasonId.ToString() : string.Empty;
        // The first season's line uses the "Entity/BlueLine" prefab even though its field and
        // parent are named green.
        GraphPopup.greenLinePrefab = (GameObject)Resources.Load("Entity/BlueLine", typeof(GameObject));
        GraphPopup.greyLinePrefab = (GameObject)Resources.Load("Entity/GreyLine", typeof(GameObject));
        GraphPopup.rankingScene = GameObject.Find("RankingSceneController").GetComponent<RankingSceneController>();
        GraphPopup.setUpGraph();
        // The buttons are wired only here, so an instance built without create has no handlers.
        GraphPopup.rankButton.OnClick += GraphPopup.onRankGraphSelected;
        GraphPopup.pointButton.OnClick += GraphPopup.onPointsGraphSelected;
        GraphPopup.scheduleButton.OnClick += GraphPopup.onScheduleButtonPressed;
        GraphPopup.helpButton.OnClick += GraphPopup.onHelpButtonPressed;
        return GraphPopup;
    }

    private void onRankGraphSelected()
    {
        if (isRankingGraph == true)
            return;        
        isRankingGraph = true;
        setUpGraph();
    }

    private void onPointsGraphSelected()
    {
        if (isRankingGraph == false)
            return;
        isRankingGraph = false;
        setUpGraph();
    }

    private void onHelpButtonPressed()
    {
        // Points mode sends the points help keys, and rank mode sends the rank keys.
        helpButtonPressed.dispatch(!isRankingGraph ? "pointsGraphHelpTitle" : "ranksGraphHelpTitle", !isRankingGraph ? "pointsGraphHelpDescription" : "ranksGraphHelpDescription");
    }

    private void onScheduleButtonPressed()
    {
        App.Instance().pushView("TourScheduleMenu");
    }

    private void setUpGraph()
    {
        pointsAxesLabel.SetActive(!isRankingGraph);
        rankAxesLabel.SetActive(isRankingGraph);
        pointsAxesNumbering.SetActive(!isRankingGraph);
        rankAxesNumbering.SetActive(isRankingGraph);
        // Only the button for the other mode is shown, so the visible button always switches away
        // from the current one.
        rankButton.gameObject.SetActive(!isRankingGraph);
        pointButton.gameObject.SetActive(isRankingGraph);

        // With no results at all, the green legend is hidden and no lines are drawn or removed.
        if (tournamentResults == null || tournamentResults.Count == 0)
            greenLegend.SetActive(false);
        else
        {
            int rank = 63;
            int tournamentId = 0;

            // Key 0 holds the first season and key 1 the second. Both keys must exist because the
            // Dictionary indexer throws for a missing key, though either list may be null.
            List<TournamentResult> tournamentResult1 = (List<TournamentResult>)tournamentResults[0];
            List<TournamentResult> tournamentResult2 = (List<TournamentResult>)tournamentResults[1];

            // Without first-season results nothing is drawn, even if second-season results exist.
            if (tournamentResult1 == null || tournamentResult1.Count == 0)
                greenLegend.SetActive(false);
            else
            {
                greenLegend.SetActive(true);
                greenLineLegendText.text = tournamentResult1[0].seasonId.ToString();
                // Old segments are removed before new ones are added; Unity destroys them at the
                // end of the frame.
                deleteChildGameObjects(greenLine);
                if (tournamentResult2 != null && tournamentResult2.Count > 0)
                {
                    greyLegend.SetActive(true);
                    greyLineLegendText.text = tournamentResult2[0].seasonId.ToString();
                    deleteChildGameObjects(greyLine);
                }
                else
                    greyLegend.SetActive(false);

                int i;
                GameObject greyLineObject = null;
                Vector3 start = zeroPoint;
                Vector3 end = Vector3.zero;
                LineRenderer currentLine = null;

                if (isRankingGraph)
                {
                    for (i = 0; i < tournamentResult1.Count; i++)
                    {
                        tournamentId = tournamentResult1[i].tournamentId;
                        rank = tournamentResult1[i].rank;
                        // Rank 64 sits on the origin's y, and each better rank lifts the point by
                        // 0.28, while x moves 1.4 per tournament id; so rank 1 at tournament 5
                        // ends at (-12.5, 8.74).
                        end = new Vector3(-19.5f + (tournamentId * 1.4f), -8.9f + ((64 - rank) * 0.28f), -1f);
                        greyLineObject = (GameObject)Instantiate(greenLinePrefab);
                        greyLineObject.transform.parent = greenLine.transform;

                        currentLine = greyLineObject.GetComponent<LineRenderer>();
                        currentLine.SetVertexCount(2);
                        currentLine.SetPosition(0, start);
                        currentLine.SetPosition(1, end);

                        // Each segment starts where the previous one ended, so the separate
                        // LineRenderers form one continuous line from the origin.
                        start = end;
                    }

                    if (tournamentResult2 != null)
                    {
                        greyLine.gameObject.SetActive(true);
                        // In rank mode the grey container is activated again before the second
                        // season is drawn.
                        start = zeroPoint;

                        for (i = 0; i < tournamentResult2.Count; i++)
                        {
                            tournamentId = tournamentResult2[i].tournamentId;
                            rank = tournamentResult2[i].rank;

                            // Second-season segments use z 0 instead of -1, which places them at a
                            // different depth from the first season's.
                            end = new Vector3(-19.5f + (tournamentId * 1.4f), -8.9f + ((64 - rank) * 0.28f), 0.0f);
                            greyLineObject = (GameObject)Instantiate(greyLinePrefab);
                            greyLineObject.transform.parent = greyLine.transform;

                            currentLine = greyLineObject.GetComponent<LineRenderer>();
                            currentLine.SetVertexCount(2);
                            currentLine.SetPosition(0, start);
                            currentLine.SetPosition(1, end);

                            start = end;
                        }
                    }
                }
                else
                {
                    start = zeroPoint;
                    for (i = 0; i < tournamentResult1.Count; i++)
                    {
                        tournamentId = tournamentResult1[i].tournamentId;
                        // The rank variable is reused here to hold points.
                        rank = tournamentResult1[i].points;
                        // Points above 2000 are drawn at 2000.
                        if (rank > 2000)
                        {
                            rank = 2000;
                        }
                        // Each 40 points raise the point by 0.3542, so 1000 points land at y
                        // -0.045 and the 2000 cap at 8.81.
                        end = new Vector3(-19.5f + (tournamentId * 1.4f), -8.9f + ((rank / 40f) * 0.3542f), -1.0f);
                        greyLineObject = (GameObject)Instantiate(greenLinePrefab);
                        greyLineObject.transform.parent = greenLine.transform;

                        currentLine = greyLineObject.GetComponent<LineRenderer>();
                        currentLine.SetVertexCount(2);
                        currentLine.SetPosition(0, start);
                        currentLine.SetPosition(1, end);

                        start = end;
                    }

                    if (tournamentResult2 != null)
                    {
                        // start goes back to the origin so the second line does not continue from
                        // the first line's last point.
                        start = zeroPoint;

                        for (i = 0; i < tournamentResult2.Count; i++)
                        {
                            tournamentId = tournamentResult2[i].tournamentId;
                            rank = tournamentResult2[i].points;
                            if (rank > 2000)
                            {
                                rank = 2000;
                            }
                            end = new Vector3(-19.5f + (tournamentId * 1.4f), -8.9f + ((rank / 40f) * 0.3542f), 0.0f);

                            greyLineObject = (GameObject)Instantiate(greyLinePrefab);
                            greyLineObject.transform.parent = greyLine.transform;

                            currentLine = greyLineObject.GetComponent<LineRenderer>();
                            currentLine.SetVertexCount(2);
                            currentLine.SetPosition(0, start);
                            currentLine.SetPosition(1, end);

                            start = end;
                        }
                    }
                }
            }
        }
    }

    void deleteChildGameObjects(GameObject parentObject)
    {
        // Finds every LineRenderer beneath the parent and destroys the object that holds each one.
        LineRenderer[] childLines = parentObject.GetComponentsInChildren<LineRenderer>();
        for (int i = 0; i < childLines.Length; i++)
            Destroy(childLines[i].gameObject);
    }

    public virtual void Awake()
    {
        prepare();
    }

    public virtual void prepare()
    {
    }

    public virtual void show()
    {
        gameObject.SetActive(true);
    }

    public virtual void hide()
    {
        gameObject.SetActive(false);
    }

    private int getMaxTournamentId(List<TournamentResult> tournamentResults)
    {
        int maxId = tournamentResults[0].tournamentId;
        for (int i = 1; i < tournamentResults.Count; i++)
        {
            if (maxId < tournamentResults[i].tournamentId)
                maxId = tournamentResults[i].tournamentId;
        }
        return maxId;
    }
}
