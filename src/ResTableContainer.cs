using System;
using System.Collections.Generic;

using ProtoBuf;

using UnityDebug = UnityEngine.Debug;
using UnityObject = UnityEngine.Object;

/// <summary>
/// Static registry of all resource tables. The constants are table names and column names; the same
/// column text is shared by several tables and gets a prefixed constant name per table.
/// </summary>
public static class ResTableContainer
{
	#region public constants

	/// <summary>
	/// actor.res
	/// </summary>
	public const string actor = "actor";

	/// <summary>
	/// actorName
	/// </summary>
	public const string actorName = "actorName";

	/// <summary>
	/// actorType
	/// </summary>
	public const string actorType = "actorType";

	/// <summary>
	/// atlasName
	/// </summary>
	public const string atlasName = "atlasName";

	/// <summary>
	/// headFullName
	/// </summary>
	public const string headFullName = "headFullName";

	/// <summary>
	/// modName
	/// </summary>
	public const string modName = "modName";

	/// <summary>
	/// title
	/// </summary>
	public const string title = "title";

	/// <summary>
	/// desp
	/// </summary>
	public const string desp = "desp";

	/// <summary>
	/// job
	/// </summary>
	public const string job = "job";

	/// <summary>
	/// freePower
	/// </summary>
	public const string freePower = "freePower";

	/// <summary>
	/// actor_mod
	/// </summary>
	public const string actor_mod = "actor_mod";

	/// <summary>
	/// modFullName
	/// </summary>
	public const string modFullName = "modFullName";

	/// <summary>
	/// allMatFullName
	/// </summary>
	public const string allMatFullName = "allMatFullName";

	/// <summary>
	/// headMatFullName
	/// </summary>
	public const string headMatFullName = "headMatFullName";

	/// <summary>
	/// bodyMatFullName
	/// </summary>
	public const string bodyMatFullName = "bodyMatFullName";

	/// <summary>
	/// actor_res
	/// </summary>
	public const string actor_res = "actor_res";

	/// <summary>
	/// actorFullName
	/// </summary>
	public const string actorFullName = "actorFullName";

	/// <summary>
	/// atk1FxFullName
	/// </summary>
	public const string atk1FxFullName = "atk1FxFullName";

	/// <summary>
	/// atk2FxFullName
	/// </summary>
	public const string atk2FxFullName = "atk2FxFullName";

	/// <summary>
	/// atk3FxFullName
	/// </summary>
	public const string atk3FxFullName = "atk3FxFullName";

	/// <summary>
	/// atk4FxFullName
	/// </summary>
	public const string atk4FxFullName = "atk4FxFullName";

	/// <summary>
	/// equip
	/// </summary>
	public const string equip = "equip";

	/// <summary>
	/// equipName
	/// </summary>
	public const string equipName = "equipName";

	/// <summary>
	/// equipType
	/// </summary>
	public const string equipType = "equipType";

	/// <summary>
	/// atlasName
	/// </summary>
	public const string tequip_atlasName = "atlasName";

	/// <summary>
	/// iconFullName
	/// </summary>
	public const string iconFullName = "iconFullName";

	/// <summary>
	/// title
	/// </summary>
	public const string tequip_title = "title";

	/// <summary>
	/// desp
	/// </summary>
	public const string tequip_desp = "desp";

	/// <summary>
	/// addition
	/// </summary>
	public const string addition = "addition";

	/// <summary>
	/// equip_mod
	/// </summary>
	public const string equip_mod = "equip_mod";

	/// <summary>
	/// equipFullName
	/// </summary>
	public const string equipFullName = "equipFullName";

	/// <summary>
	/// fxName
	/// </summary>
	public const string fxName = "fxName";

	/// <summary>
	/// modFullName
	/// </summary>
	public const string tequip_mod_modFullName = "modFullName";

	/// <summary>
	/// matFullName
	/// </summary>
	public const string matFullName = "matFullName";

	/// <summary>
	/// scaleX
	/// </summary>
	public const string scaleX = "scaleX";

	/// <summary>
	/// scaleY
	/// </summary>
	public const string scaleY = "scaleY";

	/// <summary>
	/// scaleZ
	/// </summary>
	public const string scaleZ = "scaleZ";

	/// <summary>
	/// karma
	/// </summary>
	public const string tkarma = "karma";

	/// <summary>
	/// karmaName
	/// </summary>
	public const string karmaName = "karmaName";

	/// <summary>
	/// title
	/// </summary>
	public const string tkama_title = "title";

