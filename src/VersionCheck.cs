/*
 * Fetches one spreadsheet cell and tells the player whether it matches the local version string.
 */
using UnityEngine;

public class VersionCheck : MonoBehaviour {

    public string version;
    public GUIText status;

    public GoSheets sheets;

	// Use this for initialization
	void Start () {

        sheets.GetCell("https://docs.google.com/spreadsheets/u/0/d/EXAMPLE_VERSION_SHEET_ID/export?format=tsv&id=EXAMPLE_VERSION_SHEET_ID&gid=0",1,2,OnCheck);
	}

    void OnCheck(string url = "", int column = 0, int row = 0, string value = "") {
        // This is an exact string compare, so "1.0" and "1.0 " count as different and show the
        // update message.
        if(value == version) {
            status.text = "Your game is up to date!";
        }
        else {
            status.text = "Please, update your game :(";
        }
    }
}
