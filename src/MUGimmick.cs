/*
 * Gimmick kinds nested in a static class; they have the same names and order as ElementType 0x0d
 * to 0x11, but are numbered 0 to 4.
 */
using System;

// ギミックの定義
public static class MUGimmick
{
	public enum Type
	{
		Swing,
		Trampoline,
		Rope,
		FireRing,
		BalanceBall,
	}
}
