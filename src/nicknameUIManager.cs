/*
 * Runs a nickname window that proposes random names built from two word lists and submits the
 * chosen one. Start loads both lists and fills the label, and the random button draws a new pair.
 * On confirm the name must pass a length check and a word filter before it goes to the server. On
 * success the role creation is reported to the SDK and the window closes, continuing into the
 * guide or the main screen.
 */
using System;
using UnityEngine;

public sealed class nicknameUIManager : UIManager
{
	public UILabel label;

	protected override void InitOther() {
		var labels = base.GetComponent<UILabelContainer>().labels;

		this.label = labels[0];
	}

    string[] lineArray1 = null;
    string[] lineArray2 = null;

    string loadName(string fileName)
    {
		var path = SingletonScriptable<PathManager>.instance.LocalResourcePath;
		var subDir = SingletonScriptable<PathManager>.instance.SubDir(ResourceType.Resource_Language);
		var str = MyStrHelper.ReadAssetStr(path + subDir + fileName, false);
		return str;
    }

	void Start() {
        // Each file is split on '\n' alone, so CRLF text keeps '\r' on each entry, and a final
        // newline adds an empty entry that can be drawn.
        lineArray1 = loadName("name1.txt").Split("\n"[0]);
        lineArray2 = loadName("name2.txt").Split("\n"[0]);
        this.label.text = GetNickName();
	}

	void OnRandomNickNameClick(GameObject sender) {
        this.label.text = GetNickName();
	}

    private string GetNickName()
    {
        // Integer Random.Range excludes its upper bound, so every index is valid. For example,
        // lists of 3 and 5 lines give 15 possible names.
        return lineArray1[UnityEngine.Random.Range(0, lineArray1.Length)] + lineArray2[UnityEngine.Random.Range(0, lineArray2.Length)];
    }

	void OnConfirmNickNameClick(GameObject sender) {
		var name = this.label.text;
        char[] ch = name.ToCharArray();
        int length = 0;
        // Characters above code 255 count as two. For example, four CJK characters plus two
        // letters count as 10, and a total above 30 is rejected.
        foreach(char c in ch){
            if(System.Convert.ToInt32(c) > 255) { 
                length ++;
            }
            length ++;
        }
        if(length > 30) {
            this.ShowWarning(Localization.instance.Get("tip"), Localization.instance.Get("warning_nickNameTooLong"), Localization.instance.Get("sure"), null, false);
            return;
        }
        if (!WordFilter.IsValid(name)) {
			this.ShowWarning(Localization.instance.Get("tip"), Localization.instance.Get("warning_name_invalid"), Localization.instance.Get("sure"), null, false);
			return;
        }
		// The name captured here is the one sent to both the server and createRole, even if the
		// label changes meanwhile.
		LoginWrapper.SetNickName(name, delegate(string error, SetNicknameResponse resp) {
			if (error == null) {
				if (!resp.nicknameUsed) {
                    SingletonBehaviour<GenSDKHelper>.instance.createRole(SingletonBehaviour<HttpWrapper>.instance.serverDbName, SingletonBehaviour<HttpWrapper>.instance.serverName, SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.playerId, name);    
                    // With a guide controller present, CheckGuide picks between closing to the
                    // main window and closing with a zone reset broadcast. Without one, the window
                    // closes straight to main.
                    if(SingletonBehaviour<NewGuideController>.instance != null) {
                        SingletonBehaviour<NewGuideController>.instance.CheckGuide(delegate() {
                            this.ReturnBack (this.gameObject, delegate() {      
                                SingletonBehaviour<UIController>.instance.ResetMain("ui_win_main", false, null);
                            });
                        }, delegate() {
                            this.ReturnBack (this.gameObject, delegate() {      
                                MsgCenterT<int>.instance.Broadcast(WorkMsg.Notify_ResetZone, null);
                            });
                        });
                       
                    } else {
                        this.ReturnBack (this.gameObject, delegate() {      
                                SingletonBehaviour<UIController>.instance.ResetMain("ui_win_main", false, null); 
                                return;
                        });
                    }
				}
				else {
					this.ShowWarning(Localization.instance.Get("tip"), Localization.instance.Get("warning_nick_name_is_used"), Localization.instance.Get("sure"), null, false);
				}
			}
			else {
				// Request errors are only logged; the window stays open for another try.
				Debug.LogError(error);
			}
		});
	}
	
	protected override string groupName {
		get {
			return "nickName";
		}
	}

}
