/*
 * Element kinds for stage data, plus the contracts that turn ElementData into runtime objects. A
 * creator turns one ElementData into an IElementRuntimeData. That object receives an
 * ElementManager and data through SetData, and builds a MUACStageElement for a SectionController
 * under a parent Transform.
 */
using System;
using UnityEngine;
using Weltavan.ActionPart.Stage;

namespace Weltavan
{
namespace ActionPart
{
namespace Stage
{
	/// <summary>
	/// Explicit values run from 0 to 0x11 with no gaps; from Hold at 6 onward they are written in
	/// hex, and BalanceBall is 17.
	/// </summary>
	public enum ElementType {
		None = 0,

		/// <summary>リズムアクション</summary>
		Rhythm = 1,

		/// <summary>アクション</summary>
		Action = 2,

		/// <summary>エアアクション</summary>
		Jump = 3,

		/// <summary>アクションが含まれるリリースアクション(リズムタイマー用)</summary>
		ActionRelease = 4,

		/// <summary>リズムが含まれるリリースアクション(オートスクロール用)</summary>
		RhythmRelease = 5,

		/// <summary>タップアンドホールド</summary>
		Hold = 0x06,

		/// <summary>オベーション</summary>
		Ovation = 0x07,

		/// <summary>魔法のBox</summary>
		MagicalBox = 0x08,

		Floor = 0x09,

		FloorBlock = 0x0a,

		Slope = 0x0b,

		SlopeBlock = 0x0c,

		Swing = 0x0d,
		Trampoline = 0x0e,
		Rope = 0x0f,
		FireRing = 0x10,
		BalanceBall = 0x11,
	}

	/// <summary>
	/// 魔法のボックスの珍しさ
	/// </summary>
	public enum MagicalBoxRareLevel
	{
		/// <summary>銅(R)</summary>
		Bronze,

		/// <summary>銀(SR)</summary>
		Silver,

		/// <summary>金(SSR/HR)</summary>
		Gold,
	}

	public enum StepActionType {
		None,
		Jump,
	}

	/// <summary>
	/// The implementation decides which IElementRuntimeData type a given ElementData produces.
	/// </summary>
	public interface IElementRuntimeDataCreator {
		IElementRuntimeData CreateRuntimeData( ElementData data );
	}

	/// <summary>
	/// エレメントの実行時データのインターフェース
	/// </summary>
	public interface IElementRuntimeData {
		MUACStageElement CreateStageElement( SectionController sectionController, Transform parent, MUBounds1 bounds, float y );
		void SetData( ElementManager elementManager, ElementData data );
	}
}
}
}
