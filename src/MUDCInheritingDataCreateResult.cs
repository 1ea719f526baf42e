/*
 * Shows an issued takeover code and its password in two labels; GetContent loads the prefab from
 * Dialog/MUDCInheritingDataCreateResult and SetContent writes the values as given.
 */
using Weltavan.ServerApi.SApis.MUServerApisInheritingData;
using UnityEngine;
using UnityEngine.UI;


public class MUDCInheritingDataCreateResult : MUDialogContent
{
    [SerializeField]
    private Text _id;
    [SerializeField]
    private Text _pass;
    

    public static MUDCInheritingDataCreateResult GetContent()
    {
        return MUDCInheritingDataCreateResult.InstantiateAndGetComponent<MUDCInheritingDataCreateResult>("Dialog/MUDCInheritingDataCreateResult");
    }

    /// <summary>
    /// idを渡す
    /// </summary>
    public void SetContent(string id,string pass)
    {
        _id.text = id;
        _pass.text = pass;
       
    }
}
