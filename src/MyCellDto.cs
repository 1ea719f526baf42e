/*
 * Plain data for one scroll cell: a display name and a sprite, each kept in a private field behind
 * a get/set property.
 */
using UnityEngine;

public class MyCellDto
{
    private string _cellName;
    private Sprite _sp;
    
    public string cellName
    {
        get
        {
            return _cellName;
        }
        set
        {
            _cellName = value;
        }
    }

    public Sprite sp
    {
        get
        {
            return _sp;
        }
        set
        {
            _sp = value;
        }
    }
}
