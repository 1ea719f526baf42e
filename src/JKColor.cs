/*
 * Shared text outline color, given as 0–255 channel values divided by 255.
 */
using UnityEngine;

public class JKColor {

    public static readonly Color textOutlineColor = new Color(70f/255, 43f/255, 12f/255);
}
