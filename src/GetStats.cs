/*
 * Fills a name label and three stat labels from one spreadsheet. Four GetCell requests with
 * coordinates (2,1) to (2,4) all go to GetStat, which picks the label from the coordinates it is
 * given.
 */
using UnityEngine;

public class GetStats : MonoBehaviour {

    public GUIText name;
    public GUIText stat1;
    public GUIText stat2;
    public GUIText stat3;

    public GoSheets sheets;

    void Start () {

        sheets.GetCell("https://docs.google.com/spreadsheets/u/0/d/EXAMPLE_STATS_SHEET_ID/export?format=tsv&id=EXAMPLE_STATS_SHEET_ID&gid=0",2,1,GetStat);
        sheets.GetCell("https://docs.google.com/spreadsheets/u/0/d/EXAMPLE_STATS_SHEET_ID/export?format=tsv&id=EXAMPLE_STATS_SHEET_ID&gid=0",2,2,GetStat);
        sheets.GetCell("https://docs.google.com/spreadsheets/u/0/d/EXAMPLE_STATS_SHEET_ID/export?format=tsv&id=EXAMPLE_STATS_SHEET_ID&gid=0",2,3,GetStat);
        sheets.GetCell("https://docs.google.com/spreadsheets/u/0/d/EXAMPLE_STATS_SHEET_ID/export?format=tsv&id=EXAMPLE_STATS_SHEET_ID&gid=0",2,4,GetStat);
    }

    /// <summary>
    /// Each result is matched by its coordinates, not by arrival order, so replies can come back in
    /// any order; a row 3 value of 12 becomes "MGC: 12", and any other pair is ignored.
    /// </summary>
    void GetStat(string url = "", int column = 0, int row = 0, string value = "") {
        if(column == 2 && row == 1) {
            name.text = value;
        }
        else if(column == 2 && row == 2) {
            stat1.text = "ATK: " + value;
        }
        else if(column == 2 && row == 3) {
            stat2.text = "MGC: " + value;
        }
        else if(column == 2 && row == 4) {
            stat3.text = "DEF: " + value;
        }
    }
}
