/*
 * Shows a costume reward from an event's top rewards in a detail panel. Each public entry gets the
 * reward's "point" or "ranking" feature and looks up the costume record in the cached costume
 * master data by the feature's outfits id. It then pushes the name, stats, attribute icon, star
 * rarity and summary into the serialized ItemDetailWindow, whose setters write straight into UI
 * Text and Image components. Nothing is kept between calls; each call overwrites only the fields
 * it sets.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MUStoryEventTopRewardDetailWindow : MonoBehaviour
{

    /// <summary>
    /// Holds the panel's UI references, assigned in the Inspector; every displayed value passes
    /// through its properties.
    /// </summary>
    [SerializeField] ItemDetailWindow _itemDetailWindow;

    /// <summary>
    /// Sets only the name and rarity from the "point" feature, so the stat, icon and summary fields
    /// keep whatever an earlier call wrote.
    /// </summary>
    public void SetInfo(MUSelectPerformanceJWData.EventRewardData data)
    {
        var masterData = MUCostumeMasterData.cache.AtId(data.GetFeature("point").outfits);
        _itemDetailWindow.itemName = masterData.name;
        SetRarity(masterData.rarity);
    }

    /// <summary>
    /// Stats come from the feature's getters and max level from its outfitsData, while name,
    /// attribute and rarity come from the master record found by the feature's outfits id.
    /// </summary>
    public void SetInfo(MUSelectPerformanceJWData.EventRewardData data, bool isBool)
    {
        var feature = data.GetFeature("point");
        var masterData = MUCostumeMasterData.cache.AtId(feature.outfits);
        _itemDetailWindow.itemName = masterData.name;
        _itemDetailWindow.maxLevel = feature.outfitsData.maxLevel.ToString();
        _itemDetailWindow.rhythm = feature.GetRhythm().ToString();
        _itemDetailWindow.technique = feature.GetTechnique().ToString();
        _itemDetailWindow.physical = feature.GetPhysical().ToString();
        _itemDetailWindow.charisma = feature.GetCharisma().ToString();
        _itemDetailWindow.SetIcon(masterData.starAttr);
        SetRarity(masterData.rarity);
        _itemDetailWindow.text = feature.summary;
    }

    /// <summary>
    /// Same fill as the full SetInfo, but reads the "ranking" feature instead of "point".
    /// </summary>
    public void SetRankingInfo(MUSelectPerformanceJWData.EventRewardData data, bool isBool)
    {
        var feature = data.GetFeature("ranking");
        var masterData = MUCostumeMasterData.cache.AtId(feature.outfits);
        _itemDetailWindow.itemName = masterData.name;
        _itemDetailWindow.maxLevel = feature.outfitsData.maxLevel.ToString();
        _itemDetailWindow.rhythm = feature.GetRhythm().ToString();
        _itemDetailWindow.technique = feature.GetTechnique().ToString();
        _itemDetailWindow.physical = feature.GetPhysical().ToString();
        _itemDetailWindow.charisma = feature.GetCharisma().ToString();
        _itemDetailWindow.SetIcon(masterData.starAttr);
        SetRarity(masterData.rarity);
        _itemDetailWindow.text = feature.summary;
    }

    /// <summary>
    /// Hides every star first so a lower rarity shown after a higher one leaves no stale stars lit.
    /// </summary>
    void SetRarity(int rarity)
    {
        foreach (var star in _itemDetailWindow.starList)
        {
            star.SetActive(false);
        }

        // rarity must not exceed the star count; for example, rarity 3 with five stars shows the
        // first three and leaves the last two hidden, while zero or a negative value shows none.
        for (var i = 0; i < rarity; i++)
        {
            _itemDetailWindow.starList[i].SetActive(true);
        }
    }

    /// <summary>
    /// Serializable so Unity shows these fields inline in the owning component's Inspector.
    /// </summary>
    [Serializable]
    public class ItemDetailWindow
    {
        [SerializeField]
        Image _elementalIcon;
        [SerializeField]
        Text _itemName;
        [SerializeField]
        Text _maxLevel;
        [SerializeField]
        Text _rhythm;
        [SerializeField]
        Text _technique;
        [SerializeField]
        Text _physical;
        [SerializeField]
        Text _charisma;
        [SerializeField]
        Sprite _soraIcon;
        [SerializeField]
        Sprite _hibikiIcon;
        [SerializeField]
        Sprite _mizuIcon;
        [SerializeField]
        List<Image> _starList;
        [SerializeField]
        Text _text;

        public Sprite elementalIcon
        {
            set { _elementalIcon.sprite = value; }
        }


        public string itemName
        {
            set { _itemName.text = value; }

        }

        public string maxLevel
        {
            get { return _maxLevel.text; }
            set { _maxLevel.text = value; }

        }

        public string rhythm
        {
            get { return _rhythm.text; }
            set { _rhythm.text = value; }

        }

        public string technique
        {
            get { return _technique.text; }
            set { _technique.text = value; }

        }

        public string physical
        {
            get { return _physical.text; }
            set { _physical.text = value; }

        }

        public string charisma
        {
            get { return _charisma.text; }
            set { _charisma.text = value; }

        }

        public string text
        {
            get { return _text.text; }
            set { _text.text = value; }

        }


        /// <summary>
        /// Returns the list itself rather than a copy, so the owner toggles the panel's own star
        /// objects.
        /// </summary>
        public List<Image> starList
        {
            get { return _starList; }
        }

        /// <summary>
        /// Picks one of three attribute sprites; any other value leaves the icon showing the sprite
        /// from the previous call.
        /// </summary>
        public void SetIcon(MUStarAttr attr)
        {
            switch (attr)
            {
            case MUStarAttr.Hibiki:
                _elementalIcon.sprite = _hibikiIcon;
                break;
            case MUStarAttr.Sora:
                _elementalIcon.sprite = _soraIcon;
                break;
            case MUStarAttr.Mizu:
                _elementalIcon.sprite = _mizuIcon;
                break;
            }
        }
    }
}
