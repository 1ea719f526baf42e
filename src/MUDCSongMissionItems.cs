/*
 * Draws the mission rows of the song mission dialog. MUDCSongMissionItems fills its fixed slots by
 * index from a mission list. Each MUDCSongMissionItem shows one mission's target and achievement
 * mark and opens its detail on click. Both classes test the same newly achieved condition, so the
 * missions given reveal animations are exactly the ones collected for the rewards dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUDCSongMissionItem : MonoBehaviour
{
	[SerializeField]
	private MUUIButton	 _button   = null;
    [SerializeField]
    private Text		 _target   = null;
    [SerializeField]
    private Image        _achiBase  = null;
    [SerializeField]
	private Image        _achi     = null;
    [SerializeField]
    private GameObject   _prefabAchiEx = null;

    [SerializeField]
    private MUAudioSE _audioSE;
    [SerializeField]
    private AudioClip _seAchi;
    
    private MURepertoireMissionData.MissionData _missionData;

    public void SetData(MURepertoireMissionData.MissionData missionData)
    {
        _missionData = missionData;

        UpdateData();
    }

    void UpdateData()
    {
        if(_missionData != null)
        {
            // Thousands separators with no decimals, e.g. 1234567 shows as 1,234,567.
            _target.text = string.Format("{0:#,0}", _missionData.value);

            // Newly achieved missions start with the mark hidden for the reveal animation; a
            // mission with neither flag keeps the marks as they were.
            if (_missionData.isNewGet)
            {
                _achiBase.gameObject.SetActive(false);
                _achi.gameObject.SetActive(false);
            }
            else if (_missionData.isGet)
            {
                _achiBase.gameObject.SetActive(true);
                _achi.gameObject.SetActive(true);
            }
            _button.onClick.AddListener(OnClick);
        }
        else
        {
            _target.text = "----";
            _achiBase.gameObject.SetActive(false);
            _achi.gameObject.SetActive(false);
            _button.onClick.RemoveListener(OnClick);
        }
    }
    

    void OnClick()
    {
        MUDialogs.AddSongMissionDetail(_missionData);
    }

    /// <summary>
    /// Returns false, adding nothing, unless the mission is newly achieved, so the caller only adds
    /// stagger delay for animated items. A slot with no mission also returns false.
    /// </summary>
    public bool AddNewGetAnimation(List<UUUpdate> list, float delay)
    {
        if (_missionData == null || !_missionData.isNewGet) return false;

        var fx = UUExt.AddChild<ParticleSystem>(this.transform, _prefabAchiEx);

        _achiBase.gameObject.SetActive(true);
        _achi.gameObject.SetActive(true);


        // Active but transparent, so both images start invisible and fade in.
        _achiBase.SetAlpha(0);
        _achi.SetAlpha(0);

        // Random start angles in degrees: sa for the mark's spin and rsa for its position on the
        // spiral.
        float sa = UnityEngine.Random.Range(-180f, 180f);
        float rsa = UnityEngine.Random.Range(-180f, 180f);

        list.Add(UUUpdates.New(new List<UUUpdate>()
        {
            UUAnimation.NewLinear(0.6f, delay
            , (float d) => {
                // Over 0.6 seconds the mark shrinks from 3x to 1x and spirals in from radius 200;
                // at d = 0.5 it is at scale 2 and radius 100.
                _achi.transform.SetLocalScaleXYZ(Mathf.Lerp(3f, 1f, d));
                _achi.transform.SetLocalEulerAngleZ(Mathf.Lerp(sa, -360f, d));

                var r = PRITALIX.MathExt.ToRad(Mathf.Lerp(rsa, 360f, d));
                var dist = Mathf.Lerp(200f, 0f, d);

                _achi.transform.SetLocalPositionXY(dist * Mathf.Cos(r), dist * Mathf.Sin(r));

                _achiBase.SetAlpha(d);
            })
            ,UUAnimation.NewLinear(0.3f, delay
            , (float d) => {
                // The mark's own alpha reaches 1 after 0.3 seconds, while the base fades over the
                // full 0.6.
                _achi.SetAlpha(d);
            })
        }, (b) => {
            _audioSE.PlayOneShot(_seAchi, 1f);
            // The particles created above only start here, in the group's callback.
            if (fx != null) fx.Play();
        }));

        return true;
    }

    public void GetNewGetRewardMissions(List<MURepertoireMissionData.MissionData> list)
    {
        if (_missionData != null && _missionData.isNewGet)
        {
            list.Add(_missionData);
        }
    }
}

public class MUDCSongMissionItems : MonoBehaviour
{
    [SerializeField]
    private Text _highestValue = null;
    [SerializeField]
    private List<MUDCSongMissionItem> _items = null;

    public void SetData(int highest, List<MURepertoireMissionData.MissionData> missionsData)
    {
        _highestValue.text = highest.ToString();

        int index = 0;
        foreach (var item in _items)
        {
            // A null result from UUExt.SafeGet draws the slot as empty.
            item.SetData(UUExt.SafeGet<MURepertoireMissionData.MissionData>(missionsData, index++));
        }
    }

    public void AddNewGetAnimation(List<UUUpdate> list, ref float delay)
    {
        foreach (var item in _items)
        {
            if (item.AddNewGetAnimation(list, delay))
            {
                // Only animated items push the delay, e.g. new missions in slots 1 and 3 start at
                // delay and delay + 0.3, and the ref value carries over to the next row.
                delay += 0.3f;
            }
        }
    }

    public void GetNewGetRewardMissions(List<MURepertoireMissionData.MissionData> list)
    {
        foreach (var item in _items)
        {
            item.GetNewGetRewardMissions(list);
        }
    }
}
