/*
 * Finds a character's asset name by its numeric key and adds a load request for that character's
 * Spine prefab to the caller's list. Nothing loads here; the request's callback runs when the
 * caller loads the group, and it instantiates the prefab into the image container.
 */
using System;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

public class MUCharacterStoryActor : MUBaseCanvas
{
    
    /// <summary>
    /// Inspector entry pairing a numeric key with the name used to build the prefab path.
    /// </summary>
    [Serializable]
    public class CharaID 
    {
        public int key;
        public string cName;
    }

    private const string ROOT_PATH = "actor2d/";
    
    //表示するキャラクター画像
    [SerializeField]
    private GameObject _Imagecontainer;

    [SerializeField]
    private List<CharaID> _charaIDList; //キャラクターの登録と紐付け

    public void AddResourcesRequests(List<UUResources.IRequest> requests, int key)
    {
        string name = string.Empty;
        // The loop does not stop at the first match, so when several entries share a key, the last
        // one wins.
        foreach(var item in _charaIDList)
        {
            if(item.key == key)
            {
                name = item.cName;
            }
        }
        // An unknown key adds no request, so no actor appears for that character.
        if(name == string.Empty)
            return;
        
        // For an entry named "abc", the path is "actor2d/abc_00100".
        requests.Add(new UUResources.Request<GameObject>
                     (ROOT_PATH + name + "_00100",
                      (UUResources.Result<GameObject> result) => {
                          if (result.code == UUResources.ResultCode.Success) {

                              GameObject go = Instantiate(result.asset, Vector3.zero, Quaternion.identity) as GameObject;
                              var skeletonGraphic = go.GetComponent<SkeletonGraphic>();
                              // Moves the actor down by its skeleton height plus 120. For example,
                              // a height of 800 gives a local y of -920. SetParent with false then
                              // keeps that local position under the container.
                              float height = skeletonGraphic.SkeletonData.height + 120f;
                              go.transform.localPosition = Vector3.up * -height;
                              go.transform.SetParent(_Imagecontainer.transform, false);
                          }
                      }));
    }
}