	/// <summary>
	/// desp
	/// </summary>
	public const string tkarma_desp = "desp";

	/// <summary>
	/// mat
	/// </summary>
	public const string mat = "mat";

	/// <summary>
	/// matFullName
	/// </summary>
	public const string mat_matFullName = "matFullName";

	/// <summary>
	/// texFullName
	/// </summary>
	public const string texFullName = "texFullName";

	/// <summary>
	/// shaderFullName
	/// </summary>
	public const string shaderFullName = "shaderFullName";

	/// <summary>
	/// skill
	/// </summary>
	public const string skill = "skill";

	/// <summary>
	/// skillName
	/// </summary>
	public const string skillName = "skillName";

	/// <summary>
	/// atlasName
	/// </summary>
	public const string tskill_atlasName = "atlasName";

	/// <summary>
	/// iconFullName
	/// </summary>
	public const string tskill_iconFullName = "iconFullName";

	/// <summary>
	/// title
	/// </summary>
	public const string tskill_title = "title";

	/// <summary>
	/// desp
	/// </summary>
	public const string tskill_desp = "desp";

	/// <summary>
	/// skillArtName
	/// </summary>
	public const string skillArtName = "skillArtName";

	/// <summary>
	/// skill_res
	/// </summary>
	public const string skill_res = "skill_res";

	/// <summary>
	/// skillFullName
	/// </summary>
	public const string skillFullName = "skillFullName";

	/// <summary>
	/// prepareActionFullName
	/// </summary>
	public const string prepareActionFullName = "prepareActionFullName";

	/// <summary>
	/// prepareShowFxFullName
	/// </summary>
	public const string prepareShowFxFullName = "prepareShowFxFullName";

	/// <summary>
	/// prepareFxFullName
	/// </summary>
	public const string prepareFxFullName = "prepareFxFullName";

	/// <summary>
	/// prepareLeftHandFxFullName
	/// </summary>
	public const string prepareLeftHandFxFullName = "prepareLeftHandFxFullName";

	/// <summary>
	/// prepareRightHandFxFullName
	/// </summary>
	public const string prepareRightHandFxFullName = "prepareRightHandFxFullName";

	/// <summary>
	/// prepareChestFxFullName
	/// </summary>
	public const string prepareChestFxFullName = "prepareChestFxFullName";

	/// <summary>
	/// prepareSoundFullName
	/// </summary>
	public const string prepareSoundFullName = "prepareSoundFullName";

	/// <summary>
	/// prepareSoundDelaySec
	/// </summary>
	public const string prepareSoundDelaySec = "prepareSoundDelaySec";

	/// <summary>
	/// actionFullName
	/// </summary>
	public const string actionFullName = "actionFullName";

	/// <summary>
	/// shootFxFullName
	/// </summary>
	public const string shootFxFullName = "shootFxFullName";

	/// <summary>
	/// shootLeftHandFxFullName
	/// </summary>
	public const string shootLeftHandFxFullName = "shootLeftHandFxFullName";

	/// <summary>
	/// shootRightHandFxFullName
	/// </summary>
	public const string shootRightHandFxFullName = "shootRightHandFxFullName";

	/// <summary>
	/// shootChestFxFullName
	/// </summary>
	public const string shootChestFxFullName = "shootChestFxFullName";

	/// <summary>
	/// shootSoundFullName
	/// </summary>
	public const string shootSoundFullName = "shootSoundFullName";

	/// <summary>
	/// shootSoundDelaySec
	/// </summary>
	public const string shootSoundDelaySec = "shootSoundDelaySec";

	/// <summary>
	/// flyFxFullName
	/// </summary>
	public const string flyFxFullName = "flyFxFullName";

	/// <summary>
	/// flySoundFullName
	/// </summary>
	public const string flySoundFullName = "flySoundFullName";

	/// <summary>
	/// flySoundDelaySec
	/// </summary>
	public const string flySoundDelaySec = "flySoundDelaySec";

	/// <summary>
	/// targetFxFullName
	/// </summary>
	public const string targetFxFullName = "targetFxFullName";

	/// <summary>
	/// targetSoundFullName
	/// </summary>
	public const string targetSoundFullName = "targetSoundFullName";

	/// <summary>
	/// targetSoundDelaySec
	/// </summary>
	public const string targetSoundDelaySec = "targetSoundDelaySec";

	/// <summary>
	/// hitFxFullName
	/// </summary>
	public const string hitFxFullName = "hitFxFullName";

