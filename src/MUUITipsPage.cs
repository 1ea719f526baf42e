/*
 * Declares a pager page type that adds nothing to MUUIPagerPage.
 */
using UnityEngine;

public class MUUITipsPage : MUUIPagerPage
{   
}
