using UnityEngine;
using System.Collections;

/// <summary>
/// Reads one cell of a sheet exported as tab-separated text. Columns and rows start at 1; a cell that
/// the sheet doesn't have gives "". A failed download prints the error and calls nothing back.
/// </summary>
public class GoSheets : MonoBehaviour {

    public void GetCell (string url, int column, int row, System.Action<string,int,int,string> callback) {
        StartCoroutine(LeerCelda(url,column,row,callback));
    }

    IEnumerator LeerCelda (string url, int column, int row, System.Action<string,int,int,string> callback) {
        WWW www = new WWW(url);
        yield return www;
        if(www.error != null) {
            print (www.error);
            yield break;
        }

        string valor = "";
        string[] filas = www.text.Split('\n');
        if(row >= 1 && row <= filas.Length) {
            string[] celdas = filas[row - 1].TrimEnd('\r').Split('\t');
            if(column >= 1 && column <= celdas.Length) {
                valor = celdas[column - 1];
            }
        }
        callback(url,column,row,valor);
    }
}
