/*
 * Arranges the actor objects under _parent evenly around a circle and lets the user rotate that
 * circle to choose one. Create runs once, assigning appearances, naming each child and indexing
 * the actors by actorId. SetDrawMode toggles the camera, raycasts and extra objects, then Init
 * rebuilds the circle from only the actors whose character is not in the given list and can turn
 * it until a chosen character is in front. Flicks and arrow presses start a coroutine that tweens
 * every actor one slot around the circle, and _isWork drops presses that arrive while a turn is
 * running. The "front" actor is the one with the smallest world z, which the Get methods find by
 * sorting _actors.
 */
using System;
using System.Collections.Generic;
using uTools;
using UnityEngine;

public class MUActorCastSelect : MUBaseCanvas
{
    [SerializeField] private GameObject _parent;
    [SerializeField] private Camera _camera;
    [SerializeField] private GameObject _nameLabelParent;
    [SerializeField] private List<GameObject> _enableList;
    private TextMesh _textMesh;

    private List<MUActorController> _actors;
    private List<Vector3> _posList;
    private Vector3 _originPos = Vector3.zero;
    private Dictionary<MUChara.ID, MUActorController> _actorDic;
    private bool _isWork;
    
    private float _rad;

    void Start()
    {
        // The name label must have a child named "text" with a TextMesh.
        _textMesh = _nameLabelParent.transform.Find("text").GetComponent<TextMesh>();
        SetPos();

    }

    private void SetPos()
    {
        // A zero _originPos means the circle has not been built yet, so Create runs on the first
        // call from either Start or SetDrawMode.
        if (_originPos == Vector3.zero)
        {
            // The local position of child index 1 is the slot that every actor is reset to before
            // being rotated into place, so _parent needs at least two children.
            _originPos = _parent.transform.GetChild(1).localPosition;
            Create();
        }  
    }

    public void SetDrawMode(bool isActive, List<int> singerIdList = null, int centerSingerId = 0)
    {
        SetPos();
        
        _camera.gameObject.SetActive(isActive);
        _group.blocksRaycasts = isActive;
        if (singerIdList == null)
        {
            // With no list, only actors whose appearance.chara is 0 are left out of the circle.
            singerIdList = new List<int>() { 0 };
            
        }
        Init(singerIdList, centerSingerId);
        // The name plate is switched on and its text refreshed for the front actor whatever
        // isActive is.
        ActiveNamePlate(true);
        if (_enableList.Count != 0)
        {
            foreach (GameObject obj in _enableList)
            {
                obj.SetActive(isActive);
            }
        }
    }

    private void ActiveNamePlate(bool active)
    {
        _nameLabelParent.SetActive(active);
        string name = string.Empty;
        // If the character is missing from the map, TryGetValue sets name to null.
        PRIVITRACharacterID.characterID.TryGetValue(GetActor().appearance.chara, out name);
        _textMesh.text = name;
    }

    private void Create()
    {
        // The angle between slots; for example, 5 children give 72 degrees.
        _rad = 360f / _parent.transform.childCount;
        int i = 0;
        _actors = new List<MUActorController>();
        _posList = new List<Vector3>();
        _actorDic = new Dictionary<MUChara.ID, MUActorController>();
        
        foreach (Transform children in _parent.transform)
        {
            // The left flick is wired to OnPushRightArrow (turn +1) and the right flick to
            // OnPushLeftArrow (turn -1).
            children.GetComponent<MUActorCastSelectTouch>().SetFlickAction(OnPushRightArrow, OnPushLeftArrow);
            MUActorController actor = children.GetComponent<MUActorController>();
            _actors.Add(children.GetComponent<MUActorController>());
            // Child i is turned i slots about the vertical axis through _parent.
            children.RotateAround(_parent.transform.position, Vector3.up, i * _rad);
            i++;
            children.LookAt(Vector3.zero);
            _posList.Add(children.transform.localPosition);
            
            MUActorData actorData = MUGameManager.instance.ownUserData.GetActorData(actor.charaId);
            actor.appearances = actorData.GetActorAppearances(MUGameManager.instance.ownUserData.costumes);
            string name;
            PRIVITRACharacterID.characterID.TryGetValue(actor.charaId, out name); 
            children.name = name;
            // Dictionary.Add throws if two children map to the same actorId.
            _actorDic.Add(actorData.actorId, actor);
        }
    }

