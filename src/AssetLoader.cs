using UnityEngine;

public class AssetLoader : Singletone<AssetLoader> {
    public bool Debug_messages = false;

    // Every caller passes false as the second argument.
    public void mensajes (string mensaje, bool valor) {
        if(Debug_messages) print (mensaje);
    }
}