	/// <summary>
	/// hitChestFxFullName
	/// </summary>
	public const string hitChestFxFullName = "hitChestFxFullName";

	/// <summary>
	/// hitHeadFxFullName
	/// </summary>
	public const string hitHeadFxFullName = "hitHeadFxFullName";

	/// <summary>
	/// hitSoundFullName
	/// </summary>
	public const string hitSoundFullName = "hitSoundFullName";

	/// <summary>
	/// hitSoundDelaySec
	/// </summary>
	public const string hitSoundDelaySec = "hitSoundDelaySec";

	/// <summary>
	/// hitDieType
	/// </summary>
	public const string hitDieType = "hitDieType";

	/// <summary>
	/// hitActionType
	/// </summary>
	public const string hitActionType = "hitActionType";

	/// <summary>
	/// hitShakeTime
	/// </summary>
	public const string hitShakeTime = "hitShakeTime";

	/// <summary>
	/// hitShakeStrength
	/// </summary>
	public const string hitShakeStrength = "hitShakeStrength";

	/// <summary>
	/// colliderFullName
	/// </summary>
	public const string colliderFullName = "colliderFullName";

	/// <summary>
	/// buffHitFxFullName
	/// </summary>
	public const string buffHitFxFullName = "buffHitFxFullName";

	/// <summary>
	/// buffHitChestFxFullName
	/// </summary>
	public const string buffHitChestFxFullName = "buffHitChestFxFullName";

	/// <summary>
	/// buffHitHeadFxFullName
	/// </summary>
	public const string buffHitHeadFxFullName = "buffHitHeadFxFullName";

	/// <summary>
	/// skill_buff_res
	/// </summary>
	public const string skill_buff_res = "skill_buff_res";

	/// <summary>
	/// buffId
	/// </summary>
	public const string buffId = "buffId";

	/// <summary>
	/// fxFullName
	/// </summary>
	public const string buff_fx_fxFullName = "fxFullName";

	/// <summary>
	/// posId
	/// </summary>
	public const string posId = "posId";

	/// <summary>
	/// limit
	/// </summary>
	public const string limit = "limit";

	/// <summary>
	/// tip
	/// </summary>
	public const string tip = "tip";

	/// <summary>
	/// spriteName
	/// </summary>
	public const string spriteName = "spriteName";

	/// <summary>
	/// spec_fx_res
	/// </summary>
	public const string spec_fx_res = "spec_fx_res";

	/// <summary>
	/// fxType
	/// </summary>
	public const string fxType = "fxType";

	/// <summary>
	/// fxFullName
	/// </summary>
	public const string fxFullName = "fxFullName";

	/// <summary>
	/// state
	/// </summary>
	public const string state = "state";

	/// <summary>
	/// actionName
	/// </summary>
	public const string actionName = "actionName";

	/// <summary>
	/// fxName
	/// </summary>
	public const string state_fxName = "fxName";

	/// <summary>
	/// soundName
	/// </summary>
	public const string soundName = "soundName";

	/// <summary>
	/// atk1
	/// </summary>
	public const string atk1 = "atk1";

	/// <summary>
	/// atk2
	/// </summary>
	public const string atk2 = "atk2";

	/// <summary>
	/// atk3
	/// </summary>
	public const string atk3 = "atk3";

	/// <summary>
	/// atkAll
	/// </summary>
	public const string atkAll = "atkAll";

	/// <summary>
	/// hit
	/// </summary>
	public const string hit = "hit";

	/// <summary>
	/// hitLoop
	/// </summary>
	public const string hitLoop = "hitLoop";

	/// <summary>
	/// parry
	/// </summary>
	public const string parry = "parry";

	/// <summary>
	/// prepare
	/// </summary>
	public const string prepare = "prepare";

	/// <summary>
	/// stand
	/// </summary>
	public const string stand = "stand";

	/// <summary>
	/// dieFront
	/// </summary>
	public const string dieFront = "dieFront";

	/// <summary>
	/// dieBack
	/// </summary>
	public const string dieBack = "dieBack";

	/// <summary>
	/// up
	/// </summary>
	public const string up = "up";

	/// <summary>
	/// win
	/// </summary>
	public const string win = "win";

	/// <summary>
	/// win2
	/// </summary>
	public const string win2 = "win2";

	/// <summary>
	/// run
	/// </summary>
	public const string run = "run";

	/// <summary>
	/// stun
	/// </summary>
	public const string stun = "stun";

	/// <summary>
	/// train
	/// </summary>
	public const string train = "train";

