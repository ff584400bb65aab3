using UnityEngine;
using System.Collections;

/// <summary>
/// Shows an image whose address is stored in column 2, row 1 of the texture sheet.
/// </summary>
public class GetTexture : MonoBehaviour {

    public GUITexture nettex;

    public GoSheets sheets;

    void Start () {

        sheets.GetCell("https://docs.google.com/spreadsheets/u/0/d/EXAMPLE_TEXTURE_SHEET_ID/export?format=tsv&id=EXAMPLE_TEXTURE_SHEET_ID&gid=0",2,1,GetTex);
    }

    void GetTex(string url = "", int column = 0, int row = 0, string value = "") {

        // The cell value is used directly as the download address.
        StartCoroutine(LoadTexture(value));
    }

    IEnumerator LoadTexture(string value) {

        WWW www = new WWW(value);

        // The texture is assigned only after a download that succeeds; a failed one prints the error.
        yield return www;
        if(www.error != null) {
            print (www.error);
            yield break;
        }
        nettex.guiTexture.texture = www.texture;
    }
}