    private void Init(List<int> unShowIdList, int centerSingerId = 0)
    {
        foreach (Transform children in _parent.transform)
        {
            // Every child is parked at (100,100,100) so actors left out of the new circle are
            // moved away; the included ones are placed again below.
            children.transform.localPosition = Vector3.one * 100;
        }

        _actors = null;
        _actors = new List<MUActorController>();

        foreach (var actorMap in _actorDic)
        {
            // This uses GetComponent on the controller itself, which returns the MUActorController
            // on the same GameObject.
            MUActorController actor = actorMap.Value.GetComponent<MUActorController>();
            MUActorData actorData = MUGameManager.instance.ownUserData.GetActorData(actor.charaId);
            actor.appearances = actorData.GetActorAppearances(MUGameManager.instance.ownUserData.costumes);
            bool isAdd = false;
            foreach (int id in unShowIdList)
            {
                // The comparison uses appearance.chara after the appearances are refreshed above.
                if (id == actor.appearance.chara)
                {
                    isAdd = true;
                }
            }
            if (!isAdd)
            {
                _actors.Add(actor);
            }
        }
        
        
        int i = 0;
        _posList = null;
        _posList = new List<Vector3>();
        // The circle is re-divided among only the included actors, and an empty list gives float
        // division by zero, so the result is infinity rather than an exception.
        _rad = 360f / _actors.Count;
        
        foreach (MUActorController child in _actors)
        {
            // Each included actor restarts from the origin slot and turns i slots; for example, 4
            // actors sit at 0, 90, 180 and 270 degrees.
            child.transform.localPosition = _originPos;
            child.transform.RotateAround(_parent.transform.position, Vector3.up, i * _rad);
            i++;
            child.transform.LookAt(Vector3.zero);
            _posList.Add(child.transform.localPosition);
        }

        // An id of 0 means no actor is turned to the front.
        if (centerSingerId != 0)
        {
            SetCenterSinger(centerSingerId);
        }
    }

    private void SetCenterSinger(int centerSingerId)
    {
        // Each pass shifts the whole circle back one slot and checks again which actor is in
        // front.
        while (GetAppearance().chara != centerSingerId)
        {
            foreach (MUActorController actor in _actors)
            {
                actor.transform.RotateAround(_parent.transform.position,Vector3.up, -_rad * 1);
                Vector3 v1 = actor.transform.localPosition;
                Vector3 dir = actor.transform.localPosition - v1;
                Quaternion rot = Quaternion.LookRotation(dir);
                actor.transform.rotation = rot;
            }

            foreach (MUActorController actor in _actors)
            {
                // Every actor turns back to face the world origin after the shift.
                actor.transform.LookAt(Vector3.zero);
            }

            RefreshDraw();
        }    
    }

    private void RefreshDraw()
    {
        // Sorts by world z truncated to int, ascending, then moves each actor to sibling index 0
        // in turn. For z values -3, 0 and 2, the hierarchy ends up ordered 2, 0, -3, so the
        // nearest actor is the last sibling.
        _actors.Sort((a,b) =>  (int)a.transform.position.z - (int)b.transform.position.z);
        foreach (MUActorController child in _actors)
        {
            child.transform.SetSiblingIndex(0);
        }
    }

    public System.Collections.IEnumerator coOnPushRotate(int dir)
    {
        if (_isWork)
        {
            // A turn already in progress makes this call end at once, so overlapping flicks are
            // ignored.
            yield break;
        }
        ActiveNamePlate(false);
        _isWork = true;
        float duration = 0.4f;

        foreach (MUActorController replyActor in _actors)
        {
            replyActor.moveSpeed = 1f;
            // The actor is turned one slot to read its destination, then turned back so the tween
            // starts from where it stands now.
            replyActor.transform.RotateAround(_parent.transform.position, Vector3.up, _rad * dir);
            Vector3 endPos = replyActor.transform.localPosition;
            replyActor.transform.RotateAround(_parent.transform.position, Vector3.up, -_rad * dir);
            uTweenPosition.Begin(replyActor.gameObject, replyActor.transform.localPosition, endPos, duration);

            //向かう方向
            Vector3 relativePos = replyActor.transform.localPosition - endPos;
            //回転
            Quaternion rotation = Quaternion.LookRotation(relativePos);
            replyActor.transform.rotation = rotation;

        }
        

        RefreshDraw();
      
        // The wait matches the tween duration, so the final facing and sorting happen after the
        // move ends.
        yield return new WaitForSeconds(duration);
        foreach (MUActorController finalActor in _actors)
        {
            finalActor.transform.LookAt(Vector3.zero);
            finalActor.moveSpeed = 0f;
        }
        
        // Sorts again so the hierarchy order matches the new positions.
        RefreshDraw();

        ActiveNamePlate(true);
        _isWork = false;
    }

    public void OnPushRightArrow()
    {
        StartCoroutine(coOnPushRotate(1));
    }

    public void OnPushLeftArrow()
    {
        StartCoroutine(coOnPushRotate(-1));
    }

    public MUActorAppearance GetAppearance()
    {
        // This sorts _actors in place, so calling it also reorders the list that other methods
        // iterate.
        _actors.Sort((a, b) => 
            (int) a.transform.position.z - (int) b.transform.position.z);
        return _actors[0].appearance;
    }

    public MUActorAppearances GetAppearances()
    {
        _actors.Sort((a, b) => 
            (int) a.transform.position.z - (int) b.transform.position.z);
        return _actors[0].appearances;
    }

    public MUActor GetActor()
    {
        _actors.Sort((a, b) => 
            (int) a.transform.position.z - (int) b.transform.position.z);
        return _actors[0].actor;
    }

    public MUActor GetSelectActor(int actorId)
    {
        // Searches every child, including those parked outside the circle, by charaId, and returns
        // null when none matches.
        foreach (Transform children in _parent.transform)
        {
            MUActorController actor = children.GetComponent<MUActorController>();
            if (actor.charaId == actorId)
            {
                return actor.actor;
            }
        }

        return null;
    }
    
}