	/// <summary>
	/// trainName
	/// </summary>
	public const string trainName = "trainName";

	/// <summary>
	/// iconFullName
	/// </summary>
	public const string tglobal_train_iconFullName = "iconFullName";

	/// <summary>
	/// title
	/// </summary>
	public const string tglobal_train_title = "title";

	/// <summary>
	/// desp
	/// </summary>
	public const string tglobal_train_desp = "desp";

	/// <summary>
	/// 4
	/// </summary>
	public const int avatarIdCell = 4;

	/// <summary>
	/// showAni
	/// </summary>
	public const string avatar_all_showAni = "showAni";

	/// <summary>
	/// name
	/// </summary>
	public const string avatar_cell_name = "name";

	/// <summary>
	/// prepare
	/// </summary>
	public const string avatar_cell_prepare = "prepare";

	/// <summary>
	/// preparesound
	/// </summary>
	public const string avatar_cell_preparesound = "preparesound";

	/// <summary>
	/// attack
	/// </summary>
	public const string avatar_cell_attack = "attack";

	/// <summary>
	/// attacksound
	/// </summary>
	public const string avatar_cell_attacksound = "attacksound";

	/// <summary>
	/// mainAni
	/// </summary>
	public const string chat_mainAni = "mainAni";

	/// <summary>
	/// name
	/// </summary>
	public const string chat_cell_name = "name";

	/// <summary>
	/// stand
	/// </summary>
	public const string tchat_cell_stand = "stand";

	/// <summary>
	/// standsound
	/// </summary>
	public const string chat_cell_standsound = "standsound";

	/// <summary>
	/// playing
	/// </summary>
	public const string chat_fx_playing = "playing";

	/// <summary>
	/// playingsound
	/// </summary>
	public const string chat_fx_playingsound = "playingsound";

	/// <summary>
	/// visit
	/// </summary>
	public const string chat_fx_visit = "visit";

	/// <summary>
	/// visitsound
	/// </summary>
	public const string chat_fx_visitsound = "visitsound";

	/// <summary>
	/// job
	/// </summary>
	public const string chat_fx_job = "job";

	/// <summary>
	/// jobName
	/// </summary>
	public const string chat_cell_jobName = "jobName";

	/// <summary>
	/// atk{0}StartF
	/// </summary>
	public const string ntBasic = "atk{0}StartF";

	/// <summary>
	/// atk{0}EndF
	/// </summary>
	public const string ntBasic2 = "atk{0}EndF";

	/// <summary>
	/// actionFullName
	/// </summary>
	public const string chat_soundres_action = "actionFullName";

	/// <summary>
	/// fxFullName
	/// </summary>
	public const string chat_soundres_fx = "fxFullName";

	/// <summary>
	/// soundFullName
	/// </summary>
	public const string soundFullName = "soundFullName";

	/// <summary>
	/// soundDelaySec
	/// </summary>
	public const string soundDelaySec = "soundDelaySec";

	/// <summary>
	/// pve_daguan
	/// </summary>
	public const string pve_daguan = "pve_daguan";

	/// <summary>
	/// daguanID
	/// </summary>
	public const string daguanID = "daguanID";

	/// <summary>
	/// logo
	/// </summary>
	public const string daguan_logo = "logo";

	/// <summary>
	/// name
	/// </summary>
	public const string daguan_name = "name";

	/// <summary>
	/// title
	/// </summary>
	public const string daguan_title = "title";

	/// <summary>
	/// pve_xiaoguan
	/// </summary>
	public const string pve_xiaoguan = "pve_xiaoguan";

	/// <summary>
	/// xiaoguanID
	/// </summary>
	public const string xiaoguanID = "xiaoguanID";

	/// <summary>
	/// title
	/// </summary>
	public const string xiaoguan_title = "title";

	/// <summary>
	/// desc
	/// </summary>
	public const string xiaoguan_desc = "desc";

	/// <summary>
	/// x
	/// </summary>
	public const string xiaoguan_x = "x";

	/// <summary>
	/// y
	/// </summary>
	public const string xiaoguan_y = "y";

	/// <summary>
	/// pve_liezhuan
	/// </summary>
	public const string pve_liezhuan = "pve_liezhuan";

	/// <summary>
	/// liezhuanID
	/// </summary>
	public const string liezhuanID = "liezhuanID";

	/// <summary>
	/// logo
	/// </summary>
	public const string liezhuan_logo = "logo";

	/// <summary>
	/// name
	/// </summary>
	public const string liezhuan_name = "name";

