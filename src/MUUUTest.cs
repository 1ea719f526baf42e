/*
 * Builds four UU update objects: a per-frame action, a timed update, a plain wait and a wait with
 * a callback. It puts them in one list that is handed to both a UUUpdateQueues and a UUUpdates.
 * Only _updates is advanced, each frame, with UUTime.standard.deltaTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MUUUTest : MonoBehaviour
{
    private float val;
    private float val_elapsed;
    private bool is_completion;
    UUUpdateAction _updateAction;
    UUUpdateElapsedTime _updateElapsed;
    UUUpdateWait _updateWait;
    UUUpdateWaitAction _updateWaitAction;
    UUUpdateQueues _updateQueue;
    UUUpdates _updates;
    // Use this for initialization
    void Start()
    {
        List<UUUpdate> p = new List<UUUpdate>();

        _updateAction = UUUpdateAction.New(bt =>
        {
            Debug.Log("updating action");
            val += bt;
            // Returns true until the accumulated time val reaches 5.
            return val < 5f ? true : false;
        }, null);

        _updateElapsed = UUUpdateElapsedTime.New(3f, 0f, bt =>
        {
            val_elapsed += bt;

            // Random.Range with int arguments excludes 10, so this sets the flag on about one call
            // in ten.
            if (UnityEngine.Random.Range(0,10) == 0)
            {
                is_completion = true;
            }
        }, isCompletion =>
            {
                Debug.Log(is_completion);
            }
        );

        _updateWait = UUUpdateWait.New(5f, null);
        _updateWaitAction = UUUpdateWaitAction.New(2f, () => Debug.Log("wait action"));

        p.Add(_updateAction);
        p.Add(_updateElapsed);
        p.Add(_updateWait);
        p.Add(_updateWaitAction);

        // The same list p, and so the same update objects, is also given to _updates below.
        _updateQueue = UUUpdateQueues.New(p, isCompletion =>
        {
            Debug.Log("update queue completion");
        });

        _updates = UUUpdates.New(p, isCompletion =>
        {
            Debug.Log("updates completion");
        });
    }

    // Update is called once per frame
    void Update()
    {
        // _updateQueue is not advanced here.
        _updates.Update(UUTime.standard.deltaTime);
    }
}
