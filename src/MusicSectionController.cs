using UnityEngine;

/// <summary>
/// Start and Update are empty, so attaching this changes no behaviour.
/// </summary>
public class MusicSectionController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
