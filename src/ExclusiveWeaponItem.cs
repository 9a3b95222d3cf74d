/*
 * Shows one exclusive weapon in a checkable list. Awake maps widgets from the container components
 * by index. DoBindValue sets the icon and frame, the coloured name with an optional forge-level
 * suffix, and the state hints. afterCheck starts or stops a selection effect. weaponState decides
 * both the name colour and which hint object is visible.
 */
using UnityEngine;


public sealed class ExclusiveWeaponItem : CheckedItemBase<ExclusiveWeapon> {
    UILabel _weaponName;

    GameObject _hintQuenching;

    GameObject _hintForging;

    GameObject _hintForgeComplete;

    GameObject _hintNotGet;

    GameObject _hintNotOpen;

    GameObject _weaponFrame;

    GameObject _weaponIcon;

    UISprite _weaponFrameSprite;

    UISprite _weaponIconSprite;

    UI3DFX _selectedFx;

    void Awake() {
        InitUi();
    }

    void InitUi() {
        var labels = GetComponent<UILabelContainer>().labels;
        var pars = GetComponent<GameObjectContainer>().pars;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
        var fx = GetComponent<UI3DFxContainer>().ui3dFx ;

        _weaponName = labels[0];
        // The hint objects come from fixed GameObject slots 2 to 8, and _hintForgeComplete is in
        // the last slot.
        _hintQuenching = pars[2];
        _hintForging = pars[3];
        _hintNotGet = pars[4];
        _hintNotOpen = pars[5];
        _weaponFrame = pars[6];
        _weaponIcon = pars[7];
        _hintForgeComplete = pars[8];
        onDetailClick = onClickWrappers[0];
        _selectedFx = fx[0];

        // The UISprite components are cached here so that binding can set the frame and icon
        // sprites directly.
        _weaponFrameSprite = _weaponFrame.GetComponent<UISprite>();
        _weaponIconSprite = _weaponIcon.GetComponent<UISprite>();
    }

    protected override void DoBindValue(ExclusiveWeapon value) {
        LoadWeaponIconInfo(value);
        LoadWeaponNameInfo(value);
        LoadWeaponStateInfo(value);
    }

    /// <summary>
    /// The effect is started only when it is not already playing, so checking an already checked
    /// cell does not restart it. The layer is set to LayerManager.UI3DFxLayer before each Play.
    /// </summary>
    protected override void afterCheck(bool isChecked) {
        base.afterCheck(isChecked);

        if (isChecked) {
            if (!_selectedFx.IsPlaying) {
                _selectedFx.gameObject.layer = LayerManager.UI3DFxLayer;
                _selectedFx.Play();
            }
        } else {
            _selectedFx.Stop();
        }
    }

    void LoadWeaponIconInfo(ExclusiveWeapon value) {
        AtlasHelper.BindEquipSprite(_weaponIconSprite, value.weaponName);
        // The frame sprite is chosen by breakLevel, and the icon is chosen by weaponName.
        StarHelper.BindHeadFrame(_weaponFrameSprite, value.breakLevel);
    }

    void LoadWeaponNameInfo(ExclusiveWeapon value) {
        int nameColorIndex;
        // States -1 and -2 use label colour index 0, and every other state uses index 5.
        if (-1 == value.weaponState || -2 == value.weaponState) {
            nameColorIndex = 0;
        } else {
            nameColorIndex = 5;
        }

        // This uses NGUI colour tags. For example, forgeLevel 3 gives
        // "[colour]Title[-][000000]+3[-]", which shows the title in the state colour followed by a
        // black "+3". Level 0 or below shows only the title.
        if (value.forgeLevel > 0) {
            _weaponName.text = string.Format("[{0}]{1}[-][000000]+{2}[-]", StarHelper.LabelColor(nameColorIndex), ResTableFullNameWrapper.GetItem("equip", value.weaponName, "title"), value.forgeLevel );
        } else {
            _weaponName.text = string.Format("[{0}]{1}[-]", StarHelper.LabelColor(nameColorIndex), ResTableFullNameWrapper.GetItem("equip", value.weaponName, "title"));
        }
       
    }

    void LoadWeaponStateInfo( ExclusiveWeapon value ) {
        LoadWeaponHintInfo(value);
    }

    /// <summary>
    /// Each hint is switched explicitly on or off, so hints left by a previous bind are cleared.
    /// States 0 and 3 turn off every hint set here, and _hintQuenching is left as it is.
    /// </summary>
    void LoadWeaponHintInfo(ExclusiveWeapon weapon) {
       

        if (weapon.weaponState == -2) {
            _hintNotOpen.SetActive(  true );
        } else {
            _hintNotOpen.SetActive(  false );
        }

        if (weapon.weaponState == -1) {
            _hintNotGet.SetActive(  true );
        } else {
            _hintNotGet.SetActive(  false );
        }

        if (weapon.weaponState == 0) {
        }

        if (weapon.weaponState == 1) {
            _hintForging.SetActive(true);
        } else {
            _hintForging.SetActive(false);
        }

        if (weapon.weaponState == 2) {
            _hintForgeComplete.SetActive(true);
        } else {
            _hintForgeComplete.SetActive(false);
        }

        if (weapon.weaponState == 3) {
        }
    }
}
