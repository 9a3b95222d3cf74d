/*
 * Window for picking a first hero. On init it requests the candidate list from the server, caches
 * the model, weapon, stand-animation and scene assets for every candidate, and then loads one 3D
 * model per candidate plus the scene before calling onFinished. The player chooses one of three
 * slots. Confirming sends the chosen id and its head name, and a response of "1" moves on to the
 * prologue window. An extra camera is built on enable and destroyed on deactivation, along with
 * the 3D objects. WujiangInfo and FirstWuJiangList are the protobuf messages for the list
 * response.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public sealed class ChooseFirstWujiang : UIManager
{
    public ChooseFirstWujiangContent[] chooseWuJiangs;
    private int chooseIndex = -1;
    private HttpBehaviour http;
    private List<WujiangInfo> wujiangs;
    private string nickName;

    protected override string groupName
    {
        get
        {
            return "ChooseFirst";
        }
    }

    /// <summary>
    /// Looks up the character's job in the actor table and resolves the action, fx and sound names
    /// for the given state; all three are added only when an action name is found.
    /// </summary>
    private void AniAsset(string characterName, string stateName, List<string> assets)
    {
        IResTable actorTbl = ResTableContainer.GetResTable("actor");
        string jobName = actorTbl.Get(characterName, "job");
        string action = ResTableFullNameWrapper.GetResFullNameFromStateTbl(jobName, stateName, ResType.Action);
        string fx = ResTableFullNameWrapper.GetResFullNameFromStateTbl(jobName, stateName, ResType.Fx);
        string sound = ResTableFullNameWrapper.GetResFullNameFromStateTbl(jobName, stateName, ResType.Sound);
        if(!string.IsNullOrEmpty(action))
        {
            AddAsset(assets, action);
            AddAsset(assets, fx);
            AddAsset(assets, sound);
        }
    }

    private string SceneName
    {
        get
        {
            return "xrjm";
        }
    }

    private void CheckAssets(List<string> assets)
    {
        for(int i = 0; i < wujiangs.Count; i++)
        {
            var w = wujiangs[i];
            ModelWrapper.PrepareResOfModel(w.name, assets, false);
            ModelWrapper.PrepareResOfEquip(w.weaponName, assets);
            // A weaponHandType of 2 also needs the assist weapon's resources.
            if(w.weaponHandType == 2)
            {
                ModelWrapper.PrepareResOfEquip(w.assistWeaponName, assets);
            }
            AniAsset(w.name, "stand", assets);
        }
        // The scene is added once, after all candidates, with the same day lighting that DoShow3D
        // uses.
        AssetHelper.AddScene(assets, SceneName, LightmapTime.Day);
    }

    private void InitObj(GameObject obj, string name, GameObject root3d)
    {
        obj.transform.parent = root3d.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
        obj.transform.localScale = Vector3.one;
        LocalUtils.Utils.SetActive(obj, true);

        AnimationBehaviour state = ModelWrapper.BindState(obj, BodyPartType.CharacterBase, name, "stand", 0.1f);
        state.A(2, true, true);

        LocalUtils.Utils.SetLayer(obj, LayerManager.Default);
    }

    private void DoInitShow()
    {
        for(int i = 0; i < wujiangs.Count; i++)
        {
            WujiangInfo w = wujiangs[i];
            // Candidates are spread along x with a growing turn: slot 0 sits at x 1.8 turned by
            // -24, slot 1 at 0 turned by -12, and slot 2 at -1.8 turned by 0. chooseWuJiangs needs
            // at least as many entries as wujiangs.
            SingletonBehaviour<UI3DHelper>.instance.Load3DAniModel(
                w.name,
                w.weaponHandType,
                w.weaponName,
                w.assistWeaponName,
                "stand",
                new Vector3(1.8f - 1.8f * i, 0, 0),
                new Vector3(0, 12 * i - 24, 0),
                Vector3.one);

            chooseWuJiangs[i].name.text = ResTableFullNameWrapper.GetItem("actor", w.name, "title");
        }
    }

    private void LoadScene()
    {
        SingletonBehaviour<UI3DHelper>.instance.Load3DSence(SceneName);
    }

    /// <summary>
    /// The response sets wujiangs and nickName, which later steps rely on. Models and the scene
    /// load only after CacheAssets reports the assets ready, and onFinished follows them. On a
    /// request error the error is only logged and onFinished is not called.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        http = SingletonBehaviour<HttpBehaviour>.instance;
        var s = new ServerAccept();
        s.accStr = "getPlayerFirstWujiangList";
        http.Request<ServerAccept, FirstWuJiangList>("getPlayerFirstWujiangList", s, (e, x) =>
        {
            if(e == null)
            {
                wujiangs = x.wujiangs;
                nickName = x.nickName;
                List<string> assets = new List<string>();
                CheckAssets(assets);
                SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
                {
                    DoInitShow();
                    LoadScene();
                    if(onFinished != null)
                    {
                        onFinished();
                    }
                }, assets.ToArray());
            }
            else
            {
                Debug.LogError(e);
            }
        }, true, true, true, true, false, false);
    }

    /// <summary>
    /// Preselects the second slot before the base UI is shown, so confirming works without a click.
    /// </summary>
    protected override void DoShowUI()
    {
        Onwujiang2Click(gameObject);
        base.DoShowUI();
    }

    protected override void DoShow3D()
    {
        SingletonBehaviour<UI3DHelper>.instance.ShowScene(SceneName, Vector3.zero, Vector3.zero, LightmapTime.Day);
    }

    private GameObject cfwCam = null;
    /// <summary>
    /// Undoes DoEnable: the extra camera is destroyed and cleared so the next enable builds a new
    /// one, and then 3D objects are recycled and lightmaps cleared.
    /// </summary>
    protected override void DeActive()
    {
        GameObject.Destroy(cfwCam);
        cfwCam = null;

        SingletonBehaviour<FXManager>.instance.A();
        if(SingletonBehaviour<UI3DHelper>.instance != null)
        {
            SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
        }
        LightmapWrapper.Clear();
    }

    /// <summary>
    /// The camera is built once per enable cycle. It clears only depth and has depth 2, so it draws
    /// the Default, Body and Weapon layers over whatever lower-depth cameras rendered.
    /// </summary>
    protected override void DoEnable()
    {
        SingletonBehaviour<BattleCamera>.instance.E();
        if(cfwCam == null)
        {
            cfwCam = new GameObject("cfwLookForCam");
            var cfwCom = cfwCam.AddComponent<Camera>();
            cfwCom.clearFlags = CameraClearFlags.Depth;
            cfwCom.depth = 2;
            cfwCom.cullingMask = 1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon;
            cfwCom.fieldOfView = 30f;
            cfwCom.nearClipPlane = 0.01f;
            cfwCom.farClipPlane = 300f;
            cfwCom.transform.localPosition = new Vector3(-1f, 1.1f, 6.68f);
            cfwCom.transform.localRotation = Quaternion.Euler(2.5f, 171.2f, 0f);
            cfwCom.orthographic = false;
        }
    }

    protected override void DoActive()
    {

    }

    /// <summary>
    /// Shows the choose marker only on the chosen slot and hides it on all the others.
    /// </summary>
    private void Choose(int index)
    {
        chooseIndex = index;
        for(int i = 0; i < chooseWuJiangs.Length; i++)
        {
            if(chooseIndex == i)
            {
                LocalUtils.Utils.SetActive(chooseWuJiangs[i].choose, true);
            }
            else
            {
                LocalUtils.Utils.SetActive(chooseWuJiangs[i].choose, false);
            }
        }
    }

    private void Onwujiang1Click(GameObject sender)
    {
        Choose(0);
    }

    private void Onwujiang2Click(GameObject sender)
    {
        Choose(1);
    }

    private void Onwujiang3Click(GameObject sender)
    {
        Choose(2);
    }

    private void OnConfirmNickNameClick(GameObject sender)
    {
        // -1 means nothing is chosen yet; indices above 2 are rejected because there are three
        // slot handlers.
        if(chooseIndex == -1 || chooseIndex > 2)
        {
            ShowWarning(string.Empty, Localization.instance.Get("warning_choose_first_wujiang"), Localization.instance.Get("sure"));
            return;
        }
        var s = new ServerAccept2();
        string wujiangId = wujiangs[chooseIndex].name;
        s.accStr1 = wujiangId;
        IResTable actorTbl = ResTableContainer.GetResTable("actor");
        // The server receives the chosen id and its headFullName from the actor table.
        s.accStr2 = actorTbl.Get(wujiangId, "headFullName");
        http.Request<ServerAccept2, ServerAccept>("confirmFirstWujiang", s, (e, x) =>
        {
            if(e == null)
            {
                // Only the response string 1 counts as success; the prologue window then gets the
                // nick name from the candidate list and the chosen id.
                if(x.accStr.Equals("1"))
                {
                    TransTo(gameObject, "ui_win_prologue", new object[] { nickName, wujiangId }, true);
                }
                else
                {
                    Debug.LogError("wrong response code");
                }
            }
            else
            {
                Debug.LogError(e);
            }
        }, true, true, true, true, false, false);
    }
}

/// <summary>
/// Protobuf message for one candidate; the member numbers identify fields on the wire, so they must
/// match what the server sends.
/// </summary>
[ProtoContract]
public sealed class WujiangInfo
{
    [ProtoMember(1, IsRequired = true)]
    public string name;
    [ProtoMember(2, IsRequired = true)]
    public int weaponHandType;
    [ProtoMember(3, IsRequired = true)]
    public string weaponName;
    [ProtoMember(4, IsRequired = true)]
    public string assistWeaponName;
    [ProtoMember(5, IsRequired = true)]
    public float height;
}

/// <summary>
/// Response to getPlayerFirstWujiangList: the candidates, plus the nick name that is passed on to
/// the prologue.
/// </summary>
[ProtoContract]
public sealed class FirstWuJiangList
{
    [ProtoMember(1, IsRequired = true)]
    public List<WujiangInfo> wujiangs { get; set; }
    [ProtoMember(2, IsRequired = true)]
    public string nickName;
}
