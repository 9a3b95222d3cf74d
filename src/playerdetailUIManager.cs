/*
 * Shows another player's lineup. DoInitShow takes a PlayerBaseInfo from its parameters and
 * collects the scene, lightmap and HUD asset names. It caches those assets under this window's
 * group, then fills the labels in LoadValue. DoShow3D lays out up to five hero models, choosing
 * positions by hero count, and places matching UI items. DoEnable builds the camera that the hero
 * HUD titles use, and DeActive destroys it and removes the models.
 */
using System.Collections.Generic;
using UnityEngine;

public class playerdetailUIManager : UIManager
{
    /// <summary>
    /// Set from the first show parameter; LoadValue overwrites its fight value with the sum over
    /// its heroes.
    /// </summary>
    protected PlayerBaseInfo oppInfo;

    public UILabel fight;
    public UI3DFX fightFX;

    public UILabel playerName;
    public UISprite vipIcon;
    public UISprite vipLevelIcon;
    /// <summary>
    /// Five UI slots, one per hero position; any slot beyond the hero count is hidden.
    /// </summary>
    public List<PVPOpponentWuJiangItem> wujiangs;
    public GameObject armyObj;
    public UILabel armyName;
    public GameObject backgroundObj;

    public UI3DFX fx;

    /// <summary>
    /// Created only when missing. Destroyed in DeActive, after which Unity compares it equal to
    /// null, so the next DoEnable builds a new camera.
    /// </summary>
    private GameObject cfwCam;

    /// <summary>
    /// Passed to each HUD title that Load3D creates.
    /// </summary>
    private Camera PlayerCamera;

    protected override void InitOther()
    {
        hideTopWindow = true;
        ShowShadow = false;

        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<UI3DFX> ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;
        UISpriteContainer uisContainer = GetComponent<UISpriteContainer>();

        // Indexes follow the container order. pars needs seven entries and ui3dFx two; labels 1
        // and 2 and pars[5] are read only when the sprite container has at least two sprites.
        fight = labels[0];
        fightFX = ui3dFx[0];

        wujiangs = new List<PVPOpponentWuJiangItem>()
        {
            pars[0].AddComponent<PVPOpponentWuJiangItem>(),
            pars[1].AddComponent<PVPOpponentWuJiangItem>(),
            pars[2].AddComponent<PVPOpponentWuJiangItem>(),
            pars[3].AddComponent<PVPOpponentWuJiangItem>(),
            pars[4].AddComponent<PVPOpponentWuJiangItem>()
        };

        // Without the VIP sprites, vipIcon stays null, and LoadValue then skips the name, VIP and
        // army fields.
        if (uisContainer != null && uisContainer.sprites.Count >= 2)
        {
            armyObj = pars[5];
            playerName = labels[1];
            armyName = labels[2];
            vipIcon = uisContainer.sprites[0];
            vipLevelIcon = uisContainer.sprites[1];
        }

        backgroundObj = pars[6];

        fx = ui3dFx[1];
    }

    protected override void DoEnable()
    {
        if (cfwCam == null)
        {
            cfwCam = new GameObject("PlayerDetail");
            PlayerCamera = cfwCam.AddComponent<Camera>();
            PlayerCamera.clearFlags = CameraClearFlags.Color;
            PlayerCamera.depth = 2;
            // Renders only the Default, Body and Weapon layers, which is where the hero models
            // live.
            PlayerCamera.cullingMask = 1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon;
            PlayerCamera.fieldOfView = 35f;
            PlayerCamera.nearClipPlane = 0.01f;
            PlayerCamera.farClipPlane = 800;
            PlayerCamera.transform.localPosition = new Vector3(0f, 4.2f, 19.5f);
            // A pitch of 359 degrees tilts the camera down by one degree.
            PlayerCamera.transform.localRotation = Quaternion.Euler(359f, 0, 0);
            PlayerCamera.rect = new Rect(0, 0f, 1f, 1f);
            PlayerCamera.orthographic = false;
        }
    }

    protected string SceneName
    {
        get
        {
            return "pvpnew";
        }
    }

