/*
 * Serializable groups of UI references for character screens. Each group is filled in through the
 * Unity inspector and exposed only through read-only properties, so code can write into the Text
 * and Slider components but cannot swap them. The groups cover character status, skills, acts and
 * costumes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PRITALIX;



/// <summary>
/// Name, current and maximum level, an experience slider and four point texts for one character.
/// </summary>
[Serializable]
public class MUUICharacterStatusInfo
{
	[SerializeField]
	private Text _charName;

	[SerializeField]
	private Text _currentLv;

	[SerializeField]
	private Text _maxLv;

	[SerializeField]
	private Slider _expSlider;

	[SerializeField]
	private Text _vocalPoint;

	[SerializeField]
	private Text _dancePoint;

	[SerializeField]
	private Text _visualPoint;

	[SerializeField]
	private Text _luckPoint;

	public Text charName{ get { return _charName; } }

	public Text currentLv{ get { return _currentLv; } }

	public Text maxLv{ get { return _maxLv; } }

	public Slider expSlider{ get { return _expSlider; } }

	public Text vocalPoint{ get { return _vocalPoint; } }

	public Text dancePoint{ get { return _dancePoint; } }

	public Text visualPoint{ get { return _visualPoint; } }

	public Text luckPoint{ get { return _luckPoint; } }
}

/// <summary>
/// Texts for a song skill and an act skill, each with a separate detail text.
/// </summary>
[Serializable]
public class MUUICharacterSkillInfo
{
	[SerializeField]
	private Text _songSkill;

	[SerializeField]
	private Text _songSkillDetail;

	[SerializeField]
	private Text _actSkill;

	[SerializeField]
	private Text _actSkillDetail;

	public Text songSkill{ get { return _songSkill; } }

	public Text songSkillDetail{ get { return _songSkillDetail; } }

	public Text actSkill{ get { return _actSkill; } }

	public Text actSkillDetail{ get { return _actSkillDetail; } }
}

/// <summary>
/// Name and point text for one act.
/// </summary>
[Serializable]
public class MUUIActInfo
{
	[SerializeField]
	private Text _actName;

	[SerializeField]
	private Text _actPoint;

	public Text actName{ get { return _actName; } }

	public Text actPoint{ get { return _actPoint; } }
}

/// <summary>
/// Costume name, level, current experience, four point texts and an experience bar.
/// </summary>
[Serializable]
public class MUUICostumeInfo
{
	[SerializeField]
	private Text _costumeName;

	[SerializeField]
	private Text _level;

	[SerializeField]
	private Text _currentExp;

	[SerializeField]
	private Text _vocalPoint;

	[SerializeField]
	private Text _dancePoint;

	[SerializeField]
	private Text _visualPoint;

	[SerializeField]
	private Text _lucPoint;
	
	[SerializeField]
	private Slider _expBar;

	public Text costumeName{ get { return _costumeName; } }

	public Text level{ get { return _level; } }

	public Text currentExp{ get { return _currentExp; } }

	public Text vocalPoint{ get { return _vocalPoint; } }

	public Text dancePoint{ get { return _dancePoint; } }

	public Text visualPoint{ get { return _visualPoint; } }

	public Text lucPoint{ get { return _lucPoint; } }

	public Slider expBar{ get { return _expBar; } }
}
