/*
 * Lists every EaseType value and shows the selected one's name. Next and previous wrap around the
 * list and tween the cube from (-1,0,0) to (1,0,0) over 0.4 seconds with the chosen ease, and
 * repeat plays the current ease again.
 */
using System;
using System.Collections.Generic;
using uTools;
using UnityEngine;
using UnityEngine.UI;

public class TweenView : MonoBehaviour 
{

    public class Info
    {
        public string easeName;
        public EaseType easeType;

        public Info(EaseType t)
        {
            this.easeType = t;
            // The label is the enum member's name.
            easeName = t.ToString();
        }
    }
    
    
    [SerializeField] private Text _easeName;
    [SerializeField] private GameObject _cube;
    private List<Info> _infoList;
    private int _index;
    private float _duration = 0.4f;

    private void Start()
    {
        _infoList = new List<Info>();
        foreach (EaseType easingFunc in Enum.GetValues(typeof(EaseType)))
        {
            _infoList.Add(new Info(easingFunc));
        }
        // _index starts at 0, so the first ease is shown and the enum must have at least one
        // value.
        _easeName.text = _infoList[_index].easeName;
    }


	private void Update ()
    {
        
    }

    public void OnPushNext()
    {
        _index++;

        // Moving past the last entry wraps to index 0.
        if (_index >= _infoList.Count)
        {
            _index = 0;
        }
        _easeName.text = _infoList[_index].easeName;
        // The ease type is set on the tween returned by Begin.
        uTweenPosition.Begin(_cube, Vector3.left, Vector3.right, _duration).easeType = _infoList[_index].easeType;
    }

    public void OnPushPrev()
    {
        _index--;

        if (_index < 0)
        {
            // Moving back from index 0 wraps to the last entry.
            _index = _infoList.Count - 1;
        }
        _easeName.text = _infoList[_index].easeName;
        uTweenPosition.Begin(_cube, Vector3.left, Vector3.right, _duration).easeType = _infoList[_index].easeType;
    }

    public void OnPushRepeat()
    {
        uTweenPosition.Begin(_cube, Vector3.left, Vector3.right, _duration).easeType =
            _infoList[_index].easeType;
    }
}
