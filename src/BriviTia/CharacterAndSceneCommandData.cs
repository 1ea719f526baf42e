/*
 * Turns lists of "key=value" script entries into settings objects for character lines, shakes,
 * moves, character entries, fades, background changes and BGM commands. Each Create method starts
 * from the constructor defaults, walks the entries in order, splits each one on '=' and switches
 * on the first piece to overwrite one field, so with duplicate keys the later entry wins. Numeric
 * and boolean values go through TryParse, so a bad value keeps the earlier setting instead of
 * throwing. Name lists are split on '&' after PRIVITRAManager.ReplaceAny is called with "&＆" and
 * "&". BackGroundData also looks up a material through the PRIVITRAColorContainer it is given.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BriviTia {
	/// <summary>
	/// Settings for one character line, built from "key=value" entries. Unknown keys are ignored,
	/// and values that fail to parse keep the constructor defaults.
	/// </summary>
	public class CharData {
		public string fakeName;
		public string pos;
		public string face;
		public string color;
		public string costume;
		public string anim;
		/// <summary>
		/// Filled only by a "voice" entry; it stays an empty list, never null, when there is none.
		/// </summary>
		public List<string> voiceList;	
		/// <summary>
		/// Starts as the caller's talkspeed and changes only when a "talkSpeed" value parses as a
		/// float.
		/// </summary>
		public float talkSpeed;
		public bool isShake; 
		public bool isWait; 
		public bool isNext; 
		public bool isDummy;

		/// <summary>
		/// Every string field starts as string.Empty rather than null, so callers can compare
		/// against string.Empty without a null check.
		/// </summary>
		public CharData(float talkspeed){
			fakeName = string.Empty;
			pos = string.Empty;
			face = string.Empty;
			color = string.Empty;
			costume = string.Empty;

			talkSpeed = talkspeed;

			isShake = false; 
			isWait = true; 
			isNext = false; 
			isDummy = false;

			anim = string.Empty;
			voiceList = new List<string> ();
		}

		/// <summary>
		/// Each entry must hold a key and a value. An entry without '=' throws at listD[1] for a
		/// known key, and an entry that is empty or only spaces leaves listD empty, so listD[0]
		/// throws.
		/// </summary>
		public static CharData CreateCharData(List<string> data, float talkspeed){
			CharData ret = new CharData (talkspeed);
			foreach (string d in data) {
				// The entry goes through ReplaceAny with "=＝" and "=" before the split, and only
				// '=' is passed to Split.
				string d2 = PRIVITRAManager.ReplaceAny(d, "=＝", "=");
				List<string> listD = new List<string>();
				// Split keeps empty pieces. For example, "face==smile" gives ["face", "",
				// "smile"], and the empty-piece checks reduce listD to ["face", "smile"], so
				// listD[1] is still the value.
				List<string> temporaryList = new List<string>(d2.Split ('='));
				foreach (string dd in temporaryList) {
					if(dd == string.Empty){
						continue;
					}

					// The copy is needed because the foreach variable dd cannot be assigned.
					string ddd = dd;
					// Trims half-width and full-width spaces around each piece, so " face = smile
					// " gives ["face", "smile"]. Pieces that were only spaces are dropped at the
					// next check.
					while(ddd[ddd.Length - 1].ToString() == " " || ddd[ddd.Length - 1].ToString() == "　"){
						ddd = ddd.Remove(ddd.Length - 1, 1);
						if(ddd.Length == 0){
							break;
						}
					}

					if(ddd.Length == 0){
						continue;
					}
					// At least one non-space character remains here, so this loop cannot run past
					// the start.
					while(ddd[0].ToString() == " " || ddd[0].ToString() == "　"){
						ddd = ddd.Remove(0, 1);
					}
					// listD holds the trimmed, non-empty pieces in order, so [0] is the key and
					// [1] is the value. Any further pieces, such as the "2" in "pos=1=2", are
					// ignored.
					listD.Add (ddd);

				}
				// Keys are case-sensitive here, unlike in BackGroundData.
				switch (listD [0]) {	

				// Keys that match no case leave ret unchanged. Matching is exact, so "FakeName" is
				// ignored.
				case "fakeName":
					ret.fakeName = listD [1];
					break;


				case "pos":
					ret.pos = listD [1];
					break;

				case "face":
					ret.face = listD [1];
					break;

				case "color":
					ret.color = listD [1];
					break;

				case "costume" :
					ret.costume = listD[1];
					break;

				// "voice=v1&v2" gives a voiceList of ["v1", "v2"].
				case "voice":
                    // If voice appears more than once, only the last entry counts.
                    ret.voiceList = ret.CreateVoiceList(listD [1]);
                    break;

				// For example, "talkSpeed=fast" fails to parse, so talkSpeed keeps the
				// constructor's talkspeed. float.TryParse without a culture argument uses the
				// current culture.
				case "talkSpeed":
                    {
                        float tmp;
                        if (float.TryParse(listD[1], out tmp))
                        {
                            ret.talkSpeed = tmp;
                        }
                        break;
                    }
                // bool.TryParse ignores case, so "True" and "false" parse, but "1" or "yes" fail
                // and keep the default.
                case "isShake":
                    {
                        bool tmp;
                        if (bool.TryParse(listD[1], out tmp))
                        {
                            ret.isShake = tmp;
                        }
                        break;
                    }
                case "isWait":
                    {
                        bool tmp;
                        if (bool.TryParse(listD[1], out tmp))
                        {
                            ret.isWait = tmp;
                        }
                        break;
                    }
                case "isNext":
                    {
                        bool tmp;
                        if (bool.TryParse(listD[1], out tmp))
                        {
                            ret.isNext = tmp;
                        }
                        break;
                    }
                case "isDummy":
                    {
                        bool tmp;
                        if (bool.TryParse(listD[1], out tmp))
                        {
                            ret.isDummy = tmp;
                        }
                        break;
                    }
                case "anim":
					ret.anim = listD [1];
					break;
				}
			}

			// Never null. Every field that had no valid entry keeps its constructor default.
			return ret;
		}
		// voice用に分割した後リストに入れて返す関数
		private List<string> CreateVoiceList(string text){
			text = PRIVITRAManager.ReplaceAny (text, "&＆", "&");	
			List<string> ret = new List<string>(text.Split ('&'));
			return ret;
		}


	}

	/// <summary>
	/// Defaults: type "width", power 10, time 1 s, isWait false, isNext true.
	/// </summary>
	public class ShakeData{
		/// <summary>
		/// Filled from the "name" value split on '&amp;'; the list is empty when there is no name
		/// entry.
		/// </summary>
		public List<string> nameList;
		public string type;
		public float power;
		public float time;
		public bool isWait;
		public bool isNext;

		public ShakeData(){
			nameList = new List<string>();
			type = "width";
			power = 10f;
			time = 1f;
			isWait = false;
			isNext = true;
		}

		/// <summary>
		/// Entries are split without filtering empty pieces. An empty entry gives [""], which
		/// matches no case. "power==5" gives ["power", "", "5"], so listD[1] is "" and power stays
		/// 10. A known key with no '=' throws at listD[1].
		/// </summary>
		public static ShakeData CreateShakeData(List<string> data){
			ShakeData ret = new ShakeData ();

			foreach (string d in data) {
				// Removes every half-width space, including spaces inside values, so "name = a b"
				// becomes "ab". Full-width spaces stay.
				string d2 = d.Replace (" ", string.Empty);
				// Only the first two pieces are read, so "time=1=2" uses 1. Keys are
				// case-sensitive.
				List<string> listD = new List<string>(d2.Split ('='));

				switch (listD [0]) {

				case "name":
					// "name=a&b" gives a nameList of ["a", "b"].
					ret.nameList = ret.CreateNameList (listD [1]);
					break;

				case "type":
					ret.type = listD [1];
					break;

				case "power":
                    {
                        float tmp;
                        if (float.TryParse(listD[1], out tmp))
                        {
                            ret.power = tmp;
                        }
                        break;
                    }
                case "time":
                    {
                        float tmp;
                        if (float.TryParse(listD[1], out tmp))
                        {
                            ret.time = tmp;
                        }
                        break;
                    }
                case "isWait":
                    {
                        bool tmp;
                        if (bool.TryParse(listD[1], out tmp))
                        {
                            ret.isWait = tmp;
                        }
                        break;
                    }
                case "isNext":
                    {
                        bool tmp;
                        if (bool.TryParse(listD[1], out tmp))
                        {
                            ret.isNext = tmp;
                        }
                        break;
                    }
                }
			}

			return ret;
		}

		/// <summary>
		/// Same splitting as CharData's voice list, including empty items for "a&amp;&amp;b".
		/// </summary>
		private List<string> CreateNameList(string text){
			text = PRIVITRAManager.ReplaceAny (text, "&＆", "&");	
			List<string> ret = new List<string>(text.Split ('&'));

			return ret;
		}
	}


	/// <summary>
	/// Defaults: time 1 s, isWait and isNext true. Parsing follows the same rules as ShakeData.
	/// </summary>
	public class MoveData{
		/// <summary>
		/// A single name, not a list, so "name=a&amp;b" is stored as the whole string "a&amp;b".
		/// </summary>
		public string name;
		public string pos;
		public float time;
		public bool isWait;
		public bool isNext;

		public MoveData(){
			name = string.Empty;
			pos = string.Empty;
			time = 1f;
			isWait = true;
			isNext = true;
		}

		/// <summary>
		/// A string key with an empty value, such as "pos=", sets pos to "", while a bool or float
		/// key with an empty value keeps its default.
		/// </summary>
		public static MoveData CreateMoveData(List<string> data){
			MoveData ret = new MoveData ();

			foreach (string d in data) {
				string d2 = d.Replace (" ", string.Empty);
				List<string> listD = new List<string>(d2.Split ('='));

				switch (listD [0]) {

				case "name":
					ret.name = listD [1];
					break;
				case "pos":
					ret.pos = listD [1];
					break;
				case "time":
                    {
                        float tmp;
                        if (float.TryParse(listD[1], out tmp))
                        {
                            ret.time = tmp;
                        }
                        break;
                    }
                case "isWait":
                    {
                        bool tmp;
                        if (bool.TryParse(listD[1], out tmp))
                        {
                            ret.isWait = tmp;
                        }
                        break;
                    }
                case "isNext":
                    {
                        bool tmp;
                        if (bool.TryParse(listD[1], out tmp))
                        {
                            ret.isNext = tmp;
                        }
                        break;
                    }
                
                }
			}
			return ret;
		}
	}


	/// <summary>
	/// The script key "name" fills trueName. Unlike CharData, only half-width spaces are removed.
	/// </summary>
	public class InData{
		/// <summary>
		/// Filled only by the "name" key.
		/// </summary>
		public string trueName;
		public string fakeName;
		public string pos;
		public string face;
		public string color;
		public string costume;
		public string anim;
		public bool isWait;
		public bool isNext;

		public InData(){
			trueName = string.Empty;
			fakeName = string.Empty;
			pos = string.Empty;
			face = string.Empty;
			color = string.Empty;
			costume = string.Empty;
			anim = string.Empty;
			isWait = false;
			isNext = true;
		}

		public static InData CreateInData(List<string> data){
			InData ret = new InData ();

			foreach (string d in data) {
				string d2 = d.Replace (" ", string.Empty);
				List<string> listD = new List<string>(d2.Split ('='));

				switch (listD [0]) {

				case "name":
					// A later "name" entry replaces trueName.
					ret.trueName = listD [1];
					break;

				case "fakeName":
					ret.fakeName = listD [1];
					break;

				case "pos":
					ret.pos = listD [1];
					break;

				case "face":
					ret.face = listD [1];
					break;

				case "color":
					ret.color = listD [1];
					break;

				case "costume" :
					ret.costume = listD[1];
					break;

                case "isWait":
                    {
                        bool tmp;
                        if (bool.TryParse(listD[1], out tmp))
                        {
                            ret.isWait = tmp;
                        }
                        break;
                    }
                case "isNext":
                    {
                        bool tmp;
                        if (bool.TryParse(listD[1], out tmp))
                        {
                            ret.isNext = tmp;
                        }
                        break;
                    }
                case "anim":
					ret.anim = listD [1];
					break;
				}
			}

			return ret;
		}
	}
	/// <summary>
	/// Defaults: type "in", time 0.2 s, isWait false, isNext true.
	/// </summary>
	public class FadeData{
		/// <summary>
		/// Filled from the "name" value split on '&amp;'; empty when there is no name entry.
		/// </summary>
		public List<string> nameList;
		public string type;
		public float time;
		public bool isWait;
		public bool isNext;

		public FadeData(){
			nameList = new List<string>();
			type = "in";
			time = 0.2f;
			isWait = false;
			isNext = true;
		}

		/// <summary>
		/// Parsed like ShakeData. A "type" value is stored as given, so "type=" sets type to ""
		/// instead of keeping "in".
		/// </summary>
		public static FadeData CreateFadeData(List<string> data){
			FadeData ret = new FadeData ();

			foreach (string d in data) {
				string d2 = d.Replace (" ", string.Empty);
				List<string> listD = new List<string>(d2.Split ('='));

				switch (listD [0]) {

				case "name":
					ret.nameList = ret.CreateNameList (listD [1]);
					break;

				case "type":
					ret.type = listD [1];
					break;

				case "time":
                    {
                        float tmp;
                        if (float.TryParse(listD[1], out tmp))
                        {
                            ret.time = tmp;
                        }
                        break;
                    }
                case "isWait":
                    {
                        bool tmp;
                        if (bool.TryParse(listD[1], out tmp))
                        {
                            ret.isWait = tmp;
                        }
                        break;
                    }
                case "isNext":
                    {
                        bool tmp;
                        if (bool.TryParse(listD[1], out tmp))
                        {
                            ret.isNext = tmp;
                        }
                        break;
                    }
                }
			}

			return ret;
		}

		/// <summary>
		/// Same splitting as ShakeData.CreateNameList.
		/// </summary>
		private List<string> CreateNameList(string text){
			text = PRIVITRAManager.ReplaceAny (text, "&＆", "&");	
			List<string> ret = new List<string>(text.Split ('&'));

			return ret;
		}
	}

	/// <summary>
	/// Settings for a background change, built from the same kind of "key=value" entries as the
	/// other command classes.
	/// </summary>
	public class BackGroundData{
		/// <summary>
		/// Length is a count of the values, not a fade type.
		/// </summary>
		public enum FADE_TYPE{
			FADE,
			CROSS_FADE,

			Length
		}

		public string bgName;
		public string place;
		public FADE_TYPE type;
		/// <summary>
		/// Stays null unless a "color" entry gets a non-null material from the container.
		/// </summary>
		public Material mat;
		public float fadeSpeed;
		public bool isWait;
		public bool isNext;
		public bool isDeleteChara;

		/// <summary>
		/// The default fade is CROSS_FADE, and isDeleteChara is true unless an entry turns it off.
		/// </summary>
		public BackGroundData(){
			bgName = string.Empty;
			place = string.Empty;
			type = FADE_TYPE.CROSS_FADE;
			mat = null;
			fadeSpeed = 0.2f;
			isWait = true;
			isNext = true;
			isDeleteChara = true;
		}



		/// <summary>
		/// Keys are lowercased, so "fadeSpeed" and "FADESPEED" both match, but values keep their
		/// case. There is no isWait case, so isWait always stays true.
		/// </summary>
		public static BackGroundData CreateBackGroundData(List<string> data, PRIVITRAColorContainer colorContainer){
			BackGroundData ret = new BackGroundData();
			foreach (string d in data) {
				string d2 = d.Replace (" ", string.Empty);
				List<string> listD = new List<string>(d2.Split ('='));
				// Only the key is lowercased. The value in listD[1] keeps its case.
				listD [0] = listD [0].ToLower ();
				switch (listD [0]) {

				case "name":
					ret.bgName = listD [1];
					break;
				case "place":
					ret.place = listD [1];
					break;

				case "type":
					// The value reaches GetFadeType without lowercasing, so "Fade" or "FADE" gives
					// CROSS_FADE.
					ret.type = GetFadeType (listD [1]);
					break;

				case "color":
					Material tempMat;
					// Each color entry gets a new material copy, and a later color entry replaces
					// an earlier one.
					if ((tempMat = colorContainer.GetMaterialColor (listD [1])) != null) {
						// A null result leaves mat as it was, either an earlier material or null.
						ret.mat = tempMat;
					}
					break;

				// The case label is lowercase because the key was lowercased above, so
				// "fadeSpeed=0.5" matches here and sets 0.5.
				case "fadespeed":
                    {
                        float tmp;
                        if (float.TryParse(listD[1], out tmp))
                        {
                            ret.fadeSpeed = tmp;
                        }
                        break;
                    }
                case "isnext":
                    {
                        bool tmp;
                        if (bool.TryParse(listD[1], out tmp))
                        {
                            ret.isNext = tmp;
                        }
                        break;
                    }
                // "isDeleteChara=false" matches here after lowercasing; a value that does not
                // parse leaves it true.
                case "isdeletechara":
                    {
                        bool tmp;
                        if (bool.TryParse(listD[1], out tmp))
                        {
                            ret.isDeleteChara = tmp;
                        }
                        break;
                    }
                }
			}

			return ret;

		}

		/// <summary>
		/// Only "fade" gives FADE. Anything else, including lowercase "crossfade", gives
		/// CROSS_FADE.
		/// </summary>
		private static FADE_TYPE GetFadeType(string type){
			switch (type) {
			case "fade":
				return FADE_TYPE.FADE;
			case "crossFade":
				return FADE_TYPE.CROSS_FADE;
			default:
				break;
			}
			return FADE_TYPE.CROSS_FADE;
		}
	}

	/// <summary>
	/// Defaults: type "play", loop "keep". All values are stored as given with no checks here.
	/// </summary>
	public class BGMData {
		public string bgmName;
		public string type;
		public string loop;

		public BGMData(){
			bgmName = string.Empty;
			type = "play";
			loop = "keep";
		}

		/// <summary>
		/// Every field is a plain string, so nothing is parsed. "type=" sets type to "" instead of
		/// keeping "play", and a known key with no '=' throws at listD[1].
		/// </summary>
		public static BGMData CreateBGMData(List<string> data){
			BGMData ret = new BGMData();
			foreach (string d in data) {
				string d2 = d.Replace (" ", string.Empty);
				List<string> listD = new List<string>(d2.Split ('='));
				switch (listD [0]) {

				case "name":
					ret.bgmName = listD [1];
					break;

				case "type":
					ret.type = listD [1];
					break;

				case "loop":
					ret.loop = listD [1];
					break;
				}
			}

			return ret;

		}
	}
}
