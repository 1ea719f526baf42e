using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity adds an MUMusic component alongside this one and prevents its removal.
/// </summary>
[RequireComponent(typeof(MUMusic))]
public class MusicGUIController : MonoBehaviour
{
    public Rect PlayButton;
    public Rect SectionButton;
    public Rect SectionLeft;
    public Rect SectionRight;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnGUI()
    {
        
    }
}
