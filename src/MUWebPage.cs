/*
 * Builds a web page URL by appending page/ and the name to the selected API path, so the path
 * needs a trailing slash.
 */
using UnityEngine;
using PRITALIX;

public class MUWebPage {
    public static string GetUrl( string name )
    {
        return MUGameSetting.instance.apiDirection.path + @"page/" + name;
    }
}
