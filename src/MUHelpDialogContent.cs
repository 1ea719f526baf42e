/*
 * Empty dialog content type; all behaviour comes from MUDialogContent.
 */
using UnityEngine;
using MiniJSON;

public class MUHelpDialogContent : MUDialogContent {
}
