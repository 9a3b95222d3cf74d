/*
 * Runs the screen for forging and quenching exclusive weapons, with data and server requests going
 * through the HttpWrapper singleton. DoShowUI selects the first weapon from the server list, reads
 * the fixed limits, wires the list callbacks and refreshes the weapon list. Choosing a weapon ends
 * in LoadWeaponDetail, which shows or hides the material, forging, complete and max-level windows
 * according to weaponState. The quenching panel is driven by the shared _currentQuenchingMaterial
 * and the InputNum property, whose setter redraws every count, cost and preview label. Each forge,
 * fast-forge or complete reply reloads the weapon list so the view follows the new server state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LocalUtils.Animations;
using UnityEngine;

public sealed class ExclusiveForgeUIManager : UIManager
{
    private const string YELLOW = "[F9C835]";

    private const string GREEN = "[7EB45B]";

    /// <summary>
    /// The weapon the screen is showing. SetCurrentWeapon replaces it by looking the weapon up by
    /// its owner name, and nearly every load, check and request method reads it.
    /// </summary>
    private ExclusiveWeapon _currentWeapon;

    private QuenchingMaterialItem _currentQuenchingMaterial;

    /// <summary>
    /// Backing field for InputNum. Assign through InputNum instead, so the labels and sliders
    /// redraw.
    /// </summary>
    private int _selectItemInputNum;

    /// <summary>
    /// Fight value of the weapon's owner, taken when the weapon was selected. ShowSuccessAnimation
    /// subtracts it from the current value to get the gain, for example 1350 − 1200 shows "+150".
    /// </summary>
    private int _oldFightVal;

    /// <summary>
    /// How many of the selected quenching material the player owns. It is the upper bound for
    /// OnAddBtnClick and the denominator of the input slider value.
    /// </summary>
    private int _selectedQuenchingMaterialNum;

    /// <summary>
    /// Cap on the total number of quenching inputs. It is compared against InputNum plus the
    /// weapon's alreadyInputNum.
    /// </summary>
    private int _limitNum;

    /// <summary>
    /// Experience that counts as a full quenching bar. It is the denominator of every quenching
    /// fill and percentage.
    /// </summary>
    private int _maxQuenchingExp;

    private int _maxForgeLevel;

    /// <summary>
    /// Denominator of the forging progress bar. LoadForgingSliderInfo treats zero as an empty bar
    /// instead of dividing by it.
    /// </summary>
    private int _forgeTotalTime;

    private string _inputTips;

    /// <summary>
    /// Duration in seconds of the pop-in and pop-out scale animation of the quenching material
    /// panel. Being a public field, it can be set from the Unity inspector.
    /// </summary>
    public float ScaleTime = 0.5f;

    private ExclusiveWeaponList _exclusiveWeaponList;

    private ExclusiveForgeAttributeList _attributeList;

    private ExclusiveQuenchingMaterialList _quenchingMaterialList;

    private List<GameObject> _gameObjects;

    private List<UILabel> _uiLabels;

    private List<UISprite> _uiSprites;

    private List<UISlider> _uiSliders;

    private List<UI3DFX> _ui3DFx;

    private GameObject _quenchingWindow;

    private GameObject _forgeMaterialWindow;

    private GameObject _forgeBtn;

    private List<GameObject> _exclusiveForgeMaterials;

    private GameObject _forgingWindow;

    private UISprite _quenchingSlider;

    private UISprite _forgingSlider;

    private UILabel _quenchingCompleteness;

    private GameObject _quenchingMaterialWindow;

    private UILabel _quenchingAlreadyInput;

    private UILabel _quenchingMoneyCost;

    private GameObject _forgeCompleteWindow;

    private GameObject _attributesWindow;

    private GameObject _forgeLevelMaxWindow;

    private UILabel _forgeCompleteness;

    private UILabel _weaponName;

    private GameObject _backgroundPanel;

    private UISprite _weaponFrame;

    private UISprite _weaponIcon;

    private GameObject _weaponCfwCam;

    private GameObject _selectedCfwCam;

    private UISprite _selectItemIcon;

    private UISprite _selectItemFrame;

    private UILabel _selectItemName;

    private UILabel _inputNum;

    private UILabel _totalExp;

    private UISprite _hintSlider;

    private UISlider _inputSlider;

    private GameObject _successPanel;

    private UISprite _successSprite;

    private UILabel _fightForceAddition;

    private GameObject _fightForceAdditionObj;

    private GameObject _confirmBtn;

    private UILabel _wuJiangName;

    private UI3DFX _fireFx;

    private GameObject _quenchingObj;

    private GameObject _ruleObj;

    /// <summary>
    /// Handle of the running countdown. Keeping it lets a later weapon selection stop the old
    /// countdown before starting another.
    /// </summary>
    private Coroutine _forgeCutdownCoroutine;

    protected override string groupName
    {
        get { return "ExclusiveForge"; }
    }

    /// <summary>
    /// The order matters: InitContainers must fill the container lists first, because InitUi and
    /// InitListData index into them.
    /// </summary>
    protected override void InitOther()
    {
        InitContainers();
        InitUi();
        InitListData();
    }

    /// <summary>
    /// Caches the three list item prefabs under this screen's group before reporting that it is
    /// ready. It then moves the background panel onto the layer drawn after the 3D UI.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate
        {
            onFinished();
            LocalUtils.Utils.SetLayer(_backgroundPanel.gameObject, LayerManager.After3DUILayer);
        }, "ui_item_ExclusiveForgeWeapon", "ui_item_ExclusiveForgeAttribute", "ui_item_ExclusiveForgeQuenchingMaterial");
    }

    protected override void DoShowUI()
    {
        base.DoShowUI();
        // Requires the server weapon list to hold at least one entry. The first weapon's owner
        // decides which weapon is shown first.
        SetCurrentWeapon(SingletonBehaviour<HttpWrapper>.instance.GetExclusiveWeaponList()[0].wuJiangName);
        SetStableData();
        // The callbacks are set before LoadExclusiveWeaponListInfo runs, so the selection it makes
        // can reach LoadWeaponDetail and the material handler.
        _exclusiveWeaponList.OnDetailClick = LoadWeaponDetail;
        _quenchingMaterialList.OnDetailClick = OnQuenchingMaterialItemBtnClick;
        LoadExclusiveWeaponListInfo();
    }

    /// <summary>
    /// Destroys both cameras and clears their fields, so the null checks in DoEnable build fresh
    /// ones the next time the screen is enabled. It also recycles loaded 3D models and stops the
    /// fire effect.
    /// </summary>
    protected override void DeActive()
    {
        UnityEngine.Object.Destroy(_weaponCfwCam);
        _weaponCfwCam = null;
        UnityEngine.Object.Destroy(_selectedCfwCam);
        _selectedCfwCam = null;
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
        _fireFx.Stop();
    }

    protected override void DoEnable()
    {
        LoadFireFx();
        // Cached localized prefix for the "inputs used" label. SetSelectedItemInFo appends counts
        // to it, so it must be set before the quenching panel opens.
        _inputTips = Localization.instance.Get("exclusiveForge_tips2") + ": ";
        LocalUtils.Utils.SetLayer(_fireFx.gameObject, LayerManager.After3DUILayer);
        if (_weaponCfwCam == null)
        {
            // Perspective camera for the weapon model. It renders only the Default, Body and
            // Weapon layers, clears only depth at depth 1 so it draws over what is below, and is
            // placed in front of the model looking back at it.
            _weaponCfwCam = new GameObject("weaponCfwCam");
            Camera camera = _weaponCfwCam.AddComponent<Camera>();
            camera.clearFlags = CameraClearFlags.Depth;
            camera.depth = 1f;
            camera.cullingMask = 1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon;
            camera.fieldOfView = 32f;
            camera.nearClipPlane = 0.01f;
            camera.farClipPlane = 500f;
            camera.transform.localPosition = new Vector3(0f, 2.1f, 5f);
            camera.transform.localRotation = Quaternion.Euler(7.5f, 180f, 0f);
            camera.rect = new Rect(0f, 0f, 1f, 1f);
            camera.orthographic = false;
        }

        if (_selectedCfwCam == null)
        {
            // Orthographic camera for the UI3DFx layer, drawn at depth 6 into a horizontal band
            // 534 scaled units tall centred on screen.
            _selectedCfwCam = new GameObject("selectedCfwCam");
            Camera camera2 = _selectedCfwCam.AddComponent<Camera>();
            camera2.clearFlags = CameraClearFlags.Depth;
            camera2.depth = 6f;
            camera2.cullingMask = 1 << LayerManager.UI3DFxLayer;
            camera2.orthographic = true;
            camera2.transparencySortMode = TransparencySortMode.Orthographic;
            camera2.nearClipPlane = -200f;
            camera2.farClipPlane = 200f;
            float scale = SingletonBehaviour<ScaleManager>.instance.Scale;
            float scaledHeight = UnityEngine.Screen.height / scale;
            camera2.transform.localPosition = new Vector3(0f, 0f * scale, 0f);
            camera2.transform.localRotation = Quaternion.Euler(Vector3.zero);
            // Worked example for a screen height of 1080 and a scale of 1: scaledHeight is 1080,
            // viewportY is (540 − 267) / 1080 ≈ 0.253, viewportHeight is 534 / 1080 ≈ 0.494, and
            // orthographicSize is 540 × 0.494 ≈ 267, so one world unit matches one scaled pixel
            // inside the band.
            float viewportY = (scaledHeight / 2f - 267f) / scaledHeight;
            float viewportHeight = 534f / scaledHeight;
            camera2.orthographicSize = UnityEngine.Screen.height / 2f * viewportHeight;
            camera2.rect = new Rect(0f, viewportY, 1f, viewportHeight);
            // The UICamera lets NGUI deliver clicks to objects on the UI3DFx layer seen through
            // this camera.
            UICamera uICamera = _selectedCfwCam.AddComponent<UICamera>();
            uICamera.eventType = UICamera.EventType.UI;
            uICamera.eventReceiverMask = 1 << LayerManager.UI3DFxLayer;
        }
    }

    private void InitContainers()
    {
        _gameObjects = base.GetComponent<GameObjectContainer>().pars;
        _uiLabels = base.GetComponent<UILabelContainer>().labels;
        _uiSprites = base.GetComponent<UISpriteContainer>().sprites;
        _uiSliders = base.GetComponent<UISliderContainer>().sliders;
        _ui3DFx = base.GetComponent<UI3DFxContainer>().ui3dFx;
    }

    private void InitListData()
    {
        // The list components are added at run time to the container slots 0, 3 and 10.
        _exclusiveWeaponList = _gameObjects[0].AddComponent<ExclusiveWeaponList>();
        _attributeList = _gameObjects[3].AddComponent<ExclusiveForgeAttributeList>();
        _quenchingMaterialList = _gameObjects[10].AddComponent<ExclusiveQuenchingMaterialList>();
    }

    private void InitUi()
    {
        _quenchingWindow = _gameObjects[1];
        _forgeMaterialWindow = _gameObjects[4];
        // Slots 5 to 8 are the four forge material widgets. LoadForgeMaterialWindowInfo walks all
        // four and reads the config entry with the same index.
        _exclusiveForgeMaterials = _gameObjects.GetRange(5, 4);
        _forgingWindow = _gameObjects[12];
        _quenchingSlider = _uiSprites[2];
        _inputSlider = _uiSliders[0];
        _forgingSlider = _uiSprites[4];
        _hintSlider = _uiSprites[3];
        _weaponName = _uiLabels[0];
        _quenchingCompleteness = _uiLabels[1];
        _quenchingMaterialWindow = _gameObjects[11];
        _quenchingAlreadyInput = _uiLabels[2];
        _quenchingMoneyCost = _uiLabels[3];
        _forgeCompleteness = _uiLabels[4];
        _selectItemName = _uiLabels[5];
        _inputNum = _uiLabels[6];
        _totalExp = _uiLabels[7];
        _fightForceAddition = _uiLabels[8];
        _wuJiangName = _uiLabels[9];
        _forgeCompleteWindow = _gameObjects[13];
        _attributesWindow = _gameObjects[2];
        _forgeLevelMaxWindow = _gameObjects[14];
        _forgeBtn = _gameObjects[15];
        _backgroundPanel = _gameObjects[16];
        _weaponIcon = _gameObjects[17].GetComponent<UISprite>();
        _weaponFrame = _gameObjects[18].GetComponent<UISprite>();
        _successPanel = _gameObjects[20];
        _fightForceAdditionObj = _gameObjects[21];
        _selectItemIcon = _uiSprites[0];
        _selectItemFrame = _uiSprites[1];
        _successSprite = _uiSprites[5];
        _confirmBtn = _gameObjects[22];
        _quenchingObj = _gameObjects[23];
        _fireFx = _ui3DFx[0];
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender);
    }

    private void OnRuleBtnClick(GameObject sender)
    {
        // Passes the cached rule object so an existing one can be reused. The callback stores
        // whichever object is used, so OnRuleCloseClick can hide it.
        RuleView.ShowRuleView(gameObject, _ruleObj, ERuleType.exclusiveForge, delegate(GameObject o)
        {
            _ruleObj = o;
        });
    }

    private void OnRuleCloseClick(GameObject sender)
    {
        _ruleObj.SetActive(false);
    }

    private void LoadFireFx()
    {
        // Only sets the layer and starts playing when the effect is stopped, so enabling the
        // screen again does not restart a running effect.
        if (!_fireFx.IsPlaying)
        {
            _fireFx.gameObject.layer = LayerManager.UI3DFxLayer;
            _fireFx.Play();
        }
    }

    /// <summary>
    /// Reads the fixed limits the quenching and forging bars divide by. It has to run before any of
    /// those bars is drawn.
    /// </summary>
    private void SetStableData()
    {
        _limitNum = SingletonBehaviour<HttpWrapper>.instance.GetLimitNum();
        _maxQuenchingExp = SingletonBehaviour<HttpWrapper>.instance.GetQequireQuenchingExp();
        _maxForgeLevel = SingletonBehaviour<HttpWrapper>.instance.GetMaxForgeLevel();
        _forgeTotalTime = SingletonBehaviour<HttpWrapper>.instance.GetForgeTotalTime();
    }

    /// <summary>
    /// Maps weaponState to windows. −2 and −1 hide the attributes and materials. 0 shows the forge
    /// button and materials. 1 shows the forging window with a countdown. 2 shows the complete
    /// window. 3 shows the max-level window. Each window is switched off for the other states, so
    /// changing weapons leaves no stale window open.
    /// </summary>
    private void LoadWeaponDetail(ExclusiveWeapon weapon)
    {
        SetCurrentWeapon(weapon.wuJiangName);
        LoadCurrentWeaponInfo(weapon);
        if (weapon.weaponState == -2 || weapon.weaponState == -1)
        {
            ShowAttributeWindow(false);
            ShowForgeMaterialWindow(false);
        }
        else
        {
            ShowForgeMaterialWindow(true);
            ShowAttributeWindow(true);
        }

        if (weapon.weaponState == 0)
        {
            ShowForgeBtn(true);
            LoadForgeMaterialWindowInfo(weapon);
        }
        else
        {
            ShowForgeBtn(false);
        }

        if (weapon.weaponState == 1)
        {
            ShowForgingWindow(true);
            LoadForgingWindowInfo(weapon);
            LoadForgeMaterialWindowInfo(weapon);
            // Stops any countdown still running from a previous selection, so only one coroutine
            // updates the timer label.
            if (_forgeCutdownCoroutine != null)
            {
                StopCoroutine(_forgeCutdownCoroutine);
            }

            _forgeCutdownCoroutine = StartCoroutine(ShowForgeCutdownTime());
        }
        else
        {
            ShowForgingWindow(false);
            // The countdown started above is stopped through its stored handle.
            if (_forgeCutdownCoroutine != null)
            {
                StopCoroutine(_forgeCutdownCoroutine);
                _forgeCutdownCoroutine = null;
            }
        }

        if (weapon.weaponState == 2)
        {
            ShowForgeComplteWindow(true);
            LoadForgeMaterialWindowInfo(weapon);
        }
        else
        {
            ShowForgeComplteWindow(false);
        }

        // Must come after the material window was switched on for every state other than −2 and
        // −1. This branch switches it off again for the max-level state.
        if (weapon.weaponState == 3)
        {
            ShowForgeLevelMaxWindow(true);
            ShowForgeMaterialWindow(false);
            LoadForgeLevelMaxInfo(weapon);
        }
        else
        {
            ShowForgeLevelMaxWindow(false);
        }
    }

    /// <summary>
    /// The weapon's title comes from the equip table. Its position, rotation and scale come from
    /// nine equip_mod columns, and all earlier UI 3D models are recycled before the new one loads,
    /// so only one weapon model is shown.
    /// </summary>
    private void LoadCurrentWeaponInfo(ExclusiveWeapon weapon)
    {
        string weaponName = weapon.weaponName;
        IResTable wuJiang = ResTableContainer.jgv("equip");
        string text = wuJiang.Get(weaponName, "title");
        _weaponName.text = text;
        float item = Convert.ToSingle(ResTableFullNameWrapper.GetItem("equip_mod", weaponName, "positionX"));
        float item2 = Convert.ToSingle(ResTableFullNameWrapper.GetItem("equip_mod", weaponName, "positionY"));
        float item3 = Convert.ToSingle(ResTableFullNameWrapper.GetItem("equip_mod", weaponName, "positionZ"));
        float item4 = Convert.ToSingle(ResTableFullNameWrapper.GetItem("equip_mod", weaponName, "rotationX"));
        float item5 = Convert.ToSingle(ResTableFullNameWrapper.GetItem("equip_mod", weaponName, "rotationY"));
        float item6 = Convert.ToSingle(ResTableFullNameWrapper.GetItem("equip_mod", weaponName, "rotationZ"));
        float item7 = Convert.ToSingle(ResTableFullNameWrapper.GetItem("equip_mod", weaponName, "e_scaleX"));
        float item8 = Convert.ToSingle(ResTableFullNameWrapper.GetItem("equip_mod", weaponName, "e_scaleY"));
        float item9 = Convert.ToSingle(ResTableFullNameWrapper.GetItem("equip_mod", weaponName, "e_scaleZ"));
        Vector3 pos = new Vector3(item, item2, item3);
        Vector3 rotate = new Vector3(item4, item5, item6);
        Vector3 scale = new Vector3(item7, item8, item9);
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
        Load3DEquip(weapon.weaponName, pos, rotate, scale);
        AtlasHelper.BindEquipSprite(_weaponIcon, weapon.weaponName);
        StarHelper.BindHeadFrame(_weaponFrame, weapon.breakLevel);
        string arg = ResTableFullNameWrapper.GetItem("actor", weapon.wuJiangName, "title");
        string text2 = Localization.instance.Get("e_tips_belong");
        // The format string is picked per break level with a key such as breakcolorwhite_2. The
        // "belongs to" text plus the owner's title fill its single argument.
        _wuJiangName.text = string.Format(Localization.instance.Get("breakcolorwhite_" + weapon.breakLevel), text2 + arg);
    }

    public void Load3DEquip(string weapon, Vector3 pos, Vector3 rotate, Vector3 scale, bool ispermanent = false)
    {
        // Starts the load with an empty completion callback, so nothing runs after the model
        // appears.
        StartCoroutine(DoLoad3DEquip(weapon, pos, rotate, scale, ispermanent, delegate
        {
        }));
    }

    private IEnumerator DoLoad3DEquip(string weapon, Vector3 pos, Vector3 rotate, Vector3 scale, bool ispermanent, Action<GameObject> onFinished = null)
    {
        // Waits one frame before gathering resources. The model is then set into slot 0 of
        // UI3DHelper and positioned only once all of its assets are cached.
        yield return null;
        List<string> resources = new List<string>();
        ModelWrapper.PrepareResOfEquip(weapon, resources);
        ObjectCache cache = SingletonBehaviour<ObjectCache>.instance;
        cache.CacheAssets(ispermanent, SingletonBehaviour<UI3DHelper>.instance.UI3DGroup, null, delegate
        {
            UI3DHelper instance = SingletonBehaviour<UI3DHelper>.instance;
            instance.SetModel(0, weapon, ispermanent, false, false);
            instance.Pos = pos;
            instance.Rotate = rotate;
            instance.Scale = scale;
            instance.Load3DModel_New(instance.GetModel(0), false, false, null, false, null, onFinished);
        }, resources.ToArray());
    }

    /// <summary>
    /// Hides the fight gain for the start-forge tip and for a quenching success while the weapon is
    /// still in state 0, and shows it in every other case. The gain is taken once, then the panel
    /// rises from 0 to 80 with EaseOutBack over one second of real time, which keeps running when
    /// timeScale is 0, and is hidden again.
    /// </summary>
    private IEnumerator ShowSuccessAnimation(string tips)
    {
        bool hintFightForceValue = false;
        if (tips.Equals("e_tips_startForge") || (tips.Equals("e_tips_quenchingSuccess") && _currentWeapon.weaponState == 0))
        {
            hintFightForceValue = false;
        }
        else
        {
            hintFightForceValue = true;
        }

        int currentFight = 0;
        int fightGain = 0;
        if (hintFightForceValue)
        {
            _fightForceAdditionObj.SetActive(true);
            currentFight = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(_currentWeapon.wuJiangName).fight;
            fightGain = currentFight - _oldFightVal;
        }
        else
        {
            _fightForceAdditionObj.SetActive(false);
        }

        _successPanel.gameObject.SetActive(true);
        AtlasHelper.BindSprite(_successSprite, "ui_atlas_normal", GetSuccessSpriteName(tips), true);
        float startTime = Time.realtimeSinceStartup;
        _successPanel.transform.localPosition = Vector3.zero;
        while (Time.realtimeSinceStartup - startTime < 1f)
        {
            float currentTime = (Time.realtimeSinceStartup - startTime) / 1f;
            float y = MyTween.EaseOutBack(0f, 80f, currentTime);
            _successPanel.transform.localPosition = new Vector3(0f, y);
            if (hintFightForceValue)
            {
                _fightForceAddition.text = "+" + fightGain;
            }

            yield return null;
        }

        _successPanel.gameObject.SetActive(false);
    }

    private string GetSuccessSpriteName(string tips)
    {
        // A null tip is turned into an empty string, so it matches none of the keys and the method
        // returns null.
        string text = ((tips != null) ? tips : string.Empty);
        string key = text;
        if (key != null)
        {
            if (!(key == "e_tips_startForge"))
            {
                if (!(key == "e_tips_quenchingSuccess"))
                {
                    if (key == "e_tips_forgeSuccess")
                    {
                        return "ui_com_gongxiwancheng";
                    }

                    return null;
                }

                return "ui_com_cuilianchenggong";
            }

            return "ui_com_kaishiduanzao";
        }

        return null;
    }

    /// <summary>
    /// Selects the current weapon again after every refresh by finding its index by weaponName. The
    /// index stays 0 when there is no match.
    /// </summary>
    private void LoadExclusiveWeaponListInfo()
    {
        List<ExclusiveWeapon> exclusiveWeaponList = SingletonBehaviour<HttpWrapper>.instance.GetExclusiveWeaponList();
        int firstItemIndex = 0;
        for (int i = 0; i < exclusiveWeaponList.Count; i++)
        {
            if (exclusiveWeaponList[i].weaponName.Equals(_currentWeapon.weaponName))
            {
                firstItemIndex = i;
                break;
            }
        }

        _exclusiveWeaponList.UpdateList(exclusiveWeaponList, firstItemIndex);
        _exclusiveWeaponList.Reposition();
        if (_currentWeapon != null)
        {
            // When the list already has this weapon checked, the detail is reloaded directly. The
            // direct call covers the case where setting CheckedValue would not change the
            // selection.
            if (_exclusiveWeaponList.CheckedValue == _currentWeapon)
            {
                LoadWeaponDetail(_currentWeapon);
            }
            else
            {
                _exclusiveWeaponList.CheckedValue = _currentWeapon;
            }
        }
        else
        {
            Debug.LogWarning("currentWeapon is null");
        }
    }

    /// <summary>
    /// Takes the owner's fight value as the baseline for the gain shown later. When GetWuJiang
    /// returns null, the previous baseline is left as it was.
    /// </summary>
    private void SetCurrentWeapon(string wuJiangName)
    {
        _currentWeapon = SingletonBehaviour<HttpWrapper>.instance.GetExclusiveWeapon(wuJiangName);
        if (SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(_currentWeapon.wuJiangName) != null)
        {
            _oldFightVal = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(_currentWeapon.wuJiangName).fight;
        }
    }

    private void LoadAttributesInfo()
    {
        // IsMaxLevel is set before UpdateList so the attribute items are built knowing whether the
        // forge level is already at the cap.
        _attributeList.IsMaxLevel = CheckIsForgeLevelMax(_currentWeapon);
        _attributeList.UpdateList(_currentWeapon.exclusiveAttributes);
        _attributeList.Reposition();
    }

    private void LoadQuenchingInfo()
    {
        SetQuenchingSliderInfo(0);
    }

    private void OnQuenchingBtnClick(GameObject sender)
    {
        StopCoroutine(DoAni(_quenchingObj));
        StartCoroutine(DoAni(_quenchingObj));
    }

    /// <summary>
    /// Rebuilds the owned-material list and the selection before the panel becomes visible. It then
    /// scales the panel from 0.1 to 1 over ScaleTime and finishes at exactly 1, marking the panel
    /// changed so NGUI redraws it.
    /// </summary>
    private IEnumerator DoAni(GameObject obj)
    {
        ShowQuenchingMaterialWindow(true);
        List<QuenchingMaterialItem> list = new List<QuenchingMaterialItem>();
        SetCurrentQuenchingMaterial(out list);
        LoadQuenchingMaterialWindowInfo(list, _currentQuenchingMaterial);
        Transform trans = obj.transform;
        float startTime;
        // Both timestamps start at the same moment. startTime is advanced after each yield, so
        // startTime − num is the elapsed time fed to the easing.
        float num = (startTime = Time.realtimeSinceStartup);
        while (startTime - num < ScaleTime)
        {
            float scaleNum = MyTween.EaseOutBack(0.1f, 1f, (startTime - num) / ScaleTime);
            trans.localScale = new Vector3(scaleNum, scaleNum, scaleNum);
            yield return null;
            startTime = Time.realtimeSinceStartup;
        }

        trans.localScale = new Vector3(1f, 1f, 1f);
        UIDelegate.MarkPanelChanged(obj);
    }

    private IEnumerator DoBackAni(GameObject obj)
    {
        Transform trans = obj.transform;
        float startTime;
        float num = (startTime = Time.realtimeSinceStartup);
        // Also stops early if the panel's transform has been destroyed. It then hides the window,
        // which clears _currentQuenchingMaterial.
        while (startTime - num < ScaleTime && trans != null)
        {
            float scaleNum = MyTween.EaseInBack(1f, 0.1f, (startTime - num) / ScaleTime);
            trans.localScale = new Vector3(scaleNum, scaleNum, scaleNum);
            yield return null;
            startTime = Time.realtimeSinceStartup;
        }

        ShowQuenchingMaterialWindow(false);
    }

    /// <summary>
    /// Keeps only the configured materials the player owns a nonzero count of and returns them
    /// through list. With none owned, the selection is cleared. With no previous selection, or one
    /// the player no longer owns, the first owned material is picked. The owned count and the
    /// slider steps are then refreshed.
    /// </summary>
    private void SetCurrentQuenchingMaterial(out List<QuenchingMaterialItem> list)
    {
        List<QuenchingMaterialItem> quenchingMaterialItemList = SingletonBehaviour<HttpWrapper>.instance.GetQuenchingMaterialItemList();
        if (quenchingMaterialItemList.Count == 0)
        {
            Debug.LogWarning("错误的配表数据！！！！！！！");
        }

        List<QuenchingMaterialItem> list2 = new List<QuenchingMaterialItem>();
        for (int i = 0; i < quenchingMaterialItemList.Count; i++)
        {
            int packageItemNum = SingletonBehaviour<HttpWrapper>.instance.GetPackageItemNum(quenchingMaterialItemList[i].itemId);
            if (packageItemNum != 0)
            {
                list2.Add(quenchingMaterialItemList[i]);
            }
        }

        list = list2;
        if (list2.Count == 0)
        {
            _currentQuenchingMaterial = null;
            _selectedQuenchingMaterialNum = 0;
        }
        else
        {
            if (_currentQuenchingMaterial == null)
            {
                _currentQuenchingMaterial = list2[0];
                _selectedQuenchingMaterialNum = SingletonBehaviour<HttpWrapper>.instance.GetPackageItemNum(_currentQuenchingMaterial.itemId);
                SetInputSliderInfo(_currentQuenchingMaterial);
                return;
            }

            // flag stays true only when the previous selection is missing from the owned list,
            // which makes the code fall back to the first entry.
            bool flag = true;
            for (int j = 0; j < list2.Count; j++)
            {
                if (_currentQuenchingMaterial.itemId.Equals(list2[j].itemId))
                {
                    flag = false;
                }
            }

            if (flag)
            {
                _currentQuenchingMaterial = list2[0];
            }

            _selectedQuenchingMaterialNum = SingletonBehaviour<HttpWrapper>.instance.GetPackageItemNum(_currentQuenchingMaterial.itemId);
            SetInputSliderInfo(_currentQuenchingMaterial);
        }
    }

    /// <summary>
    /// A null list leaves everything as it was. When the item is already checked, the handler is
    /// called directly, since assigning the same CheckedValue would not reselect it. A selection
    /// enables the confirm button and starts the input at 1. No selection clears the panel and
    /// greys the button out.
    /// </summary>
    private void LoadQuenchingMaterialWindowInfo(List<QuenchingMaterialItem> list, QuenchingMaterialItem item)
    {
        if (list == null)
        {
            return;
        }

        _quenchingMaterialList.UpdateList(list);
        _quenchingMaterialList.Reposition();
        if (item != null)
        {
            if (_quenchingMaterialList.CheckedValue != item)
            {
                _quenchingMaterialList.CheckedValue = item;
            }
            else
            {
                OnQuenchingMaterialItemBtnClick(_currentQuenchingMaterial);
            }

            ButtonHelper.SetButtonEnabledOrange(_confirmBtn, true);
            InputNum = 1;
        }
        else
        {
            OnQuenchingMaterialItemBtnClick(null);
            ButtonHelper.SetButtonEnabledOrange(_confirmBtn, false);
        }
    }

    private void OnQuenchingMaterialItemBtnClick(QuenchingMaterialItem materialItem)
    {
        _currentQuenchingMaterial = materialItem;
        // With no material, the panel shows the empty frame, the slider loses its listener and
        // InputNum drops to 0, which also redraws the labels and bars.
        if (_currentQuenchingMaterial == null)
        {
            _selectItemFrame.spriteName = "ui_com_wupinbai2";
            _selectItemName.text = string.Empty;
            _inputSlider.onChange.Clear();
            InputNum = 0;
            return;
        }

        SetInputSliderInfo(_currentQuenchingMaterial);
        StarHelper.BindItemFrame(_selectItemFrame, DropHelper.DropColor(_currentQuenchingMaterial.itemId));
        AtlasHelper.BindDropSprite(_selectItemIcon, _currentQuenchingMaterial.itemId);
        _selectItemName.text = DropHelper.DropTitle(_currentQuenchingMaterial.itemId);
        _selectedQuenchingMaterialNum = SingletonBehaviour<HttpWrapper>.instance.GetPackageItemNum(_currentQuenchingMaterial.itemId);
        InputNum = 1;
    }

    /// <summary>
    /// numberOfSteps is count + 1 so the slider has one stop for each value from 0 to count. For
    /// example, 4 owned gives 5 steps, and a value of 0.75 rounds to an InputNum of 3. The listener
    /// is cleared first so only one stays attached, and it uses the count read at this call.
    /// </summary>
    private void SetInputSliderInfo(QuenchingMaterialItem materialItem)
    {
        int itemNum = SingletonBehaviour<HttpWrapper>.instance.GetPackageItemNum(materialItem.itemId);
        _inputSlider.numberOfSteps = itemNum + 1;
        _inputSlider.onChange.Clear();
        EventDelegate.Add(_inputSlider.onChange, delegate
        {
            InputNum = (int)Math.Round((double)_inputSlider.value * (double)itemNum);
        });
    }

    /// <summary>
    /// Every assignment, even of the same value, redraws the selected-item labels and the quenching
    /// preview.
    /// </summary>
    private int InputNum
    {
        get
        {
            return _selectItemInputNum;
        }
        set
        {
            _selectItemInputNum = value;
            SetSelectedItemInFo(_selectItemInputNum);
            SetQuenchingSliderInfo(_selectItemInputNum);
        }
    }

    private void OnReduceBtnClick(GameObject sender)
    {
        if (_currentQuenchingMaterial != null && InputNum > 0)
        {
            // Keeps InputNum at 0 or above.
            InputNum--;
        }
    }

    private void OnAddBtnClick(GameObject sender)
    {
        if (_currentQuenchingMaterial != null && InputNum < _selectedQuenchingMaterialNum)
        {
            // Keeps InputNum at or below the owned count.
            InputNum++;
        }
    }

    /// <summary>
    /// With no material, every field shows zero. Otherwise, for example, 3 inputs at a cost of 500
    /// and 20 exp each, with 2 already input and a limit of 10, show "…: 5/10", a cost of 1500 and
    /// 60 exp, and set the slider to 3 divided by the owned count.
    /// </summary>
    private void SetSelectedItemInFo(int num)
    {
        if (_currentQuenchingMaterial == null)
        {
            _quenchingAlreadyInput.text = _inputTips + "0" + "/" + _limitNum;
            _inputNum.text = "0/0";
            _totalExp.text = string.Empty;
            _quenchingMoneyCost.text = "0";
            _inputSlider.value = 0f;
            return;
        }

        int cost = _currentQuenchingMaterial.cost;
        int expAddition = _currentQuenchingMaterial.expAddition;
        int alreadyInputNum = _currentWeapon.alreadyInputNum;
        int moneyCost = num * cost;
        int expGain = num * expAddition;
        _quenchingAlreadyInput.text = _inputTips + (num + alreadyInputNum) + "/" + _limitNum;
        _inputNum.text = num + "/" + _selectedQuenchingMaterialNum;
        _totalExp.text = expGain.ToString();
        _quenchingMoneyCost.text = moneyCost.ToString();
        _inputSlider.value = (float)num / (float)_selectedQuenchingMaterialNum;
    }

    private void SetQuenchingSliderInfo(int num)
    {
        // Fill of the stored experience alone. For example, 100 of 300 gives 0.333.
        float storedRatio = (float)_currentWeapon.currentQuenchingExp / (float)_maxQuenchingExp;
        _quenchingSlider.fillAmount = storedRatio;
        string text = (storedRatio * 100f).ToString();
        // Cuts the percentage to one decimal without rounding, so 33.3333 becomes "33.3". A whole
        // number such as "50" has no dot and is kept as it is.
        int dotIndex = text.IndexOf('.');
        if (dotIndex >= 0)
        {
            text = text.Substring(0, dotIndex + 2);
        }
        string text2 = text + "%/100%";
        if (_currentQuenchingMaterial == null)
        {
            _hintSlider.fillAmount = storedRatio;
            _quenchingCompleteness.text = text2;
            return;
        }

        // The hint bar previews the stored experience plus this input. For example, 3 inputs of 20
        // exp against a maximum of 300 add 60 exp, and the suffix reads "+20.0%".
        int expAddition = _currentQuenchingMaterial.expAddition;
        int addedExp = num * expAddition;
        int previewExp = _currentWeapon.currentQuenchingExp + addedExp;
        _hintSlider.fillAmount = (float)previewExp / (float)_maxQuenchingExp;
        float addedRatio = (float)addedExp / (float)_maxQuenchingExp;
        float addedPercent = addedRatio * 100f;
        string text3 = "[F9C835]([-][7EB45B]+" + addedPercent.ToString("0.0") + "%[-][F9C835])[-]";
        // With zero inputs, only the stored percentage is shown, without the green gain suffix.
        if (num <= 0)
        {
            _quenchingCompleteness.text = text2;
            return;
        }

        _quenchingCompleteness.text = text2 + text3;
    }

    private void OnCloseQuenchingMaterialWindowBtnClick(GameObject sender)
    {
        // Resets the input to 0 before closing so the labels and preview go back to the stored
        // values. The close button and the shade click both behave this way.
        if (_currentQuenchingMaterial != null)
        {
            InputNum = 0;
        }

        StopCoroutine(DoBackAni(_quenchingObj));
        StartCoroutine(DoBackAni(_quenchingObj));
    }

    private void OnShadeClick(GameObject sender)
    {
        if (_currentQuenchingMaterial != null)
        {
            InputNum = 0;
        }

        StopCoroutine(DoBackAni(_quenchingObj));
        StartCoroutine(DoBackAni(_quenchingObj));
    }

    private void OnForgeBtnClick(GameObject sender)
    {
        // The material check runs locally before any request, so a short player gets a floating
        // tip and no request is sent.
        if (!CheckIsForgeMaterialsEnough(_currentWeapon))
        {
            SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("e_tips_materialLack"), 2f, 0.5f);
            return;
        }

        SingletonBehaviour<HttpWrapper>.instance.SendForgeReq(_currentWeapon.wuJiangName, delegate(string tips)
        {
            // Only the start-forge tip plays the success animation. Any other reply is shown as
            // floating text, and the weapon list is reloaded either way so the new state is drawn.
            if (tips.Equals("e_tips_startForge"))
            {
                StopCoroutine("ShowSuccessAnimation");
                StartCoroutine(ShowSuccessAnimation(tips));
            }
            else
            {
                SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get(tips), 2f, 0.5f);
            }

            LoadExclusiveWeaponListInfo();
        });
    }

    private void LoadForgeMaterialWindowInfo(ExclusiveWeapon weapon)
    {
        List<ForgeMaterialItemInfo> forgeMaterialItemInfos = SingletonBehaviour<HttpWrapper>.instance.GetForgeMaterialItemInfos(weapon.forgeLevel);
        for (int i = 0; i < _exclusiveForgeMaterials.Count; i++)
        {
            // Config entries are read by slot index, so the list for this forge level must have at
            // least as many entries as there are widgets.
            ForgeMaterialItemInfo forgeMaterialItemInfo = forgeMaterialItemInfos[i];
            // Reuses the slot's ExclusiveForgeMatProp when it has one and adds it otherwise, so
            // repeated loads do not stack components.
            ExclusiveForgeMatProp component = _exclusiveForgeMaterials[i].GetComponent<ExclusiveForgeMatProp>() ?? _exclusiveForgeMaterials[i].AddComponent<ExclusiveForgeMatProp>();
            string itemId = forgeMaterialItemInfo.itemId;
            int packageItemNum = SingletonBehaviour<HttpWrapper>.instance.GetPackageItemNum(forgeMaterialItemInfos[i].itemId);
            int requireNum = forgeMaterialItemInfo.requireNum;
            component.BindValue(itemId, packageItemNum, requireNum);
        }
    }

    private IEnumerator ShowForgeCutdownTime()
    {
        // forgeRestTime is in milliseconds and is read afresh on every one-second tick. When it
        // reaches zero, the list is reloaded so the weapon's next state is shown.
        while (_currentWeapon.forgeRestTime > 0)
        {
            TimeSpan restTime = new TimeSpan(0, 0, (int)(_currentWeapon.forgeRestTime / 1000));
            // Fields are not zero-padded. For example, 3,725,000 ms is 3725 s and shows as
            // "1:2:5".
            _forgeCompleteness.text = (int)restTime.TotalHours + ":" + restTime.Minutes + ":" + restTime.Seconds;
            LoadForgingSliderInfo(_currentWeapon.forgeRestTime);
            yield return new WaitForSeconds(1f);
        }

        if (_currentWeapon.forgeRestTime <= 0)
        {
            LoadExclusiveWeaponListInfo();
        }
    }

    private void LoadForgingSliderInfo(long restTime)
    {
        if (_forgeTotalTime == 0)
        {
            _forgingSlider.fillAmount = 0f;
        }
        else
        {
            // The fill is the rest time over the total time, so the bar empties as the forge runs
            // down.
            _forgingSlider.fillAmount = (float)restTime / (float)_forgeTotalTime;
        }
    }

    private void LoadForgingWindowInfo(ExclusiveWeapon weapon)
    {
    }

    private void LoadForgeLevelMaxInfo(ExclusiveWeapon weapon)
    {
    }

    private void OnFastForgeBtnClick(GameObject go)
    {
        Localization instance = Localization.instance;
        // Shows a confirm dialog priced with GetTotalCost and a gold icon. Only the confirm button
        // leads to the request.
        ShowBuyCountAlertView(instance.Get("tip"), instance.Get("e_tips_fastForgeTips"), GetTotalCost(), instance.Get("cancel"), null, instance.Get("sure"), delegate
        {
            OnTipsPanelSureBtnClick();
        }, false, "ui_com_yuanbao1");
    }

    private void OnTipsPanelSureBtnClick()
    {
        // Recomputes the cost when confirm is pressed, since the rest time may have dropped while
        // the dialog was open. The request is sent only when gold covers it, and the reply
        // refreshes the top bar and the weapon list.
        if (CheckIsGoldEnough(GetTotalCost()))
        {
            SingletonBehaviour<HttpWrapper>.instance.SendFastForgeReq(_currentWeapon.wuJiangName, delegate(string tips)
            {
                SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get(tips), 2f, 0.5f);
                SingletonBehaviour<TopWindowContent>.instance.UpdateValue();
                LoadExclusiveWeaponListInfo();
            });
        }
    }

    /// <summary>
    /// Charges the per-minute cost for every started minute. For example, 125,000 ms is 125 s,
    /// which is 2 whole minutes plus 5 s, so at 10 per minute the total is 3 × 10 = 30. Exactly 120
    /// s costs 20.
    /// </summary>
    private int GetTotalCost()
    {
        int restSeconds = (int)(_currentWeapon.forgeRestTime / 1000);
        int fastForgeCost = SingletonBehaviour<HttpWrapper>.instance.GetFastForgeCost(_currentWeapon.forgeLevel);
        int wholeMinutes = restSeconds / 60;
        int leftoverSeconds = restSeconds % 60;
        int totalCost = wholeMinutes * fastForgeCost;
        if (leftoverSeconds > 0)
        {
            totalCost += fastForgeCost;
        }

        return totalCost;
    }

    private void OnForgeCompleteBtnClick(GameObject sender)
    {
        SingletonBehaviour<HttpWrapper>.instance.SendForgeCompleteReq(_currentWeapon.wuJiangName, delegate(string tips)
        {
            // Only the forge-success tip plays the animation, which also shows the fight gain
            // against the stored baseline.
            if (tips.Equals("e_tips_forgeSuccess"))
            {
                StopCoroutine("ShowSuccessAnimation");
                StartCoroutine(ShowSuccessAnimation(tips));
            }
            else
            {
                SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get(tips), 2f, 0.5f);
            }

            LoadExclusiveWeaponListInfo();
        });
    }

    private void ShowQuenchingWindow(bool isTrue)
    {
        _quenchingWindow.SetActive(isTrue);
    }

    private void ShowForgeMaterialWindow(bool isTrue)
    {
        _forgeMaterialWindow.SetActive(isTrue);
    }

    private void ShowForgeBtn(bool isTrue)
    {
        _forgeBtn.SetActive(isTrue);
    }

    private void ShowForgingWindow(bool isTrue)
    {
        _forgingWindow.SetActive(isTrue);
    }

    private void ShowSelectedCfwCam(bool isTrue)
    {
        if (_selectedCfwCam != null)
        {
            _selectedCfwCam.SetActive(isTrue);
        }
    }

    private void ShowForgeComplteWindow(bool isTrue)
    {
        _forgeCompleteWindow.SetActive(isTrue);
    }

    private void ShowAttributeWindow(bool isTrue)
    {
        _attributesWindow.SetActive(isTrue);
        if (isTrue)
        {
            LoadAttributesInfo();
        }
    }

    private void ShowForgeLevelMaxWindow(bool isTrue)
    {
        _forgeLevelMaxWindow.SetActive(isTrue);
    }

    /// <summary>
    /// The selected-item camera is off while the material window is open. Closing the window clears
    /// the selected material, so the next opening starts from the first owned material.
    /// </summary>
    private void ShowQuenchingMaterialWindow(bool isTrue)
    {
        _quenchingMaterialWindow.SetActive(isTrue);
        ShowSelectedCfwCam(!isTrue);
        if (!isTrue)
        {
            _currentQuenchingMaterial = null;
        }
    }

    /// <summary>
    /// Stops at the first material the player has too few of. An empty requirement list counts as
    /// enough.
    /// </summary>
    private bool CheckIsForgeMaterialsEnough(ExclusiveWeapon weapon)
    {
        bool result = true;
        List<ForgeMaterialItemInfo> forgeMaterialItemInfos = SingletonBehaviour<HttpWrapper>.instance.GetForgeMaterialItemInfos(weapon.forgeLevel);
        for (int i = 0; i < forgeMaterialItemInfos.Count; i++)
        {
            int packageItemNum = SingletonBehaviour<HttpWrapper>.instance.GetPackageItemNum(forgeMaterialItemInfos[i].itemId);
            int requireNum = forgeMaterialItemInfos[i].requireNum;
            if (packageItemNum < requireNum)
            {
                result = false;
            }

            if (!result)
            {
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// True when the preview exp reaches 100 or more over the maximum. For example, with a maximum
    /// of 1000, 950 stored plus 150 added is 1100, which returns true. With no material selected,
    /// it returns false.
    /// </summary>
    private bool CheckIsQuenchingExpOverMaxTooMuch()
    {
        if (_currentQuenchingMaterial == null)
        {
            return false;
        }

        int addedExp = _currentQuenchingMaterial.expAddition * InputNum;
        int maxExp = _maxQuenchingExp;
        return _currentWeapon.currentQuenchingExp + addedExp >= maxExp + 100;
    }

    private bool CheckIsInputNumMax()
    {
        // Uses strict greater-than, so 8 new inputs plus 2 already used against a limit of 10 is
        // still allowed.
        return InputNum + _currentWeapon.alreadyInputNum > _limitNum;
    }

    private bool CheckIsInputMaterialNumMin()
    {
        return InputNum <= 0;
    }

    private bool CheckIsForgeLevelMax(ExclusiveWeapon weapon)
    {
        return weapon.forgeLevel >= _maxForgeLevel;
    }

    /// <summary>
    /// The silver needed is the cost times InputNum, checked through TopWindowContent. With no
    /// material selected, it returns false.
    /// </summary>
    private bool CheckIsSilverEnough()
    {
        if (_currentQuenchingMaterial == null)
        {
            return false;
        }

        int cost = _currentQuenchingMaterial.cost;
        int silverNum = cost * InputNum;
        return SingletonBehaviour<TopWindowContent>.instance.CheckSilver(silverNum);
    }

    private bool CheckIsGoldEnough(int cost)
    {
        return SingletonBehaviour<TopWindowContent>.instance.CheckGold(cost);
    }
}