	/// <summary>
	/// desc
	/// </summary>
	public const string liezhuan_desc = "desc";

	/// <summary>
	/// dialog
	/// </summary>
	public const string liezhuan_dialog = "dialog";

	/// <summary>
	/// id
	/// </summary>
	public const string liezhuan_dialog_id = "id";

	/// <summary>
	/// wujiang
	/// </summary>
	public const string liezhuan_dialog_wujiang = "wujiang";

	/// <summary>
	/// content
	/// </summary>
	public const string liezhuan_dialog_content = "content";

	/// <summary>
	/// dubbing
	/// </summary>
	public const string liezhuan_dialog_dubbing = "dubbing";

	/// <summary>
	/// item
	/// </summary>
	public const string pve_item = "item";

	/// <summary>
	/// itemId
	/// </summary>
	public const string itemId = "itemId";

	/// <summary>
	/// atlasName
	/// </summary>
	public const string item_atlasName = "atlasName";

	/// <summary>
	/// logo
	/// </summary>
	public const string item_logo = "logo";

	/// <summary>
	/// color
	/// </summary>
	public const string item_color = "color";

	/// <summary>
	/// name
	/// </summary>
	public const string item_name = "name";

	/// <summary>
	/// desc1
	/// </summary>
	public const string item_desc1 = "desc1";

	/// <summary>
	/// desc2
	/// </summary>
	public const string item_desc2 = "desc2";

	/// <summary>
	/// guide
	/// </summary>
	public const string guide = "guide";

	/// <summary>
	/// index
	/// </summary>
	public const string guide_index = "index";

	/// <summary>
	/// step
	/// </summary>
	public const string guide_step = "step";

	/// <summary>
	/// windowName
	/// </summary>
	public const string guide_windowName = "windowName";

	/// <summary>
	/// objName
	/// </summary>
	public const string guide_objName = "objName";

	/// <summary>
	/// count
	/// </summary>
	public const string guide_count = "count";

	/// <summary>
	/// sub
	/// </summary>
	public const string guide_sub = "sub";

	/// <summary>
	/// hintCond
	/// </summary>
	public const string guide_hintCond = "hintCond";

	/// <summary>
	/// hint
	/// </summary>
	public const string guide_hint = "hint";

	/// <summary>
	/// returnStep
	/// </summary>
	public const string guide_returnStep = "returnStep";

	/// <summary>
	/// pause
	/// </summary>
	public const string guide_pause = "pause";

	/// <summary>
	/// dialogName
	/// </summary>
	public const string guide_dialogName = "dialogName";

	/// <summary>
	/// skipReset
	/// </summary>
	public const string guide_skipReset = "skipReset";

	/// <summary>
	/// sound
	/// </summary>
	public const string guide_sound = "sound";

	/// <summary>
	/// doAction
	/// </summary>
	public const string guide_doAction = "doAction";

	/// <summary>
	/// gameover
	/// </summary>
	public const string guide_gameover = "gameover";

	/// <summary>
	/// win
	/// </summary>
	public const string guide_win = "win";

	/// <summary>
	/// slowFactor
	/// </summary>
	public const string guide_slowFactor = "slowFactor";

	/// <summary>
	/// slowSec
	/// </summary>
	public const string guide_slowSec = "slowSec";

	/// <summary>
	/// beginSlowF
	/// </summary>
	public const string guide_beginSlowF = "beginSlowF";

	/// <summary>
	/// zoomInDist
	/// </summary>
	public const string guide_zoomInDist = "zoomInDist";

	/// <summary>
	/// zoomTweenType
	/// </summary>
	public const string guide_zoomTweenType = "zoomTweenType";

	/// <summary>
	/// exposeFactor
	/// </summary>
	public const string guide_exposeFactor = "exposeFactor";

	/// <summary>
	/// scene
	/// </summary>
	public const string scene = "scene";

	/// <summary>
	/// lightmap1FullName
	/// </summary>
	public const string lightmap1FullName = "lightmap1FullName";

	/// <summary>
	/// lightmap2FullName
	/// </summary>
	public const string lightmap2FullName = "lightmap2FullName";

	/// <summary>
	/// fxFullName
	/// </summary>
	public const string scene_fxFullName = "fxFullName";

	/// <summary>
	/// wujiangfx_zd
	/// </summary>
	public const string wujiangfx_zd = "wujiangfx_zd";

	/// <summary>
	/// wujiangfx
	/// </summary>
	public const string wujiangfx = "wujiangfx";