    protected LightmapTime LightMapTime
    {
        get
        {
            return LightmapTime.Day;
        }
    }

    /// <summary>
    /// The scene itself is always added. Lightmap names are added only when lightmaps are enabled
    /// and the scene table has a non-empty entry. The HUD prefab is added for the titles that
    /// Load3D creates.
    /// </summary>
    protected virtual void CheckAssets(List<string> assets)
    {
        string fullName = ResTableFullNameWrapper.GetSceneFullName(SceneName);
        AddAsset(assets, fullName);
        if (!QualityManager.NoLightmap)
        {
            IResTable sceneTable = ResTableContainer.Get("scene");
            var assetName = sceneTable.Get(fullName, "lightmap1FullName");
            if (!string.IsNullOrEmpty(assetName))
                assets.Add(assetName);

            assetName = sceneTable.Get(fullName, "lightmap2FullName");
            if (!string.IsNullOrEmpty(assetName))
                assets.Add(assetName);
        }

        AddAsset(assets, "ui_hud_pvpwuJianginfo");
    }

    protected override void DoShow3D()
    {
        if (oppInfo != null)
        {
            LoadWuJiangs(oppInfo.wuJiangs);
        }
    }

    protected virtual void LoadOtherParam(object[] pars)
    {
    }

    /// <summary>
    /// Total fight is the sum of hero fight values: heroes with 1200, 800 and 500 give 2500.
    /// </summary>
    protected virtual void LoadValue()
    {
        if (oppInfo != null)
        {
            int allFight = 0;
            foreach (var hero in oppInfo.wuJiangs)
            {
                allFight += hero.fight;
            }
            oppInfo.fight = allFight;

            fight.text = oppInfo.fight.ToString();
            if (vipIcon != null)
            {
                playerName.text = oppInfo.playerName;
                // The VIP level picks the sprite by suffix, so level 3 uses ui_com_vip_wenzi3;
                // level 0 or below hides both icons.
                if (oppInfo.vipLevel > 0)
                {
                    vipIcon.gameObject.SetActive(true);
                    vipLevelIcon.gameObject.SetActive(true);
                    vipLevelIcon.spriteName = "ui_com_vip_wenzi" + oppInfo.vipLevel;
                    vipLevelIcon.MakePixelPerfect();
                }
                else
                {
                    vipIcon.gameObject.SetActive(false);
                    vipLevelIcon.gameObject.SetActive(false);
                }

                if (!string.IsNullOrEmpty(oppInfo.armyName))
                {
                    armyObj.SetActive(true);
                    armyName.text = oppInfo.armyName;
                }
                else
                {
                    armyObj.SetActive(false);
                }
            }
        }
    }

    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        // oppInfo is set before LoadOtherParam and CheckAssets, so overrides of either can read
        // it.
        oppInfo = (PlayerBaseInfo)pars[0];
        LoadOtherParam(pars);

        List<string> assets = new List<string>();
        CheckAssets(assets);

