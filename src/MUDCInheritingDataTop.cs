/*
 * Loads the takeover top dialog content from the Dialog/MUDCInheritingDataTop resource with no
 * further setup.
 */
using UnityEngine;

public class MUDCInheritingDataTop : MUDialogContent
{

    public static MUDCInheritingDataTop GetContent()
    {
        return MUDCInheritingDataTop.InstantiateAndGetComponent<MUDCInheritingDataTop>("Dialog/MUDCInheritingDataTop");
    }
}