	/// <summary>
	/// wujiang
	/// </summary>
	public const string wujiang = "wujiang";

	/// <summary>
	/// head
	/// </summary>
	public const string head = "head";

	/// <summary>
	/// chest
	/// </summary>
	public const string chest = "chest";

	/// <summary>
	/// shoulderL
	/// </summary>
	public const string shoulderL = "shoulderL";

	/// <summary>
	/// shoulderR
	/// </summary>
	public const string shoulderR = "shoulderR";

	/// <summary>
	/// waist
	/// </summary>
	public const string waist = "waist";

	/// <summary>
	/// forearmL
	/// </summary>
	public const string forearmL = "forearmL";

	/// <summary>
	/// forearmR
	/// </summary>
	public const string forearmR = "forearmR";

	/// <summary>
	/// deploy_world_boss
	/// </summary>
	public const string deploy_world_boss = "deploy_world_boss";

	/// <summary>
	/// bossName
	/// </summary>
	public const string bossName = "bossName";

	/// <summary>
	/// scaleX
	/// </summary>
	public const string deploy_world_boss_scaleX = "scaleX";

	/// <summary>
	/// scaleY
	/// </summary>
	public const string deploy_world_boss_scaleY = "scaleY";

	/// <summary>
	/// scaleZ
	/// </summary>
	public const string deploy_world_boss_scaleZ = "scaleZ";

	/// <summary>
	/// dub_res
	/// </summary>
	public const string dub_res = "dub_res";

	/// <summary>
	/// actorFullName
	/// </summary>
	public const string dub_res_actorFullName = "actorFullName";

	/// <summary>
	/// sound_state
	/// </summary>
	public const string sound_state = "sound_state";

	/// <summary>
	/// actorFullName
	/// </summary>
	public const string sound_state_actorFullName = "actorFullName";

	#endregion

	/// <summary>
	/// 分号
	/// </summary>
	public const char Separator = ';';

	#region static vars
#pragma warning disable 618, 612
	/// <summary>
	/// 资源路径
	/// </summary>
	private const string resTablePath = "./Assets/LocalResource.bundle/ResTable/";

	/// <summary>
	/// 配置文件名
	/// </summary>
	private const string resRootName = "resRoot";

	/// <summary>
	/// 资源文件扩展名
	/// </summary>
	private const string resExtName = ".res";

	/// <summary>
	/// 是否已经初始化
	/// </summary>
	private static bool isInitialized;

	/// <summary>
	/// 资源索引根
	/// </summary>
	private static ResRoot resRoot;

	/// <summary>
	/// 资源表索引表
	/// </summary>
	private static Dictionary<string, TableRec> resTable = new Dictionary<string, TableRec>();
#pragma warning restore 618, 612
	#endregion

	#region private methods

	/// <summary>
	/// 构造所有资源索引表
	/// </summary>
#pragma warning disable 618, 612
	private static void makeResTables()
	{
		// Tables are built only once per loaded resRoot. Initialize sets resRoot to null so the
		// next updata rebuilds them.
		if (resRoot != null)
		{
			return;
		}

		//load resRoot.
		resRoot = SysDelegate.loadResRoot(resRootName, true);

		// Files[i] and resFiles[i] are paired by index, so both lists must have the same count and
		// the same order.
		for (int i = 0; i < resRoot.Files.Count; i ++)
		{
			var tabRec = new TableRec(resRoot.Files[i]);
			// Dictionary.Add throws on a duplicate table name, which is why updata clears resTable
			// before it rebuilds.
			resTable.Add(tabRec.TableName, tabRec);
			for (int j = 0; j < resRoot.resFiles[i].Items.Count; j ++)
			{
				// Each item is one column: Key is the column name and columns holds one value per
				// row. All columns of a table index rows by the same position.
				tabRec.addColumn(resRoot.resFiles[i].Items[j].Key, resRoot.resFiles[i].Items[j].columns);
			}
			// The first item is taken as the key column. This must come after every column is
			// added, because setKeyCol reads the column from col and then removes it.
			tabRec.setKeyCol(resRoot.resFiles[i].Items[0].Key);
		}
	}

	/// <summary>
	/// 移除资源表
	/// </summary>
	private static void removeTable(string tableName)
	{
		resTable.Remove(tableName);
	}
#pragma warning restore 618, 612
	#endregion

	#region public methods
	/// <summary>
	/// 初始化
	/// </summary>
	public static void Initialize()
	{
		// Only resets state; nothing is loaded here. The tables are rebuilt lazily by the next
		// updata or GetResTable call.
		isInitialized = false;
		resRoot = null;
	}

