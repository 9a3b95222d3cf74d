/*
 * Drives a dialog where the player sets a target for each of four horse attributes (life, physical
 * hurt, magic hurt, crit), picks a repeat count and can turn on auto-awake, then hands those
 * choices back to the previous screen. InitOther binds widgets by container index. DoInitShow
 * takes a result callback, the WuJiang and an InitHorseResp. InitValue then builds sliders whose
 * range is each attribute's max aptitude. The four quality ints are the shared state: sliders,
 * add/reduce handlers and buttons all write them, and they are saved to LocalPrefs on confirm or
 * close and reloaded on the next show.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public sealed class horseconciseUIManager : UIManager
{
		public OnClickWrapper onStretchClick;
		public OnClickWrapper onSureBtnClick;
		public OnClickWrapper onCloseBtnClick;
		public UIToggle lifeToggle;
		public UIToggle phyToggle;
		public UIToggle magToggle;
		public UIToggle critToggle;
		public UIToggle autoawakeToggle;
		public UISlider lifeslider;
		public UISlider physlider;
		public UISlider magslider;
		public UISlider critslider;
		public UILabel lifecount;
		public UILabel phycount;
		public UILabel magcount;
		public UILabel critcount;
		public UILabel awakeLabel;
	    public GameObject attributeStretch;
		public UIInput countInput;
		/// <summary>
		/// Set from pars[0] in DoInitShow; it receives the server reply to the quickHorseConcise
		/// request sent by DoConcise.
		/// </summary>
		private Action<HorseConciseResp> OnFinish;
		private InitHorseResp horseResp;
		/// <summary>
		/// Replaced by wuJiang.horse in DoInitShow; its four max aptitudes bound every quality
		/// value and slider range.
		/// </summary>
		private HorseDetailPB horse = new HorseDetailPB();
		private WuJiang wuJiang;
		/// <summary>
		/// Flipped by the per-attribute select handlers and mirrored onto the matching toggle.
		/// </summary>
		private bool isHopeLife = false;
		private bool isHopePhy = false;
		private bool isHopeMag = false;
		private bool isHopeCrit = false;
		/// <summary>
		/// Target value per attribute, kept within 0..max aptitude by the add/reduce handlers and
		/// persisted under LocalPrefs keys of the same name.
		/// </summary>
		private int lifequality = 0;
		private int phyquality = 0;
		private int magquality = 0;
		private int critquality = 0;
		private GameObject lifeObj;
		private GameObject phyObj;
		private GameObject magObj;
		private GameObject critObj;
		/// <summary>
		/// Container indexes are positional: pars 0-4 are the toggles, 5-8 the attribute rows and 9
		/// the stretch panel, so reordering container entries changes which widget each field gets.
		/// </summary>
		protected override void InitOther()
		{
				var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
				var labels = GetComponent<UILabelContainer>().labels;
				var pars = GetComponent<GameObjectContainer>().pars;
				var sliders = GetComponent<UISliderContainer>().sliders;
				var inputs = GetComponent<UIInputContainer>().inputs;
				lifeToggle = pars[0].GetComponent<UIToggle>();
				phyToggle = pars[1].GetComponent<UIToggle>();
				magToggle = pars[2].GetComponent<UIToggle>();
				critToggle = pars[3].GetComponent<UIToggle>();
				autoawakeToggle = pars[4].GetComponent<UIToggle>();
				lifeObj = pars[5];
				phyObj = pars[6];
				magObj = pars[7];
				critObj = pars[8];
				attributeStretch = pars[9];
				lifeslider = sliders[0];
				physlider = sliders[1];
				magslider = sliders[2];
				critslider = sliders[3];
				lifecount = labels[0];
				phycount = labels[1];
				magcount = labels[2];
				critcount = labels[3];
				awakeLabel = labels[4];
				countInput = inputs[0];
				onStretchClick = onClickWrappers[0];
				onSureBtnClick = onClickWrappers[1];
				onCloseBtnClick = onClickWrappers[2];
				// Both the stretch and close wrappers call OncloseBtnClick, so either one saves
				// the targets and leaves.
				onStretchClick.onClick = OncloseBtnClick;
				onSureBtnClick.onClick = OnsureBtnClick;
				onCloseBtnClick.onClick = OncloseBtnClick;
		}

		/// <summary>
		/// pars must hold, in order, an Action&lt;HorseConciseResp&gt;, a WuJiang and an
		/// InitHorseResp; the casts throw if the types differ. onFinished runs after InitValue has
		/// built the sliders but before BindIsAwakeSetting syncs the auto-awake controls.
		/// </summary>
		protected override void DoInitShow (object[] pars, Action onFinished)
		{
				OnFinish = (Action<HorseConciseResp>)pars [0];
				wuJiang = (WuJiang)pars [1];
				horseResp = (InitHorseResp)pars [2];
				horse = wuJiang.horse;
				InitValue ();
				if (onFinished != null) {
						onFinished ();
				}
				BindIsAwakeSetting ();
		}

		/// <summary>
		/// Proceeds only when the player holds at least one of the item named by
		/// horseResp.horseConcise or has gold of at least conciseMoney; otherwise nothing is sent.
		/// An awake horse, or an unawake one without auto-awake, sends the slider targets. An
		/// unawake horse with auto-awake sends zero targets and isAutoAwake true.
		/// </summary>
		private void DoConcise ()
		{
				var httpWrapper = SingletonBehaviour<HttpWrapper>.instance;
				var item = httpWrapper.GetPackageItem (horseResp.horseConcise);
				if ((item != null && item.count > 0) || httpWrapper.PlayerInfo.gold >= horseResp.conciseMoney) {
						var req = new QuickHorseConciseReq ();
						req.wuJiangName = wuJiang.name;
						if (horse.isAwake) {
								setConciseReq (req);
						} else {
								if (isAutoAwake) {
										req.expectCrit = 0;
										req.expectLife = 0;
										req.expectMaghurt = 0;
										req.expectPhyhurt = 0;
										// int.Parse throws FormatException if the input text is
										// not a whole number.
										req.count = int.Parse (countInput.value);
										req.isAutoAwake = true;
								} else {
										setConciseReq (req);
								}
						}
            var hw = SingletonBehaviour<HttpWrapper>.instance;
            // The consume report is made before the request is sent, so it does not depend on the
            // server's answer.
            SingletonBehaviour<GenSDKHelper>.instance.consume(hw.serverDbName, hw.serverName, hw.PlayerInfo.playerId, hw.PlayerInfo.nickName, horseResp.conciseMoney, "HorseConcise", hw.PlayerInfo.gold, 1);
						httpWrapper.HttpRequest ("quickHorseConcise", req, (HorseConciseResp resp) => {
								if (OnFinish != null) {
										OnFinish (resp);
								}
						}, null);
				}
		}

		/// <summary>
		/// Fills the request from the four stored targets; count comes from the text input, as in
		/// the auto-awake branch.
		/// </summary>
		private void setConciseReq (QuickHorseConciseReq req)
		{
				req.expectLife = lifequality;
				req.expectPhyhurt = phyquality;
				req.expectMaghurt = magquality;
				req.expectCrit = critquality;
				req.isAutoAwake = false;
				req.count = int.Parse (countInput.value);
     
		}

		/// <summary>
		/// Labels start at 0/max, while slider positions come from the targets loaded from
		/// LocalPrefs. Example: lifeMaxAptitude 10 with a stored lifequality of 3 sets
		/// lifeslider.value to 0.3.
		/// </summary>
		private void InitValue ()
		{
				autoawakeToggle.gameObject.SetActive(!horse.isAwake);
				if (horse.isAwake) {
						awakeLabel.text = Localization.instance.Get ("horseconcise_awake2");
				} else {
						awakeLabel.text = Localization.instance.Get ("horseconcise_awake1");
				}
				lifecount.text = "0" + "/" + horse.lifeMaxAptitude;
				phycount.text = "0" + "/" + horse.phyHurtMaxAptitude;
				magcount.text = "0" + "/" + horse.magHurtMaxAptitude;
				critcount.text = "0" + "/" + horse.critMaxAptitude;
				lifequality = LocalPrefs.GetInt ("lifequality", lifequality);
				phyquality = LocalPrefs.GetInt ("phyquality", phyquality);
				magquality = LocalPrefs.GetInt ("magquality", magquality);
				critquality = LocalPrefs.GetInt ("critquality", critquality);
				lifeslider.value = (float)lifequality / (float)horse.lifeMaxAptitude;
				// numberOfSteps is max+1, so each whole value from 0 to max is one step; with max
				// 10 there are 11 steps and 0.3 is step 3.
				lifeslider.numberOfSteps = horse.lifeMaxAptitude+1;
				// Clearing onChange before adding the handlers below keeps repeated shows from
				// stacking a second copy of each handler.
				lifeslider.onChange.Clear();
				physlider.value = (float)phyquality / (float)horse.phyHurtMaxAptitude;
				physlider.numberOfSteps = horse.phyHurtMaxAptitude + 1;
				physlider.onChange.Clear();
				magslider.value = (float)magquality / (float)horse.magHurtMaxAptitude;
				magslider.numberOfSteps = horse.magHurtMaxAptitude + 1;
				magslider.onChange.Clear();
				critslider.value = (float)critquality / (float)horse.critMaxAptitude;
				critslider.numberOfSteps = horse.critMaxAptitude + 1;
				critslider.onChange.Clear();
				EventDelegate.Add (lifeslider.onChange, () => {
						// Math.Round turns the stepped fraction back into a whole target, so a
						// product that lands slightly off a whole number because of float error
						// still gives that number.
						lifequality = (int)Math.Round (lifeslider.value * horse.lifeMaxAptitude);
						lifecount.text = lifequality + "/" + horse.lifeMaxAptitude;
				});
				EventDelegate.Add (physlider.onChange, () => {
						phyquality = (int)Math.Round (physlider.value * horse.phyHurtMaxAptitude);
						phycount.text = phyquality + "/" + horse.phyHurtMaxAptitude;
				});
				EventDelegate.Add (magslider.onChange, () => {
						magquality = (int)Math.Round (magslider.value * horse.magHurtMaxAptitude);
						magcount.text = magquality + "/" + horse.magHurtMaxAptitude;
				});
				EventDelegate.Add (critslider.onChange, () => {
						critquality = (int)Math.Round (critslider.value * horse.critMaxAptitude);
						critcount.text = critquality + "/" + horse.critMaxAptitude;
				});
				// Re-enable the colliders in each attribute row when the dialog is shown.
				BindQualitySetting (lifeObj, isHopeLife);
				BindQualitySetting (phyObj, isHopePhy);
				BindQualitySetting (magObj, isHopeMag);
				BindQualitySetting (critObj, isHopeCrit);
		}

		/// <summary>
		/// Starts false for each new instance and is flipped only by OnautoawakeselectBtnClick;
		/// DoConcise and StartQuickConsise both receive it.
		/// </summary>
		private bool isAutoAwake=false;
		private GameObject autoawakeObj;
		/// <summary>
		/// Syncs the auto-awake toggle to isAutoAwake and shows attributeStretch only while
		/// auto-awake is on. It hides the first child of every attribute row whatever the flag's
		/// value.
		/// </summary>
		private void BindIsAwakeSetting ()
		{
				var objs = new List<GameObject> ();
				objs.Add (lifeObj);
				objs.Add (phyObj);
				objs.Add (magObj);
				objs.Add (critObj);
				autoawakeToggle.value=isAutoAwake;
				attributeStretch.SetActive (isAutoAwake);
				for(int i=0;i<objs.Count;i++){
						objs[i].transform.GetChild(0).gameObject.SetActive(false);
					
				}
		}

		/// <summary>
		/// Enables every BoxCollider under obj except index 0, the first one in
		/// GetComponentsInChildren's order.
		/// </summary>
		private void BindQualitySetting (GameObject obj, bool isSelect)
		{
				var boxColliders = obj.GetComponentsInChildren<BoxCollider> ();
				for (int i = 1; i < boxColliders.Length; i++) {
						boxColliders [i].enabled = true;
				}
		}

		/// <summary>
		/// Saves the targets first, so they persist even if the player cancels the alert. The
		/// confirm callback acts only when the horse or wujiangDetail view is present. It returns
		/// back, then asks the manager now held in uiManager to start the quick concise with the
		/// count and the targets. If neither view exists, confirming does nothing further.
		/// </summary>
		private void OnsureBtnClick (GameObject sender)
		{
				LocalPrefs.SetInt ("lifequality", lifequality);
				LocalPrefs.SetInt ("phyquality", phyquality);
				LocalPrefs.SetInt ("magquality", magquality);
				LocalPrefs.SetInt ("critquality", critquality);
				var localization = Localization.instance;
				// The raw count text is the first format argument of the hint string.
				var hintText = string.Format (localization.Get ("horseconcise_hint"), countInput.value);
				ShowAlertView (localization.Get ("tip"), hintText, localization.Get ("cancel"), null, localization.Get ("sure"), () => {
						if (SingletonBehaviour<ViewManager>.instance.HasView (TopWindow.View.horse)) {
								ReturnBack (sender, () => {
					// The explicit cast throws InvalidCastException if uiManager holds another
					// manager type; the null check covers only an absent manager.
					var Lastuimanager = (wujiangdetailUIManager)SingletonBehaviour<UIController>.instance.uiManager;
										if (Lastuimanager != null) {
												Lastuimanager.StartQuickConsise(int.Parse(countInput.value), lifequality, phyquality,magquality, critquality, isAutoAwake);
										}
										
								});
						} else if (SingletonBehaviour<ViewManager>.instance.HasView (TopWindow.View.wujiangDetail)) {
								ReturnBack (sender, () => {
										var Lastuimanager = (wujiangdetailUIManager)SingletonBehaviour<UIController>.instance.uiManager;
										if (Lastuimanager != null) {
					Lastuimanager.StartQuickConsise(int.Parse(countInput.value), lifequality, phyquality,magquality, critquality, isAutoAwake);
										}
										
								});
						}
				}, false);
		}

		/// <summary>
		/// Flips the life wish flag and mirrors it on lifeToggle; the phy, mag and crit select
		/// handlers below follow the same pattern.
		/// </summary>
		private void OnlifeselectBtnClick (GameObject sender)
		{
				isHopeLife = !isHopeLife;
				BindQualitySetting (lifeObj, isHopeLife);
				lifeToggle.value = isHopeLife;
		}
		/// <summary>
		/// Raises the life target by one and stops at lifeMaxAptitude, so at 10/10 it returns
		/// unchanged. It then updates the label and moves the slider to quality/max.
		/// </summary>
		private void OnlifeaddClick (GameObject sender)
		{
				if (lifequality >= horse.lifeMaxAptitude) {
						return;
				}
				lifequality++;
				lifecount.text = lifequality + "/" + horse.lifeMaxAptitude;
				lifeslider.value = (float)lifequality / (float)horse.lifeMaxAptitude;
		}
		/// <summary>
		/// Lowers the life target by one, never below 0; at 0 it returns unchanged.
		/// </summary>
		private void OnlifereduceClick (GameObject sender)
		{
				if (lifequality <= 0) {
						return;
				}
				lifequality--;
				lifecount.text = lifequality + "/" + horse.lifeMaxAptitude;
				lifeslider.value = (float)lifequality / (float)horse.lifeMaxAptitude;
		}
		private void OnphyselectBtnClick (GameObject sender)
		{
				isHopePhy = !isHopePhy;
				BindQualitySetting (phyObj, isHopePhy);
				phyToggle.value = isHopePhy;
		}
		/// <summary>
		/// Same rule as the life add handler, bounded by phyHurtMaxAptitude.
		/// </summary>
		private void OnphyaddClick (GameObject sender)
		{
				if (phyquality >= horse.phyHurtMaxAptitude) {
						return;
				}
				phyquality++;
				phycount.text = phyquality + "/" + horse.phyHurtMaxAptitude;
				physlider.value = (float)phyquality / (float)horse.phyHurtMaxAptitude;
		}
		private void OnphyreduceClick (GameObject sender)
		{
				if (phyquality <= 0) {
						return;
				}
				phyquality--;
				phycount.text = phyquality + "/" + horse.phyHurtMaxAptitude;
				physlider.value = (float)phyquality / (float)horse.phyHurtMaxAptitude;
		}
		private void OnmagselectBtnClick (GameObject sender)
		{
				isHopeMag = !isHopeMag;
				BindQualitySetting (magObj, isHopeMag);
				magToggle.value = isHopeMag;
		}
		/// <summary>
		/// Same rule as the life add handler, bounded by magHurtMaxAptitude.
		/// </summary>
		private void OnmagaddClick (GameObject sender)
		{
				if (magquality >= horse.magHurtMaxAptitude) {
						return;
				}
				magquality++;
				magcount.text = magquality + "/" + horse.magHurtMaxAptitude;
				magslider.value = (float)magquality / (float)horse.magHurtMaxAptitude;
		}
		private void OnmagreduceClick (GameObject sender)
		{
				if (magquality <= 0) {
						return;
				}
				magquality--;
				magcount.text = magquality + "/" + horse.magHurtMaxAptitude;
				magslider.value = (float)magquality / (float)horse.magHurtMaxAptitude;
		}
		private void OncritselectBtnClick (GameObject sender)
		{
				isHopeCrit = !isHopeCrit;
				BindQualitySetting (critObj, isHopeCrit);
				critToggle.value = isHopeCrit;
		}
		/// <summary>
		/// Same rule as the life add handler, bounded by critMaxAptitude.
		/// </summary>
		private void OncritaddClick (GameObject sender)
		{
				if (critquality >= horse.critMaxAptitude) {
						return;
				}
				critquality++;
				critcount.text = critquality + "/" + horse.critMaxAptitude;
				critslider.value = (float)critquality / (float)horse.critMaxAptitude;
		}
		private void OncritreduceClick (GameObject sender)
		{
				if (critquality <= 0) {
						return;
				}
				critquality--;
				critcount.text = critquality + "/" + horse.critMaxAptitude;
				critslider.value = (float)critquality / (float)horse.critMaxAptitude;
		}
  
		/// <summary>
		/// Flips auto-awake and reapplies BindIsAwakeSetting, which shows or hides attributeStretch
		/// to match.
		/// </summary>
		private void OnautoawakeselectBtnClick (GameObject sender)
		{
				isAutoAwake = !isAutoAwake;
				BindIsAwakeSetting ();
	
		}

		/// <summary>
		/// Saves all four targets to LocalPrefs before leaving, so the next InitValue restores
		/// them.
		/// </summary>
		private void OncloseBtnClick (GameObject sender)
		{
				LocalPrefs.SetInt ("lifequality", lifequality);
				LocalPrefs.SetInt ("phyquality", phyquality);
				LocalPrefs.SetInt ("magquality", magquality);
				LocalPrefs.SetInt ("critquality", critquality);
				ReturnBack (sender);
		}
}
