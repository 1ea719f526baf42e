/*
 * Dialog body prefab that shows one block of reward text; GetContent instantiates it from its
 * resource path.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUMissionRewardDialogContent: MUDialogContent {
    [SerializeField]
    private Text _getItemText;

    public static MUMissionRewardDialogContent GetContent(){
        return UUMonoBehaviour.InstantiateAndGetComponent<MUMissionRewardDialogContent>("Dialog/MUMissionRewardDialogContent");
    }

    public void SetContent(string str){
        _getItemText.text = str;
    }
}
