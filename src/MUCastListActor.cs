/*
 * Shows the cast list's actor preview. ShowActor turns the preview camera on or off, dresses the
 * actor controller from the player's actor data and owned costumes, and records the shown id for
 * currentId.
 */
using UnityEngine;

public class MUCastListActor : MUBaseCanvas
{
    [SerializeField] MUActorController _actorController;

    [SerializeField] Camera _camera;

    int _currentId;
    public int currentId
    {
        get { return _currentId; }
    }

    public void SetCameraActive(bool isActive)
    {
        _camera.gameObject.SetActive(isActive);
    }

    public void SetAppearance(int actorId)
    {
        MUActorData actorData = MUGameManager.instance.ownUserData.GetActorData((MUChara.ID)actorId);
        _actorController.appearances = actorData.GetActorAppearances(MUGameManager.instance.ownUserData.costumes);
    }

    public void ShowActor(bool isShow, int actorId)
    {
        this.SetCameraActive(isShow);
        this.SetAppearance(actorId);
        _currentId = actorId;
    }

    public void SetVoiceEvent(System.Action action)
    {
        // This uses +=, so each call adds one more handler to the touch component's voice event.
        _actorController.GetComponent<MUCastListTouchActor>()._voice += action;
    }
}
