/*
 * Packs an actor's look into one decimal number: the digits from 10^9 up give the actor, then
 * three digits of costume group, three of costume, one switch-costume digit and two colour digits.
 * MUActorAppearance wraps the packed value and compares by it alone. Elements splits it into
 * fields and Get rebuilds it. Implicit conversions join ulong, MUActorAppearance and Elements, so
 * callers can decode a value, edit one field and re-encode it. AppearanceSet pairs a main ID with
 * a switched-costume ID, and SeparateType names the switch-costume codes.
 */
using UnityEngine;
using PRITALIX;
using System;

// ---------------------------------------------------------------------------
//! アクターの外見ID
// ---------------------------------------------------------------------------
[Serializable]
public struct MUActorAppearance
{
	//! アクターID位置の桁数
	private const ulong CharaDigits = 1000000000;

	//! 衣装グループID位置の桁数
	private const ulong CostumeGroupDigits = 1000000;

	//! 衣装ID位置の桁数
	private const ulong CostumeDigits = 1000;

	//! 切り替え衣装用の桁数
	private const ulong CostumeSeparateDigits = 100;

	//! ID
	public ulong id;

	//! 外見ID
	public MUActorAppearance( ulong id_ )
	{
		id = id_;
	}


	/// <summary>
	/// Hashes the packed id, so it agrees with Equals and ==.
	/// </summary>
	public override int GetHashCode() { return id.GetHashCode(); }


	/// <summary>
	/// Only a boxed MUActorAppearance can match, and only when its packed id is the same.
	/// </summary>
	public override bool Equals( System.Object obj )
	{
		// obj が Nullか型が違うなら等価でない
		if( obj == null || GetType() != obj.GetType()) return false;

		// obj を MUActorAppearance にキャストして値を比較
		MUActorAppearance a = (MUActorAppearance)obj;
		return id == a.id;
	}


	//! アクターID
	public int chara => (int)(id / CharaDigits);

	//! 切り替え衣装用の数字
	public int costumeSeparate => new MUActorAppearance.Elements( id ).costumeSeparate;


	//! 外見IDの文字列化
	public override string ToString() { return string.Format( "{0:D8}", id ); }


	//! 外見IDの配列完全一致比較
	static public bool DeepEqual( MUActorAppearance[] a, MUActorAppearance[] b )
	{
		// Arrays of different length never match.
		if( a.Length != b.Length ) return false;

		// Walks from the last element down and stops at the first pair whose ids differ.
		for( int i = a.Length - 1; i >= 0; --i )
		{
			if( a[ i ] != b[ i ] ) return false;
		}

		return true;
	}


	static public bool operator==( MUActorAppearance a, MUActorAppearance b )
	{
		if( object.ReferenceEquals( a, b ) ) return true;

		if( (object)a == null || (object)b == null ) return false;

		// Two appearances are equal exactly when their packed ids are equal.
		return a.id == b.id;
	}


	/// <summary>
	/// Lets an appearance go wherever a ulong is expected, such as the appearanceId properties of
	/// costume data.
	/// </summary>
	static public implicit operator ulong( MUActorAppearance a )
	{
		return a.id;
	}


	static public implicit operator MUActorAppearance( ulong a )
	{
		return new MUActorAppearance( a );
	}


	/// <summary>
	/// Defined through ==, so it is true exactly when the packed ids differ.
	/// </summary>
	static public bool operator!=( MUActorAppearance a, MUActorAppearance b ) => !( a == b );


	// ---------------------------------------------------------------------------
	//! 要素
	// ---------------------------------------------------------------------------
	public struct Elements
	{
		/// <summary>
		/// After decoding, costumeGroup and costume are 0 to 999, costumeSeparate is 0 to 9 and
		/// costumeColor is 0 to 99. chara holds whatever lies above 10^9.
		/// </summary>
		public int costumeGroup;
		public int costume;
		public int costumeSeparate;
		public int costumeColor;
		public int chara;

		public Elements( ulong id )
		{
			// Example: id 1002003104 gives chara 1, costumeGroup 2, costume 3, costumeSeparate 1
			// and costumeColor 4.
			chara = (int)( id / CharaDigits );
			costumeGroup = GetDigitsNumber( id, CostumeGroupDigits, CharaDigits );
			costume = GetDigitsNumber( id, CostumeDigits, CostumeGroupDigits );
			costumeSeparate = GetDigitsNumber( id, CostumeSeparateDigits, CostumeDigits );
			costumeColor = GetDigitsNumber( id, 1, CostumeSeparateDigits );
		}


		//! 特定の桁の数を取得
		private static int GetDigitsNumber( ulong value, ulong low, ulong high )
		{
			// Drops everything at or above high, then divides by low. For 1002003104 with low 100
			// and high 1000, this gives 104 / 100 = 1.
			return (int)( ( value - ( ( value / high ) * high ) ) / low );
		}


		/// <summary>
		/// Each field is scaled back to its place and summed. A field set past its range carries
		/// into the next one up, so costumeColor 150 adds 1 to the switch-costume digit.
		/// </summary>
		public ulong Get()
		{
			return	( (ulong)chara * CharaDigits ) +
					( (ulong)costumeGroup * CostumeGroupDigits ) +
					( (ulong)costume * CostumeDigits ) +
					( (ulong)costumeSeparate * CostumeSeparateDigits ) +
					(ulong)costumeColor;
		}


		static public implicit operator ulong( Elements a )
		{
			return a.Get();
		}


		static public implicit operator Elements( ulong a )
		{
			return new Elements( a );
		}


		static public implicit operator	MUActorAppearance( Elements a )
		{
			return new MUActorAppearance( (ulong)a );
		}


		/// <summary>
		/// Together with the operator above, this lets code write e = (Elements)appearance, change
		/// a field, then convert back.
		/// </summary>
		static public implicit operator Elements( MUActorAppearance a )
		{
			return new Elements( (ulong)a );
		}
	}


	// ---------------------------------------------------------------------------
	//! 外見ID組み合わせ情報
	// ---------------------------------------------------------------------------
	public struct AppearanceSet
	{
		//! 外見ID
		public ulong id;

		//! 衣装を切り替えた時の外見ID
		public ulong secondaryId;
	}


	// ---------------------------------------------------------------------------
	//! 選択できる異なる衣装の種類
	// ---------------------------------------------------------------------------
	public static class SeparateType
	{
		// ---------------------------------------------------------------------------
		//! トップス・ボトムス
		// ---------------------------------------------------------------------------
		public const int TopsAndBottoms = 1;


		// ---------------------------------------------------------------------------
		//! トップス
		// ---------------------------------------------------------------------------
		public const int Tops = 2;


		// ---------------------------------------------------------------------------
		//! ボトムス
		// ---------------------------------------------------------------------------
		public const int Bottoms = 3;
	}
}