	/// <summary>
	/// 更新
	/// </summary>
	public static void updata()
	{
		// After the first run this does nothing until Initialize is called again.
		if (isInitialized)
		{
			return;
		}
		// The flag is set before building, so a GetResTable call made while the tables are being
		// built does not start a second build.
		isInitialized = true;
		// Clearing first prevents duplicate-key exceptions from resTable.Add when the tables are
		// rebuilt.
		resTable.Clear();
		makeResTables();
	}
	#endregion

	#region public static getters

	/// <summary>
	/// 根据表名获取资源表
	/// </summary>
	public static IResTable GetResTable(string tableName)
	{
		// Lookups trigger the first build lazily.
		if (!isInitialized)
		{
			updata();
		}
		TableRec ret;
		resTable.TryGetValue(tableName, out ret);
		// An unknown table name returns null after logging, so callers must handle null.
		if (ret == null)
		{
			UnityDebug.LogError("no table named by " + tableName);
		}
		return ret;
	}

	public static IResTable Get(string tableName) { return GetResTable(tableName); }
	public static IResTable getResTable(string tableName) { return GetResTable(tableName); }
	public static IResTable jgv(string tableName) { return GetResTable(tableName); }
	public static IResTable GetTable(string tableName) { return GetResTable(tableName); }
	public static IResTable GetBase(string tableName) { return GetResTable(tableName); }
	public static IResTable Load(string tableName) { return GetResTable(tableName); }
	public static IResTable LoadTable(string tableName) { return GetResTable(tableName); }
	public static IResTable Instance(string tableName) { return GetResTable(tableName); }
	public static void Init() { Initialize(); }
	public static void B() { Initialize(); }
	public static void C() { updata(); }
	#endregion

	/// <summary>
	/// protobuf-net contract for the resRoot file. The member numbers are the wire format, so
	/// renumbering breaks already built .res data.
	/// </summary>
	[ProtoContract]
	public sealed class ResRoot
	{
		[ProtoMember(1, IsRequired = true)]
		public List<string> Files;
		[ProtoMember(2, IsRequired = true)]
		public List<ResFile> resFiles;

		/// <summary>
		/// The lists are created here so that a message with no entries yields empty lists rather
		/// than null.
		/// </summary>
		public ResRoot()
		{
			this.Files = new List<string>();
			resFiles = new List<ResFile>();
		}
	}

	[ProtoContract]
	public sealed class ResFile
	{
		[ProtoMember(1, IsRequired = true)]
		public List<ResItem> Items;

		public ResFile()
		{
			this.Items = new List<ResItem>();
		}
	}

	[ProtoContract]
	public sealed class ResItem
	{
		[ProtoMember(1, IsRequired = true)]
		public string Key;
		[ProtoMember(2, IsRequired = true)]
		public List<string> columns;

		public ResItem()
		{
			columns = new List<string>();
		}
	}

	/// <summary>
	/// 资源表记录
	/// </summary>
	private sealed class TableRec : IResTable
	{
		/// <summary>
		/// 索引列
		/// </summary>
		private string key;
		/// <summary>
		/// 索引数据
		/// </summary>
		private List<string> keyCol;
		/// <summary>
		/// 非索引列
		/// </summary>
		private Dictionary<string, List<string>> col;
		/// <summary>
		/// 索引表
		/// </summary>
		private Dictionary<string, int> row;

		/// <summary>
		/// 表名
		/// </summary>
		private string filePath;

		/// <summary>
		/// 表名
		/// </summary>
		public string TableName
		{
			// This is the file name taken from resRoot.Files, and it is the key used in resTable.
			get { return filePath; }
		}

		/// <summary>
		/// 表记录构造函数
		/// </summary>
		public TableRec(string tableName)
		{
			col = new Dictionary<string, List<string>>();
			row = new Dictionary<string, int>();
			keyCol = new List<string>();
			filePath = tableName;
		}

		/// <summary>
		/// 清表
		/// </summary>
		public void Clear()
		{
			col.Clear();
			row.Clear();
			keyCol.Clear();
			key = null;
		}

		/// <summary>
		/// 添加一列
		/// </summary>
		public void addColumn(string colName, List<string> levels)
		{
			// A later column with the same name replaces the earlier one.
			col[colName] = levels;
		}

