/*
 * Hosts the settings screen. It loads one background texture and forwards OK and cancel to the
 * MUDCConfig content. Either action then returns to the previous scene, or to Home when there is
 * none. It also opens the rhythm timing scene, passing the content position there; that scene
 * hands it back as scene data on return.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using UnityEngine.UI;

using static UUResources;

public class MUConfigScene : MUScene
{
    [SerializeField]
    private MUDCConfig _dcConfig;
    [SerializeField]
    private GameObject _dialogRoot;

    [SerializeField]
    private RawImage _background;

    protected override GameObject GetDialogRoot()
    {
        return _dialogRoot;
    }

    public override void SetupScene(System.Object data, Action<float> progress, Action completion)
    {
        if (data != null)
        {
            // Data arrives as a boxed float, for example the position the rhythm timing scene
            // hands back when it returns.
            _dcConfig.contentPosition = (float)data;
        }
        // Unlike the rhythm timing scene, completion and progress are called here without null
        // checks.
        RequestGroup.LoadGroup(new List<IRequest>()
        {
            new Request<Texture>(Path.Combine("bg2d", "bgi_0090"),
                (result) => { _background.texture = result.asset; }),
        }.ToArray(), (result) => { completion(); }, (pv) => { progress(pv); });
    }

    public void OnOk()
    {
        _dcConfig.OnOk();
        MUDialogs.Show("設定", "設定完了しました",
            () =>
            {
                // GoBackToPrevScene returning false means there is no scene to return to, so Home
                // is loaded instead.
                if (MUGameManager.instance.GoBackToPrevScene() == false)
                {
                    MUGameManager.instance.ChangeScene(MUSceneID.Home, null, MUSceneTransitionType.QuickStar);
                }
            });
    }

    public void OnCancel()
    {
        _dcConfig.OnCancel();
        if (MUGameManager.instance.GoBackToPrevScene() == false)
        {
            MUGameManager.instance.ChangeScene(MUSceneID.Home, null, MUSceneTransitionType.QuickStar);
        }
    }

    public void OnRhythmTiming()
    {
        // The current position travels to the timing scene, which passes it back in its GoBack.
        MUGame.ChangeScene(MUSceneID.ConfigRhythmTiming, _dcConfig.contentPosition);
    }

    public void OnControllerSettings()
    {
        MUDCEditACController.Show();
    }
}
