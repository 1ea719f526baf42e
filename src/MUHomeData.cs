/*
 * Holds the home-screen summary read through PRITALIX.JWData: mission and present numbers, a
 * new-info flag and a list of carousel entries. PropertyProcess pairs each key name with a backing
 * field and a fallback value. The nested Carousel class does the same for each entry's id,
 * category, image URL and date range.
 */
using System;

/// <summary>
/// データコンテナ
/// </summary>
public class MUHomeData : PRITALIX.JWData
{
	private int													_mission;
	public int													mission { get { return this._mission; } }

	private int													_present;
	public int													present { get { return this._present; } }

	private PRITALIX.JWDataList<Carousel>								_carousel;
	public PRITALIX.JWDataList<Carousel>								carousel { get { return this._carousel; } }

	private bool												_newInfoFlg;
	public bool													newInfoFlg
	{
		get
		{
			return _newInfoFlg;
		}
	}

	//
	// methods
	//

	protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent)
	{
		proc.Property("mission", ref _mission, 0);
		proc.Property("present", ref _present, 0);
		proc.Property("newInfoFlg",		ref _newInfoFlg,	false);
		// The carousel list is read as nested JWData, with this object passed as its parent.
		proc.DataProperty("carousel", ref this._carousel, this);
	}
	public class Carousel : PRITALIX.JWData
	{
		private int													_carouselId;
		public int													carouselId { get { return this._carouselId; } }

		private string												_category;
		public string												category { get { return this._category; } }

		private string												_imageUrl;
		public string												imageUrl { get { return this._imageUrl; } }

		private DateTime											_startDate;
		public DateTime												startDate { get { return this._startDate; } }

		private DateTime											_endDate;
		public DateTime												endDate { get { return this._endDate; } }

		//
		// methods
		//

		protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent)
		{
			proc.Property("carouselId",			ref this._carouselId,			0);
			proc.Property("category",			ref this._category,				"");
			proc.Property("imageUrl",			ref this._imageUrl,				"");
			// The date fallback new DateTime() equals DateTime.MinValue.
			proc.Property("startDate",			ref this._startDate,			new DateTime());
			proc.Property("endDate",			ref this._endDate,				new DateTime());
		}
	}
}
