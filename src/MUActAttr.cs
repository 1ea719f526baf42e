/*
 * Act attribute kinds; Length equals 4, the count of the members before it, None included.
 */
using UnityEngine;
public enum MUActAttr {
		None,
		Red,
		Yellow,
		Green,
		Length,
}
