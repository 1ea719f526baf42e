/*
 * Accumulates one live's results. Each judged mark, coin and magical box adds to the score and
 * counts, and every change fires onChanged so listeners can redraw. Marks also drive the combo,
 * which a Miss resets and which adds a bonus to later hits.
 */
using System;

/// <summary>
/// ひとつのライブの成績: スコア、コンボ、判定ごとの数、コインと魔法箱の数.
/// </summary>
public class MUACPlayData
{
	/// <summary>判定ごとの点. Miss, Good, Excellent, Perfect の順.</summary>
	public static readonly int[] MarkPoints = { 0, 300, 700, 1000 };
	public const int CoinPoint = 100;
	public const int MagicalBoxPoint = 500;
	/// <summary>コンボ1につき1%、最大50%を加える.</summary>
	public const int MaxComboBonus = 50;

	public event Action<MUNotesHitLevel> onGetMark;
	public event Action<MUACPlayData> onChanged;

	private int _score;
	private int _combo;
	private int _maxCombo;
	private int _coinCount;
	/// <summary>
	/// Indexed by hit level.
	/// </summary>
	private int[] _hitCounts = new int[MUNotesHitLevel.Length];
	/// <summary>
	/// One count per rare level; a level outside 0 to 2 throws.
	/// </summary>
	private int[] _magicalBoxCounts = new int[3];

	public int score { get { return _score; } }
	public int combo { get { return _combo; } }
	public int maxCombo { get { return _maxCombo; } }
	public int coinCount { get { return _coinCount; } }

	public int GetHitCount(int hitLevel)
	{
		return _hitCounts[hitLevel];
	}

	public int GetMagicalBoxCount(int rareLevel)
	{
		return _magicalBoxCounts[rareLevel];
	}

	public void AddMark(MUNotesHitLevel hitLevel)
	{
		// Levels below Lowest are ignored: no count, no combo change and no events.
		if (hitLevel < MUNotesHitLevel.Lowest)
		{
			return;
		}
		_hitCounts[hitLevel]++;
		if (hitLevel > MUNotesHitLevel.Miss)
		{
			_combo++;
			_maxCombo = Math.Max(_maxCombo, _combo);
			// The combo is already incremented, so a first hit gets no bonus. With combo 11, a
			// Perfect scores 1000 * 110 / 100 = 1100, and from combo 51 on the bonus stays at 50%.
			_score += MarkPoints[hitLevel] * (100 + Math.Min(_combo - 1, MaxComboBonus)) / 100;
		}
		else
		{
			_combo = 0;
		}
		if (onGetMark != null)
		{
			onGetMark(hitLevel);
		}
		Changed();
	}

	public void AddCoin()
	{
		_coinCount++;
		_score += CoinPoint;
		Changed();
	}

	public void AddMagicalBox(int rareLevel)
	{
		_magicalBoxCounts[rareLevel]++;
		// Rare level 0 adds 500 and level 2 adds 1500.
		_score += MagicalBoxPoint * (rareLevel + 1);
		Changed();
	}

	void Changed()
	{
		if (onChanged != null)
		{
			onChanged(this);
		}
	}
}
