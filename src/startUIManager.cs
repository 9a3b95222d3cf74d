/*
 * Runs the game's start screen: it connects to the server, runs the resource update behind a
 * progress bar, offers several ways to log in, and then lets the player pick a zone before
 * entering the game. Control starts in Start or OnRestart and goes to ConnectServer. Its callback
 * either finishes the connection at once or hands over to DownloadManager, whose UpdateDone then
 * calls ShowLogin. Every successful login goes through afterLogin, which saves the player id and
 * fills the zone bar through CheckZoneInfo. The shared isConnect and connectDone flags let
 * click-handler coroutines wait for a connection already in progress. InitOther must run first
 * because it binds every widget by index, and in 3D mode a random character and a looping bird are
 * loaded behind the UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LocalUtils;

public sealed class startUIManager : UIManager
{
    /// <summary>
    /// Used as the ObjectCache group name for every asset batch this screen caches, so assets
    /// cached here share one group.
    /// </summary>
    protected override string groupName { get { return "Start"; } }
    /// <summary>
    /// Zone bar shown after a login, holding the chosen zone's name, number and status; it is
    /// hidden again on restart and on disable.
    /// </summary>
    private GameObject zone;
    private FingerMove fingerMover;
    /// <summary>
    /// Copy of the zones from the last login response, kept sorted by descending zoneId by
    /// CheckZoneInfo; curZoneIndex and the zone picker both index into it.
    /// </summary>
    private List<ZoneStatus> zoneInfo = new List<ZoneStatus>();
    private Color COLOR_GREEN = Color.green;
    private Color COLOR_RED = Color.red;
    private Color COLOR_YELLOW = Color.yellow;
    private UISlider progress;
    private UILabel status;
    private UILabel total;
    private UIPanel progressPanel;
    private UIPanel u9login;
    private string pwdStr = string.Empty;
    /// <summary>
    /// Notice and activity texts from the last connect response, passed on to the notice window
    /// after each login; they are cleared when the response is null.
    /// </summary>
    private string notice = string.Empty;
    private string activity = string.Empty;
    private ZoneProp zones;
    private UILabel zoneName;
    private UILabel zoneStatus;
    private UILabel zoneNum;
    private UILabel nameLabel;
    /// <summary>
    /// Stays -1 until CheckZoneInfo runs after a login; initRightZone and clickLeft skip setting
    /// the checked value while it is negative.
    /// </summary>
    private int curZoneIndex = -1;
    private UI3DFX fx;
    /// <summary>
    /// Both public fields are overwritten by InitOther from the container, so values set in the
    /// inspector do not survive initialisation.
    /// </summary>
    public GameObject obj3d;
    public GameObject objFx;

    // Use this for initialization
    void Start()
    {
        // Clears the progress widgets before any callback can fill them, so a restart never shows
        // numbers left from an earlier update.
        progress.value = 0;
        status.text = string.Empty;
        total.text = string.Empty;
        // When the SDK asks for an immediate connection, the flow goes straight to the server;
        // otherwise only the account panel is shown and connecting waits for a button press.
        if (SingletonBehaviour<GenSDKHelper>.instance.StartConnect)
        {
            ConnectServer();
        }
        else
        {
            init();
        }
        SingletonBehaviour<AudioManager>.instance.MusicEnabled = !MusicSetting.Music_OFF;
        SingletonBehaviour<AudioManager>.instance.SoundEnabled = !MusicSetting.Sound_OFF;
    }
    /// <summary>
    /// Puts the screen into its "not connected" state: both flags false, progress hidden and only
    /// the account login panel visible; ShowLogin also falls back here whenever isConnect is false.
    /// </summary>
    void init()
    {
        isConnect = false;
        connectDone = false;
        Utils.SetActive(progressPanel.gameObject, false);
        Utils.SetActive(u9login.gameObject, true);
        Utils.SetActive(firstLogin.gameObject, false);
    }

    /// <summary>
    /// Binds every widget by fixed position in the container components on this object, so the
    /// order of entries in the prefab containers is part of this code's contract; for example
    /// labels must hold status, total, zone name, zone status, zone number and actor name at
    /// indexes 0 to 5.
    /// </summary>
    protected override void InitOther()
    {
        hideTopWindow = true;

        List<UISlider> sliders = base.GetComponent<UISliderContainer>().sliders;
        List<UILabel> labels = base.GetComponent<UILabelContainer>().labels;
        List<UIInput> inputs = base.GetComponent<UIInputContainer>().inputs;
        List<GameObject> pars = base.GetComponent<GameObjectContainer>().pars;
        List<UIPanel> panels = base.GetComponent<UIPanelContainer>().panels;
        List<UI3DFX> ui3dFx = base.GetComponent<UI3DFxContainer>().ui3dFx;
        progress = sliders[0];
        status = labels[0];
        total = labels[1];

        zoneName = labels[2];
        zoneStatus = labels[3];
        zoneNum = labels[4];
        nameLabel = labels[5];

        zone = pars[2];
        fingerMover = pars[3].GetComponent<FingerMove>();

        progressPanel = panels[0];
        zones = panels[2].gameObject.AddComponent<ZoneProp>();
        u9login = panels[3];

        fx = ui3dFx[0];

        obj3d = pars[4];
        objFx = pars[5];

        firstLogin = pars[6];
        hgLogin = pars[7];

        _facebookLoginGameBtn = pars[8];
        // The customer service button is optional: a container with nine or fewer objects simply
        // leaves _contactCustomerServiceBtn null.
        if (pars.Count > 9)
        {
            _contactCustomerServiceBtn = pars[9];
            _contactCustomerServiceBtn.SetActive(SingletonBehaviour<GenSDKHelper>.instance.isShowContactCustomerService);
        }

        newRegAccount = inputs[5];
        newRegPassword = inputs[6];
        newRegRePassword = inputs[7];
        newLoginAccount = inputs[8];
        newLoginPassword = inputs[9];
        // Any edit to the registration account clears duplicateCheck, so an earlier successful
        // mail check never applies to a changed address.
        newRegAccount.onChange.Add(new EventDelegate(OnRegAccountchanged));
        zones.Init();
        // Both swipe directions load another random character; Reload3DWuJiang does nothing
        // outside 3D mode.
        fingerMover.onSlideLeft = Reload3DWuJiang;
        fingerMover.onSlideRight = Reload3DWuJiang;

        ButtonList.Clear();
    }

    /// <summary>
    /// Reads Is3D from the loaded config on every show and switches between the 3D character root
    /// and the 2D effect root before the base show runs.
    /// </summary>
    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        ResTableContainer.C();
        System.Collections.Generic.Dictionary<string, object> ld = SingletonBehaviour<ResourceManager>.instance.LoadConfig();
        is3d = (bool)ld["Is3D"];
        obj3d.SetActive(is3d);
        objFx.SetActive(!is3d);

        // onFinished is called before the 3D scene is requested, so the caller continues while the
        // scene assets are cached; the scene is shown with zero position and rotation and the Day
        // lighting from SceneName and LightTime.
        base.DoInitShow(pars, delegate
        {
            onFinished();
            if (is3d)
            {
                List<string> actions = new List<string>();
                SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate
                {
                    SingletonBehaviour<UI3DHelper>.instance.ShowScene(SceneName, Vector3.zero, Vector3.zero, LightTime);
                }, actions.ToArray());
            }
        });

        _facebookLoginGameBtn.SetActive(SingletonBehaviour<GenSDKHelper>.instance.isShowFacebookLoginBtn);
    }

    /// <summary>
    /// Resets both flags and hides every login panel before the request, so no login path can start
    /// while a connection is pending; the result arrives in AfterConnectServer.
    /// </summary>
    private void ConnectServer()
    {
        isConnect = false;
        connectDone = false;
        Utils.SetActive(progressPanel.gameObject, false);
        Utils.SetActive(u9login.gameObject, false);
        Utils.SetActive(firstLogin.gameObject, false);
        SingletonBehaviour<HttpBehaviour>.instance.ConnectServer(AfterConnectServer);
    }

    /// <summary>
    /// The response is read even when httpErr is set, so notice, activity and the SDK flags come
    /// from whatever the server returned. Only the success branch without a DownloadManager sets
    /// isConnect here; with a DownloadManager the flags stay false until UpdateDone or UpdateError
    /// runs.
    /// </summary>
    void AfterConnectServer(string httpErr, ConnectServer response)
    {
        if (response != null)
        {
            notice = response.notice;
            activity = response.activity;
            SingletonBehaviour<GenSDKHelper>.instance.setMode(response.isTest);
            SingletonBehaviour<GenSDKHelper>.instance.HasPrologue = response.hasPrologue;
            SingletonBehaviour<GenSDKHelper>.instance.HasNewGuide = response.hasNewGuide;
        }
        else
        {
            notice = string.Empty;
            activity = string.Empty;
        }
        if (string.IsNullOrEmpty(httpErr))
        {
            // Without a DownloadManager there is no resource update, so the connection counts as
            // finished at once and afterUpdate is told nothing was updated.
            if (SingletonBehaviour<DownloadManager>.instance == null)
            {
                connectDone = true;
                isConnect = true;
                SingletonBehaviour<InitManager>.instance.afterUpdate(false, false);
                ShowLogin(notice, activity, true);
            }
            else
            {
                SingletonBehaviour<AudioManager>.instance.InitAudios(delegate
                {
                    SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2f, 1);
                });
                // The four callbacks cover progress, failure, completion and a required store
                // update; connectDone stays false until one of the last three ends the update.
                SingletonBehaviour<DownloadManager>.instance.RequireResource(ShowDownloadState, UpdateError, UpdateDone, UpdateFromStore);
            }
        }
        else
        {
            // A failed connection sets connectDone but leaves isConnect false, so waiting
            // coroutines stop without logging in, and the retry button leads to ShowLogin, which
            // falls back to init.
            connectDone = true;
            ShowWarning(Localization.instance.Get("networking_cannotConnect"), Localization.instance.Get(httpErr), Localization.instance.Get("networking_retry"), () => { ShowLogin(notice, activity, false); }, false);
        }
    }

    /// <summary>
    /// During an Update the sizes are shown in megabytes rounded to two decimals: 5,500,000 of
    /// 10,485,760 bytes gives 5.245 rounded to 5.25 and 10, shown as "5.25M/10M". Other states show
    /// the raw counts, such as "3/12" files.
    /// </summary>
    void ShowProgress(UpdateState state, int downloadedSize, int totalSize)
    {

        if (state == UpdateState.Update)
        {
            progress.value = Mathf.Clamp01((float)downloadedSize / totalSize);
            float d = (float)Mathf.RoundToInt((float)downloadedSize / (float)(1024 * 1024) * 100) / (float)100;
            float t = (float)Mathf.RoundToInt((float)totalSize / (float)(1024 * 1024) * 100) / (float)100;
            total.text = d.ToString() + "M/" + t.ToString() + "M";
        }
        else
        {
            progress.value = Mathf.Clamp01((float)downloadedSize / totalSize);
            total.text = downloadedSize + "/" + totalSize;
        }
    }

    /// <summary>
    /// States other than the three listed leave the previous status text in place.
    /// </summary>
    void ShowStatus(UpdateState state)
    {
        switch (state)
        {
            case UpdateState.CheckResource:
                status.text = LocalizationWrapper.getLocalStr("CheckResource");
                break;
            case UpdateState.Update:
                status.text = LocalizationWrapper.getLocalStr("UpdateResource");
                break;
            case UpdateState.unZip:
                status.text = LocalizationWrapper.getLocalStr("unZipResource");
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Called repeatedly by DownloadManager; each call reopens the progress panel, and
    /// CheckResource resets the bar because no sizes are known yet.
    /// </summary>
    void ShowDownloadState(UpdateState state, int downloadedSize, int totalSize)
    {
        Utils.SetActive(progressPanel.gameObject, true);
        ShowStatus(state);
        if (state == UpdateState.CheckResource)
        {
            progress.value = 0;
            total.text = string.Empty;
        }
        else
        {
            ShowProgress(state, downloadedSize, totalSize);
        }
    }

    /// <summary>
    /// Marks the attempt as finished while isConnect stays false, so waiting login coroutines give
    /// up, and the OK button leads back to ShowLogin.
    /// </summary>
    void UpdateError(string error)
    {
        connectDone = true;
        ShowWarning(Localization.instance.Get("error"), Localization.instance.Get(error), Localization.instance.Get("sure"), () => { ShowLogin(notice, activity, false); }, false);
    }

    /// <summary>
    /// Both registration and login hash through this method, so the suffix appended before
    /// Utils.Md5 must stay the same or logins for accounts registered earlier would send a
    /// different hash.
    /// </summary>
    string Md5Pwd(string originPwd)
    {
        return Utils.Md5(originPwd + "<PASSWORD_SALT>");
    }

    void OnRegAccountchanged()
    {
        duplicateCheck = false;
    }

    /// <summary>
    /// Switches from the first login choice to the account panel and pre-fills the account name
    /// stored under "Account".
    /// </summary>
    void DoNewLogin()
    {
        Utils.SetActive(firstLogin, false);
        Utils.SetActive(hgLogin, true);
        newLoginAccount.value = LocalPlayerData.GetString("Account", string.Empty);
    }

    /// <summary>
    /// The device id is saved under "UDID" the first time, so later anonymous logins always send
    /// the same id even if the SDK would report a different one.
    /// </summary>
    void DoNewAnonLogin()
    {
        AnonLoginReq request = new AnonLoginReq();
        string udid = LocalPrefs.GetString("UDID", string.Empty);
        if (string.IsNullOrEmpty(udid))
        {
            udid = SingletonBehaviour<GenSDKHelper>.instance.Udid;
            LocalPrefs.SetString("UDID", udid);
            LocalPrefs.SaveToDisk();
        }
        request.udid = udid;
        SingletonBehaviour<HttpBehaviour>.instance.Request<AnonLoginReq, AnonLoginResp>("newAnonLogin", request, delegate (string error, AnonLoginResp resp)
        {
            if (string.IsNullOrEmpty(error))
            {
                // The notice comes either from this game's own window, filled with the
                // connect-time notice and activity, or from the SDK, depending on selfNotice.
                if (SingletonBehaviour<GenSDKHelper>.instance.selfNotice())
                {
                    ShowWindow(gameObject, "ui_win_notice", new object[] { notice, activity }, true);
                }
                else
                {
                    SingletonBehaviour<GenSDKHelper>.instance.showSdkNotice();
                }
                Utils.SetActive(firstLogin, false);
                Utils.SetActive(hgLogin, false);
                // afterLogin runs before IsAnonLogin and User are set on HttpWrapper, so anything
                // it triggers sees the previous values.
                afterLogin(resp.resp);
                SingletonBehaviour<HttpWrapper>.instance.IsAnonLogin = resp.isAnnoLogin;
                SingletonBehaviour<HttpWrapper>.instance.User = resp.userId;
            }
            else
            {
                ShowWarning(Localization.instance.Get("error"), Localization.instance.Get(error), Localization.instance.Get("sure"), null, false);
            }
        }, true, true, true, true);
    }

    /// <summary>
    /// Shared pattern for button coroutines: start a connection if none exists, poll each frame
    /// until connectDone, and continue only if isConnect shows that it succeeded. When already
    /// connected, connectDone is already true and the wait ends at once.
    /// </summary>
    IEnumerator DoConnectAndNewLogin(bool anonLogin = false)
    {
        if (!isConnect)
        {
            ConnectServer();
        }
        while (!connectDone)
        {
            yield return null;
        }
        if (isConnect)
        {
            if (anonLogin)
            {
                DoNewAnonLogin();
            }
            else
            {
                DoNewLogin();
            }
        }
    }

    void OnNewLoginClick(GameObject sender)
    {
        StartCoroutine(DoConnectAndNewLogin());
    }

    void OnAnonNewLoginClick(GameObject sender)
    {
        StartCoroutine(DoConnectAndNewLogin(true));
    }

    /// <summary>
    /// SDK login on a button; on success the five values from the SDK become the GenLoginReq fields
    /// in the same order as in DoLogin. A failure is only logged and the screen stays as it is.
    /// </summary>
    void OnFacebookLoginGameClick(GameObject sender)
    {
        SingletonBehaviour<GenSDKHelper>.instance.Login(delegate (bool isSuccess, string playerId, string[] pars)
        {
            if (isSuccess)
            {
                GenLoginReq request = new GenLoginReq();
                request.msg = pars[0];
                request.channel = pars[1];
                request.subChannel = pars[2];
                request.platform = pars[3];
                request.udid = pars[4];
                SingletonBehaviour<HttpWrapper>.instance.GenLogin(request, delegate (UserLoginResponse x)
                {
                    Utils.SetActive(firstLogin, false);
                    afterLogin(x);
                    SingletonBehaviour<GenSDKHelper>.instance.doFaceBookLogin();
                }, null);
            }
            else
            {
                Debug.Log("FacebookLoginGame Failure");
            }
        });
    }

    /// <summary>
    /// Returns true only for a non-empty string made of ASCII letters, digits and underscores:
    /// "user_1" passes, while "user-1", "a.b" and "" fail.
    /// </summary>
    bool isTrue(string str)
    {
        if (str.Length == 0)
        {
            return false;
        }
        char[] charStr = str.ToCharArray();
        for (int i = 0; i < str.Length; i++)
        {
            if ((charStr[i] < 'a') || (charStr[i] > 'z'))
            {
                if ((charStr[i] < 'A') || (charStr[i] > 'Z'))
                {
                    if ((charStr[i] < '0') || (charStr[i] > '9'))
                    {
                        if (charStr[i] != '_')
                        {
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }

    bool isValidName(string name)
    {
        int l = name.IndexOf('@');
        if (l > 0)
        {
            string[] nameSlipt = name.Split('@');
            if (nameSlipt.Length == 2)
            {
                string left = nameSlipt[0];
                string right = nameSlipt[1];
                if (isTrue(left))
                {
                    int dloc = right.IndexOf('.');
                    if (dloc > 0)
                    {
                        string[] rsp = right.Split('.');
                        if (rsp.Length >= 2)
                        {
                            bool rv = true;
                            for (int i = 0; i < rsp.Length; i++)
                            {
                                if (!isTrue(rsp[i]))
                                {
                                    rv = false;
                                    break;
                                }
                            }
                            if (rv)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        // Every rejection shows the invalid-mail warning here, so callers only need to return when
        // this gives false.
        Localization l10n = Localization.instance;
        ShowWarning(l10n.Get("warning"), l10n.Get("invalidMail"), l10n.Get("sure"), null, false);
        return false;
    }

    /// <summary>
    /// Asks the server whether the registration mail is free; only a valid answer sets
    /// duplicateCheck, and both answers are reported in a dialog.
    /// </summary>
    void OnCheckNameClick(GameObject sender)
    {
        if (!isValidName(newRegAccount.value))
        {
            return;
        }
        CheckNameReq req = new CheckNameReq();
        req.mail = newRegAccount.value;
        SingletonBehaviour<HttpWrapper>.instance.HttpRequest<CheckNameReq, CheckNameResp>("checkMailID", req, delegate (CheckNameResp resp)
        {
            Localization l10n = Localization.instance;
            if (!resp.valid)
            {
                ShowWarning(l10n.Get("warning"), l10n.Get("duplicatedMail"), l10n.Get("sure"), null, false);
            }
            else
            {
                duplicateCheck = true;
                ShowWarning(l10n.Get("Hint"), l10n.Get("validMail"), l10n.Get("sure"), null, false);
            }
        }, null, true, true, true);
    }

    /// <summary>
    /// Checks for empty fields first, then the mail format, so an empty account shows the
    /// empty-login warning rather than the invalid-mail one. The password is salted and hashed by
    /// Md5Pwd, and the UTF-8 bytes of that hash are passed to HttpBehaviour.A before sending.
    /// </summary>
    void doNewLoginGame()
    {
        var l10n = Localization.instance;
        if (string.IsNullOrEmpty(newLoginAccount.value) || string.IsNullOrEmpty(newLoginPassword.value))
        {
            ShowWarning(l10n.Get("warning"), l10n.Get("EmptyLogin"), l10n.Get("sure"), null, false);
            return;
        }
        if (!isValidName(newLoginAccount.value))
        {
            return;
        }
        UserLoginRequest req = new UserLoginRequest();
        req.usr = newLoginAccount.value;
        req.pwd = HttpBehaviour.A(System.Text.Encoding.UTF8.GetBytes(Md5Pwd(newLoginPassword.value)));

        SingletonBehaviour<HttpWrapper>.instance.HttpRequest<UserLoginRequest, UserLoginResponse>("newUserLogin", req, delegate (UserLoginResponse resp)
        {
            if (!resp.success)
            {
                ShowWarning(l10n.Get("warning"), l10n.Get("LoginFail"), l10n.Get("sure"), null, false);
                return;
            }
            // The account is stored in encoded form, and only after the server accepts the login,
            // so a failed login keeps the previous stored account.
            LocalPlayerData.SetString("Account", Encode(req.usr));
            LocalPlayerData.SaveToDisk();
            if (SingletonBehaviour<GenSDKHelper>.instance.selfNotice())
            {
                ShowWindow(gameObject, "ui_win_notice", new object[] { notice, activity }, true);
            }
            else
            {
                SingletonBehaviour<GenSDKHelper>.instance.showSdkNotice();
            }
            SingletonBehaviour<HttpWrapper>.instance.IsAnonLogin = false;
            SingletonBehaviour<HttpWrapper>.instance.User = req.usr;
            Utils.SetActive(firstLogin, false);
            Utils.SetActive(hgLogin, false);
            afterLogin(resp);
        }, null, true, true, true);
    }

    void DoNewLoginGame()
    {
        doNewLoginGame();
    }

    /// <summary>
    /// Same wait-then-continue pattern as DoConnectAndNewLogin, ending in the account login
    /// request.
    /// </summary>
    IEnumerator DoConnectAndNewLoginGame()
    {
        if (!isConnect)
        {
            ConnectServer();
        }
        while (!connectDone)
        {
            yield return null;
        }
        if (isConnect)
        {
            DoNewLoginGame();
        }
    }

    void OnNewLoginGameClick(GameObject sender)
    {
        StartCoroutine(DoConnectAndNewLoginGame());
    }

    /// <summary>
    /// Validation order is empty fields, mail format, then password match, and each failure shows
    /// its own warning. A refused registration is reported as a duplicated mail.
    /// </summary>
    void OnNewRegBtnClick(GameObject sender)
    {
        var l10n = Localization.instance;
        if (string.IsNullOrEmpty(newRegAccount.value) || string.IsNullOrEmpty(newRegPassword.value) || string.IsNullOrEmpty(newRegRePassword.value))
        {
            ShowWarning(l10n.Get("warning"), l10n.Get("EmptyReg"), l10n.Get("sure"), null, false);
            return;
        }
        if (!isValidName(newRegAccount.value))
        {
            return;
        }
        if (newRegPassword.value != newRegRePassword.value)
        {
            ShowWarning(l10n.Get("warning"), l10n.Get("notSamePassword"), l10n.Get("sure"), null, false);
            return;
        }
        RegisterRequest req = new RegisterRequest();
        req.account = newRegAccount.value;
        req.pwd = HttpBehaviour.A(System.Text.Encoding.UTF8.GetBytes(Md5Pwd(newRegPassword.value)));

        SingletonBehaviour<HttpWrapper>.instance.HttpRequest<RegisterRequest, UserLoginResponse>("newRegister", req, delegate (UserLoginResponse resp)
        {
            if (!resp.success)
            {
                ShowWarning(l10n.Get("warning"), l10n.Get("duplicatedMail"), l10n.Get("sure"), null, false);
                return;
            }
            Localization l10n2 = Localization.instance;
            // The account is saved and the login completed only after the player confirms the
            // success dialog, so closing the game at that point leaves nothing stored.
            ShowWarning(l10n2.Get("Hint"), l10n2.Get("RegSuccess"), l10n2.Get("sure"), delegate {
                LocalPlayerData.SetString("Account", Encode(req.account));
                LocalPlayerData.SaveToDisk();
                if (SingletonBehaviour<GenSDKHelper>.instance.selfNotice())
                {
                    ShowWindow(gameObject, "ui_win_notice", new object[] { notice, activity }, true);
                }
                else
                {
                    SingletonBehaviour<GenSDKHelper>.instance.showSdkNotice();
                }
                SingletonBehaviour<HttpWrapper>.instance.IsAnonLogin = false;
                SingletonBehaviour<HttpWrapper>.instance.User = req.account;
                Utils.SetActive(firstLogin, false);
                Utils.SetActive(hgLogin, false);
                afterLogin(resp);
            }, false);
        }, null, true, true, true);
    }

    /// <summary>
    /// Clears only the registration fields; the login fields keep their values.
    /// </summary>
    void OnNewCancelClick(GameObject sender)
    {
        newRegAccount.value = string.Empty;
        newRegPassword.value = string.Empty;
        newRegRePassword.value = string.Empty;
    }

    /// <summary>
    /// Returns from the account panel to the first login choice.
    /// </summary>
    void OnCloseBtnClick(GameObject sender)
    {
        Utils.SetActive(firstLogin, true);
        Utils.SetActive(hgLogin, false);
    }

    /// <summary>
    /// The notice and activity parameters hide the fields of the same names, which is why the
    /// closure writes them back through this. With isConnect false it always falls back to init.
    /// SDK self-login mode first tries the stored player id, and the other mode shows the account
    /// panel with an optional notice.
    /// </summary>
    void ShowLogin(string notice, string activity, bool showNotice)
    {
        if (!isConnect)
        {
            init();
            return;
        }
        if (SingletonBehaviour<GenSDKHelper>.instance.isSelfLogin)
        {
            Utils.SetActive(progressPanel.gameObject, false);
            Utils.SetActive(u9login.gameObject, false);
            // The login choice, with the notice kept for the login that follows; also shown when
            // the stored login is refused.
            System.Action showLoginChoice = delegate ()
            {
                this.notice = notice;
                this.activity = activity;
                Utils.SetActive(firstLogin, true);
                Utils.SetActive(hgLogin, false);
            };

            // Auto-login is tried only when a previous afterLogin saved IsLogin and a non-empty
            // PlayerId; the last argument is the failure callback, so a refused request falls back
            // to the login choice.
            if (LocalPrefs.GetBool("IsLogin") && !string.IsNullOrEmpty(LocalPrefs.GetString("PlayerId")))
            {
                Utils.SetActive(firstLogin, false);
                Utils.SetActive(hgLogin, false);
                AutoLoginReq part = new AutoLoginReq();
                part.playerId = LocalPrefs.GetString("PlayerId");
                part.isSelfLogin = false;
                SingletonBehaviour<HttpWrapper>.instance.HttpRequest("GenLogin", part, delegate (AnonLoginResp resp)
                {
                    if (SingletonBehaviour<GenSDKHelper>.instance.selfNotice())
                    {
                        ShowWindow(gameObject, "ui_win_notice", new object[] { notice, activity }, true);
                    }
                    else
                    {
                        SingletonBehaviour<GenSDKHelper>.instance.showSdkNotice();
                    }

                    afterLogin(resp.resp);
                    SingletonBehaviour<HttpWrapper>.instance.IsAnonLogin = resp.isAnnoLogin;
                    SingletonBehaviour<HttpWrapper>.instance.User = resp.userId;
                }, showLoginChoice);
            }
            else
            {
                showLoginChoice();
            }
        }
        else
        {
            Utils.SetActive(progressPanel.gameObject, false);
            Utils.SetActive(u9login.gameObject, true);
            Utils.SetActive(firstLogin.gameObject, false);
            Utils.SetActive(hgLogin, false);
            // showNotice is true only after a successful connection or update; the notice window
            // gets AutoLogin as its confirm action, so closing it starts the SDK login.
            if (showNotice)
            {
                System.Action confirm = new System.Action(this.AutoLogin);
                ShowWindow(base.gameObject, "ui_win_notice", new object[]
                {
                    notice,
                    activity,
                    confirm
                }, true, null);
            }
        }
    }

    /// <summary>
    /// Guarded because the notice window can be confirmed after the connection state has been
    /// reset.
    /// </summary>
    void AutoLogin()
    {
        if (isConnect)
        {
            DoLogin();
        }
    }

    /// <summary>
    /// In self-login mode the button only reconnects, and the connect flow then reaches ShowLogin;
    /// in the other mode it logs in at once when connected or waits for a connection first.
    /// </summary>
    void onLoginGameClick(GameObject obj)
    {
        if (SingletonBehaviour<GenSDKHelper>.instance.isSelfLogin)
        {
            if (!SingletonBehaviour<GenSDKHelper>.instance.StartConnect || !isConnect)
            {
                ConnectServer();
            }
        }
        else
        {
            if (isConnect)
            {
                DoLogin();
            }
            else
            {
                StartCoroutine(DoConnectAndLogin());
            }
        }
    }

    /// <summary>
    /// A code update shows a dialog whose button quits the application; connectDone stays false in
    /// that case, so no waiting login coroutine goes on. Otherwise the connection counts as
    /// complete, the remaining back resources are requested and the login screen follows.
    /// </summary>
    void UpdateDone(bool updated, bool updateCode)
    {
        if (updateCode)
        {
            Localization l10n = Localization.instance;
            ShowWarning(LocalizationWrapper.getLocalStr("updateCode"), LocalizationWrapper.getLocalStr("updateCodeContent"), l10n.Get("sure"), () => { Application.Quit(); }, false);
        }
        else
        {
            connectDone = true;
            isConnect = true;
            if (SingletonBehaviour<DownloadManager>.instance != null)
            {
                SingletonBehaviour<DownloadManager>.instance.RequireBackResource();
            }
            SingletonBehaviour<InitManager>.instance.afterUpdate(updated, updateCode);
            ShowLogin(notice, activity, true);
        }
    }

    /// <summary>
    /// The three helpers below replace one axis of localPosition and keep the other two as they
    /// are.
    /// </summary>
    void SetGameObjectPositionX(GameObject go, float x)
    {
        go.transform.localPosition = new Vector3(x, go.transform.localPosition.y, go.transform.localPosition.z);
    }

    void SetGameObjectPositionY(GameObject go, float y)
    {
        go.transform.localPosition = new Vector3(go.transform.localPosition.x, y, go.transform.localPosition.z);
    }

    void SetGameObjectPositionZ(GameObject go, float z)
    {
        go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, z);
    }

    /// <summary>
    /// Confirming deletes the partly downloaded and back files before handing the store url to the
    /// SDK, so a later start does not resume from them.
    /// </summary>
    void UpdateFromStore(string url)
    {
        ShowWarning(LocalizationWrapper.getLocalStr("downloadFromStoreTitle"), LocalizationWrapper.getLocalStr("downloadFromStoreContent"), LocalizationWrapper.getLocalStr("sure"), () =>
        {
                SingletonBehaviour<DownloadManager>.instance.DeleteDownloadFile();
                SingletonBehaviour<DownloadManager>.instance.DeleteBackFile();
                SingletonBehaviour<GenSDKHelper>.instance.gameUpdate(url);
        }, false);
    }

    /// <summary>
    /// Decode and Encode turn a string into UTF-8 bytes, transform them in place through
    /// MyStrHelper, and read the bytes back as UTF-8. Values written with Encode, such as "Zone",
    /// are read back with Decode.
    /// </summary>
    private string Decode(string str)
    {
        byte[] byteStr = System.Text.Encoding.UTF8.GetBytes(str);
        MyStrHelper.Decode(byteStr);
        return System.Text.Encoding.UTF8.GetString(byteStr, 0, byteStr.Length);
    }

    private string Encode(string str)
    {
        byte[] byteStr = System.Text.Encoding.UTF8.GetBytes(str);
        MyStrHelper.Encode(byteStr);
        return System.Text.Encoding.UTF8.GetString(byteStr, 0, byteStr.Length);
    }

    /// <summary>
    /// Takes the second comma-separated part when there is one: "1001,2002" gives "2002", "2002"
    /// gives "2002" and "a,b,c" gives "b".
    /// </summary>
    string checkPlayerId(string id)
    {
        string[] spl = id.Split(',');
        if(spl.Length == 1)
        {
            return spl[0];
        }
        if (spl.Length > 1)
        {
            return spl[1];
        }
        return string.Empty;
    }
    /// <summary>
    /// Shared end of every login path. The first check uses Unity's destroyed-object comparison, so
    /// a response that arrives after this screen was destroyed is dropped. The saved IsLogin and
    /// PlayerId are what ShowLogin uses for auto-login next time.
    /// </summary>
    void afterLogin(UserLoginResponse x)
    {
        if (this == null || gameObject == null)
        {
            return;
        }
        string playerId = checkPlayerId(x.playerId);
        LocalPrefs.SetBool("IsLogin", true);
        LocalPrefs.SetString("PlayerId", playerId);
        LocalPlayerData.SetCurrentUser(Encode(playerId));
        SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.playerId = playerId;
        SingletonBehaviour<HttpWrapper>.instance.Clear();
        SingletonScriptable<DialogManager>.instance.InitDialog();
        if (SingletonBehaviour<NewGuideController>.instance != null)
        {
            SingletonBehaviour<NewGuideController>.instance.GuideHelper = SingletonScriptable<NewGuideHelpler>.instance;
            SingletonBehaviour<NewGuideController>.instance.InitGuide();
        }
        SingletonBehaviour<TopWindowContent>.instance.Init();
        // Hides the account login panel and shows the zone bar; the zone picker popup is closed
        // separately below.
        SetActive(false, false, false, true);
        NGUITools.SetActive(zones.gameObject, false);
        CheckZoneInfo(x.zones);
        SingletonBehaviour<GenSDKHelper>.instance.IP = x.ip;
        // The raw id is split again for the SDK: a single part becomes both user and player id,
        // and with two or more parts the first is the user id and the second the player id,
        // matching what checkPlayerId saved.
        string[] idSplit = x.playerId.Split(',');
        if (idSplit.Length == 1)
        {
            SingletonBehaviour<GenSDKHelper>.instance.UserId = idSplit[0];
            SingletonBehaviour<GenSDKHelper>.instance.PlayerId = idSplit[0];
        }
        else if (idSplit.Length > 1)
        {
            SingletonBehaviour<GenSDKHelper>.instance.UserId = idSplit[0];
            SingletonBehaviour<GenSDKHelper>.instance.PlayerId = idSplit[1];
        }
    }

    /// <summary>
    /// SDK login: the SDK callback supplies five values that map in order to msg, channel,
    /// subChannel, platform and udid before GenLogin; no failure handler is passed.
    /// </summary>
    void DoLogin()
    {
        SingletonBehaviour<HttpWrapper>.instance.IsAnonLogin = false;
        SingletonBehaviour<GenSDKHelper>.instance.login((string[] pars) =>
        {
            GenLoginReq request = new GenLoginReq();
            request.msg = pars[0];
            request.channel = pars[1];
            request.subChannel = pars[2];
            request.platform = pars[3];
            request.udid = pars[4];
            SingletonBehaviour<HttpWrapper>.instance.GenLogin(request, delegate (UserLoginResponse x)
            {
                afterLogin(x);
            }, null);
        });
    }

    /// <summary>
    /// Same wait-then-continue pattern as the other connect coroutines, ending in the SDK login.
    /// </summary>
    IEnumerator DoConnectAndLogin()
    {
        if (!isConnect)
        {
            ConnectServer();
        }
        while (!connectDone)
        {
            yield return null;
        }
        if (isConnect)
        {
            DoLogin();
        }
    }

    /// <summary>
    /// Toggles the account login panel and the zone bar with NGUITools.
    /// </summary>
    void SetActive(bool boolLogin, bool boolu9Login, bool boolRegister, bool boolZone)
    {
        NGUITools.SetActive(u9login.gameObject, boolu9Login);
        NGUITools.SetActive(zone.gameObject, boolZone);
    }

    /// <summary>
    /// Expects at least one zone, because index 0 is read whenever the saved zone is not found. The
    /// list is sorted by descending zoneId (ids 1, 3, 2 become 3, 2, 1), so a missing or unknown
    /// saved zone selects the zone with the highest id.
    /// </summary>
    void CheckZoneInfo(List<ZoneStatus> allZone)
    {
        zoneInfo.Clear();
        zoneInfo.AddRange(allZone);
        zoneInfo.Sort((ZoneStatus a, ZoneStatus b) => { return -(a.zoneId - b.zoneId); });
        // The last chosen zone is stored encoded under "Zone" by clickRight, so it is decoded
        // before being compared with the zone names.
        string zoneName = LocalPlayerData.GetString("Zone", string.Empty);
        if (!string.IsNullOrEmpty(zoneName))
        {
            zoneName = Decode(zoneName);
        }
        int index = 0;
        for (; index < zoneInfo.Count; index++)
        {
            if (zoneInfo[index].name == zoneName)
            {
                break;
            }
        }

        if (index == zoneInfo.Count) index = 0;
        curZoneIndex = index;
        curZoneDbName = zoneInfo[curZoneIndex].name;
        curZoneName = zoneInfo[curZoneIndex].chName;
        this.zoneName.text = zoneInfo[curZoneIndex].chName;
        zoneStatus.text = Localization.instance.Get("ZoneStatus_" + zoneInfo[curZoneIndex].status);
        zoneNum.text = string.Format(Localization.instance.Get("start_zoneformat"), zoneInfo[curZoneIndex].zoneId);
        // Status values outside the five listed cases keep the label's current colour.
        switch (zoneInfo[curZoneIndex].status)
        {
            case (int)ZoneStatus.ZoneStatus_Good:
                zoneStatus.color = COLOR_GREEN;
                break;
            case (int)ZoneStatus.ZoneStatus_Busy:
                zoneStatus.color = COLOR_YELLOW;
                break;
            case (int)ZoneStatus.ZoneStatus_Full:
                zoneStatus.color = COLOR_RED;
                break;
            case (int)ZoneStatus.ZoneStatus_Closed:
                zoneStatus.color = COLOR_RED;
                break;
            case (int)ZoneStatus.ZoneStatus_New:
                zoneStatus.color = COLOR_GREEN;
                break;
        }
    }

    void OnzoneNameClick(GameObject sender)
    {
        initZoneInfo();
    }

    /// <summary>
    /// The picker shows zones in groups of ten, so 23 zones give Mathf.CeilToInt(2.3) = 3 groups;
    /// both zone prefabs are cached before the left list, right list and current-zone header are
    /// built.
    /// </summary>
    void initZoneInfo()
    {
        var ci = this;
        int leftCnt = Mathf.CeilToInt(zoneInfo.Count / 10.0f);
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate
        {
            zones.gameObject.SetActive(true);
            ci.initLeftZone(leftCnt);
            ci.initRightZone();
            ci.initLastZone();
        }, "ui_win_start_zoneProp1", "ui_win_start_zoneProp2");
    }

    /// <summary>
    /// Frees the old group entries, then builds one entry per group starting from the highest:
    /// group i covers ids i*10+1 to (i+1)*10, so group 2 shows 21 to 30.
    /// </summary>
    void initLeftZone(int cnt)
    {
        for (int i = 0; i < zones.allZoneGrid.transform.childCount; i++)
        {
            Utils.Free(zones.allZoneGrid.transform.GetChild(i).gameObject);
        }
        for (int i = cnt - 1; i >= 0; i--)
        {
            GameObject zoneObj = SingletonBehaviour<ObjectCache>.instance.CreateObject("ui_win_start_zoneProp1", false) as GameObject;
            Utils.SetActive(zoneObj, true);
            LeftZoneProp zoneProp = zoneObj.GetComponent<LeftZoneProp>() ?? zoneObj.AddComponent<LeftZoneProp>();
            int from = i * 10;
            int to = (i + 1) * 10;
            zoneProp.zoneFrom.text = string.Format(Localization.instance.Get("start_allzoneformat"), (from + 1));
            zoneProp.zoneTo.text = string.Format(Localization.instance.Get("start_allzoneformat"), (to));
            zoneProp.zonePartIndex = i;
            zoneProp.BindItemClick(clickLeft);

            UILabel[] labels = zoneProp.gameObject.GetComponentsInChildren<UILabel>(true);
            // The group holding the current zone is marked with its choose marker and highlight
            // tint, and also sets curZonePartIndex, which initRightZone uses to pick the zones to
            // list.
            if (zoneInfo[curZoneIndex].zoneId >= from + 1 && zoneInfo[curZoneIndex].zoneId <= to)
            {
                zoneProp.choose.gameObject.SetActive(true);
                for (int j = 0; j < labels.Length; j++)
                {
                    labels[j].color = new Color(255.0f / 255.0f, 210.0f / 255.0f, 0);
                }
                zones.zoneFrom.text = (from + 1) + string.Empty;
                zones.zoneTo.text = to + string.Empty;
                curZonePartIndex = i;
            }
            else
            {
                zoneProp.choose.gameObject.SetActive(false);
                for (int j = 0; j < labels.Length; j++)
                {
                    labels[j].color = new Color(246.0f / 255.0f, 230.0f / 255.0f, 179.0f / 255.0f);
                }
            }
            // The new entry takes the grid's rotation, scale and layer so it renders with the grid
            // before Reposition lays the entries out.
            zoneObj.transform.parent = zones.allZoneGrid.transform;
            zoneObj.transform.localRotation = zones.allZoneGrid.transform.localRotation;
            zoneObj.transform.localScale = zones.allZoneGrid.transform.localScale;
            NGUITools.SetLayer(zoneObj.gameObject, zones.allZoneGrid.gameObject.layer);
        }
        zones.allZoneGrid.Reposition();
        zones.allZoneGrid.ScrollView.ResetPosition();
    }

    /// <summary>
    /// Zone ids map to groups by (zoneId - 1) / 10: ids 21 and 30 give group 2 and id 31 gives
    /// group 3. Because zoneInfo is sorted by zoneId, one group's zones are contiguous, so the
    /// first and last matching indexes bound them.
    /// </summary>
    void initRightZone()
    {
        int from = zoneInfo.FindIndex((ZoneStatus zs) => { return (zs.zoneId - 1) / 10 == curZonePartIndex; });
        int to = zoneInfo.FindLastIndex((ZoneStatus zs) => { return (zs.zoneId - 1) / 10 == curZonePartIndex; });
        // A group with no zones leaves the right list unchanged.
        if (from < 0) return;
        List<ZoneStatus> zoneList = new List<ZoneStatus>();
        for (int i = from; i <= to; i++)
        {
            zoneList.Add(zoneInfo[i]);
        }
        zones.rightZoneList.UpdateList(zoneList);
        zones.rightZoneList.OnBtnClick = clickRight;
        zones.rightZoneList.Reposition();
        if (curZoneIndex >= 0)
        {
            zones.rightZoneList.CheckedValue = zoneInfo[curZoneIndex];
        }
    }

    /// <summary>
    /// Fills the header of the picker with the current zone, using its own colours per status;
    /// other status values keep the label's colour.
    /// </summary>
    void initLastZone()
    {
        zones.lastZoneName.text = zoneInfo[curZoneIndex].chName;
        zones.lastZoneNum.text = string.Format(Localization.instance.Get("start_zoneformat"), zoneInfo[curZoneIndex].zoneId);
        zones.lastZoneStatus.text = Localization.instance.Get("ZoneStatus_" + zoneInfo[curZoneIndex].status);
        switch (zoneInfo[curZoneIndex].status)
        {
            case (int)ZoneStatus.ZoneStatus_Good:
                zones.lastZoneStatus.color = new Color(67.0f / 255.0f, 243.0f / 255.0f, 96 / 255.0f);
                break;
            case (int)ZoneStatus.ZoneStatus_Busy:
                zones.lastZoneStatus.color = new Color(0 / 255.0f, 210.0f / 255.0f, 255.0f / 255.0f);
                break;
            case (int)ZoneStatus.ZoneStatus_Full:
                zones.lastZoneStatus.color = new Color(243.0f / 255.0f, 51.0f / 255.0f, 81.0f / 255.0f);
                break;
            case (int)ZoneStatus.ZoneStatus_Closed:
                zones.lastZoneStatus.color = new Color(243.0f / 255.0f, 51.0f / 255.0f, 81.0f / 255.0f);
                break;
            case (int)ZoneStatus.ZoneStatus_New:
                zones.lastZoneStatus.color = new Color(67.0f / 255.0f, 243.0f / 255.0f, 96 / 255.0f);
                break;
        }
    }

    /// <summary>
    /// Called when a zone is picked in the right list. The encoded name is saved so CheckZoneInfo
    /// picks this zone after the next login, and curZoneIndex is looked up again by name before the
    /// popup closes and the zone bar is refreshed.
    /// </summary>
    public void clickRight(ZoneStatus val)
    {
        LocalPlayerData.SetString("Zone", Encode(val.name.ToString()));
        curZoneDbName = val.name;
        curZoneName = val.chName;
        curZoneIndex = zoneInfo.FindIndex((ZoneStatus z) => { return z.name == val.name; });
        NGUITools.SetActive(zones.gameObject, false);
        zoneName.text = val.chName;
        zoneStatus.text = Localization.instance.Get("ZoneStatus_" + zoneInfo[curZoneIndex].status);
        zoneNum.text = string.Format(Localization.instance.Get("start_zoneformat"), val.zoneId);
        switch (zoneInfo[curZoneIndex].status)
        {
            case (int)ZoneStatus.ZoneStatus_Good:
                zoneStatus.color = new Color(67.0f / 255.0f, 243.0f / 255.0f, 96 / 255.0f);
                break;
            case (int)ZoneStatus.ZoneStatus_Busy:
                zoneStatus.color = new Color(0 / 255.0f, 210.0f / 255.0f, 255.0f / 255.0f);
                break;
            case (int)ZoneStatus.ZoneStatus_Full:
                zoneStatus.color = new Color(243.0f / 255.0f, 51.0f / 255.0f, 81.0f / 255.0f);
                break;
            case (int)ZoneStatus.ZoneStatus_Closed:
                zoneStatus.color = new Color(243.0f / 255.0f, 51.0f / 255.0f, 81.0f / 255.0f);
                break;
            case (int)ZoneStatus.ZoneStatus_New:
                zoneStatus.color = new Color(67.0f / 255.0f, 243.0f / 255.0f, 96 / 255.0f);
                break;
        }
    }

    /// <summary>
    /// Selecting the group that is already current does nothing. Otherwise every group entry is
    /// walked to move the marker and tint onto the chosen group, whose id range (group 1 gives 11
    /// to 20) goes into the picker's range labels, and the right list is rebuilt for it.
    /// </summary>
    public void clickLeft(LeftZoneProp prop)
    {
        if (curZonePartIndex == prop.zonePartIndex)
        {
            return;
        }
        for (int i = zones.allZoneGrid.transform.childCount - 1; i >= 0; i--)
        {
            GameObject obj = zones.allZoneGrid.transform.GetChild(i).gameObject;
            LeftZoneProp zoneProp = obj.GetComponent<LeftZoneProp>();
            UILabel[] labels = zoneProp.gameObject.GetComponentsInChildren<UILabel>(true);
            if (zoneProp.zonePartIndex == prop.zonePartIndex)
            {
                zoneProp.choose.gameObject.SetActive(true);
                for (int j = 0; j < labels.Length; j++)
                {
                    labels[j].color = new Color(50.0f / 255.0f, 50.0f / 255.0f, 50.0f / 255.0f);
                }
                int _from = prop.zonePartIndex * 10 + 1;
                int _to = (prop.zonePartIndex + 1) * 10;
                zones.zoneFrom.text = _from.ToString();
                zones.zoneTo.text = _to.ToString();
            }
            else
            {
                zoneProp.choose.gameObject.SetActive(false);
                for (int j = 0; j < labels.Length; j++)
                {
                    labels[j].color = new Color(246.0f / 255.0f, 230.0f / 255.0f, 179.0f / 255.0f);
                }
            }
        }
        curZonePartIndex = prop.zonePartIndex;
        initRightZone();
        zones.rightZoneList.Reposition();
        if (curZoneIndex >= 0)
        {
            zones.rightZoneList.CheckedValue = zoneInfo[curZoneIndex];
        }
    }

    /// <summary>
    /// Asks the server to enter the chosen zone. On success the zone is recorded on the SDK, on the
    /// HTTP layer and in local data before choosing the next screen: a player without a nickname
    /// gets the prologue or the nickname window, and any other player goes to the main window,
    /// after the guide check when a NewGuideController exists.
    /// </summary>
    void OngotoGameClick(GameObject sender)
    {
        LoginWrapper.ChooseGenZone(curZoneDbName, delegate(string e, LoginZoneResponse x) {
            if (e == null)
            {
                SingletonBehaviour<GenSDKHelper>.instance.selectServer(curZoneDbName);
                SingletonBehaviour<HttpBehaviour>.instance.F = x.url;
                SingletonBehaviour<HttpWrapper>.instance.serverDbName = curZoneDbName;
                SingletonBehaviour<HttpWrapper>.instance.serverName = curZoneName;
                LocalPlayerData.CurrentZoneName = curZoneDbName;
                if (x.needNickName)
                {
                    SingletonBehaviour<UIDialog>.instance.clearDebateStatus();
                    if(SingletonBehaviour<GenSDKHelper>.instance.HasPrologue)
                    {
                        ShowWindowWithOthersHide(gameObject, "ui_win_prologue", new object[] { }, true);
                    }
                    else
                    {
                        ShowWindow(null, "ui_win_nickname", new object[] { }, true);
                    }
                }
                else
                {
                    if (SingletonBehaviour<NewGuideController>.instance != null)
                    {
                        SingletonBehaviour<NewGuideController>.instance.CheckGuide(delegate
                        {
                            SingletonBehaviour<UIController>.instance.ResetMain("ui_win_main");
                        });
                    }
                    else
                    {
                        SingletonBehaviour<UIController>.instance.ResetMain("ui_win_main");
                    }
                }
            }
            else
            {
                // Any error string leaves the screen as it is and only reports the error.
                SingletonBehaviour<HttpWrapper>.instance.ShowError(e, null);
            }
        }
        );
    }

    /// <summary>
    /// Scene and lighting used by both DoInitShow and doUnhide when showing the 3D background.
    /// </summary>
    string SceneName { get { return "dl"; } }
    LightmapTime LightTime { get { return LightmapTime.Day; } }

    /// <summary>
    /// Only 3D mode creates the extra camera and models, so nothing is released in 2D mode; this
    /// clears cfwCam so doUnhide and DoEnable build a new camera next time.
    /// </summary>
    protected override void DeActive()
    {
        if (!this.is3d)
        {
            return;
        }
        if (this.obj != null)
        {
            UnityEngine.Object.Destroy(this.obj);
            this.obj = null;
        }
        UnityEngine.Object.Destroy(this.cfwCam);
        this.cfwCam = null;
        SingletonBehaviour<UI3DHelper>.instance.RecycleAll();
    }

    /// <summary>
    /// Rebuilds the overlay camera if DeActive removed it, shows the scene again and reloads a
    /// random character. LoadBird is started by name because the StopCoroutine("LoadBird") in
    /// doHide can stop only coroutines started with the string form.
    /// </summary>
    public override void doUnhide()
    {
        if (!this.is3d)
        {
            return;
        }
        if (this.cfwCam == null)
        {
            this.cfwCam = new GameObject("cfwWuJiangDetailCam");
            Camera camera = this.cfwCam.AddComponent<Camera>();
            camera.clearFlags = (CameraClearFlags.Depth);
            camera.depth = 2f;
            // The camera renders only the Default, Body and Weapon layers, and LoadBird puts the
            // bird mesh on Body so this camera sees it.
            camera.cullingMask = 1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon;
            camera.fieldOfView = 25f;
            camera.nearClipPlane = 0.01f;
            camera.farClipPlane = 300f;
            camera.transform.localPosition = new Vector3(-1.148f, 1.312f, 8.992f);
            camera.transform.localRotation = Quaternion.Euler(2.142f, 180f, 0f);
            camera.orthographic = false;
        }
        List<string> resList = new List<string>();
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, this.groupName, null, delegate ()
        {
            SingletonBehaviour<UI3DHelper>.instance.ShowScene(this.SceneName, Vector3.zero, Vector3.zero, this.LightTime);
        }, resList.ToArray());

        Reload3DWuJiang();
        this.StartCoroutine("LoadBird");
        SingletonBehaviour<AudioManager>.instance.PlayBg("music_main", true, 2f, 1);
    }

    /// <summary>
    /// Releases the 3D objects and stops the bird loop before deactivating the screen object.
    /// </summary>
    public override void doHide()
    {
        DeActive();
        if (is3d)
        {
            this.StopCoroutine("LoadBird");
        }
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// Creates the same overlay camera as doUnhide when it is missing, and in 2D mode restarts the
    /// UI effect if it is not playing. The two message subscriptions here are removed in DoDisable,
    /// so they exist only while the screen is enabled.
    /// </summary>
    protected override void DoEnable()
    {
        if (this.is3d && this.cfwCam == null)
        {
            this.cfwCam = new GameObject("cfwWuJiangDetailCam");
            Camera camera = this.cfwCam.AddComponent<Camera>();
            camera.clearFlags = (CameraClearFlags.Depth);
            camera.depth = 2f;
            camera.cullingMask = 1 << LayerManager.Default | 1 << LayerManager.Body | 1 << LayerManager.Weapon;
            camera.fieldOfView = 25f;
            camera.nearClipPlane = 0.01f;
            camera.farClipPlane = 300f;
            camera.transform.localPosition = new Vector3(-1.148f, 1.312f, 8.992f);
            camera.transform.localRotation = Quaternion.Euler(2.142f, 180f, 0f);
            camera.orthographic = false;
        }
        if (!this.is3d)
        {
            if (!this.fx.IsPlaying) this.fx.Play();
        }
        MsgCenterT<int>.instance.Subscribe((int)MsgT.StartUI_Restart, OnRestart);
        MsgCenterT<int>.instance.Subscribe((int)MsgT.StartUI_NickBack, OnNickBack);
    }

    /// <summary>
    /// Shows the zone bar again when the nickname flow sends the player back here.
    /// </summary>
    void OnNickBack(object obj)
    {
        zone.SetActive(true);
    }

    /// <summary>
    /// Hides the zone bar and runs the same connect-or-init choice as Start, so a restart goes
    /// through the whole connect flow again.
    /// </summary>
    void OnRestart(object obj)
    {
        zone.SetActive(false);
        if (SingletonBehaviour<GenSDKHelper>.instance.StartConnect)
        {
            ConnectServer();
        }
        else
        {
            init();
        }
    }

    /// <summary>
    /// Action names are converted in place and each one is bound to the slot equal to its index,
    /// with index tracking the slot in use. While the object stays active, slot 0 waits three
    /// seconds and then moves on with a one-in-two chance, since Random.Range(0, 2) gives 0 or 1.
    /// The delegate given to anim.A returns to 0 when there are two actions, or moves on to 2,
    /// which is held six seconds before returning to 0.
    /// </summary>
    IEnumerator DoAni(GameObject obj, string[] actions)
    {
        for (int i = 0; i < actions.Length; i++) {
            actions[i] = ResTableFullNameWrapper.AjustActionFullName(actions[i]);
        }
        AnimationBehaviour anim = ModelWrapper.BindAni(obj, 0, actions[0], 0.1f);
        for (int i = 1; i < actions.Length; i++)
        {
            var k = 0 + i;
            ModelWrapper.BindAni(obj, k, actions[i], 0.1f);
        }
        int index = 0;
        anim.A(index, true, false);
        while (obj != null && obj.activeInHierarchy)
        {
            if (index == 0 && actions.Length > 1)
            {
                yield return new WaitForSeconds(3);
                int r = Random.Range(0, 2);
                if (r == 0 && obj != null && obj.activeInHierarchy)
                {
                    index++;
                    anim.A(index, null, null, delegate
                    {
                        if (obj != null && obj.activeInHierarchy)
                        {
                            if (actions.Length == 2)
                            {
                                index = 0;
                                anim.A(index, false, true);
                            }
                            else
                            {
                                index++;
                            }
                        }
                    }, true);
                }
            }
            else if (index == 2)
            {
                anim.A(index, false, true);
                yield return new WaitForSeconds(6);
                index = 0;
                anim.A(index, false, true);
            }
            else
            {
                // Covers the time while index 1 waits for its delegate and the case of a single
                // action, yielding one frame at a time until the object becomes inactive.
                yield return null;
            }
        }
    }

    /// <summary>
    /// Needs at least one row of the "startAni" table with startShow "1" that differs from the
    /// current wuJiang, because the loop keeps drawing random rows until it finds one. Columns 4 to
    /// 6 of the chosen row are optional action names, and columns 1 to 3 go to DoLoad3DModel, with
    /// column 1 parsed as an int.
    /// </summary>
    void Load3DWuJiang()
    {
        if (!is3d)
        {
            return;
        }
        string[] jobs;
        string[] showOrNot;
        IResTable table = ResTableContainer.jgv("startAni");
        jobs = table.GetCol("actorName");
        showOrNot = table.GetCol("startShow");

        int index;
        string job;
        while(true)
        {
            index = Random.Range(0, jobs.Length);
            job = jobs[index];
            if (!string.IsNullOrEmpty(wuJiang) && job == wuJiang)
            {
                continue;
            }
            if (showOrNot[index].Equals("1"))
            {
                wuJiang = job;
                break;
            }
        }
        string[] actor = table.GetRowAll(wuJiang);
        var smallScale = new Vector3(-100, 0, 0);
        List<string> actions = new List<string>();
        if (!string.IsNullOrEmpty(actor[4])) actions.Add(actor[4]);
        if (!string.IsNullOrEmpty(actor[5])) actions.Add(actor[5]);
        if (!string.IsNullOrEmpty(actor[6])) actions.Add(actor[6]);
        nameLabel.text = ResTableFullNameWrapper.GetItem("actor", wuJiang, "title");
        SingletonBehaviour<UI3DHelper>.instance.DoLoad3DModel(SingletonBehaviour<UI3DHelper>.instance.UI3DGroup, wuJiang, int.Parse(actor[1]), actor[2],
            actor[3], smallScale, new Vector3(0, -15, 0), Vector3.one, false, actions.ToArray(), SingletonBehaviour<UI3DHelper>.instance.ActionAniAsset, delegate
            {
                // The model is found again by the actor name under UI3DManager after loading; if
                // it is missing, no animation or effect is started.
                GameObject obj = LocalUtils.Utils.Find(SingletonBehaviour<UI3DManager>.instance.transform, wuJiang)?.gameObject;
                if (obj != null)
                {
                    StartCoroutine(DoAni(obj, actions.ToArray()));
                    SingletonBehaviour<UI3DHelper>.instance.LoadWuJiangFx(obj,wuJiang, (int)SceneFxPriority.MainCityBottom, string.Empty);
                    SingletonBehaviour<UI3DHelper>.instance.SetPosition(obj, Vector3.zero);
                }
            });
    }

    /// <summary>
    /// Recycles the current models before loading, so a swipe never leaves two characters on
    /// screen.
    /// </summary>
    void Reload3DWuJiang()
    {
        if (!is3d)
        {
            return;
        }
        Recycle3DModel();
        Load3DWuJiang();
    }

    /// <summary>
    /// Walks the children backwards so freeing one does not shift the ones not yet visited. Cached
    /// scenes and the bird model created by LoadBird are kept, and then the UI3DGroup cache group
    /// is cleared.
    /// </summary>
    void Recycle3DModel()
    {
        Transform tran = SingletonBehaviour<UI3DManager>.instance.gameObject.transform;
        for (int i = tran.childCount - 1; i >= 0; i--)
        {
            Transform t = tran.GetChild(i);
            if (!SingletonBehaviour<UI3dSceneCache>.instance.scenes.ContainsKey(t.gameObject.name) && t.gameObject.name != "mod_job102_npc300")
            {
                Utils.Free(t.gameObject);
            }
        }
        SingletonBehaviour<ObjectCache>.instance.ClearGroup("UI3DGroup", false);
    }

    /// <summary>
    /// First 3D show: loads a character and starts the bird loop by name so doHide can stop it.
    /// </summary>
    protected override void DoShow3D()
    {
        if (is3d)
        {
            Load3DWuJiang();
            this.StartCoroutine("LoadBird");
        }
    }

    /// <summary>
    /// Hides the zone bar and removes the two subscriptions added in DoEnable.
    /// </summary>
    protected override void DoDisable()
    {
        zone.SetActive(false);
        MsgCenterT<int>.instance.Unsubscribe((int)MsgT.StartUI_Restart, OnRestart);
        MsgCenterT<int>.instance.Unsubscribe((int)MsgT.StartUI_NickBack, OnNickBack);
    }

    /// <summary>
    /// anim is set only inside the cache callback, so the coroutine polls each frame until the bird
    /// model has been built. The first asset is the model, the second its material and the last
    /// three the actions bound to slots 0 to 2.
    /// </summary>
    IEnumerator LoadBird()
    {
        var ci = this;
        var startBirds = new List<string> {
            "mod_job102_npc300",
            "mat_job102_npc300_all",
            "@job102_fly1",
            "@job102_stand1",
            "@job102_fly2"
        };

        AnimationBehaviour anim =  null;
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, ci.groupName, null, delegate
        {
            GameObject modelObj = (GameObject)SingletonBehaviour<ObjectCache>.instance.CreateObject(startBirds[0],true);
            // The mesh child is found by the "_all" part of its name and put on the Body layer so
            // the overlay camera renders it.
            Transform fbx = LocalUtils.Utils.Find(modelObj.transform, name => name.Contains("_all"));
            fbx.gameObject.layer = LayerManager.Body;
            MatBinder.Decorate(fbx.gameObject, startBirds[1], true);
            modelObj.transform.parent = SingletonBehaviour<UI3DManager>.instance.gameObject.transform;
            modelObj.transform.position = Vector3.zero;
            modelObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            modelObj.transform.localScale = Vector3.one;
            LocalUtils.Utils.SetActive(modelObj, true);
            anim = ModelWrapper.BindAni(modelObj, 0, startBirds[2], 0.1f);
            ModelWrapper.BindAni(modelObj, 1, startBirds[3], 0.1f);
            ModelWrapper.BindAni(modelObj, 2, startBirds[4], 0.1f);
            // AlwaysAnimate keeps the bird animating even when it is outside the camera view.
            Unity45Updater.GetAnimation(modelObj).cullingType = AnimationCullingType.AlwaysAnimate;
        }, startBirds.ToArray());

        while (anim == null)
        {
            yield return null;
        }
        // Endless cycle until StopCoroutine("LoadBird"): slot 0 runs until its delegate sets done
        // and calls slot 1, then five seconds pass; slot 2 runs until its delegate sets done, then
        // ten seconds pass.
        while (true)
        {
            bool done = false;
            anim.A(0, null, null, () => { done = true; anim.A(1, true, true); }, true);
            while(!done)
            {
                yield return null;
            }
            yield return new WaitForSeconds(5);
            done = false;
            anim.A(2, null, null, () => { done = true; }, true);
            while (!done)
            {
                yield return null;
            }
            yield return new WaitForSeconds(10);
        }
    }

    /// <summary>
    /// Passes the current player id, nickname, zone and levels from HttpWrapper to the SDK's
    /// customer service call.
    /// </summary>
    void OnServiceBtnClick(GameObject sender)
    {
        HttpWrapper httpWrapper = SingletonBehaviour<HttpWrapper>.instance;
        SingletonBehaviour<GenSDKHelper>.instance.DoContactCustomerService(httpWrapper.PlayerInfo.playerId, httpWrapper.PlayerInfo.nickName, httpWrapper.serverDbName, httpWrapper.PlayerInfo.Level, httpWrapper.PlayerInfo.VipLevel);
    }

    // ------------------------------------------first login--------------------------------------------//
    UIInput newRegAccount;
    UIInput newRegPassword;
    UIInput newRegRePassword;
    UIInput newLoginAccount;
    UIInput newLoginPassword;
    /// <summary>
    /// Server-side name of the chosen zone, sent by OngotoGameClick; curZoneName holds the display
    /// name copied to HttpWrapper.
    /// </summary>
    string curZoneDbName;
    string curZoneName;
    /// <summary>
    /// Index of the group of ten zones shown in the picker: 0 covers ids 1 to 10 and 1 covers 11 to
    /// 20.
    /// </summary>
    int curZonePartIndex = 0;

    /// <summary>
    /// isConnect becomes true only when the connection and any resource update have succeeded,
    /// while connectDone becomes true once an attempt has ended either way. False and false means
    /// an attempt is running, false and true means it failed, and true and true means it is ready.
    /// </summary>
    private bool isConnect;
    private bool connectDone;

    GameObject obj;
    /// <summary>
    /// Overlay camera for the 3D character, created lazily by doUnhide or DoEnable and destroyed by
    /// DeActive.
    /// </summary>
    GameObject cfwCam;
    private GameObject firstLogin;
    private GameObject hgLogin;

    private GameObject _facebookLoginGameBtn;
    private GameObject _contactCustomerServiceBtn;

    /// <summary>
    /// Table key of the character on screen; Load3DWuJiang never picks the same key twice in a row.
    /// </summary>
    string wuJiang = string.Empty;
    /// <summary>
    /// Set from the config's Is3D value in DoInitShow; every 3D method returns early when it is
    /// false.
    /// </summary>
    bool is3d;

    /// <summary>
    /// Set by a successful mail check and cleared by any edit of the registration account.
    /// </summary>
    bool duplicateCheck;
    // ------------------------------------------first login--------------------------------------------//
}
