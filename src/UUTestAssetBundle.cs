/*
 * Queues one hundred AudioClip requests and loads them as one group from a debug folder under the
 * API base path. Each request's path or error code is appended to a label, and group progress is
 * shown with three decimals. Every asset in the group result is logged when the load finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using static UUResources;

public class UUTestAssetBundle : MonoBehaviour
{
    // ==========================================================

    [SerializeField]
    private Text _progressText;

    [SerializeField]
    private Text _resultText;

    // ==========================================================
    private void Start()
    {
        var requests = new List<IRequest>();
        for (var i = 1; i <= 100; i++)
        {
            // D4 pads the index to four digits, so i = 7 gives "voice/voi_001_0007".
            requests.Add(new Request<AudioClip>("voice/voi_001_" + string.Format("{0:D4}", i), result =>
            {
                if (result.code == ResultCode.Success)
                {
                    _resultText.text += result.path.ToString() + " ";
                }
                else
                {
                    _resultText.text += result.code.ToString() + ":" + result.path + " ";
                }
            }));
        }

        UUResources.RequestGroup.LoadGroup(requests.ToArray(), MUGameSetting.instance.apiDirection.path + "files/debug/upload/", LoadMode.Both, result =>
        {
            if (result.assets != null)
            {
                foreach (var o in result.assets)
                {
                    Debug.LogFormat("enum {0}", o.ToString());
                }
            }
        }, delegate (float progress)
        {
            _progressText.text = string.Format("{0:F3}", progress);
        });
    }
}