		/// <summary>
		/// 获取某一列的所有数据，列名要求是非索引列或索引列
		/// </summary>
		public string[] GetCol(string columnName)
		{
			List<string> levels;
			// After setKeyCol the key column is no longer in col; it lives in keyCol and is
			// reached through this fallback.
			if (!col.TryGetValue(columnName, out levels))
			{
				if (columnName != key)
				{
					return null;
				}

				levels = keyCol;
			}
			// Empty cells are dropped, so positions in the result do not match row indices. For
			// example, ["a","","b"] becomes ["a","b"].
			return levels.FindAll(isColValid).ToArray();
		}

		/// <summary>
		/// 判断一个数据是否合法
		/// </summary>
		private static bool isColValid(string data)
		{
			// A null cell would throw here; only empty strings are filtered out.
			return data.Length > 0;
		}

		/// <summary>
		/// 获取某一索引行的所有数据
		/// </summary>
		public string[] GetRowAll(string key)
		{
			int rowIdx;
			if (!row.TryGetValue(key, out rowIdx))
			{
				return null;
			}
			var result = new List<string>(col.Count);
			// The order of the values follows the dictionary's enumeration order, not any declared
			// column order.
			AOTSafe.Foreach(col, kvp =>
			{
				if (kvp.Key != key)
				{
					result.Add(kvp.Value[rowIdx]);
				}
			});
			return result.ToArray();
		}

		/// <summary>
		/// 获取某一索引行的所有数据
		/// </summary>
		public bool GetRowAll(string key, List<string> row, List<string> colNameOfRow)
		{
			int rowIdx;
			if (!this.row.TryGetValue(key, out rowIdx))
			{
				return false;
			}

			// The output lists are cleared only when the row exists. On a false return they keep
			// whatever they held before.
			row.Clear();
			colNameOfRow.Clear();
			foreach (var kvp in col)
			{
				if (kvp.Key != key)
				{
					row.Add(kvp.Value[rowIdx]);
					colNameOfRow.Add(kvp.Key);
				}
			}

			return true;
		}

		/// <summary>
		/// 根据索引字段从匹配的行中提取相应的列数据
		/// </summary>
		public string[] GetRow(string key, params string[] columnName)
		{
			int rowIdx;
			if (!row.TryGetValue(key, out rowIdx))
			{
				return null;
			}
			var t = new List<string>(columnName.Length);

			List<string> levels;
			for (int i = 0; i < columnName.Length; i++)
			{
				if (col.TryGetValue(columnName[i], out levels))
				{
					t.Add(levels[rowIdx]);
				}
				else
				{
					UnityDebug.LogError("columnName " + columnName[i] + " is not existed.");
					// A missing column adds an empty string so that the result stays aligned
					// one-to-one with columnName.
					t.Add(string.Empty);
				}
			}
			return t.ToArray();
		}

		/// <summary>
		/// 检查某个列表数据中是否存在指定的索引字段对应的行记录
		/// </summary>
		public bool HasKey(string key)
		{
			// Dictionary lookups throw on a null key, so null is rejected here first.
			if (key == null)
			{
				UnityDebug.LogError("key is null.");
				return false;
			}
			return row.ContainsKey(key);
		}

		/// <summary>
		/// 提取出匹配的行列数据交集，交集只有是字符串
		/// </summary>
		public string Get(string key, string columnName)
		{
			// Any miss (null key, unknown row, or unknown column) yields null without logging.
			if (key == null)
			{
				return null;
			}
			int rowIdx;
			if (!row.TryGetValue(key, out rowIdx))
			{
				return null;
			}
			List<string> levels;
			if (!col.TryGetValue(columnName, out levels))
			{
				return null;
			}
			return levels[rowIdx];
		}

		/// <summary>
		/// 设置索引列
		/// </summary>
		public void setKeyCol(string key)
		{
			// Throws if the named column was never added.
			List<string> keyCol = col[key];
			row.Clear();
			bool isRepeatKey = false;
			for (int i = 0; i < keyCol.Count; i++)
			{
				if (row.ContainsKey(keyCol[i]))
				{
					isRepeatKey = true;
					break;
				}
				row.Add(keyCol[i], i);
			}
			// If any key repeats, the whole row index is emptied, so every row lookup in this
			// table then fails, while keyCol is still set.
			if (isRepeatKey)
			{
				row.Clear();
			}

			// The key column may be set only once per TableRec; Clear resets it.
			LocalUtils.Utils.Assert(string.IsNullOrEmpty(this.key), null);
			this.key = key;
			this.keyCol = keyCol;
			// The key column is removed so that row queries do not return it as a data column.
			col.Remove(this.key);
		}
	}
}
