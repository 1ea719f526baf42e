/*
 * Holds a text asset, story value, title and detail set in the inspector, exposed through
 * read-only properties that nothing here changes at runtime.
 */
using UnityEngine;

public class MUCharacterStoryInfo : MonoBehaviour
{
    [SerializeField]
    private TextAsset _txtAsset;

    [SerializeField]
    private string _storyValue;
	
    [SerializeField]
    private string _title;

    [SerializeField]
    private string _detail;

    public TextAsset txtAsset {
        get {
            return _txtAsset;
        }
    }

    public string storyValue {
        get {
            return _storyValue;
        }
    }
	
    public string title {
        get {
            return _title;
        }
    }
	
    public string detail {
        get {
            return _detail;
        }
    }
}
