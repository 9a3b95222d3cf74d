/*
 * Runs a screen where the player fills a left and a right WuJiang slot from a scroll list and then
 * transfers between them for an item cost. A list click goes to OnWuJiangItemClick, which routes
 * the pick by _from (1 = left, 2 = right) and loads server detail asynchronously. The callback
 * builds a WuJiangAttribute in GetWuJiangAttributeInfo, shows it as text, slider fills, icon,
 * frame and stars, and loads a 3D model placed at _3DPos. OnInheritBtnClick and then
 * OnConfirmBtnClick check that both slots are filled, that neither is forging and that enough
 * items are held, before sending the request. On success StartChangeAttributes animates the stats
 * from the "before" to the "later" values; _isAttributeChanging blocks closing and inheriting
 * until it ends. InitOther must run InitUI before any list click, and DoShowUI must fill the cost
 * list before a cost is computed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public sealed class WuJiangInheritUIManager : UIManager
{
    /// <summary>
    /// Cost per break level, indexed by the higher break level of the two picks in
    /// GetWuJiangInheritCost. It is refreshed from SysInfo each time the screen is shown.
    /// </summary>
    private List<int> _wuJiangInheritCostArr;
    /// <summary>
    /// Package item id whose count CheckIsInheritItemEnough compares with the cost.
    /// </summary>
    private string _inheritItemId;

    private WuJiangInheritList _wuJiangList;

    private WuJiangBase _leftWuJiangBase;
    /// <summary>
    /// "before" holds the stats captured when the side was picked (or at the end of the last
    /// transition); "later" holds the stats read back after a successful inherit.
    /// StartChangeAttributes interpolates between the two.
    /// </summary>
    private WuJiangAttribute _wuJiangAttribute_left_before;
    private WuJiangAttribute _wuJiangAttribute_left_later;
    private float _expRate_left_before;
    private float _expRate_left_later;

    private WuJiangBase _rightWuJiangBase;
    private WuJiangAttribute _wuJiangAttribute_right_before;
    private WuJiangAttribute _wuJiangAttribute_right_later;
    private float _expRate_right_before;
    private float _expRate_right_later;

    /// <summary>
    /// Target position for the next model. It is set just before each Load3D call, but it is read
    /// only inside the model-load callback, so its value at the moment that callback fires is what
    /// gets used.
    /// </summary>
    private Vector3 _3DPos;

    /// <summary>
    /// Side being filled: 1 for left, 2 for right. The add and avatar buttons set it before opening
    /// the list. OnWuJiangItemClick and its detail callback read it.
    /// </summary>
    private int _from;
    /// <summary>
    /// Gates the idle loop in DoAni. While it is false, DoAni binds the clips, plays the first one
    /// and exits without cycling.
    /// </summary>
    private bool showRandomAction = false;

    /// <summary>
    /// Denominators for the slider fills in GetSliderValue, loaded once from WuJiangInheritTbl by
    /// InitMaxValue.
    /// </summary>
    private int _maxLife;
    private int _maxHurt;
    private int _maxHit;
    private int _maxNormalDefense;
    private int _maxDodge;
    private int _maxCrit;
    private int _maxMagicDefense;

    /// <summary>
    /// Set at the start of StartChangeAttributes and cleared on its final frame. While it is true,
    /// OnCloseBtnClick and OnInheritBtnClick return immediately.
    /// </summary>
    private bool _isAttributeChanging = false;

    /// <summary>
    /// Used both as container index 10 in InitInheritUI and as the animation slot that DoAni binds
    /// the last action to.
    /// </summary>
    private const int Kneel = 10;
    /// <summary>
    /// Length of the stat transition in seconds. Each frame adds Time.deltaTime / 2 to the
    /// progress, so it reaches 1 after about two seconds.
    /// </summary>
    private const int TIME_CHANGING = 2;
    /// <summary>
    /// Positions passed to SetPosition for the left and right models once they finish loading.
    /// </summary>
    private readonly Vector3 LEFT_POS = new Vector3(1.58f, 0.7f, 0);
    private readonly Vector3 RIGHT_POS = new Vector3(-1.34f, 0.7f, 0);

    private List<WuJiangBase> _wuJiangBases;

    /// <summary>
    /// Asset cache group key passed to CacheAssets in DoInitShow.
    /// </summary>
    protected override string groupName
    {
        get { return "Inherit"; }
    }

    #region UI Containers
    /// <summary>
    /// Lists filled from container components on the same GameObject. Every fixed index in
    /// InitInheritUI depends on the order of entries in these lists.
    /// </summary>
    private List<GameObject> _gameObjects;
    private List<UILabel> _uiLabels;
    private List<UISprite> _uiSprites;
    private List<UISlider> _uiSliders;
    private List<UI3DFX> _ui3dFx;

    private GameObject _selectWuJiangPanel;
    private GameObject _confirmPanel;
    private GameObject _scrollView;
    private GameObject _cfwCam;
    private GameObject _leftAddPanel;
    private GameObject _rightAddPanel;
    private GameObject _leftWuJiangBtn;
    private GameObject _rightWuJiangBtn;
    private GameObject _ruleObj;

    private GameObject _star_left_mainPanel;
    private GameObject _star_right_mainPanel;
    private GameObject _star_left_confirmPanel;
    private GameObject _star_right_confirmPanel;

    private UILabel _name_left;
    private UILabel _level_left;
    private UILabel _fight_left;
    private UILabel _life_left;
    private UILabel _hurt_left;
    private UILabel _normalDefense_left;
    private UILabel _magicDefense_left;
    private UILabel _hit_left;
    private UILabel _dodge_left;
    private UILabel _crit_left;
    private UILabel _lifeAdd_left;
    private UILabel _hurtAdd_left;
    private UILabel _hitAdd_left;
    private UILabel _dodgeAdd_left;
    private UILabel _critAdd_left;
    private UILabel _normalDefenseAdd_left;
    private UILabel _magicDefenseAdd_left;

    private UILabel _name_right;    
    private UILabel _level_right;
    private UILabel _fight_right;
    private UILabel _life_right;
    private UILabel _hurt_right;
    private UILabel _normalDefense_right;
    private UILabel _magicDefense_right;
    private UILabel _hit_right;
    private UILabel _dodge_right;
    private UILabel _crit_right;
    private UILabel _lifeAdd_right;
    private UILabel _hurtAdd_right;
    private UILabel _hitAdd_right;
    private UILabel _dodgeAdd_right;
    private UILabel _critAdd_right;
    private UILabel _normalDefenseAdd_right;
    private UILabel _magicDefenseAdd_right;

    private UILabel _inheritCost;

    private UISprite _lifeSlider_left;
    private UISprite _hurtSlider_left;
    private UISprite _hitSlider_left;
    private UISprite _normalDefenseSlider_left;
    private UISprite _dodgeSlider_left;
    private UISprite _critSlider_left;
    private UISprite _magicDefenseSlider_left;

    private UISprite _lifeSlider_right;
    private UISprite _hurtSlider_right;
    private UISprite _hitSlider_right;
    private UISprite _normalDefenseSlider_right;
    private UISprite _dodgeSlider_right;
    private UISprite _critSlider_right;
    private UISprite _magicDefenseSlider_right;

    private UISprite _icon_left_mainPanel;
    private UISprite _frame_left_mainPanel;

    private UISprite _icon_right_mainPanel;
    private UISprite _frame_right_mainPanel;

    private UISprite _icon_left_confirmPanel;
    private UISprite _frame_left_confirmPanel;

    private UISprite _icon_right_confirmPanel;
    private UISprite _frame_right_confirmPanel;

    #endregion

    #region Init
    //===================================================Init===================================================
    protected override void InitOther()
    {
        // Set before InitUI, which builds the fields and the list that every later handler uses.
        hideTopWindow = true;
        InitUI();
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        // Caches the group's assets plus the named item asset. After onFinished runs, the select
        // and confirm panels are moved to LayerManager.Before3DUILayer.
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
            {
                onFinished();

                LocalUtils.Utils.SetLayer(_selectWuJiangPanel, LayerManager.Before3DUILayer);
                LocalUtils.Utils.SetLayer(_confirmPanel, LayerManager.Before3DUILayer);
            },
                                             
            "ui_item_wujiangdetailwujiang"
        );
    }

    protected override void DoShowUI()
    {
        base.DoShowUI();

        // Read on every show. GetWuJiangInheritCost indexes this list, so it has to be filled
        // before any cost is shown or checked.
        _wuJiangInheritCostArr = SingletonBehaviour<HttpWrapper>.instance.SysInfo.wuJiangInheritCostArr;
        _inheritItemId = SingletonBehaviour<HttpWrapper>.instance.SysInfo.inheritItemId;
    }

    protected override void DoEnable()
    {
        // Creates the model camera only when none exists. DeActive destroys it and sets the field
        // to null, so each enable after a deactivate builds a new one.
        if (_cfwCam == null)
        {
            _cfwCam = new GameObject("cfwWuJiangDetailCam");
            Camera cam = _cfwCam.AddComponent<Camera>();

            // Clearing only depth keeps whatever earlier cameras drew and draws the models over
            // it. The culling mask ORs the bits of the Default, Body and Weapon layers, so only
            // those layers are rendered.
            cam.clearFlags = CameraClearFlags.Depth;
            cam.depth = 2;
            cam.cullingMask = 1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon;
            // 近景
            cam.fieldOfView = 30;
            cam.nearClipPlane = 0.01f;
            cam.farClipPlane = 300;

            // The camera sits at z 5.5 and is rotated 180 degrees on y, so it looks back toward
            // the origin where the models are positioned.
            cam.transform.localPosition = new Vector3(0.1f, 0.9f, 5.5f);
            cam.transform.localRotation = Quaternion.Euler(-2, 180, 0);
            cam.orthographic = false;
        }
    }

    protected override void DeActive()
    {
        // Removes the model camera and returns every 3D model taken from UI3DHelper when the
        // screen deactivates.
        Destroy(_cfwCam);
        _cfwCam = null;
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
    }

    private void InitUI()
    {
        // Order matters: the containers must exist before InitInheritUI indexes them, and
        // InitInheritUI sets _scrollView, which InitListData adds the list component to.
        InitContainers();

        InitInheritUI();

        InitListData();
    }

    private void InitContainers()
    {
        _gameObjects = GetComponent<GameObjectContainer>().pars;
        _uiLabels = GetComponent<UILabelContainer>().labels;
        _uiSprites = GetComponent<UISpriteContainer>().sprites;
        _uiSliders = GetComponent<UISliderContainer>().sliders;
        _ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;
    }

    private void InitListData()
    {
        // The list component is added at runtime. Its item clicks are routed to
        // OnWuJiangItemClick.
        _wuJiangList = _scrollView.AddComponent<WuJiangInheritList>();
        _wuJiangList.OnDetailClick = OnWuJiangItemClick;

        InitMaxValue();

        // An empty attribute set fills every stat label with its default value and gives zero
        // slider fills. Because no side is picked yet, LoadWuJiangIconAndFrame clears the icons
        // and frames.
        LoadLeftWuJiangInFo(new WuJiangAttribute());
        LoadRightWuJiangInFo(new WuJiangAttribute());

        // The difference labels stay hidden until StartChangeAttributes shows them.
        ShowAddLabel(false);
    }

    private void InitInheritUI()
    {
        // Fixed indexes into the container lists. The label indexes are not contiguous: the
        // defense difference labels sit at 33–36, after the cost label at 30.
        _selectWuJiangPanel = _gameObjects[0];
        _confirmPanel = _gameObjects[1];
        _scrollView = _gameObjects[2];
        _leftAddPanel = _gameObjects[3];
        _rightAddPanel = _gameObjects[4];
        _leftWuJiangBtn = _gameObjects[5];
        _rightWuJiangBtn = _gameObjects[6];

        _star_left_mainPanel = _gameObjects[7];
        _star_right_mainPanel = _gameObjects[8];
        _star_left_confirmPanel = _gameObjects[9];
        _star_right_confirmPanel = _gameObjects[Kneel];

        _fight_left = _uiLabels[0];
        _life_left = _uiLabels[1];
        _hurt_left = _uiLabels[2];
        _normalDefense_left = _uiLabels[3];
        _magicDefense_left = _uiLabels[4];
        _hit_left = _uiLabels[5];
        _dodge_left = _uiLabels[6];
        _crit_left = _uiLabels[7];
        _lifeAdd_left = _uiLabels[8];
        _hurtAdd_left = _uiLabels[9];
        _hitAdd_left = _uiLabels[Kneel];
        _dodgeAdd_left = _uiLabels[11];
        _critAdd_left = _uiLabels[12];
        _normalDefenseAdd_left = _uiLabels[33];
        _magicDefenseAdd_left = _uiLabels[34];

        _fight_right = _uiLabels[13];
        _life_right = _uiLabels[14];
        _hurt_right = _uiLabels[15];
        _normalDefense_right = _uiLabels[16];
        _magicDefense_right = _uiLabels[17];
        _hit_right = _uiLabels[18];
        _dodge_right = _uiLabels[19];
        _crit_right = _uiLabels[20];
        _lifeAdd_right = _uiLabels[21];
        _hurtAdd_right = _uiLabels[22];
        _hitAdd_right = _uiLabels[23];
        _dodgeAdd_right = _uiLabels[24];
        _critAdd_right = _uiLabels[25];
        _normalDefenseAdd_right = _uiLabels[35];
        _magicDefenseAdd_right = _uiLabels[36];

        _name_left = _uiLabels[26];
        _level_left = _uiLabels[27];

        _name_right = _uiLabels[28];
        _level_right = _uiLabels[29];

        _inheritCost = _uiLabels[30];

        _lifeSlider_left = _uiSprites[0];
        _hurtSlider_left = _uiSprites[1];
        _hitSlider_left = _uiSprites[2];
        _normalDefenseSlider_left = _uiSprites[3];
        _dodgeSlider_left = _uiSprites[4];
        _critSlider_left = _uiSprites[5];
        _magicDefenseSlider_left = _uiSprites[6];

        _lifeSlider_right = _uiSprites[7];
        _hurtSlider_right = _uiSprites[8];
        _hitSlider_right = _uiSprites[9];
        _normalDefenseSlider_right = _uiSprites[Kneel];
        _dodgeSlider_right = _uiSprites[11];
        _critSlider_right = _uiSprites[12];
        _magicDefenseSlider_right = _uiSprites[13];

        _icon_left_mainPanel = _uiSprites[14];
        _frame_left_mainPanel = _uiSprites[15];

        _icon_right_mainPanel = _uiSprites[16];
        _frame_right_mainPanel = _uiSprites[17];

        _icon_left_confirmPanel = _uiSprites[18];
        _frame_left_confirmPanel = _uiSprites[19];

        _icon_right_confirmPanel = _uiSprites[20];
        _frame_right_confirmPanel = _uiSprites[21];
    }

    /// <summary>
    /// Reads the table maxima once. A zero maximum here would make GetSliderValue divide by zero.
    /// </summary>
    private void InitMaxValue()
    {
        _maxLife = WuJiangInheritTbl.GetLife();
        _maxHurt = WuJiangInheritTbl.GetHurt();
        _maxHit = WuJiangInheritTbl.GetHit();
        _maxNormalDefense = WuJiangInheritTbl.GetNormalDefense();
        _maxDodge = WuJiangInheritTbl.GetDodge();
        _maxCrit = WuJiangInheritTbl.GetCrit();
        _maxMagicDefense = WuJiangInheritTbl.GetMagicDefense();
    }

    //===============================================Events======================================================
    private void OnLeftAddBtnClick(GameObject sender)
    {
        // The left add button and the left avatar button do the same thing: mark the left side and
        // open the list with every WuJiang.
        _from = 1;
        ShowSelectWuJiangPanel(true);
        LoadWuJiangs();
    }

    private void OnRightAddBtnClick(GameObject sender)
    {
        _from = 2;
        ShowSelectWuJiangPanel(true);
        LoadWuJiangs();
    }

    private void OnSelectedPanelCloseBtnClick(GameObject sender)
    {
        ShowSelectWuJiangPanel(false);
    }

    private void ShowLeftAddBtn(bool isTrue)
    {
        _leftAddPanel.SetActive(isTrue);
    }

    private void ShowRightAddBtn(bool isTrue)
    {
        _rightAddPanel.SetActive(isTrue);
    }

    private void ShowLeftWuJiangBtn(bool isTrue)
    {
        _leftWuJiangBtn.SetActive(isTrue);
    }

    private void ShowRightWuJiangBtn(bool isTrue)
    {
        _rightWuJiangBtn.SetActive(isTrue);
    }

    private void OnLeftWuJiangBtnClick(GameObject sender)
    {
        _from = 1;
        ShowSelectWuJiangPanel(true);
        LoadWuJiangs();
    }

    private void OnRightWuJiangBtnClick(GameObject sender)
    {
        _from = 2;
        ShowSelectWuJiangPanel(true);
        LoadWuJiangs();
    }
    
    private void ShowSelectWuJiangPanel(bool isTrue)
    {
        _selectWuJiangPanel.SetActive(isTrue);
    }

    private void LoadWuJiangs()
    {
        // Rebuilds the list from the full roster each time it is opened, then repositions the
        // items.
        List<WuJiangBase> wujiangs = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangs();
        _wuJiangList.UpdateList(wujiangs);
        _wuJiangList.Reposition();
    }

    /// <summary>
    /// Ignores clicks on items that are already selected or that are not in the list. Otherwise it
    /// closes the list, recycles the model on the target side, and fills that side once the detail
    /// arrives.
    /// </summary>
    private void OnWuJiangItemClick(WuJiangBase wuJ)
    {
        WuJiangInheritListItem item = null;

        // True when the clicked WuJiang's item has a SelectedState other than -1, meaning it
        // already fills one of the two sides.
        if(CheckIsClickWuJiangSelected(wuJ, out item))
        {
            return;
        }

        if(item == null)
        {
            return;
        }

        // Recomputes the state by name against the current picks: 0 if it matches left, 1 if it
        // matches right, -1 if it matches neither. Only an unpicked WuJiang continues past this
        // point.
        item.SelectedState = GetSelectedState(item);

        if (item.SelectedState != -1)
        {
            return;
        }

        ShowSelectWuJiangPanel(false);

        // The old model on the chosen side is recycled before the new one is requested, so that
        // side never holds two models.
        if (_from == 1)
        {
            if (_leftWuJiangBase != null)
            {
                SingletonBehaviour<UI3DHelper>.instance.Recycle3DModel(_leftWuJiangBase.name);
            }
        }
        else if (_from == 2)
        {
            if (_rightWuJiangBase != null)
            {
                SingletonBehaviour<UI3DHelper>.instance.Recycle3DModel(_rightWuJiangBase.name);
            }
        }

        // The detail arrives asynchronously, and the callback reads _from at the time it runs.
        SingletonBehaviour<HttpWrapper>.instance.LoadWuJiangDetail(wuJ.name, w =>
            {
                if(_from == 1)
                {
                    ShowLeftAddBtn(false);
                    ShowLeftWuJiangBtn(true);
                
                    _leftWuJiangBase = wuJ;
                    _wuJiangAttribute_left_before = GetWuJiangAttributeInfo(_leftWuJiangBase);
                    // The float cast avoids integer division. For example, currentExp 50 and
                    // nextLevelExp 200 give 0.25 instead of 0.
                    _expRate_left_before = (float)w.currentExp/w.nextLevelExp;
                
                    // _3DPos must be set before Load3D, because the model callback reads it.
                    _3DPos = LEFT_POS;
                    // Marks the list item as the left pick, so a later click on it returns early
                    // in CheckIsClickWuJiangSelected.
                    item.SelectedState = 0;
                    Load3D(w);

                    _name_left.text = GetWuJiangName(_leftWuJiangBase);
                    LoadLeftWuJiangInFo(_wuJiangAttribute_left_before);
                }
                else if(_from == 2)
                {
                    ShowRightAddBtn(false);
                    ShowRightWuJiangBtn(true);
                
                    _rightWuJiangBase = wuJ;                
                    _wuJiangAttribute_right_before = GetWuJiangAttributeInfo(_rightWuJiangBase);
                    _expRate_right_before = (float)w.currentExp/w.nextLevelExp;

                    _3DPos = RIGHT_POS;
                    item.SelectedState = 1;
                    Load3D(w);

                    _name_right.text = GetWuJiangName(_rightWuJiangBase);
                    LoadRightWuJiangInFo(_wuJiangAttribute_right_before);
                }
            }, null);        
    }

    private void Load3D(WuJiang wuJiang)
    {
        // Collects idle clips from columns 4–6 of the "startAni" row, skipping empty cells, and
        // always appends the kneel clip from "mainAni" last. The list therefore holds one to four
        // names, with the kneel clip at the end.
        var actionTbl = ResTableContainer.GetTable("startAni");
        string[] role_Ani_Info = actionTbl.GetRowAll(wuJiang.name);
        List<string> actions = new List<string>();

        if (!string.IsNullOrEmpty(role_Ani_Info[4]))
        {
            actions.Add(role_Ani_Info[4]);
        }
        
        if (!string.IsNullOrEmpty(role_Ani_Info[5]))
        {
            actions.Add(role_Ani_Info[5]);
        }
        
        if (!string.IsNullOrEmpty(role_Ani_Info[6]))
        {
            actions.Add(role_Ani_Info[6]);
        }
        
        // kneel
        actions.Add(ResTableFullNameWrapper.GetItem("mainAni", wuJiang.name, "kneel"));

        // The model is loaded far off to the side at x = -100. Its callback moves it to _3DPos
        // only after it has loaded successfully.
        Vector3 pos = new Vector3(-100, 0, 0);
        SingletonBehaviour<UI3DHelper>.instance.DoLoad3DModel(
            SingletonBehaviour<UI3DHelper>.instance.UI3DGroup,
            wuJiang.name, wuJiang.weapon.extra,
            wuJiang.weapon.detail.modelName,
            wuJiang.weapon.detail.assistModelName,
            pos, new Vector3(0, -12, 0), Vector3.one, false,
            actions.ToArray(), (string name, string[] currentNames, List<string> temp) => SingletonBehaviour<UI3DHelper>.instance.ActionAniAsset(name, currentNames, temp), person =>
                {
                    if (person != null)
                    {
                        // ToArray gives DoAni its own array, which DoAni rewrites in place with
                        // adjusted full names.
                        StartCoroutine(DoAni(person, actions.ToArray()));

                        SingletonBehaviour<UI3DHelper>.instance.LoadWuJiangFx(person, wuJiang.name, wuJiang.detail.star, string.Empty);
                        SingletonBehaviour<UI3DHelper>.instance.SetPosition(person, _3DPos);
                    }
                }
            );
    }

    /// <summary>
    /// Binds the first clip to slot 0, the last to slot Kneel and the middle clips to slots 1
    /// onward. For example, [a, b, c, k] binds a→0, b→1, c→2 and k→10. The loop cycles only while
    /// showRandomAction is true and the object is alive and active.
    /// </summary>
    private IEnumerator DoAni(GameObject currentObj, string[] actions)
    {
        for (var i = 0; i < actions.Length; i++)
        {
            actions[i] = ResTableFullNameWrapper.AjustActionFullName(actions[i]);
        }

        AnimationBehaviour animation = ModelWrapper.BindAni(currentObj, 0, actions[0], 0.1f);

        ModelWrapper.BindAni(currentObj, Kneel, actions[actions.Length - 1], 0.1f);

        for (var i = 1; i < actions.Length - 1; ++i)
        {
            ModelWrapper.BindAni(currentObj, 0 + i, actions[i], 0.1f);
        }

        var step = 0;
        animation.Play(step, true, false);

        // At step 0 it waits 3 s and then has a 1-in-2 chance (Range(0, 2) returns 0 or 1) of
        // playing step 1. When step 1 finishes, a three-clip list returns to 0, while a longer
        // list moves on to step 2. Step 2 holds for 6 s and then returns to 0. Any other step,
        // including step 1 while it is still playing, just waits one frame.
        while (showRandomAction && currentObj != null && currentObj.activeInHierarchy)
        {
            if (step == 0 && actions.Length > 1)
            {
                yield return new WaitForSeconds(3.0f);
                var random = UnityEngine.Random.Range(0, 2);

                if (random == 0 && showRandomAction && currentObj != null && currentObj.activeInHierarchy)
                {
                    ++step;
                    animation.DoPlay(step, null, null, () =>
                    {
                        if (showRandomAction && currentObj != null && currentObj.activeInHierarchy)
                        {
                            if (actions.Length == 3)
                            {
                                step = 0;
                                animation.Play(step, false, true);
                            }
                            else
                            {
                                ++step;
                            }
                        }
                    }, true, 1f);
                }
            }
            else if (step == 2)
            {
                //hold
                animation.Play(step, false, true);
                yield return new WaitForSeconds(6.0f);

                step = 0;
                animation.Play(step, false, true);
            }
            else
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Maps a list item to the side it fills by comparing names: 0 for left, 1 for right, -1 for
    /// neither.
    /// </summary>
    private int GetSelectedState(WuJiangInheritListItem item)
    {
        if (_leftWuJiangBase != null && _leftWuJiangBase.name.Equals(item.Value.name))
        {
            return 0;
        }

        if (_rightWuJiangBase != null && _rightWuJiangBase.name.Equals(item.Value.name))
        {
            return 1;
        }

        return -1;
    }

    private void OnSelectedPanelShadeClick(GameObject sender)
    {
        ShowSelectWuJiangPanel(false);
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        // Closing is blocked while the stat transition is running.
        if(_isAttributeChanging)
        {
            return;
        }

        ReturnBack(sender, null);
    }

    private void OnInheritBtnClick(GameObject obj)
    {
        Debug.Log("OnInheritBtnClick");
        if(_isAttributeChanging)
        {
            return;
        }


        // The null check must come first, because CheckIsExistWuJiangForging dereferences both
        // picks.
        if (CheckIsExistWuJiangNull())
        {
            Debug.Log("有武将为空");
            return;
        }

        if (CheckIsExistWuJiangForging())
        {
            Debug.Log("有武将正在锻造武器");
            return;
        }

        ShowConfirmPanel(true);
        LoadConfirmPanelInfo();
    }

    private void OnRuleBtnClick(GameObject sender)
    {
        // RuleView receives the current _ruleObj. Its callback stores the resulting object and
        // moves it to the same layer as the other panels.
        RuleView.ShowRuleView(gameObject, _ruleObj, ERuleType.WuJiangInherit,
                              (o) =>
        {
            _ruleObj = o;
            LocalUtils.Utils.SetLayer(_ruleObj, LayerManager.Before3DUILayer);
        });
    }

    private void OnRuleCloseClick(GameObject sender)
    {
        // Depends on _ruleObj having been set by an earlier rule-button click.
        _ruleObj.SetActive(false);
    }
    
    private void ShowConfirmPanel(bool isTrue)
    {
        _confirmPanel.SetActive(isTrue);
    }

    /// <summary>
    /// Fills the left stat text and slider fills, then sets the icon, frame and stars on both the
    /// main panel and the confirm panel from _leftWuJiangBase.
    /// </summary>
    private void LoadLeftWuJiangInFo(WuJiangAttribute att)
    {
        //武将属性
        LoadLeftWuJiangAttributesInfo(att);

        //滚动条
        LoadLeftSlidersInfo(att);

        //头像&品级框
        LoadWuJiangIconAndFrame(_leftWuJiangBase, _icon_left_mainPanel, _frame_left_mainPanel, _star_left_mainPanel);
        LoadWuJiangIconAndFrame(_leftWuJiangBase, _icon_left_confirmPanel, _frame_left_confirmPanel, _star_left_confirmPanel);
    }

    /// <summary>
    /// Mirrors LoadLeftWuJiangInFo for the right side, using _rightWuJiangBase.
    /// </summary>
    private void LoadRightWuJiangInFo(WuJiangAttribute att)
    {
        //武将属性
        LoadRightWuJiangAttributesInfo(att);

        //滚动条
        LoadRightSlidersInfo(att);

        //头像&品级框
        LoadWuJiangIconAndFrame(_rightWuJiangBase, _icon_right_mainPanel, _frame_right_mainPanel, _star_right_mainPanel);
        LoadWuJiangIconAndFrame(_rightWuJiangBase, _icon_right_confirmPanel, _frame_right_confirmPanel, _star_right_confirmPanel);
    }

    /// <summary>
    /// A null WuJiang clears the icon and frame sprites and returns before drawing stars. Otherwise
    /// the icon is bound by name, the frame by breakLevel, and the stars are drawn under starRoot
    /// using the frame's depth.
    /// </summary>
    private void LoadWuJiangIconAndFrame(WuJiangBase wuJiangBase, UISprite icon, UISprite frame, GameObject starRoot)
    {
        if (wuJiangBase == null)
        {
            icon.spriteName = string.Empty;
        }
        else
        {
            AtlasHelper.BindDropSprite(icon, wuJiangBase.name, false);
        }

        if (wuJiangBase == null)
        {
            frame.spriteName = string.Empty;
        }
        else
        {
            StarHelper.BindHeadFrame(frame, wuJiangBase.breakLevel, false);
        }

        if(wuJiangBase == null)
        {
            return;
        }

        StarHelper.ShowStar(starRoot, wuJiangBase.star, frame.depth, Vector3.zero, new Vector3(10, 0, 0), 13, true, true);
    }

    private void LoadLeftSlidersInfo(WuJiangAttribute att)
    {
        _lifeSlider_left.fillAmount = GetSliderValue(att.life, _maxLife);
        _hurtSlider_left.fillAmount = GetSliderValue(att.hurt, _maxHurt);
        _hitSlider_left.fillAmount = GetSliderValue(att.hit, _maxHit);
        _normalDefenseSlider_left.fillAmount = GetSliderValue(att.normalDefense, _maxNormalDefense);
        _dodgeSlider_left.fillAmount = GetSliderValue(att.dodge, _maxDodge);
        _critSlider_left.fillAmount = GetSliderValue(att.crit, _maxCrit);
        _magicDefenseSlider_left.fillAmount = GetSliderValue(att.magicDefense, _maxMagicDefense);
    }

    private void LoadRightSlidersInfo(WuJiangAttribute att)
    {
        _lifeSlider_right.fillAmount = GetSliderValue(att.life, _maxLife);
        _hurtSlider_right.fillAmount = GetSliderValue(att.hurt, _maxHurt);
        _hitSlider_right.fillAmount = GetSliderValue(att.hit, _maxHit);
        _normalDefenseSlider_right.fillAmount = GetSliderValue(att.normalDefense, _maxNormalDefense);
        _dodgeSlider_right.fillAmount = GetSliderValue(att.dodge, _maxDodge);
        _critSlider_right.fillAmount = GetSliderValue(att.crit, _maxCrit);
        _magicDefenseSlider_right.fillAmount = GetSliderValue(att.magicDefense, _maxMagicDefense);
    }

    /// <summary>
    /// Converts a stat into a fill ratio, raising small positive ratios to a minimum sliver. For
    /// example, 30/1000 = 0.03 becomes 0.05, 500/1000 stays 0.5, and 0 or a negative value gives 0.
    /// Ratios above 1 are returned unchanged.
    /// </summary>
    private float GetSliderValue(float value, int max)
    {
        float result = value/max;

        if (result > 0.05f)
        {
            return result;
        }
        else if (result < 0.05 && result > 0)
        {
            return 0.05f;
        }
        else
        {
            return 0;
        }
    }

    private void LoadLeftWuJiangAttributesInfo(WuJiangAttribute att)
    {
        // Overwrites the level and every stat label with localized captions. StartChangeAttributes
        // calls this each frame with interpolated values.
        _level_left.text = "LV."+att.level;
        _life_left.text = Localization.instance.Get("life") + ":" + att.life;
        _hurt_left.text = Localization.instance.Get("hurt") +  ":" + att.hurt;
        _hit_left.text = Localization.instance.Get("hitRate") +  ":" + att.hit;
        _normalDefense_left.text = Localization.instance.Get("normalDefense") +  ":" + att.normalDefense;
        _dodge_left.text = Localization.instance.Get("dodge") +  ":" + att.dodge;
        _crit_left.text = Localization.instance.Get("crit") + ":" + att.crit;
        _magicDefense_left.text = Localization.instance.Get("magicDefense") + ":" + att.magicDefense;
    }

    private void LoadRightWuJiangAttributesInfo(WuJiangAttribute att)
    {
        _level_right.text = "LV."+att.level;
        _life_right.text = Localization.instance.Get("life") + ":" + att.life;
        _hurt_right.text = Localization.instance.Get("hurt") + ":" + att.hurt;
        _hit_right.text = Localization.instance.Get("hitRate") + ":" + att.hit;
        _normalDefense_right.text = Localization.instance.Get("normalDefense") + ":" + att.normalDefense;
        _dodge_right.text = Localization.instance.Get("dodge") + ":" + att.dodge;
        _crit_right.text = Localization.instance.Get("crit") + ":" + att.crit;
        _magicDefense_right.text = Localization.instance.Get("magicDefense") + ":" + att.magicDefense;
    }

    /// <summary>
    /// This overload with two attribute sets fills only the difference labels, not the stat labels.
    /// </summary>
    private void LoadLeftWuJiangAttributesInfo(WuJiangAttribute before, WuJiangAttribute later)
    {
        _lifeAdd_left.text = GetAttributeValue(before.life, later.life);
        _hurtAdd_left.text = GetAttributeValue(before.hurt, later.hurt);
        _hitAdd_left.text = GetAttributeValue(before.hit, later.hit);
        _normalDefenseAdd_left.text = GetAttributeValue(before.normalDefense, later.normalDefense);
        _dodgeAdd_left.text = GetAttributeValue(before.dodge, later.dodge);
        _critAdd_left.text = GetAttributeValue(before.crit, later.crit);
        _magicDefenseAdd_left.text = GetAttributeValue(before.magicDefense, later.magicDefense);
    }

    private void LoadRightWuJiangAttributesInfo(WuJiangAttribute before, WuJiangAttribute later)
    {
        _lifeAdd_right.text = GetAttributeValue(before.life, later.life);
        _hurtAdd_right.text = GetAttributeValue(before.hurt, later.hurt);
        _hitAdd_right.text = GetAttributeValue(before.hit, later.hit);
        _normalDefenseAdd_right.text = GetAttributeValue(before.normalDefense, later.normalDefense);
        _dodgeAdd_right.text = GetAttributeValue(before.dodge, later.dodge);
        _critAdd_right.text = GetAttributeValue(before.crit, later.crit);
        _magicDefenseAdd_right.text = GetAttributeValue(before.magicDefense, later.magicDefense);
    }

    /// <summary>
    /// Formats later minus before inside a colored tag, with zero counted as a gain. For example,
    /// 100→130 gives "+30" in the first tag and 130→100 gives "-30" in the second; the minus sign
    /// comes from the number itself.
    /// </summary>
    private string GetAttributeValue(float before, float later)
    {
        float result = later - before;

        if (result >= 0)
        {
            return "[46edba]+" + result + "[-]";
        }
        else
        {
            return "[fa5944]" + result + "[-]";
        }
    }

    /// <summary>
    /// Toggles all fourteen difference labels on both sides together.
    /// </summary>
    private void ShowAddLabel(bool isTrue)
    {
        _lifeAdd_left.gameObject.SetActive(isTrue);
        _hurtAdd_left.gameObject.SetActive(isTrue);
        _hitAdd_left.gameObject.SetActive(isTrue);
        _dodgeAdd_left.gameObject.SetActive(isTrue);
        _critAdd_left.gameObject.SetActive(isTrue);
        _normalDefenseAdd_left.gameObject.SetActive(isTrue);
        _magicDefenseAdd_left.gameObject.SetActive(isTrue);

        _lifeAdd_right.gameObject.SetActive(isTrue);
        _hurtAdd_right.gameObject.SetActive(isTrue);
        _hitAdd_right.gameObject.SetActive(isTrue);
        _dodgeAdd_right.gameObject.SetActive(isTrue);
        _critAdd_right.gameObject.SetActive(isTrue);
        _normalDefenseAdd_right.gameObject.SetActive(isTrue);
        _magicDefenseAdd_right.gameObject.SetActive(isTrue);
    }

    private void LoadConfirmPanelInfo()
    {
        // Shows 0 when either side is empty, because GetWuJiangInheritCost returns early in that
        // case.
        _inheritCost.text = GetWuJiangInheritCost().ToString();
    }

    private void OnCancelBtnClick(GameObject sender)
    {
        ShowConfirmPanel(false);
    }

    private void OnConfirmPanelShadeClick(GameObject sender)
    {
        ShowConfirmPanel(false);
    }

    /// <summary>
    /// Repeats the inherit checks, because the picks may have changed since the panel opened, and
    /// adds the item-count check. The confirm panel closes right after sending, before the response
    /// arrives.
    /// </summary>
    private void OnConfirmBtnClick(GameObject sender)
    {
        if (CheckIsExistWuJiangNull())
        {
            Debug.Log("有武将为空");
            return;
        }

        if (CheckIsExistWuJiangForging())
        {
            Debug.Log("有武将正在锻造武器");
            return;
        }

        if (!CheckIsInheritItemEnough())
        {
            Debug.Log("印记不足");
            return;
        }

        SingletonBehaviour<HttpWrapper>.instance.SendInheritReq(_leftWuJiangBase.name, _rightWuJiangBase.name, (success) =>
            {
                if (success)
                {
                    // On success it reads each WuJiang's detail and base data again by name, then
                    // computes the "later" attributes from that fresh data for the transition.
                    WuJiang l = SingletonBehaviour<HttpWrapper>.instance.GetWuJiangDetail(_leftWuJiangBase.name);
                    WuJiang r = SingletonBehaviour<HttpWrapper>.instance.GetWuJiangDetail(_rightWuJiangBase.name);
                    
                    _leftWuJiangBase = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(_leftWuJiangBase.name);
                    _wuJiangAttribute_left_later = GetWuJiangAttributeInfo(_leftWuJiangBase);
                    _expRate_left_later = (float)l.currentExp/l.nextLevelExp;

                    _rightWuJiangBase = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(_rightWuJiangBase.name);
                    _wuJiangAttribute_right_later = GetWuJiangAttributeInfo(_rightWuJiangBase);
                    _expRate_right_later = (float)r.currentExp/r.nextLevelExp;

                    // The "before" attributes are left unchanged here, so the animation runs from
                    // the values captured when each side was picked.
                    StartCoroutine(StartChangeAttributes());
                }
                else
                {
                     Debug.Log("非法操作");
                }
            });

        ShowConfirmPanel(false);
    }
     
    /// <summary>
    /// Moves progress from 0 to 1 over TIME_CHANGING seconds. Each frame it interpolates level,
    /// fight and the stats, truncates them to int, and redraws the text and sliders for both sides.
    /// For example, life 1000→1300 at progress 0.5 shows 1150. At 60 fps each frame adds about
    /// 0.0083, so the animation takes about 120 frames.
    /// </summary>
    private IEnumerator StartChangeAttributes()
    {
        float years = 0;
        _isAttributeChanging = true;
        
        ShowAddLabel(true);
        // The difference labels show the final gain for the whole animation, while the stat labels
        // count up toward it.
        LoadLeftWuJiangAttributesInfo(_wuJiangAttribute_left_before, _wuJiangAttribute_left_later);
        LoadRightWuJiangAttributesInfo(_wuJiangAttribute_right_before, _wuJiangAttribute_right_later);

        // The names are rebuilt from the refreshed bases, because the color key depends on
        // breakLevel.
        _name_left.text = GetWuJiangName(_leftWuJiangBase);
        _name_right.text = GetWuJiangName(_rightWuJiangBase);

        while (true)
        {
            years += Time.deltaTime / TIME_CHANGING;

            WuJiangAttribute wuJiangAttribute_left_temp = new WuJiangAttribute();
            WuJiangAttribute wuJiangAttribute_right_temp = new WuJiangAttribute();

            // Snaps progress to exactly 1 once it is within 1e-5, so the completion check below
            // always fires instead of drifting past it.
            if (years > 1f - 1e-05f)
            {
                years = 1f;
            }

            #region left
            wuJiangAttribute_left_temp.level = (int)Mathf.Lerp(_wuJiangAttribute_left_before.level, _wuJiangAttribute_left_later.level, years);
            wuJiangAttribute_left_temp.fight = (int)Mathf.Lerp(_wuJiangAttribute_left_before.fight, _wuJiangAttribute_left_later.fight, years);
            wuJiangAttribute_left_temp.life = (int)Mathf.Lerp(_wuJiangAttribute_left_before.life, _wuJiangAttribute_left_later.life, years);
            wuJiangAttribute_left_temp.hurt = (int)Mathf.Lerp(_wuJiangAttribute_left_before.hurt, _wuJiangAttribute_left_later.hurt, years);
            wuJiangAttribute_left_temp.normalDefense = (int)Mathf.Lerp(_wuJiangAttribute_left_before.normalDefense, _wuJiangAttribute_left_later.normalDefense, years);
            wuJiangAttribute_left_temp.magicDefense = (int)Mathf.Lerp(_wuJiangAttribute_left_before.magicDefense, _wuJiangAttribute_left_later.magicDefense, years);
            wuJiangAttribute_left_temp.hit = (int)Mathf.Lerp(_wuJiangAttribute_left_before.hit, _wuJiangAttribute_left_later.hit, years);
            wuJiangAttribute_left_temp.dodge = (int)Mathf.Lerp(_wuJiangAttribute_left_before.dodge, _wuJiangAttribute_left_later.dodge, years);
            wuJiangAttribute_left_temp.crit = (int)Mathf.Lerp(_wuJiangAttribute_left_before.crit, _wuJiangAttribute_left_later.crit, years);

            LoadLeftSlidersInfo(wuJiangAttribute_left_temp);
            LoadLeftWuJiangAttributesInfo(wuJiangAttribute_left_temp);
            #endregion

            #region right
            wuJiangAttribute_right_temp.level = (int)Mathf.Lerp(_wuJiangAttribute_right_before.level, _wuJiangAttribute_right_later.level, years);
            wuJiangAttribute_right_temp.fight = (int)Mathf.Lerp(_wuJiangAttribute_right_before.fight, _wuJiangAttribute_right_later.fight, years);
            wuJiangAttribute_right_temp.life = (int)Mathf.Lerp(_wuJiangAttribute_right_before.life, _wuJiangAttribute_right_later.life, years);
            wuJiangAttribute_right_temp.hurt = (int)Mathf.Lerp(_wuJiangAttribute_right_before.hurt, _wuJiangAttribute_right_later.hurt, years);
            wuJiangAttribute_right_temp.normalDefense = (int)Mathf.Lerp(_wuJiangAttribute_right_before.normalDefense, _wuJiangAttribute_right_later.normalDefense, years);
            wuJiangAttribute_right_temp.magicDefense = (int)Mathf.Lerp(_wuJiangAttribute_right_before.magicDefense, _wuJiangAttribute_right_later.magicDefense, years);
            wuJiangAttribute_right_temp.hit = (int)Mathf.Lerp(_wuJiangAttribute_right_before.hit, _wuJiangAttribute_right_later.hit, years);
            wuJiangAttribute_right_temp.dodge = (int)Mathf.Lerp(_wuJiangAttribute_right_before.dodge, _wuJiangAttribute_right_later.dodge, years);
            wuJiangAttribute_right_temp.crit = (int)Mathf.Lerp(_wuJiangAttribute_right_before.crit, _wuJiangAttribute_right_later.crit, years);

            LoadRightSlidersInfo(wuJiangAttribute_right_temp);
            LoadRightWuJiangAttributesInfo(wuJiangAttribute_right_temp);
            #endregion

            // On the last frame the "before" attributes are replaced with the current values, so
            // the next inherit starts from the new stats. Both models are then recycled and
            // reloaded from fresh detail.
            if (Math.Abs(years - 1f) <= 1e-05f)
            {
                _isAttributeChanging = false;

                _wuJiangAttribute_left_before = GetWuJiangAttributeInfo(_leftWuJiangBase);
                _wuJiangAttribute_right_before = GetWuJiangAttributeInfo(_rightWuJiangBase);
                
                SingletonBehaviour<UI3DHelper>.instance.Recycle3DModel(_leftWuJiangBase.name);
                SingletonBehaviour<UI3DHelper>.instance.Recycle3DModel(_rightWuJiangBase.name);
                
                // Each detail callback sets _3DPos immediately before its own Load3D call. The
                // model callbacks read _3DPos later, when each load completes.
                SingletonBehaviour<HttpWrapper>.instance.LoadWuJiangDetail(_leftWuJiangBase.name, w =>
                {
                    _3DPos = LEFT_POS;
                    Load3D(w);
                    
                }, null);
                
                SingletonBehaviour<HttpWrapper>.instance.LoadWuJiangDetail(_rightWuJiangBase.name, w =>
                {
                    _3DPos = RIGHT_POS;
                    Load3D(w);
                    
                }, null);
                
                ShowAddLabel(false);

                break;
            }

            // Yielding a non-null value still resumes on the next frame, the same as yield return
            // null.
            yield return 1;
        }
    }

    /// <summary>
    /// 返回印记的消耗数量
    /// </summary>
    private int GetWuJiangInheritCost()
    {
        // Both sides are needed, because the cost depends on both break levels.
        if(CheckIsExistWuJiangNull())
        {
            return 0;
        }

        int wuJiangL_break = _leftWuJiangBase.breakLevel;
        int wuJiangR_break = _rightWuJiangBase.breakLevel;
        
        // Uses the higher of the two break levels as the index. For example, left 2 and right 5
        // read _wuJiangInheritCostArr[5]; equal levels read that shared index.
        int breakLevel = wuJiangL_break <= wuJiangR_break ? wuJiangR_break : wuJiangL_break;

        return _wuJiangInheritCostArr[breakLevel];
    }

    /// <summary>
    /// Starts from the server detail stats and adds bonuses from destinies, souls, legion tech and
    /// the horse. Life and hurt percentages are summed in percent units and applied as a multiplier
    /// before the flat horse amounts are added. Crit, dodge and hit are flat additions, and both
    /// defenses stay unchanged.
    /// </summary>
    private WuJiangAttribute GetWuJiangAttributeInfo(WuJiangBase wuJiangBase)
    {
        var wuJiang = SingletonBehaviour<HttpWrapper>.instance.GetWuJiangDetail(wuJiangBase.name);
        var details = wuJiang.detail;
        WuJiangAttribute wuJiangAttribute = new WuJiangAttribute();
        wuJiangAttribute.level = details.level;
        wuJiangAttribute.exp = wuJiang.currentExp;
        wuJiangAttribute.fight = details.fight;
        wuJiangAttribute.life = details.life;
        wuJiangAttribute.hurt = details.hurt;
        wuJiangAttribute.normalDefense = details.normalDefense;
        wuJiangAttribute.magicDefense = details.magicDefense;
        wuJiangAttribute.hit = details.hitRate;
        wuJiangAttribute.dodge = details.dodge;
        wuJiangAttribute.crit = details.crit;
        
        float hurtAdd_float = 0;
        float lifeAdd_float = 0;
        int critAdd = 0;
        int dodgeAdd = 0;
        int hitAdd = 0;

        int lifeAdd_int = 0;
        int hurtAdd_int = 0;
        
        // 缘分加成
        DestinyHelper.GetDestinies(wuJiang.name, true).ForEach(d =>
        {
            // Only positive destiny values count. Hurt and life are treated as percent units and
            // crit as a flat amount.
            if (d.hurt > 0)
            {
                hurtAdd_float += d.hurt;
            }
            if(d.life > 0)
            {
                lifeAdd_float += d.life;
            }
            if(d.crit > 0)
            {
                critAdd += d.crit;
            }
        });
        
        // 宝珠的加成
        foreach (var dic in wuJiang.fightSouls)
        {
            // Soul types map as follows: 1 crit, 2 life percent, 3 dodge, 4 hurt percent, 5 hit.
            // Other types are ignored, and the flat values are truncated to int.
            if (dic.soulItem.type == 1)
            {
                critAdd += (int)dic.addVal;
            }
            else if (dic.soulItem.type == 2)
            {
                lifeAdd_float += dic.addVal;
            }
            else if (dic.soulItem.type == 3)
            {
                dodgeAdd += (int)dic.addVal;
            }
            else if (dic.soulItem.type == 4)
            {
                hurtAdd_float += dic.addVal;
            }
            else if (dic.soulItem.type == 5)
            {
                hitAdd += (int)dic.addVal;
            }
        }
        
        // 军团祭坛科技加成
        List<LegionTechInfo> list = SingletonBehaviour<HttpWrapper>.instance.checkLegionTechInfoList();
        if (list != null)
        {
            // posType 0 selects the "front" tech types and any other value selects the "back"
            // types. Entries at level 0 are skipped. Life and hurt values are scaled to percent
            // and rounded to one decimal, so addVal 0.1234 adds 12.3.
            bool isFront = wuJiang.posType == 0;
            list.ForEach(t =>
            {
                if (t.level > 0)
                {
                    if (isFront)
                    {
                        switch (t.type)
                        {
                        case "frontlife":
                            lifeAdd_float += (float)Math.Round(t.addVal * 100, 1);
                            break;
                        case "fronthurt":
                            hurtAdd_float += (float)Math.Round(t.addVal * 100, 1);
                            break;
                        case "frontcrit":
                            critAdd += (int)t.addVal;
                            break;
                        case "frontdodge":
                            dodgeAdd += (int)t.addVal;
                            break;
                        case "fronthit":
                            hitAdd += (int)t.addVal;
                            break;
                    }
                }
                    else
                    {
                        switch (t.type)
                        {
                        case "backlife":
                            lifeAdd_float += (float)Math.Round(t.addVal * 100, 1);
                            break;
                        case "backhurt":
                            hurtAdd_float += (float)Math.Round(t.addVal * 100, 1);
                            break;
                        case "backcrit":
                            critAdd += (int)t.addVal;
                            break;
                        case "backdodge":
                            dodgeAdd += (int)t.addVal;
                            break;
                        case "backhit":
                            hitAdd += (int)t.addVal;
                            break;
                        }
                    }
                
                }
            });
        }
        
        // 坐骑加成
        var horse = wuJiang.horse;
        // An empty horse adds nothing. A non-zero hurtType takes the horse's magHurt, and zero
        // takes phyHurt.
        if (!horse.isEmpty())
        {
            lifeAdd_int += horse.life;
            hurtAdd_int += wuJiang.hurtType != 0 ? horse.magHurt : horse.phyHurt;
            critAdd += horse.crit;
        }
       
        // Converts the percent sum into a multiplier and truncates the result. For example, life
        // 1000 with 10 + 5 percent becomes 1000 × 1.15 = 1150, and a horse life of 200 then brings
        // it to 1350.
        lifeAdd_float /= 100;
        wuJiangAttribute.life = (int)(wuJiangAttribute.life * (lifeAdd_float + 1));
        wuJiangAttribute.life += lifeAdd_int;

        hurtAdd_float /= 100;
        wuJiangAttribute.hurt = (int)(wuJiangAttribute.hurt * (hurtAdd_float + 1));
        wuJiangAttribute.hurt += hurtAdd_int;

        wuJiangAttribute.hit += hitAdd; //命中数值读表 不乘百分比
        wuJiangAttribute.dodge += dodgeAdd;
        wuJiangAttribute.crit += critAdd;
       
        return wuJiangAttribute;
    }
   
    /// <summary>
    /// Returns the fractional part with the sign of the input. For example, 2.75 gives 0.75 and
    /// -2.75 gives -0.75, because Truncate rounds toward zero.
    /// </summary>
    private float GetFloat(float rate)
    {
        double value = Math.Truncate(rate);

        return (float)(rate - value);
    }

    /// <summary>
    /// Formats the "title" from the actor table into the localized pattern for this break level.
    /// For example, breakLevel 3 uses the key "breakcolorwhite_3", with the name filling {0}.
    /// </summary>
    private string GetWuJiangName(WuJiangBase wuJiangBase)
    {
        string wuJiangName = ResTableFullNameWrapper.GetItem("actor", wuJiangBase.name, "title");  

        return string.Format(Localization.instance.Get("breakcolorwhite_" + wuJiangBase.breakLevel), wuJiangName);
    }

    private bool CheckIsExistWuJiangNull()
    {
        return _leftWuJiangBase == null || _rightWuJiangBase == null;
    }

    /// <summary>
    /// Dereferences both picks, so callers run CheckIsExistWuJiangNull first. Any remaining forge
    /// time on either side blocks the inherit.
    /// </summary>
    private bool CheckIsExistWuJiangForging()
    {
        return SingletonBehaviour<HttpWrapper>.instance.GetForgeRestTime(_leftWuJiangBase.name) > 0 ||
               SingletonBehaviour<HttpWrapper>.instance.GetForgeRestTime(_rightWuJiangBase.name) > 0;
    }

    /// <summary>
    /// Scans the list items in order for the first name match. When there is no match, item is null
    /// and the result is false. Otherwise the result is true only when the item's SelectedState is
    /// not -1.
    /// </summary>
    private bool CheckIsClickWuJiangSelected(WuJiangBase wuJ, out WuJiangInheritListItem item)
    {
        WuJiangInheritListItem tempItem = null;

        for (int i = 0; i < _wuJiangList.Items.Length; i++)
        {
            var itt = _wuJiangList.Items[i].GetComponent<WuJiangInheritListItem>();
            
            if (itt.Value.name.Equals(wuJ.name))
            {
                tempItem = itt;

                break;
            }
        }

        item = tempItem;

        if (tempItem == null)
        {
            return false;
        }

        return !(tempItem.SelectedState == -1);
    }

    /// <summary>
    /// With both sides filled, the cost comes from the higher break level, and the held count must
    /// be at least that cost.
    /// </summary>
    private bool CheckIsInheritItemEnough()
    {
        int cost = GetWuJiangInheritCost();
        int invitationCardNum = SingletonBehaviour<HttpWrapper>.instance.GetPackageItemNum(_inheritItemId);

        return invitationCardNum >= cost;
    }
    #endregion
}
