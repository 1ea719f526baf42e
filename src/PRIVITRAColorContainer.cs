/*
 * Hands out copies of inspector-assigned materials chosen by color-type name, from a table built
 * in Start; calling GetMaterialColor before Start runs finds no table.
 */
using UnityEngine;
using System.Collections.Generic;

public class PRIVITRAColorContainer : MonoBehaviour {
    [SerializeField]
    private Material _defaultMat;
    [SerializeField]
    private Material _grayMat;
    [SerializeField]
    private Material _sepiaMat;
    [SerializeField]
    private Material _silhouetteMat;
    [SerializeField]
    private Material _alphaMat;

    private Dictionary<string, Material> colorMaterialContainer;

    void Start()
    {
        Init ();
    }

    private void Init() {
        colorMaterialContainer = new Dictionary<string, Material>();

        colorMaterialContainer.Add (string.Empty, null);

        colorMaterialContainer.Add ("default", _defaultMat);
        colorMaterialContainer.Add ("gray", _grayMat);
        colorMaterialContainer.Add ("sepia", _sepiaMat);
        colorMaterialContainer.Add ("silhouette", _silhouetteMat);
        colorMaterialContainer.Add ("alpha", _alphaMat);
    }

    /// <summary>
    /// A null type means default, and any name missing or mapped to null, including the
    /// empty-string entry, gives a copy of _defaultMat; each call returns a new Material, so
    /// callers can change it without affecting the shared asset.
    /// </summary>
    public Material GetMaterialColor(string type){
		if (type == null) {
			type = "default";
		}

        Material mat = null;
        colorMaterialContainer.TryGetValue(type, out mat);
        if (mat == null) {
            return new Material(_defaultMat);
        }

        return new Material(mat);
    }

    public void UpdateColor(GameObject obj) {

    }

}
