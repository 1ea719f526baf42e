/*
 * Instantiates the bulk-receive present content prefab from
 * "Dialog/MUPresentBulkReceiveDialogContent" and returns its component.
 */
using UnityEngine;

using PRITALIX;


/// <summary>
/// <para>プレゼント用ダイアログコンテント</para>
/// </summary>
public class MUPresentBulkReceiveDialogContent : MUDialogContent
{



    public static MUPresentBulkReceiveDialogContent GetContent()
    {
        return UUMonoBehaviour.InstantiateAndGetComponent<MUPresentBulkReceiveDialogContent>("Dialog/MUPresentBulkReceiveDialogContent");
    }

 


}
