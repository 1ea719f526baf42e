/*
 * ScriptableObject asset per SlideType that holds that type's slide pages. It is loaded from
 * "Tutorial/tut_slide_" plus the lowercased type name. Whether a type has been shown is kept as
 * "1" in a persistent file named after the type in the TutorialSlide directory. Callers gather
 * resource requests through AddResourcesRequests or its NotDisplayed variant, then pass the result
 * to Show, which marks the type as shown once the dialog completes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class MUTutorialSlide : ScriptableObject
{
    #region Param
    
    /// <summary>
    /// Member names serve as both history file names and resource names, so renaming a member
    /// forgets its history and changes which asset is loaded.
    /// </summary>
    public enum SlideType
    {
        Home = 0,
        Gacha,
        Cast,
        Training,
        EditCostume,
        Shop,
        Mission,
        Inventory,
        Takeover,
        PresentBox,
        Friend,
        Profile,
        Ranking,
        MakeCostume,
        ListenMusic,
        Story,
    }
    
    const bool EncryptHistory = true;
    const string InfoDirectory = "TutorialSlide";
    
    #endregion
    
    [SerializeField]
    private List<MUTutorialSlideDialog.SlideInfo> _slideInfos;
    
    #region MUTutorialSlide

    /// <summary>
    /// Private and not marked SerializeField, so it is not stored in the asset. LoadTutorialSlide
    /// sets it after loading.
    /// </summary>
    private SlideType _slideType;
    
    /// <summary>
    /// Removes the whole directory, so every type counts as not displayed again.
    /// </summary>
    public static void DeleteHistory()
    {
        PRITALIX.FileUtility.DeletePersistentDirectory(InfoDirectory, true);
    }
    
    /// <summary>
    /// A missing file is treated as "0". Any value that parses to nonzero counts as displayed.
    /// </summary>
    static bool IsDisplayed(SlideType type)
    {
        string value;
        if (!PRITALIX.FileUtility.ReadPersistentString(InfoDirectory, type.ToString(), out value, true)) {
            value = "0";
        }
        return UUExt.SafeParseInt(value) != 0;
    }
    
    /// <summary>
    /// For example, EditCostume loads "Tutorial/tut_slide_editcostume".
    /// </summary>
    static MUTutorialSlide LoadTutorialSlide(SlideType type)
    {
        var slide = Resources.Load<MUTutorialSlide>("Tutorial/tut_slide_" + type.ToString().ToLower());
        slide._slideType = type;
        return slide;
    }
    
    /// <summary>
    /// Returns null for an already shown type. Show treats null as nothing to show and returns
    /// false.
    /// </summary>
    public static MUTutorialSlide AddResourcesRequestsNotDisplayed(SlideType type, List<UUResources.IRequest> requests)
    {
        if (IsDisplayed(type)) {
            return null;
        }
        return AddResourcesRequests(type, requests);
    }
    
    public static MUTutorialSlide AddResourcesRequests(SlideType type, List<UUResources.IRequest> requests)
    {
        var slide = LoadTutorialSlide(type);
        foreach (var slideInfo in slide._slideInfos) {
            slideInfo.AddResourcesRequests(requests);
        }
        return slide;
    }
    
    /// <summary>
    /// The type is recorded as shown only when the dialog's completion callback runs, and the
    /// caller's completion is called after that write.
    /// </summary>
    public static bool Show(MUTutorialSlide slide, Action completion = null, bool only = true)
    {
        if (slide == null) { return false; }
        
        var dialog = MUTutorialSlideDialog.GetContentDialog(false, only);
        dialog.ShowWithButton(slide._slideInfos, null, null, null, null, null, () => {
            PRITALIX.FileUtility.WritePersistentString(InfoDirectory, slide._slideType.ToString(), "1", true, false);
            if (completion != null) { completion(); }
        });

        return true;
    }
    
    #endregion
}
