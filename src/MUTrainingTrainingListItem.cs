/*
 * Draws one row of the training list in one of two layouts: a training row when the info has
 * detaildata, or a group header otherwise. Training rows show the favor and money needed, each in
 * red when the favor or money stored in the info falls short, and gray out the image if either
 * does.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUTrainingTrainingListItem : MUUIListItemView
{
    public MUTrainingJWData.MUTrainingTrainingListItemViewInfo data
    {
        get
        {
            return this._data;
        }
    }
    [SerializeField]GameObject _inneritemobj;
    [SerializeField]
    GameObject _trainingitemobj;
    [SerializeField]
    GameObject _countObj;

    MUTrainingJWData.MUTrainingTrainingListItemViewInfo _data;
    [SerializeField]
    Image _image;

    
    [SerializeField]
    Text _traininggroupText;

    [SerializeField]
    Text _trainingdescriptionText;

    [SerializeField]
    Text _trainingfavorText;

    [SerializeField]
    Text _trainingneenennuText;

    [SerializeField]
    Text[] _grayouttexts;
    [SerializeField]
    Image[] _grayoutimage;

    [SerializeField]
    Text _trainingcounttext;

    [SerializeField]
    GameObject[] _counts;
    [SerializeField]
    GameObject[] _countson;

    RectTransform rect;

    public override void UpdateStatus()
    {
        base.UpdateStatus();
        // The RectTransform is fetched once and reused; scale is reset to one on every update.
        if (rect == null)
        {
            rect = gameObject.GetComponent<RectTransform>();
        }
        rect.localScale = Vector3.one;
        _data = this.info as MUTrainingJWData.MUTrainingTrainingListItemViewInfo;
        _image.sprite = _data.image;


        // Both layouts are hidden first, so only the chosen one stays shown when a reused row
        // changes type.
        _inneritemobj.SetActive(false);
        _trainingitemobj.SetActive(false);
        if (data.detaildata != null)
        {
            _inneritemobj.SetActive(true);

            if (_data.fav < data.detaildata.restrictedFavor)
            {
                _trainingfavorText.color = Color.red;
            }
            else
            {
                _trainingfavorText.color = Color.black;
            }

            if (_data.enne < data.detaildata.useMoney)
            {
                _trainingneenennuText.color = Color.red;
            }
            else
            {
                _trainingneenennuText.color = Color.black;
            }

            // For example, favor 5 against a need of 10 turns the favor text red and the image
            // gray even when money suffices.
            if(_data.fav < data.detaildata.restrictedFavor || _data.enne < data.detaildata.useMoney)
            {
                _image.color = Color.gray;
            }
            else
            {
                _image.color = Color.white;
            }

            
            _trainingfavorText.text = data.detaildata.restrictedFavor.ToString();
            _trainingneenennuText.text = data.detaildata.useMoney.ToString();
        }
        else
        {

            // Header rows always get a white image.
            _image.color = Color.white;
            _trainingitemobj.SetActive(true);
            // The count display is hidden for groups whose trainingMaxCount is zero or less.
            if (data.data.trainingMaxCount <= 0)
            {
                _countObj.SetActive(false);
            }
            else
            {
                _countObj.SetActive(true);
            }


            
        }




    }
    
    
}
