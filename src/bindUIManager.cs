/*
 * Lets the player bind their login to an email account and password. InitOther takes the account,
 * password and repeat inputs, and DoInitShow reads a level from its parameters. The player must
 * first run the name check, which validates the address format locally and asks the server through
 * "checkMailID". Only a valid reply there unlocks binding. Binding checks that no field is empty,
 * that the name check passed and that both passwords match, then sends the hashed password via
 * "newBindUser". On status 0 the login is marked non-anonymous, the user name is stored and the
 * window returns, passing the level back.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UVector2 = UnityEngine.Vector2;
using ProtoBuf;

public sealed class bindUIManager : UIManager
{
    private UIInput rAccount;
    private UIInput rPassword;
    private UIInput repassword;

    /// <summary>
    /// Read from pars[0] and handed back to ReturnBack after a successful bind.
    /// </summary>
    private int level;

    /// <summary>
    /// Gate for OnBindClick; only a valid checkMailID reply sets it.
    /// </summary>
    private bool duplicateCheck = false;

    protected override void InitOther()
    {
        base.InitOther();

        List<UIInput> inputs = GetComponent<UIInputContainer>().inputs;

        rAccount = inputs[0];
        rPassword = inputs[1];
        repassword = inputs[2];
        ShowShadow = true;
        BackWindowAni = true;
        ShowWindowAni = true;
    }

    /// <summary>
    /// pars[0] must be a boxed int, or the cast throws.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        level = (int)pars[0];
        base.DoInitShow(pars, onFinished);
    }

    /// <summary>
    /// Clicking the shadow background closes the window, the same as the close button.
    /// </summary>
    protected override void DoAfterEnable()
    {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(gameObject, null);
    }

    private void OnCancelClick(GameObject sender)
    {
        OnCloseBtnClick(gameObject);
    }

    /// <summary>
    /// Appends a constant suffix to the password and hashes it with LocalUtils.Utils.Md5.
    /// </summary>
    private string Md5Pwd(string originPwd)
    {
        return LocalUtils.Utils.Md5(
            originPwd + "<PASSWORD_SALT>"
        );
    }

    private string Encode(string str)
    {
        var bytes = System.Text.Encoding.UTF8.GetBytes(str);
        MyStrHelper.Encode(bytes);
        return System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// True only for a non-empty string of ASCII letters, digits or underscores, e.g. "a_1" passes,
    /// while "" and "a-b" fail.
    /// </summary>
    private bool isTrue(string str)
    {
        if (str.Length == 0) return false;
        for (var i = 0; i < str.Length; i++)
        {
            var ch = str[i];
            if (ch >= 'a' && ch <= 'z') continue;
            if (ch >= 'A' && ch <= 'Z') continue;
            if (ch >= '0' && ch <= '9') continue;
            if (ch == '_') continue;
            return false;
        }
        return true;
    }

    private bool isValidName(string name)
    {
        if (name.IndexOf('@') > 0)
        {
            var r0 = name.Split('@');
            if (r0.Length == 2)
            {
                var prefix = r0[0];
                var suffix = r0[1];
                if (isTrue(prefix) && suffix.IndexOf('.') > 0)
                {
                    var s = suffix.Split('.');
                    if (s.Length >= 2)
                    {
                        var valid = true;
                        for (int i = 0; i < s.Length; i++)
                        {
                            if (!isTrue(s[i])) {
                                valid = false;
                                break;
                            }
                        }

                        if (valid)
                            return true;
                    }
                }

            }
        }

        var loc = Localization.instance;
        ShowWarning(loc.Get("warning"), loc.Get("invalidMail"), loc.Get("sure"), null, false);

        return false;
    }

    private void OnCheckNameClick(GameObject sender)
    {
        if (!isValidName(rAccount.value)) return;

        CheckNameReq req = new CheckNameReq();
        req.mail = rAccount.value;
        SingletonBehaviour<HttpWrapper>
            .instance
            .HttpRequest<CheckNameReq, CheckNameResp>("checkMailID", req, resp => {
                var loc = Localization.instance;

                // Any reply not reporting valid shows the duplicated-mail warning and leaves
                // duplicateCheck unchanged.
                if (resp.valid != true)
                {
                    ShowWarning(loc.Get("warning"), loc.Get("duplicatedMail"), loc.Get("sure"), null, false);
                } else {
                    duplicateCheck = true;
                    ShowWarning(loc.Get("Hint"), loc.Get("validMail"), loc.Get("sure"), null, false);
                }
            }, null, true, true, true, false);
    }

    private void OnBindClick(GameObject sender)
    {
        var loc = Localization.instance;

        // Checks run in a fixed order (empty fields, name check, matching passwords), and each one
        // warns and stops at the first failure.
        if (string.IsNullOrEmpty(rAccount.value)
            || string.IsNullOrEmpty(rPassword.value)
            || string.IsNullOrEmpty(repassword.value))
        {
            ShowWarning(loc.Get("warning"), loc.Get("EmptyReg"), loc.Get("sure"), null, false);
            return;
        }

        if (!duplicateCheck)
        {
            ShowWarning(loc.Get("warning"), loc.Get("DoCheckMail"), loc.Get("sure"), null, false);
            return;
        }

        if (rPassword.value != repassword.value)
        {
            ShowWarning(loc.Get("warning"), loc.Get("notSamePassword"), loc.Get("sure"), null, false);
            return;
        }

        var req = new BindUserReq();
        req.user = rAccount.value;
        var _pwd = Md5Pwd(rPassword.value);
        // The hex hash string is UTF-8 encoded and passed through HttpBehaviour.A before being
        // placed in the request.
        req.pwd = HttpBehaviour.A(System.Text.Encoding.UTF8.GetBytes(_pwd));

        SingletonBehaviour<HttpBehaviour>.instance.Request<BindUserReq, BindUserResp>(
            "newBindUser", req, (error, resp) => {
                if (string.IsNullOrEmpty(error)) {
                    // Status 0 is success; any other status shows the localized text keyed
                    // "bindStatus_" plus the number, e.g. "bindStatus_2", and keeps the window
                    // open.
                    if (resp.status == 0) {
                        SingletonBehaviour<HttpWrapper>.instance.IsAnonLogin = false;
                        SingletonBehaviour<HttpWrapper>.instance.User = req.user;
                        SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("bindStatus_" + resp.status), 2, 0.5f);
                        ReturnBack(gameObject, level, null);
                    } else {
                        SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get("bindStatus_" + resp.status), 2, 0.5f);
                    }
                } else {
                    // A transport error string is used directly as a localization key.
                    SingletonBehaviour<FloatView>.instance.Show(Localization.instance.Get(error), 2, 0.5f);
                }
            }, true, true, true, true, false, false
        );

    }
}
