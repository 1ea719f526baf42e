using UnityEngine;

/// <summary>
/// Holds the SecionColors array for the Inspector; Start and Update do nothing.
/// </summary>
public class BGController : MonoBehaviour
{
    public Color[] SecionColors;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