        // LoadValue, the caller's onFinished and the background layer change all wait until the
        // assets are cached.
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
        {
            LoadValue();
            if (onFinished != null)
            {
                onFinished();
            }
            LocalUtils.Utils.SetLayer(backgroundObj, LayerManager.After3DUILayer);
        }, assets.ToArray());
    }

    protected override void DoShowUI()
    {
        // Effects are started only when not already playing, so showing the UI again does not
        // restart them.
        if (!fightFX.IsPlaying)
        {
            fightFX.Play(null);
        }

        if (!fx.IsPlaying)
        {
            fx.Play(null);
        }
    }

    protected override void DeActive()
    {
        if (cfwCam != null)
        {
            Destroy(cfwCam);
        }

        // Removes the hero models and their HUD titles, then recycles everything else UI3DHelper
        // holds.
        ClearWuJiangs();

        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
    }

    protected void ClearWuJiangs()
    {
        Transform rootTransform = SingletonBehaviour<UI3DHelper>.instance.Root.transform;
        // Walks the children from last to first and skips any whose name starts with scene_, so
        // the loaded scene stays under the root.
        for (int i = rootTransform.childCount - 1; i >= 0; i--)
        {
            Transform t = rootTransform.GetChild(i);
            if (!t.gameObject.name.StartsWith("scene_"))
            {
                SingletonBehaviour<HudTitleManager>.instance.DestroyHudTitle(t.gameObject);
                Destroy(t.gameObject);
            }
        }
    }

    protected override string groupName
    {
        get { return "playerDetail"; }
    }

    /// <summary>
    /// poss, rotates and scales place each 3D model, and poss1 is the matching x offset of its UI
    /// item. Layouts exist only for one to five heroes; any other count leaves these arrays as zero
    /// vectors.
    /// </summary>
    protected void LoadWuJiangs(List<PlayerWuJiangInfo> wuJiangs)
    {
        Vector3[] poss = new Vector3[wuJiangs.Count];
        Vector3[] rotates = new Vector3[wuJiangs.Count];
        Vector3[] scales = new Vector3[wuJiangs.Count];

        Vector3[] poss1 = new Vector3[wuJiangs.Count];
        if (wuJiangs.Count == 5)
        {
            poss[0] = new Vector3(-2.8f, 2.75f, 27.5f);
            rotates[0] = new Vector3(0f, 165f, 0);
            scales[0] = Vector3.one;
            poss1[0] = new Vector3(-400f, 0f, 0f);

            poss[1] = new Vector3(-1.5f, 2.75f, 29f);
            rotates[1] = new Vector3(0f, 175f, 0f);
            scales[1] = Vector3.one;
            poss1[1] = new Vector3(-200f, 0f, 0f);

            poss[2] = new Vector3(0f, 2.75f, 28.2f);
            rotates[2] = new Vector3(0f, 180f, 0f);
            scales[2] = Vector3.one;
            poss1[2] = new Vector3(0f, 0f, 0f);

            poss[3] = new Vector3(1.5f, 2.75f, 29f);
            rotates[3] = new Vector3(0f, 185f, 0f);
            scales[3] = Vector3.one;
            poss1[3] = new Vector3(200f, 0f, 0f);

            poss[4] = new Vector3(2.8f, 2.75f, 27.5f);
            rotates[4] = new Vector3(0f, 195f, 0f);
            scales[4] = Vector3.one;
            poss1[4] = new Vector3(400f, 0f, 0f);
        }
        else if (wuJiangs.Count == 4)
        {
            poss[0] = new Vector3(-2.8f, 2.75f, 28f);
            rotates[0] = new Vector3(0f, 165f, 0f);
            scales[0] = Vector3.one;
            poss1[0] = new Vector3(-400f, 0f, 0f);

            poss[1] = new Vector3(-1f, 2.75f, 27.5f);
            rotates[1] = new Vector3(0f, 175f, 0f);
            scales[1] = Vector3.one;
            poss1[1] = new Vector3(-135f, 0f, 0f);

            poss[2] = new Vector3(1f, 2.75f, 27.5f);
            rotates[2] = new Vector3(0f, 185f, 0f);
            scales[2] = Vector3.one;
            poss1[2] = new Vector3(135f, 0f, 0f);

            poss[3] = new Vector3(2.8f, 2.75f, 28f);
            rotates[3] = new Vector3(0f, 195f, 0f);
            scales[3] = Vector3.one;
            poss1[3] = new Vector3(400f, 0f, 0f);
        }
        else if (wuJiangs.Count == 3)
        {
            poss[0] = new Vector3(-2.5f, 2.75f, 27.5f);
            rotates[0] = new Vector3(0f, 170f, 0f);
            scales[0] = Vector3.one;
            poss1[0] = new Vector3(-320f, 0f, 0f);

            poss[1] = new Vector3(-0f, 2.75f, 27f);
            rotates[1] = new Vector3(0f, 180f, 0f);
            scales[1] = Vector3.one;
            poss1[1] = new Vector3(0f, 0f, 0f);

            poss[2] = new Vector3(2.5f, 2.75f, 27.5f);
            // -170 degrees is the same heading as 190, mirroring slot 0's 170 around the
            // 180-degree centre.
            rotates[2] = new Vector3(0f, -170f, 0f);
            scales[2] = Vector3.one;
            poss1[2] = new Vector3(320f, 0f, 0f);
        }
        else if (wuJiangs.Count == 2)
        {
            poss[0] = new Vector3(-1.4f, 2.75f, 27.5f);
            rotates[0] = new Vector3(0f, 175f, 0f);
            scales[0] = Vector3.one;
            poss1[0] = new Vector3(-160f, 0f, 0f);

            poss[1] = new Vector3(1.4f, 2.75f, 27.5f);
            rotates[1] = new Vector3(0f, 185f, 0f);
            scales[1] = Vector3.one;
            poss1[1] = new Vector3(160f, 0f, 0f);
        }
        else if (wuJiangs.Count == 1)
        {
            poss[0] = new Vector3(0f, 2.75f, 27.5f);
            rotates[0] = new Vector3(0f, 180f, 0f);
            scales[0] = Vector3.one;
            poss1[0] = new Vector3(0f, 0f, 0f);
        }

        // Models from an earlier load are recycled before the new ones are placed.
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll3DModel();
        // Loops over the five UI slots rather than the heroes, so at most five heroes are shown.
        for (int i = 0; i < wujiangs.Count; i++)
        {
            if (i < wuJiangs.Count)
            {
                var wuJiang = wuJiangs[i];
                Load3D(wuJiang, poss[i], rotates[i], scales[i]);
                wujiangs[i].transform.localPosition = poss1[i];
                wujiangs[i].gameObject.SetActive(true);
                wujiangs[i].BindValue(wuJiangs[i]);
            }
            else
            {
                wujiangs[i].gameObject.SetActive(false);
            }
        }
    }

    private void DoAni(GameObject obj, string[] actions)
    {
        // Only the first action name is used; it is adjusted to its full name before being bound.
        string realActions = ResTableFullNameWrapper.AjustActionFullName(actions[0]);

        var behaviour = ModelWrapper.BindAni(obj, 1, realActions, 0.1f);
        behaviour.Play(1, false);
    }

    private void Load3D(PlayerWuJiangInfo wuJiang, Vector3 pos, Vector3 rotate, Vector3 size)
    {
        IResTable aniTable = ResTableContainer.Get("mainAni");
        // The hero's stand row from the mainAni table gives the actions that DoAni plays after
        // loading.
        var infos = aniTable.GetRow(wuJiang.wuJiangName, "stand");
        Vector3 healthPos = new Vector3(-100f, 0f, 0f);
        // The model loads at a fixed holding position and is moved to pos only after it has
        // finished loading.
        SingletonBehaviour<UI3DHelper>.instance.DoLoad3DModel(SingletonBehaviour<UI3DHelper>.instance.UI3DGroup, wuJiang.wuJiangName,
              wuJiang.weaponHandType,
              wuJiang.weaponModelName, wuJiang.weaponAssistName, healthPos, rotate, size, false, infos,
              SingletonBehaviour<UI3DHelper>.instance.ActionAniAsset, obj =>
            {
                if (obj != null)
                {
                    // The title shows the hero's display name, level and star, and is drawn
                    // through PlayerCamera with an offset of 2.2.
                    SingletonBehaviour<HudTitleManager>.instance.CreateHudTitle(PlayerCamera, obj, "ui_hud_pvpwuJianginfo", new object[]
                   {
                        DropHelper.DropTitle(wuJiang.wuJiangName), wuJiang.level, wuJiang.star
                   }, 2.2f, typeof(HudWuJiangTitle));
                    SingletonBehaviour<HudTitleManager>.instance.UpdateValue(obj);

                    DoAni(obj, infos);

                    // Hero effects are chosen by name and star count.
                    SingletonBehaviour<UI3DHelper>.instance.LoadWuJiangFx(obj, wuJiang.wuJiangName, wuJiang.star,
                        string.Empty);

                    SingletonBehaviour<UI3DHelper>.instance.SetPosition(obj, pos);
                }
            });
    }

    protected void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(gameObject);
    }
}
