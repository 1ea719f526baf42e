/*
 * List row that shows a title, a part and a whole number from its Info, read each time the row is
 * refreshed.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class MUTrainingPerformanceListItem : MUUIListItemView {

	[SerializeField]Text _titleText;
	[SerializeField]Text _partText;
	[SerializeField]Text _valueText;

	MUTrainingPerformanceListItemViewInfo data{ get; set;}
	
    public override void UpdateStatus()
    {
        base.UpdateStatus();
		// The as-cast yields null for any other Info type, so this row must be given the nested
		// Info below.
		var data = this.info as MUTrainingPerformanceListItemViewInfo;
		this.data = data;

		this._titleText.text = data.title;
		this._partText.text = data.part;
		this._valueText.text = data.value.ToString();
    }

    /// <summary>
    /// Row data that Unity serializes through its three backing fields; the properties only read
    /// and write them.
    /// </summary>
    [Serializable]
    public class MUTrainingPerformanceListItemViewInfo : MUUIListItemView.Info
    {
        
        [SerializeField]string _title;
        [SerializeField]string _part;
        [SerializeField]int _value;

		public string title
		{
			get
			{
				return this._title;
			}
			set
			{
				this._title = value;
			}
		}

		public string part
		{
			get
			{
				return this._part;
			}
			set
			{
				this._part = value;
			}
		}

		public int value
		{
			get
			{
				return this._value;
			}
			set
			{
				this._value = value;
			}
		}


    }
}
