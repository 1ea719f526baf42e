using UnityEngine;

public class UIMoveControllerPointer : MonoBehaviour {
    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update ()
    {
    }

    /// <summary>
    /// ドラッグが終了したら呼ばれる。位置を初期値に戻す
    /// </summary>
    void OnDragEnd()
    {
        transform.localPosition = Vector3.zero;
    }
}
