using UnityEngine;

public class UICutinButton : MonoBehaviour
{
    public  Animator anim;


    // Use this for initialization
    void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Fires the Start trigger only on press, not on release.
    /// </summary>
    void OnPress(bool isPress)
    {
        if (isPress)
        {
            anim.SetTrigger("Start");
        }
    }
}
