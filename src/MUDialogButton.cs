/*
 * A dialog button that applies one of three serialized colour sets (sprite, text colour, outline
 * colour) and dims its label when not interactable. Changing colorType or buttonInteractable
 * reapplies the visuals. buttonActive separately toggles every BoxCollider under the button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MUDialogButton : MULapButton
{
    public enum ColorType
    {
        None,
        Green,
        Red,
        Yellow,
    }

    [SerializeField]
    MULabelResizeFreely _label;
    [SerializeField]
    MUUICircleOutline _labelOutline;

    [SerializeField]
    Image _buttonImage;

    [Serializable]
    struct ColorInfo
    {
        public Sprite baseImage;
        public Color textColor;
        public Color textOutlineColor;
    }

    [SerializeField]
    ColorInfo _greenColorInfo;
    [SerializeField]
    ColorInfo _redColorInfo;
    [SerializeField]
    ColorInfo _yellowColorInfo;
    [SerializeField]
    ColorType _colorType;

    public ColorType colorType
    {
        get
        {
            return _colorType;
        }
        set
        {
            // Assigning the current value does nothing, which is why Start applies the serialized
            // colour once.
            if (_colorType != value)
            {
                _colorType = value;
                UpdateColorType();
            }
        }
    }

    public override bool buttonInteractable
    {
        get
        {
            return base.buttonInteractable;
        }
        set
        {
            base.buttonInteractable = value;
            UpdateButtonInteractable();
        }
    }

    bool _buttonActive = true;

    public bool adjustSizeX
    {
        get
        {
            return _label.adjustLayout.adjustSizeX;
        }
        set
        {
            _label.adjustLayout.adjustSizeX = value;
        }
    }

    public bool adjustSizeY
    {
        get
        {
            return _label.adjustLayout.adjustSizeY;
        }
        set
        {
            _label.adjustLayout.adjustSizeY = value;
        }
    }

    /// <summary>
    /// None and any unlisted value fall through to the green set.
    /// </summary>
    ColorInfo GetColorInfo(ColorType type)
    {
        switch (type)
        {
            case ColorType.Green:
            default:
                return _greenColorInfo;
            case ColorType.Red:
                return _redColorInfo;
            case ColorType.Yellow:
                return _yellowColorInfo;
        }
    }

    void UpdateButtonInteractable()
    {
        // Disabled buttons show the label at half alpha and the outline at 0.3.
        _label.SetAlpha(buttonInteractable ? 1 : 0.5f);
        _labelOutline.effectAlpha = buttonInteractable ? 1 : 0.3f;
    }

    void SetSprites(ColorType value)
    {
    }

    protected override void Start()
    {
        base.Start();
        UpdateColorType();
    }

    void UpdateColorType()
    {
        var info = GetColorInfo(_colorType);
        _buttonImage.sprite = info.baseImage;
        _label.color = info.textColor;
        _labelOutline.effectColor = info.textOutlineColor;
        // Reapplies the interactable dimming after the colours change.
        UpdateButtonInteractable();
    }

    public string text
    {
        get
        {
            return _label.text;
        }
        set
        {
            _label.text = value;
        }
    }

    public bool buttonActive
    {
        get
        {
            return _buttonActive;
        }
        set
        {
            SetButtonActive(value);
        }
    }

    /// <summary>
    /// Acts only on a real change and then sets enabled on all BoxColliders in the children.
    /// </summary>
    void SetButtonActive(bool active)
    {
        if (_buttonActive == active)
        {
            return;
        }
        _buttonActive = active;
        var boxColliders = gameObject.GetComponentsInChildren<BoxCollider>();
        foreach (var c in boxColliders)
        {
            c.enabled = active;
        }
    }
}
