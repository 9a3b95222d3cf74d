/*
 * Drives a Unity battle camera through scripted shot sequences, player-following loops and touch
 * input, and adds transient effects on top. StartCamera picks a coroutine by CamMode and level
 * mode. That coroutine either plays CamSeq lists read from resource tables, where each Cam
 * subclass computes a pose, or follows the heroes directly. All of these write the shared fields
 * focusPos, relVec and camPos. LateUpdate then builds the final transform from camPos, the forward
 * zoom offset focusLen and any shake offset. While camSlopeCoroutine is non-null it owns camPos,
 * and the follow loops and Cam.UpdateCamera leave it alone; Init must run before FadingEnable so
 * that camMode and the theme are set.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LocalUtils;
using LocalUtils.Animations;
using LocalUtils.AdditionalMath;

/// <summary>
/// A singleton behaviour on a GameObject that carries a Camera; the inherited camera property is
/// read and written throughout.
/// </summary>
[RequireComponent(typeof(Camera))]
public sealed class BattleCamera : SingletonBehaviour<BattleCamera>
{
    /// <summary>
    /// GetCameraMode chooses one of these values, and StartCamera uses it to pick the main
    /// coroutine; LateUpdate also treats PVE specially.
    /// </summary>
    private enum CamMode
    {
        NewPVE,
        WorldBoss,
        PVE
    }

    /// <summary>
    /// One row of the cam_spec_win table, keyed by theme: where the target is placed, where the
    /// camera starts, its field of view, and an optional pan of Pan degrees over PanSec seconds.
    /// </summary>
    private sealed class CamSpecWin
    {
        public Vector3 Pos;
        public Quaternion Rot;
        public Vector3 ResetPos;
        public Quaternion ResetRot;
        public float Fov;
        public float Pan;
        public float PanSec;
    }

    private static class CamSpecWinDict
    {
        private static Dictionary<string, CamSpecWin> dict;

        /// <summary>
        /// Reads every theme row once, on first use of the class. Columns 0-2 are the target
        /// position, 3-5 its Euler rotation, 6-11 the camera position and Euler rotation, 12 the
        /// FOV (30 if unparsable), 13 the pan angle and 14 the pan duration. A repeated theme key
        /// makes Dictionary.Add throw.
        /// </summary>
        static CamSpecWinDict()
        {
            dict = new Dictionary<string, CamSpecWin>();
            IResTable resTable = ResTableContainer.Get("cam_spec_win");
            string[] keyArr = resTable.GetCol("theme");
            foreach (string key in keyArr)
            {
                string[] parmArr = resTable.GetRowAll(key);
                CamSpecWin info = new CamSpecWin();
                info.Pos = new Vector3(
                    Utils.TryParse(parmArr[0], 0f),
                    Utils.TryParse(parmArr[1], 0f),
                    Utils.TryParse(parmArr[2], 0f)
                    );
                info.Rot = Quaternion.Euler(
                    Utils.TryParse(parmArr[3], 0f),
                    Utils.TryParse(parmArr[4], 0f),
                    Utils.TryParse(parmArr[5], 0f)
                    );
                info.ResetPos = new Vector3(
                    Utils.TryParse(parmArr[6], 0f),
                    Utils.TryParse(parmArr[7], 0f),
                    Utils.TryParse(parmArr[8], 0f)
                    );
                info.ResetRot = Quaternion.Euler(
                    Utils.TryParse(parmArr[9], 0f),
                    Utils.TryParse(parmArr[10], 0f),
                    Utils.TryParse(parmArr[11], 0f)
                    );
                info.Fov = Utils.TryParse(parmArr[12], 30f);
                info.Pan = Utils.TryParse(parmArr[13], 0f);
                info.PanSec = Utils.TryParse(parmArr[14], 0f);
                dict.Add(key, info);
            }
        }

        /// <summary>
        /// Returns null for a null or unknown theme, so ShowSpecWin does nothing in that case.
        /// </summary>
        public static CamSpecWin Get(string theme)
        {
            CamSpecWin info;
            if (theme == null || !dict.TryGetValue(theme, out info))
                return null;
            return info;
        }
    }

    private static class CamDict
    {
        private static Dictionary<string, Cam> dict;

        /// <summary>
        /// Builds one prototype Cam per camName row. Column 0 is the type string for Cam.Create,
        /// 1-3 the position, 4-6 the Euler rotation, 7 the FOV (default 40), 8 and 9 the two limits
        /// (default -1, which Setup replaces with the FOV), and 10-12 the offset vector.
        /// </summary>
        static CamDict()
        {
            dict = new Dictionary<string, Cam>();
            IResTable resTable = ResTableContainer.Get("cam_def");
            string[] keyArr = resTable.GetCol("camName");
            foreach (string key in keyArr)
            {
                string[] parmArr = resTable.GetRowAll(key);
                string typeParm = parmArr[0];
                Vector3 posParm = new Vector3(
                    Utils.TryParse(parmArr[1], 0f),
                    Utils.TryParse(parmArr[2], 0f),
                    Utils.TryParse(parmArr[3], 0f)
                    );
                Quaternion roatParm = Quaternion.Euler(
                    Utils.TryParse(parmArr[4], 0f),
                    Utils.TryParse(parmArr[5], 0f),
                    Utils.TryParse(parmArr[6], 0f)
                    );
                float fovParm = Utils.TryParse(parmArr[7], 40f);
                float limit_1Parm = Utils.TryParse(parmArr[8], -1f);
                float limit_2Parm = Utils.TryParse(parmArr[9], -1f);
                Vector3 offsetParm = new Vector3(
                    Utils.TryParse(parmArr[10], 0f),
                    Utils.TryParse(parmArr[11], 0f),
                    Utils.TryParse(parmArr[12], 0f)
                    );
                Cam cam = Cam.Create(typeParm, posParm, roatParm, fovParm, limit_1Parm, limit_2Parm, offsetParm);
                dict.Add(key, cam);
            }
        }

        /// <summary>
        /// Hands out a clone so each sequence gets its own filters and cached player state. The
        /// Dictionary indexer throws KeyNotFoundException for a name missing from cam_def.
        /// </summary>
        public static Cam Get(string camName)
        {
            Cam cam = dict[camName].Clone();
            cam.Name = camName;
            return cam;
        }
    }

    /// <summary>
    /// Base for the table-driven camera poses. Update fills Pos, Rotate, Fov and FocusPos, and
    /// UpdateCamera or TransUpdateCamera copies them into the BattleCamera.
    /// </summary>
    private abstract class Cam
    {
        public string Name;

        public Vector3 Pos;

        /// <summary>
        /// Ground point the camera looks at; the subclasses set it in their constructors and move
        /// it in Update.
        /// </summary>
        public Vector3 FocusPos;

        /// <summary>
        /// Offset from FocusPos to Pos; the follow subclasses keep it fixed so the camera moves
        /// rigidly with the focus.
        /// </summary>
        public Vector3 RelateVec;

        public Quaternion Rotate;

        public float Fov;

        /// <summary>
        /// Two FOV bounds. CamPlayerMaxMin blends from vFov to hFov as the players spread apart.
        /// </summary>
        protected float vFov;

        protected float hFov;

        /// <summary>
        /// Offset added to the tracked player position, exposed through OffSet.
        /// </summary>
        protected Vector3 forecus;

        protected abstract void Update();

        public abstract Cam Clone();

        /// <summary>
        /// A non-positive limit falls back to fov. The -1 table default therefore makes both limits
        /// equal the base FOV, and the spread-based blend in CamPlayerMaxMin then leaves the FOV
        /// unchanged.
        /// </summary>
        protected void Setup(Vector3 pos, Quaternion rotate, float fov, float vFov, float hFov, Vector3 forecus)
        {
            Pos = pos;
            Rotate = rotate;
            Fov = fov;
            this.hFov = hFov > 0 ? hFov : fov;
            this.vFov = vFov > 0 ? vFov : fov;
            this.forecus = forecus;
        }

        /// <summary>
        /// Half of GetRealWidth, so that BattleCamera.GetMaxZ and GetMinZ can add and subtract it
        /// around focusPos.z.
        /// </summary>
        public float GetWidth(Camera camera)
        {
            return 0.5f * GetRealWidth(camera);
        }

        /// <summary>
        /// Measures how much ground depth (Z) the screen covers along the map's direction. Two
        /// points on x = -mapWidth, at z = camZ - 20 and camZ + 20, are projected to give the
        /// screen direction dir of that edge. A third point at x = +mapWidth gives the second of
        /// two parallel screen lines. The method then picks a screen segment lying between those
        /// lines and raycasts both its ends to the y = 0 ground plane.
        /// </summary>
        public static float GetRealWidth(Camera camera)
        {
            float camZ = camera.transform.position.z;
            float mapWidth = SingletonBehaviour<LevelBehaviour>.instance.mapWidth;
            Vector3 leftDownWorld = new Vector3(-mapWidth, 0, camZ - 20);
            Vector3 rightUpWorld = new Vector3(-mapWidth, 0, camZ + 20);
            Vector3 leftDownScr = camera.WorldToScreenPoint(leftDownWorld);
            Vector3 rightUpScr = camera.WorldToScreenPoint(rightUpWorld);
            Vector2 dir = new Vector2(rightUpScr.x - leftDownScr.x, rightUpScr.y - leftDownScr.y).normalized;
            Vector2 camScr = new Vector2(leftDownScr.x, leftDownScr.y);
            Vector3 forceusWorld2 = new Vector3(mapWidth, 0, camZ - 20);
            Vector3 forceusScr2 = camera.WorldToScreenPoint(forceusWorld2);
            Vector2 forceusScr = new Vector2(forceusScr2.x, forceusScr2.y);
            // The first candidate is the screen diagonal from (0,0) to (Screen.width,
            // Screen.height); the variable names do not match the values they hold.
            Vector2[] lineHead = new Vector2[2];

            Vector2[] result = null;
            float posY = 0;
            float posX = Screen.width;
            float negY = 0;
            float negX = Screen.height;
            lineHead[0] = new Vector2(posY, negY);
            lineHead[1] = new Vector2(posX, negX);
            float crossA = MathUtil.Cross(dir, lineHead[0] - camScr);
            float crossB = MathUtil.Cross(dir, lineHead[0] - forceusScr);
            // Two cross products of opposite sign, or a zero, mean the point lies between or on
            // the two parallel lines. Both ends of the diagonal must pass for it to be used.
            if (crossA * crossB <= 0)
            {
                crossA = MathUtil.Cross(dir, lineHead[1] - camScr);
                crossB = MathUtil.Cross(dir, lineHead[1] - forceusScr);

                if (crossA * crossB <= 0)
                {
                    result = lineHead;
                }
            }

            if (result == null)
            {
                // The second candidate is the other diagonal, from (0, Screen.height) to
                // (Screen.width, 0).
                lineHead[0] = new Vector2(posY, negX);
                lineHead[1] = new Vector2(posX, negY);
                crossA = MathUtil.Cross(dir, lineHead[0] - camScr);
                crossB = MathUtil.Cross(dir, lineHead[0] - forceusScr);
                if (crossA * crossB <= 0)
                {
                    crossA = MathUtil.Cross(dir, lineHead[1] - camScr);
                    crossB = MathUtil.Cross(dir, lineHead[1] - forceusScr);
                    if (crossA * crossB <= 0)
                    {
                        result = lineHead;
                    }
                }

                // If neither diagonal fits, each of the two lines is intersected with the screen
                // rectangle, and the longer clipped segment is used.
                if (result == null)
                {
                    Vector2[] lhs;
                    Vector2[] rhs;
                    AABB2D.GetInterectP(posY, negY, posX, negX, camScr, dir, out lhs);
                    AABB2D.GetInterectP(posY, negY, posX, negX, forceusScr, dir, out rhs);
                    float lw = (lhs[1] - lhs[0]).magnitude;
                    float rw = (rhs[1] - rhs[0]).magnitude;
                    result = lw > rw ? lhs : rhs;
                }
            }

            // Both segment ends are cast onto the ground plane; the result is the absolute Z
            // difference of the hits. A ray that misses the ground, for example one above the
            // horizon, returns float.MaxValue.
            Plane plane = new Plane(Vector3.up, 0);
            Vector3 leftPos;
            Vector3 rightPos;
            Ray leftRay = camera.ScreenPointToRay(new Vector3(result[0].x, result[0].y, camera.nearClipPlane));
            float enter;
            if (!plane.Raycast(leftRay, out enter))
                return float.MaxValue;
            leftPos = leftRay.GetPoint(enter);
            float leftZ = leftPos.z;
            Ray rightRay = camera.ScreenPointToRay(new Vector3(result[1].x, result[1].y, camera.nearClipPlane));
            if (!plane.Raycast(rightRay, out enter))
                return float.MaxValue;
            rightPos = rightRay.GetPoint(enter);
            float rightZ = rightPos.z;
            return Mathf.Abs(leftZ - rightZ);
        }

        /// <summary>
        /// Depth of ground between the viewport's bottom-left and top-right corners, taken as the Z
        /// difference of their ground hits, or float.MaxValue if either ray misses y = 0.
        /// </summary>
        public static float GetRealHeight(Camera camera)
        {
            Plane plane = new Plane(Vector3.up, 0);
            Ray downRay = camera.ViewportPointToRay(new Vector3(0, 0, 0));
            Ray upRay = camera.ViewportPointToRay(new Vector3(1, 1, 0));
            float enter;
            if (!plane.Raycast(upRay, out enter))
                return float.MaxValue;
            Vector3 upPos = upRay.GetPoint(enter);
            float upZ = upPos.z;
            if (!plane.Raycast(downRay, out enter))
                return float.MaxValue;
            Vector3 lowerPos = downRay.GetPoint(enter);
            float lowerZ = lowerPos.z;
            return Mathf.Abs(upZ - lowerZ);
        }

        /// <summary>
        /// Same as GetRealHeight, but uses the two bottom corners, (0,0) and (1,0), so it measures
        /// the Z spread along the bottom edge of the screen.
        /// </summary>
        public static float GetTargetWidth(Camera camera)
        {

            Plane plane = new Plane(Vector3.up, 0);
            Ray downRay = camera.ViewportPointToRay(new Vector3(0, 0, 0));
            Ray upRay = camera.ViewportPointToRay(new Vector3(1, 0, 0));
            float enter;
            if (!plane.Raycast(upRay, out enter))
                return float.MaxValue;
            Vector3 upPos = upRay.GetPoint(enter);
            float upZ = upPos.z;
            if (!plane.Raycast(downRay, out enter))
                return float.MaxValue;
            Vector3 lowerPos = downRay.GetPoint(enter);
            float lowerZ = lowerPos.z;
            return Mathf.Abs(upZ - lowerZ);
        }

        /// <summary>
        /// The base version asks LevelBehaviour directly. The player-tracking subclasses instead
        /// return the values cached by their last Update, so they lag by however long ago Update
        /// ran.
        /// </summary>
        public virtual bool GetBothSidePosInScreen(out Vector2 maxPos, out Vector2 minPos)
        {
            return SingletonBehaviour<LevelBehaviour>.instance.GetHereosBothSidesPlayerPosX(out maxPos, out minPos);

        }

        /// <summary>
        /// Maps the table's type string to a subclass. limit_1 becomes vFov and limit_2 becomes
        /// hFov. Unknown strings log an error and return null.
        /// </summary>
        public static Cam Create(string typeName, Vector3 pos, Quaternion rotate, float fov, float limit_1, float limit_2, Vector3 forecus)
        {
            switch (typeName)
            {
                case "static":
                    return new CamStatic(pos, rotate, fov, limit_1, limit_2, forecus);
                case "player_maxmin":
                    return new CamPlayerMaxMin(pos, rotate, fov, limit_1, limit_2, forecus);
                case "player_z":
                    return new CamPlayerZ(pos, rotate, fov, limit_1, limit_2, forecus);
                default:
                    Debug.LogError("not such camType " + typeName);
                    return null;
            }
        }

        public void UpdateState()
        {
            Update();
        }

        /// <summary>
        /// Skipped entirely while a focus-point coroutine runs, so scripted moves and closeups are
        /// not overwritten. Otherwise it advances the pose and copies it into the shared camera
        /// fields.
        /// </summary>
        public void UpdateCamera(BattleCamera bc)
        {
            if (bc.camSlopeCoroutine != null) return;
            Update();
            bc.focusPos = FocusPos;
            bc.relVec = RelateVec;
            bc.camPos = Pos;
            bc.camera.transform.rotation = Rotate;
            bc.camera.fieldOfView = Fov;
        }

        //transform between 2 camera
        public static void TransUpdateCamera(Cam from, Cam to, float t, BattleCamera bc)
        {
            // Both cameras are advanced, so their filters and player tracking stay current during
            // the blend. Positions and focus are lerped by t, and relVec is rebuilt from the
            // blended pair so LateUpdate and later follow logic stay consistent. This path does
            // not check camSlopeCoroutine.
            from.Update();
            to.Update();
            bc.focusPos = Vector3.Lerp(from.FocusPos, to.FocusPos, t);
            bc.camPos = Vector3.Lerp(from.Pos, to.Pos, t);
            bc.relVec = bc.camPos - bc.focusPos;
            bc.transform.rotation = Quaternion.Slerp(from.Rotate, to.Rotate, t);
            bc.camera.fieldOfView = Mathf.Lerp(from.Fov, to.Fov, t);
        }

        /// <summary>
        /// Exposes the constructor's offset vector unchanged.
        /// </summary>
        public Vector3 OffSet
        {
            get
            {
                return forecus;
            }
        }
    }

    /// <summary>
    /// A fixed pose: Update does nothing, and FocusPos and RelateVec stay at their default zero.
    /// </summary>
    private sealed class CamStatic : Cam
    {
        public CamStatic(Vector3 pos, Quaternion rotate, float fov, float vFov, float hFov, Vector3 forecus)
        {
            Setup(pos, rotate, fov, vFov, hFov, forecus);
        }

        public override Cam Clone()
        {
            CamStatic backPack = new CamStatic(Pos, Rotate, Fov, vFov, hFov, forecus); backPack.Name = Name; return backPack;
        }

        protected override void Update()
        {

        }
    }

    private sealed class CamPlayerZ : Cam
    {
        bool playerAlive;
        Vector2 playerLeft;
        Vector2 playerRight;
        FloatMeanFilter pos_zFilter = new FloatMeanFilter(5);

        /// <summary>
        /// Casts the view ray from pos onto the y = 0 ground plane to get FocusPos and RelateVec.
        /// If the ray does not reach the plane, both stay zero.
        /// </summary>
        public CamPlayerZ(Vector3 pos, Quaternion rotate, float fov, float vFov, float hFov, Vector3 forecus)
        {
            Setup(pos, rotate, fov, vFov, hFov, forecus);
            Plane plane = new Plane(Vector3.up, 0);
            Vector3 dir = rotate * Vector3.forward;
            Ray ray = new Ray(pos, dir);
            float d;
            if (!plane.Raycast(ray, out d))
                return;
            FocusPos = pos + dir * d;
            RelateVec = pos - FocusPos;
        }

        public override Cam Clone()
        {
            CamPlayerZ backPack = new CamPlayerZ(Pos, Rotate, Fov, vFov, hFov, forecus); backPack.Name = Name; return backPack;
        }

        /// <summary>
        /// Only the focus Z follows the players: it is the midpoint of the two players' y
        /// components plus the offset's z, passed through the filter. X and Y keep their
        /// constructor values, and Pos moves rigidly by RelateVec. When no players are reported,
        /// the pose is left as it was.
        /// </summary>
        protected override void Update()
        {
            playerAlive = SingletonBehaviour<LevelBehaviour>.instance.GetHereosBothSidesPlayerPosX(out playerRight, out playerLeft);

            if (playerAlive)
            {
                // For example, sides at y = 10 and y = 14 with an offset z of -2 give 10, before
                // filtering.
                float avgZ = (playerLeft.y * 0.5f + playerRight.y * 0.5f);
                FocusPos.z = pos_zFilter.Filter(avgZ + forecus.z);
                Pos = FocusPos + RelateVec;
            }
        }

        public override bool GetBothSidePosInScreen(out Vector2 maxPos, out Vector2 minPos)
        {
            maxPos = playerRight;
            minPos = playerLeft;
            return playerAlive;
        }
    }

    private sealed class CamPlayerMaxMin : Cam
    {
        bool playerAlive;
        Vector2 playerLeft;
        Vector2 playerRight;
        FloatMeanFilter fovFilter = new FloatMeanFilter(5);
        Vec3MeanFilter posFilter = new Vec3MeanFilter(5);

        /// <summary>
        /// Intersects the view ray with the x = 0 plane rather than the ground, then drops the hit
        /// to y = 0 to form FocusPos.
        /// </summary>
        public CamPlayerMaxMin(Vector3 pos, Quaternion rotate, float fov, float vFov, float hFov, Vector3 forecus)
        {
            Setup(pos, rotate, fov, vFov, hFov, forecus);
            Plane plane = new Plane(Vector3.right, 0);
            Vector3 dir = rotate * Vector3.forward;
            Ray ray = new Ray(pos, dir);
            float d;
            if (!plane.Raycast(ray, out d))
                return;
            FocusPos = pos + dir * d;
            FocusPos.y = 0;
            RelateVec = pos - FocusPos;
        }

        public override Cam Clone()
        {
            CamPlayerMaxMin backPack = new CamPlayerMaxMin(Pos, Rotate, Fov, vFov, hFov, forecus); backPack.Name = Name; return backPack;
        }

        protected override void Update()
        {
            playerAlive = SingletonBehaviour<LevelBehaviour>.instance.GetHereosBothSidesPlayerPosX(out playerRight, out playerLeft);

            if (playerAlive)
            {
                // The focus tracks the midpoint of the two sides plus the offset, and Pos keeps
                // the fixed RelateVec from it.
                FocusPos = posFilter.Filter(Utils.ToVec3((playerRight + playerLeft) * 0.5f) + forecus);
                Pos = FocusPos + RelateVec;
                float interval = (playerLeft - playerRight).magnitude;
                // A wider spread blends the FOV from vFov toward hFov, saturating at a distance of
                // 15. For example, vFov 35, hFov 50 and a spread of 7.5 give 42.5 before the
                // filter.
                Fov = fovFilter.Filter(Mathf.Lerp(vFov, hFov, Mathf.Clamp01(interval / 15f)));
            }
        }

        public override bool GetBothSidePosInScreen(out Vector2 maxPos, out Vector2 minPos)
        {
            maxPos = playerRight;
            minPos = playerLeft;
            return playerAlive;
        }
    }

    /// <summary>
    /// One step of a shot sequence: the camera to reach, the frames to blend into it, the easing,
    /// and a delay before the step starts.
    /// </summary>
    private sealed class CamSeq
    {
        public Cam Cam;
        /// <summary>
        /// Blend length in frames at 30 per second; zero or less snaps instantly.
        /// </summary>
        public int Time;
        public MyTween.TweenType Popup;
        /// <summary>
        /// Seconds to wait before this step begins.
        /// </summary>
        public float Navigation;

        /// <summary>
        /// Deep-copies the Cam so each run of a sequence starts with fresh filters.
        /// </summary>
        public CamSeq Clone()
        {
            CamSeq seq = new CamSeq();
            seq.Cam = Cam.Clone();
            seq.Time = Time;
            seq.Popup = Popup;
            seq.Navigation = Navigation;
            return seq;
        }
    }

    private sealed class CamSeqDict
    {
        private Dictionary<string, List<CamSeq>> dict;

        /// <summary>
        /// While true, Start holds on the first camera of a sequence before any transition begins.
        /// </summary>
        public bool WaitFlag { get; set; }

        /// <summary>
        /// Loads a sequence table, grouping rows by sequence key in column 0. Column 1 is the
        /// camera name, 2 the frame count, 3 an optional tween type and 4 the delay. Empty tween
        /// cells leave the enum's default value.
        /// </summary>
        public CamSeqDict(string key)
        {
            IResTable resTable = ResTableContainer.Get(key);
            dict = new Dictionary<string, List<CamSeq>>();
            string[] idArr = resTable.GetCol("id");
            List<int> idList = new List<int>();
            // Ids that do not parse, or are negative, are dropped.
            for (int i = 0; i < idArr.Length; i++)
            {
                int v = Utils.TryParse(idArr[i], -1);
                if (v >= 0)
                    idList.Add(v);
            }
            // Rows are processed in numeric id order, so the steps of each sequence follow their
            // ids rather than the table order.
            idList.Sort();
            for (int i = 0; i < idList.Count; i++)
            {
                string[] parmArr = resTable.GetRowAll(idList[i].ToString());
                string camSeqKey = parmArr[0];
                List<CamSeq> cfgList;
                if (!dict.TryGetValue(camSeqKey, out cfgList))
                {
                    cfgList = new List<CamSeq>();
                    dict.Add(camSeqKey, cfgList);
                }
                CamSeq cfg = new CamSeq();
                cfg.Cam = CamDict.Get(parmArr[1]);
                cfg.Time = Utils.TryParse(parmArr[2], 0);
                if (!string.IsNullOrEmpty(parmArr[3]))
                    cfg.Popup = Utils.ParseEnum<MyTween.TweenType>(parmArr[3]);
                cfg.Navigation = Utils.TryParse(parmArr[4], 0f);
                cfgList.Add(cfg);
            }
        }

        /// <summary>
        /// Plays the sequence named key as a coroutine; an unknown key finishes at once and leaves
        /// focusCam unchanged.
        /// </summary>
        public IEnumerator Start(BattleCamera bc, string key)
        {
            List<CamSeq> oriList;
            if (dict.TryGetValue(key, out oriList))
            {
                // Clones the stored list so a second run never shares filter state with a first.
                List<CamSeq> cfgList = new List<CamSeq>();
                for (int i = 0; i < oriList.Count; i++)
                {
                    cfgList.Add(oriList[i].Clone());
                }
                // If a camera is already active, it is prepended as the start pose, so the first
                // configured step blends from it using that step's delay and time.
                if (bc.focusCam != null)
                {
                    CamSeq dummySeq = new CamSeq();
                    dummySeq.Cam = bc.focusCam;
                    cfgList.Insert(0, dummySeq);
                }
                else
                {
                    // With no current camera, the first step is snapped to directly, and its own
                    // delay and time are not used.
                    bc.focusCam = cfgList[0].Cam;
                    cfgList[0].Cam.UpdateCamera(bc);
                }
                while (WaitFlag) yield return null;
                // Each iteration blends from step i to step i + 1. For example, Time = 15 gives a
                // 0.5-second blend eased by that step's Popup.
                for (int i = 0; i < cfgList.Count - 1; i++)
                {
                    if (cfgList[i + 1].Navigation > 0)
                        yield return new WaitForSeconds(cfgList[i + 1].Navigation);
                    if (cfgList[i + 1].Time <= 0)
                        cfgList[i + 1].Cam.UpdateCamera(bc);
                    else
                        yield return bc.StartCoroutine(Utils.TimeLerp01(
                            cfgList[i + 1].Time / 30f,
                            false,
                            delegate(float t) {
                                float nt = MyTween.Tween(cfgList[i + 1].Popup, 0, 1, t);
                                Cam.TransUpdateCamera(cfgList[i].Cam, cfgList[i + 1].Cam, nt, bc);
                            },
                            false,
                            null
                        ));
                }
                // The last camera becomes focusCam, which the caller's per-frame loop keeps
                // updating.
                bc.focusCam = cfgList[cfgList.Count - 1].Cam;
            }
        }
    }

    /// <summary>
    /// Rotation limits for one level mode: min and max angles for the horizontal orbit (X) and the
    /// pitch from vertical (Y), plus the easing for the rotation.
    /// </summary>
    private sealed class CamRotation
    {
        public float minX;
        public float minY;
        public float maxX;
        public float maxY;
        public MyTween.TweenType tweenType;
    }

    private static class CamRotationInfo
    {
        const string fileName = "cam_rotation";
        const string levelModeCol = "levelMode";
        const string minXCol = "minX";
        const string minYCol = "minY";
        const string maxXCol = "maxX";
        const string maxYCol = "maxY";
        const string tweenTypeCol = "tweenType";

        private static Dictionary<LevelBehaviour.Mode, CamRotation> infoDict;

        /// <summary>
        /// Looks up one row per LevelBehaviour.Mode name; modes with no row get no entry, so
        /// GetInfo returns null and touch rotation is off.
        /// </summary>
        static CamRotationInfo()
        {
            infoDict = new Dictionary<LevelBehaviour.Mode, CamRotation>();
            IResTable resTable = ResTableContainer.Get(fileName);

            Array arr = Enum.GetValues(typeof(LevelBehaviour.Mode));
            foreach (var item in arr)
            {
                string[] parmArr = resTable.GetRowAll(item.ToString());
                if (parmArr != null)
                {
                    CamRotation val = new CamRotation();
                    // The column order is minX, maxX, minY, maxY, which differs from the field
                    // order. float.Parse throws on a malformed cell.
                    val.minX = float.Parse(parmArr[0]);
                    val.maxX = float.Parse(parmArr[1]);
                    val.minY = float.Parse(parmArr[2]);
                    val.maxY = float.Parse(parmArr[3]);
                    val.tweenType = Utils.ParseEnum<MyTween.TweenType>(parmArr[4]);
                    infoDict.Add((LevelBehaviour.Mode)item, val);
                }
            }
        }

        public static bool ContainRotation(LevelBehaviour.Mode mode)
        {
            return infoDict.ContainsKey(mode);
        }

        /// <summary>
        /// Returns null when the mode has no row.
        /// </summary>
        public static CamRotation GetInfo(LevelBehaviour.Mode mode)
        {
            CamRotation value = null;
            infoDict.TryGetValue(mode, out value);
            return value;


        }
    }

    /// <summary>
    /// Pinch-zoom settings for one level mode; zoomTime is passed to RecoverFocusLen and
    /// ResetFocusLen, which use it as a speed.
    /// </summary>
    private sealed class CamZoom
    {
        public float minZoomDist;
        public float maxZoomDist;
        public float zoomTime;
        public MyTween.TweenType tweenType;
    }

    private static class CamZoomInfo
    {
        public static string fileName = "cam_zoom";
        public static string minZoomDist = "minZoomDist";
        public static string maxZoomDist = "maxZoomDist";
        public static string tweenType = "tweenType";

        private static Dictionary<LevelBehaviour.Mode, CamZoom> infoDict;

        /// <summary>
        /// As in CamRotationInfo: one optional row per mode name, and a missing row disables pinch
        /// zoom for that mode.
        /// </summary>
        static CamZoomInfo()
        {
            infoDict = new Dictionary<LevelBehaviour.Mode, CamZoom>();
            IResTable resTable = ResTableContainer.Get(fileName);

            Array arr = Enum.GetValues(typeof(LevelBehaviour.Mode));
            foreach (var item in arr)
            {
                string[] parmArr = resTable.GetRowAll(item.ToString());
                if (parmArr != null)
                {
                    CamZoom val = new CamZoom();
                    val.minZoomDist = float.Parse(parmArr[0]);
                    val.maxZoomDist = float.Parse(parmArr[1]);
                    val.zoomTime = float.Parse(parmArr[2]);
                    val.tweenType = Utils.ParseEnum<MyTween.TweenType>(parmArr[3]);
                    infoDict.Add((LevelBehaviour.Mode)item, val);
                }
            }
        }
        public static bool ContainZoom(LevelBehaviour.Mode mode)
        {
            return infoDict.ContainsKey(mode);
        }

        public static CamZoom GetInfo(LevelBehaviour.Mode mode)
        {
            CamZoom value = null;
            infoDict.TryGetValue(mode, out value);
            return value;

        }
    }

    /// <summary>
    /// States of the DoStartPve loop, which switches between normal, boss and player-controlled
    /// shots.
    /// </summary>
    private enum PVECamState
    {
        Normal,
        UserControl,
        Boss
    }

    private enum SpecCamState
    {
        Begin,
        Boss
    }

    private const float CLOSEUP_FOCUS_LEN_MIN = 2f;

    /// <summary>
    /// Forward zoom distance for a closeup; StartCloseup and FinishCloseup divide it by the
    /// duration to get a speed.
    /// </summary>
    private const float CLOSEUP_FOCUS_LEN = 4f;

    /// <summary>
    /// Swipe speed, in multiples of the screen DPI, that yields the full rotateAngle.
    /// </summary>
    public float mouseSensitivity = 4f;

    /// <summary>
    /// Largest rotation in degrees for a single swipe; Awake also divides it by rotateTime to get
    /// the rotation speed.
    /// </summary>
    public float rotateAngle = 100f;

    public float rotateTime = 1f;

    /// <summary>
    /// The camera pose currently applied each frame; CamSeqDict.Start sets it, and QuitCurScene
    /// clears it.
    /// </summary>
    private Cam focusCam;

    private CamSeqDict camSeqDict;

    private float orgFixedDeltaTime;

    private IEnumerator camSeqCoroutine;

    /// <summary>
    /// Non-null while a focusLen zoom runs; touch input is ignored while it is set.
    /// </summary>
    private IEnumerator zoomCloseoutCoroutine;

    /// <summary>
    /// Non-null while a coroutine drives camPos directly; Cam.UpdateCamera and the follow loops do
    /// not write camPos while it is set.
    /// </summary>
    private IEnumerator camSlopeCoroutine;

    private IEnumerator shakeCoroutine;

    private Soldier zoomTarget;

    /// <summary>
    /// Focus position saved at the start of a closeup, so that FinishCloseup can return to it;
    /// Utils.Infinity marks that nothing is saved.
    /// </summary>
    private Vector3 focusTargetOrgPos;

    /// <summary>
    /// Set while ObserveTimeScale runs, so SlowMotion calls do not overlap.
    /// </summary>
    private bool closeoutLock;

    /// <summary>
    /// Set during a swipe rotation, or by NeedRotate(false). Touch input is ignored, and LateUpdate
    /// aims the camera along -relVec.
    /// </summary>
    private bool rotateLocked;

    private Vec3MeanFilter posFilter;

    /// <summary>
    /// Vector from focusPos to the camera base position; rotating it orbits the camera around the
    /// focus.
    /// </summary>
    private Vector3 relVec;

    private Vector3 focusPos;

    private Vector3 shakeOffset;

    /// <summary>
    /// Camera position before the forward zoom and shake offsets that LateUpdate adds.
    /// </summary>
    private Vector3 camPos;

    /// <summary>
    /// Distance moved along the view direction in LateUpdate; larger values move the camera closer
    /// to the scene.
    /// </summary>
    private float focusLen;

    private float rotateSpeed;

    /// <summary>
    /// Squared distances between two touches, sampled once per frame and compared in pairs.
    /// </summary>
    private List<float> curDistOnTouch2;

    private CamRotation camRotation;

    private CamZoom camZoom;

    private string curThemeEnv;

    private CamMode camMode;

    private float worldBossFocusLength;

    private bool userControled;

    public bool ZoomCloseouting
    {
        get
        {
            return zoomCloseoutCoroutine != null;
        }
    }

    public Vector3 FocusPoint
    {
        get { return focusPos; }
    }

    /// <summary>
    /// Half the ground depth seen, from the active Cam, or float.MaxValue when there is none.
    /// </summary>
    public float Length
    {
        get
        {
            return focusCam == null ? float.MaxValue : focusCam.GetWidth(camera);
        }
    }

    public Vector3 CamPosition
    {
        get
        {
            return camPos;
        }
        set
        {
            camPos = value;
        }
    }

    public float WorldBossFocusLength
    {
        get { return worldBossFocusLength; }
        set { worldBossFocusLength = value; }
    }

    public bool UserControled
    {
        get { return userControled; }
        set { userControled = value; }
    }

    /// <summary>
    /// Forwards to the current sequence dictionary; it reads false and ignores writes when there is
    /// none.
    /// </summary>
    public bool WaitFlag
    {
        get
        {
            if (camSeqDict == null)
                return false;
            return camSeqDict.WaitFlag;
        }
        set
        {
            if (camSeqDict != null)
                camSeqDict.WaitFlag = value;
        }
    }

    /// <summary>
    /// IsNewPVE is checked first, so it wins over the world boss modes.
    /// </summary>
    private CamMode GetCameraMode(LevelBehaviour.Mode mode)
    {
        if (SingletonBehaviour<LevelBehaviour>.instance.IsNewPVE)
        {
            return CamMode.NewPVE;
        }
        if (mode == LevelBehaviour.Mode.PVE_WORLDBOSS || mode == LevelBehaviour.Mode.PVE_LIMIT_WORLDBOSS)
        {
            return CamMode.WorldBoss;
        }
        return CamMode.PVE;
    }

    /// <summary>
    /// The rotation speed is computed once here, in degrees per second. For example, 100 / 1 gives
    /// 100, so changing rotateAngle or rotateTime later does not change it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        posFilter = new Vec3MeanFilter(5);

        // Saved so that slow motion can scale fixedDeltaTime and later restore it.
        orgFixedDeltaTime = Time.fixedDeltaTime;

        rotateSpeed = rotateAngle / rotateTime;
        curDistOnTouch2 = new List<float>();
    }

    /// <summary>
    /// Reads touch input from the main loops. A one-finger drag starts an orbit rotation, and a
    /// two-finger pinch zooms. Both are skipped during a zoom or rotation.
    /// </summary>
    private void TouchManipulator()
    {
        if (ZoomCloseouting || rotateLocked) return;

        int touchCount = Input.touchCount;

        switch (touchCount)
        {
            case 1:
                {
                    if (camRotation != null)
                    {
                        Touch touch = Input.GetTouch(0);
                        if (touch.phase == TouchPhase.Moved)
                        {
                            // Dividing by the touch's deltaTime turns the movement into pixels per
                            // second; frames with zero deltaTime are skipped to avoid dividing by
                            // zero.
                            float deltaTime = touch.deltaTime;
                            if (deltaTime > 0)
                            {
                                Vector2 velocity = touch.deltaPosition / deltaTime;
                                if (!rotateLocked)
                                    StartCoroutine(ObserveRotation(camRotation, velocity));
                            }
                        }
                    }
                    break;
                }
            case 2:
                {
                    if (camZoom != null)
                    {
                        Touch touch1 = Input.GetTouch(0);
                        Touch touch2 = Input.GetTouch(1);

                        Vector2 dif = touch1.position - touch2.position;
                        float distOnTouch = dif.sqrMagnitude;

                        // Once two samples exist they are compared and the list is cleared, so one
                        // zoom request is made per pair of frames. Fingers moving apart zoom in to
                        // maxZoomDist; otherwise the zoom resets to 0. With now false, a request
                        // made while a zoom is running is dropped.
                        curDistOnTouch2.Add(distOnTouch);

                        if (curDistOnTouch2.Count > 1)
                        {
                            if (curDistOnTouch2[0] < curDistOnTouch2[1])
                            {
                                RecoverFocusLen(camZoom.maxZoomDist, camZoom.zoomTime, camZoom.tweenType, false, null);
                            }
                            else
                            {
                                ResetFocusLen(camZoom.zoomTime, camZoom.tweenType, false, null);
                            }
                            curDistOnTouch2.Clear();
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Runs after the coroutines, so their writes to camPos, relVec and focusLen for the frame are
    /// all applied together here.
    /// </summary>
    private void LateUpdate()
    {
        // In PVE mode nothing is placed until a sequence has set focusCam; the other modes are
        // positioned from Init's values right away.
        if (camMode == CamMode.PVE && focusCam == null)
            return;
        if (rotateLocked)
        {
            // During a swipe rotation the camera turns to face the focus point, since relVec
            // points from the focus to the camera.
            transform.rotation = Quaternion.LookRotation(-relVec);
        }
        // The forward offset is taken along the camera's current facing. For example, focusLen 4
        // moves the camera 4 units toward what it looks at.
        Vector3 pos = camPos + transform.rotation * Vector3.forward * focusLen;
        if (shakeCoroutine != null)
            pos += shakeOffset;
        transform.position = pos;
    }

    /// <summary>
    /// Turns one swipe velocity into a single eased orbit by rotating relVec about the focus. The
    /// main loop then rebuilds camPos from it.
    /// </summary>
    private IEnumerator ObserveRotation(CamRotation camParm, Vector2 velocitys)
    {

        float speed = velocitys.magnitude;

        if (speed == 0)
            yield break;

        float dpi = Screen.dpi;
        // A DPI of zero is replaced with 100, so the sensitivity formula still gives a finite
        // value.
        if (dpi == 0)
            dpi = 100;

        rotateLocked = true;
        // For example, 400 px/s at 100 DPI with sensitivity 4 gives 1, the full rotateAngle; 200
        // px/s gives 0.5.
        float LerpValue = Mathf.Clamp01(speed / (dpi * mouseSensitivity));

        velocitys /= speed;

        float up = Vector2.Dot(Vector2.up, velocitys);
        float right = Vector2.Dot(Vector2.right, velocitys);

        Quaternion orgQuat = Quaternion.identity;

        float angle;
        Vector3 axis;

        // The dominant swipe axis decides the motion. Horizontal swipes spin around world up, and
        // a rightward swipe gives a negative angle.
        if (Mathf.Abs(right) > Mathf.Abs(up))
        {
            axis = Vector3.up;
            // Used for left/right rotation
            angle = (right > 0 ? -LerpValue : LerpValue) * rotateAngle;

            // Horizontal limits apply only when minX + maxX is below 360; otherwise the yaw is
            // free.
            if (camParm.minX + camParm.maxX < 360)
            {
                Vector3 relVXZ = new Vector3(relVec.x, 0f, relVec.z);
                // Heading of relVec in the ground plane, measured from +X. The cross product's
                // sign extends Vector3.Angle's 0..180 range to 0..360.
                float relAngX = Vector3.Angle(relVXZ, Vector3.right);
                Vector3 cross = Vector3.Cross(relVXZ, Vector3.right);
                if (cross.y > 0)
                    relAngX = 360 - relAngX;

                if (angle > 0)
                {
                    // The angle is cut so the result stops at the limit. For example, a heading of
                    // 80, an angle of +30 and maxX 90 give an angle of 10.
                    if (relAngX + angle > camParm.maxX)
                        angle = camParm.maxX - relAngX;
                }
                else
                {
                    if (relAngX + angle < camParm.minX)
                        angle = camParm.minX - relAngX;
                }
            }
        }
        else
        {
            // Vertical swipes tilt around the horizontal axis perpendicular to relVec. The pitch
            // is measured from straight up and clamped to minY..maxY in the same way.
            axis = Vector3.Cross(Vector3.up, relVec).normalized;//get the local axis
            // Used for up/down rotation
            angle = (up > 0 ? -LerpValue : LerpValue) * rotateAngle;
            float relAngY = Vector3.Angle(Vector3.up, relVec);

            if (angle > 0)
            {
                if (relAngY + angle > camParm.maxY)
                    angle = camParm.maxY - relAngY;
            }
            else
            {
                if (relAngY + angle < camParm.minY)
                    angle = camParm.minY - relAngY;
            }
        }
        // An angle at or near zero after clamping, judged by Utils.IsZero with tolerance 1,
        // unlocks rotation without starting a tween.
        if (Utils.IsZero(Mathf.Abs(angle), 1f))
        {
            rotateLocked = false;
            yield break;
        }
        Quaternion destQuat = Quaternion.AngleAxis(angle, axis);
        // The duration scales with the angle. For example, 100 degrees at 100 degrees per second
        // takes 1 second.
        float totalTime = Mathf.Abs(angle) / rotateSpeed;
        Vector3 cacheVec = relVec;
        yield return StartCoroutine(Utils.TimeLerp01(
                totalTime,
                false,
                delegate(float t)
                {
                    float nt = MyTween.Tween(camParm.tweenType, 0, 1, t);
                    Quaternion newQ = Quaternion.Slerp(orgQuat, destQuat, nt);
                    // Each frame rotates the cached starting vector, not the previous result, so
                    // the eased fraction maps directly to the total turn.
                    relVec = newQ * cacheVec;
                },
                false,
                null));
        rotateLocked = false;
    }

    /// <summary>
    /// Picks the main coroutine from camMode and, for PVE, from the level mode, then starts it.
    /// PVE_GUOGUAN and PVE_SHOWSKILL get special sequences, and every other mode uses DoStartPve.
    /// </summary>
    private void StartCamera(bool openWait)
    {

        switch (camMode)
        {
            case CamMode.NewPVE:
                {
                    camSeqCoroutine = OptimizedDoPVE();
                    break;
                }
            case CamMode.WorldBoss:
                {
                    camSeqCoroutine = DoStartWorldBoss();
                    break;
                }
            case CamMode.PVE:
                {
                    switch (SingletonBehaviour<LevelBehaviour>.instance.mode)
                    {
                        case LevelBehaviour.Mode.PVE_GUOGUAN:
                            camSeqCoroutine = DoStartSpecPve(openWait);
                            break;
                        case LevelBehaviour.Mode.PVE_SHOWSKILL:
                            camSeqCoroutine = DoStartUserGuide();
                            break;
                        case LevelBehaviour.Mode.ALONE_INSTANCE:
                        case LevelBehaviour.Mode.PVE_ALLWAYSATTACK:
                        default:
                            camSeqCoroutine = DoStartPve(openWait);
                            break;
                    }
                    break;
                }
        }

        StartCoroutine(camSeqCoroutine);
    }
    #region CamSeq routine

    /// <summary>
    /// Plays the world-boss opening sequence, then leaves the camera orbiting a fixed focus point
    /// under touch control.
    /// </summary>
    private IEnumerator DoStartWorldBoss()
    {
        if (string.IsNullOrEmpty(curThemeEnv))
        {
            //do some default thing if not set theme.
            curThemeEnv = "camseq_world_boss";
        }
        camSeqDict = new CamSeqDict(curThemeEnv);

        yield return StartCoroutine(camSeqDict.Start(this, "begin"));

        // WorldBossFocusLength must be set before this point. It is the distance from the camera
        // back to the focus along the current view, and focusPos is derived from it.
        relVec = camera.transform.rotation * Vector3.forward * -WorldBossFocusLength;
        focusPos = camPos - relVec;

        // Rebuilding camPos from the fixed focus and the current relVec makes swipe rotations
        // orbit the focus.
        while (true)
        {
            if (camSlopeCoroutine == null)
                camPos = focusPos + relVec;
            TouchManipulator();
            yield return null;
        }
    }

    /// <summary>
    /// Follows the heroes directly, without sequence tables. It starts after a 3-second delay, or 2
    /// seconds in PVE_SHOWSKILL.
    /// </summary>
    private IEnumerator OptimizedDoPVE()
    {
        Vector2 playerPosX;
        // Seeds the position filter with the focus computed in Init, so the first filtered values
        // do not start from zero.
        posFilter.Prewarm(focusPos, -1);
        if (SingletonBehaviour<LevelBehaviour>.instance.mode != LevelBehaviour.Mode.PVE_SHOWSKILL)
            yield return new WaitForSeconds(3f);
        else
            yield return new WaitForSeconds(2f);

        while (true)
        {
            // Following is paused while a closeup or follow coroutine owns camPos. In
            // PVE_SHOWSKILL only the hero side's position is queried, through the overload with
            // extra arguments.
            if (camSlopeCoroutine == null)
            {
                bool haspos;
                if (SingletonBehaviour<LevelBehaviour>.instance.mode == LevelBehaviour.Mode.PVE_SHOWSKILL)
                    haspos = SingletonBehaviour<LevelBehaviour>.instance.GetHereosBothSidesPlayerPosX(Soldier.CampType.HERO, true, false, out playerPosX);
                else
                    haspos = SingletonBehaviour<LevelBehaviour>.instance.GetHereosBothSidesPlayerPosX(out playerPosX);


                if (haspos)
                {
                    focusPos = posFilter.Filter(Utils.ToVec3(playerPosX));
                    camPos = focusPos + relVec;
                }
            }
            TouchManipulator();
            yield return null;
        }
    }

    /// <summary>
    /// Plays begin, then switches once to the boss sequence when LevelBehaviour.SpecPhase reaches
    /// 1. Every frame it reapplies focusCam.
    /// </summary>
    private IEnumerator DoStartSpecPve(bool openWait)
    {
        curThemeEnv = "camseq_pve_s1";
        camSeqDict = new CamSeqDict(curThemeEnv);
        camSeqDict.WaitFlag = openWait;

        yield return StartCoroutine(camSeqDict.Start(this, "begin"));

        SpecCamState camState = SpecCamState.Begin;
        while (true)
        {
            if (camState == SpecCamState.Begin && SingletonBehaviour<LevelBehaviour>.instance.SpecPhase == 1)
            {
                camState = SpecCamState.Boss;
                yield return StartCoroutine(camSeqDict.Start(this, "boss"));
            }
            focusCam.UpdateCamera(this);
            yield return null;
        }
    }

    /// <summary>
    /// Steps through the intro in order: two camera shots, each followed by a story that must
    /// finish, then DoStartBattle, then the begin sequence. It ends in the same phase-driven boss
    /// switch as DoStartSpecPve.
    /// </summary>
    private IEnumerator DoStartUserGuide()
    {
        curThemeEnv = "camseq_pve_s4";
        camSeqDict = new CamSeqDict(curThemeEnv);

        yield return StartCoroutine(camSeqDict.Start(this, "begin_daqiao"));
        yield return StartCoroutine(SingletonBehaviour<LevelBehaviour>.instance.PlayStory("PVE_01_01_DAQIAO", string.Empty, true));
        yield return StartCoroutine(camSeqDict.Start(this, "begin_sunjian"));
        yield return StartCoroutine(SingletonBehaviour<LevelBehaviour>.instance.PlayStory("PVE_01_01_SUNJIAN", string.Empty, true));
        SingletonBehaviour<LevelBehaviour>.instance.DoStartBattle();
        yield return StartCoroutine(camSeqDict.Start(this, "begin"));

        SpecCamState camState = SpecCamState.Begin;
        while (true)
        {
            if (camState == SpecCamState.Begin && SingletonBehaviour<LevelBehaviour>.instance.SpecPhase == 1)
            {
                camState = SpecCamState.Boss;
                yield return StartCoroutine(camSeqDict.Start(this, "boss"));
            }
            focusCam.UpdateCamera(this);
            yield return null;
        }
    }

    /// <summary>
    /// State machine for standard PVE. It picks a theme table if none was given, plays begin, then
    /// switches between normal, user-control and boss shots from hero counts and positions. It
    /// exits when the hero group exists but the checks fail.
    /// </summary>
    private IEnumerator DoStartPve(bool openWait)
    {
        if (string.IsNullOrEmpty(curThemeEnv))
        {
            switch (SingletonBehaviour<LevelBehaviour>.instance.mode)
            {
                case LevelBehaviour.Mode.PVE_DEF:
                    curThemeEnv = "camseq_pve_def";
                    break;
                case LevelBehaviour.Mode.PVE_SIEGE:
                    curThemeEnv = "camseq_pve_atk";
                    break;
                case LevelBehaviour.Mode.PVE_GUOGUAN:
                    curThemeEnv = "camseq_pve_always";
                    break;
                case LevelBehaviour.Mode.PVE:
                    curThemeEnv = "camseq_pve_atk";
                    break;
                case LevelBehaviour.Mode.PVE_ALLWAYSATTACK:
                    curThemeEnv = "camseq_pve_always";
                    break;
            }
        }
        camSeqDict = new CamSeqDict(curThemeEnv);
        camSeqDict.WaitFlag = openWait;

        yield return StartCoroutine(camSeqDict.Start(this, "begin"));
        PVECamState camState;
        // If the begin sequence already ended on the boss camera, the loop starts in the Boss
        // state.
        if (focusCam.Name == "cam_pve_boss")
            camState = PVECamState.Boss;
        else
            camState = PVECamState.Normal;

        while (true)
        {
            Vector2 playerRightPosX;
            Vector2 playerLeftPosX;
            int groupMemberCount;
            float realPosZ;

            // Normal moves to UserControl when the hero group has members, and the UserControl
            // check below runs in the same frame. An existing group with no members ends the loop.
            if (camState == PVECamState.Normal)
            {
                groupMemberCount = SingletonBehaviour<LevelBehaviour>.instance.GetGroupMemberCount(Soldier.CampType.HERO);
                if (groupMemberCount > 0)
                    camState = PVECamState.UserControl;
                else if (SingletonBehaviour<LevelBehaviour>.instance.IsGroupExist(Soldier.CampType.HERO))
                    break;
            }

            if (camState == PVECamState.UserControl)
            {
                if (SingletonBehaviour<LevelBehaviour>.instance.GetPlayerPosZ(out realPosZ))
                {
                    // The boss shot starts when the player's Z is within 8 of the left side's Z.
                    // The side positions come from focusCam's cache of the previous frame, since
                    // UpdateCamera runs at the bottom of the loop.
                    if (focusCam.GetBothSidePosInScreen(out playerRightPosX, out playerLeftPosX)
                        && Mathf.Abs(realPosZ - playerLeftPosX.y) < 8f)
                    {
                        camState = PVECamState.Boss;
                        MsgCenterT<int>.instance.Broadcast(ConstantMessages.MSG_BOSS_COME, null);
                        yield return StartCoroutine(camSeqDict.Start(this, "boss"));
                    }
                }
                else if (SingletonBehaviour<LevelBehaviour>.instance.IsGroupExist(Soldier.CampType.HERO))
                {
                    break;
                }
            }
            else if (camState == PVECamState.Boss)
            {
                // When the hero group empties, the loop ends if the group still exists; otherwise
                // it goes back to Normal and plays the normal sequence.
                groupMemberCount = SingletonBehaviour<LevelBehaviour>.instance.GetGroupMemberCount(Soldier.CampType.HERO);
                if (groupMemberCount == 0)
                {
                    if (SingletonBehaviour<LevelBehaviour>.instance.IsGroupExist(Soldier.CampType.HERO))
                        break;
                    camState = PVECamState.Normal;
                    yield return StartCoroutine(camSeqDict.Start(this, "normal"));
                }
            }

            focusCam.UpdateCamera(this);
            yield return null;
        }
        // Clearing the dictionary makes WaitFlag read false from now on.
        camSeqDict = null;
    }
    #endregion

    /// <summary>
    /// Adds a random jitter to the position in LateUpdate that shrinks linearly to zero over time
    /// seconds, then clears the offset.
    /// </summary>
    private IEnumerator ObserveShake(float shake, float time)
    {
        float startTime = 0;
        float span;
        while (shakeCoroutine != null)
        {
            span = startTime / time;
            // The size also scales with the frame time. For example, shake 10 at half the duration
            // with deltaTime 0.016 gives 0.5 × 10 × 0.016 = 0.08 units in a random direction.
            shakeOffset = (1 - span) * shake * Time.deltaTime * UnityEngine.Random.onUnitSphere;
            yield return null;
            startTime += Time.deltaTime;
            if (startTime > time)
                break;
        }
        shakeCoroutine = null;
        shakeOffset = Vector3.zero;
    }

    /// <summary>
    /// Animates focusLen toward destLen at the given speed; realtimeSinceStartup is used, so slow
    /// motion does not stretch the zoom.
    /// </summary>
    private IEnumerator CalcFocusLen(float destLen, float speed, MyTween.TweenType type, System.Action calcDoneCallBack)
    {
        // A destination of exactly 0 finishes at once without changing focusLen, and the callback
        // still fires.
        if (destLen == 0)
        {
            zoomCloseoutCoroutine = null;
            if (calcDoneCallBack != null) calcDoneCallBack();
            yield break;
        }
        float cachedFocusLen = focusLen;

        float dist = destLen - cachedFocusLen;

        // For example, going from 0 to CLOSEUP_FOCUS_LEN (4) at a speed of 4 / 0.5 = 8 takes 0.5
        // seconds.
        float time = Mathf.Abs(dist) / speed;

        float passTime = 0;
        float t;

        float preTime = Time.realtimeSinceStartup;

        while (true)
        {
            if (!Utils.IsZero(time, 0.001f))
                t = Mathf.Clamp01(MyTween.Tween(type, 0, 1, passTime / time));
            else
                t = 1;

            // Each frame lerps from the already-moved value, so the approach runs ahead of the
            // eased curve. It still ends exactly on destLen when t reaches 1.
            focusLen = Mathf.Lerp(focusLen, destLen, t);

            if (t == 1)
                break;

            yield return null;
            passTime = Time.realtimeSinceStartup - preTime;
        }
        zoomCloseoutCoroutine = null;
        if (calcDoneCallBack != null) calcDoneCallBack();
    }

    /// <summary>
    /// Animates focusLen back to 0, lerping from the cached start value. An already-zero focusLen
    /// finishes immediately.
    /// </summary>
    private IEnumerator CalcFocusLenReset(float speed, MyTween.TweenType type, System.Action calcDoneCallBack)
    {
        if (Utils.IsZero(focusLen, 0.001f))
        {
            zoomCloseoutCoroutine = null;
            if (calcDoneCallBack != null) calcDoneCallBack();
            yield break;
        }
        float cachedFocusLen = focusLen;

        // For example, focusLen 4 at a speed of 4 / 0.5 gives a 0.5-second reset.
        float time = cachedFocusLen / speed;

        float passTime = 0;
        float t;

        float preTime = Time.realtimeSinceStartup;

        while (true)
        {
            if (!Utils.IsZero(time, 0.001f))
                t = Mathf.Clamp01(MyTween.Tween(type, 0, 1, passTime / time));
            else
                t = 1;

            focusLen = Mathf.Lerp(cachedFocusLen, 0, t);

            if (t == 1)
                break;

            yield return null;
            passTime = Time.realtimeSinceStartup - preTime;
        }
        zoomCloseoutCoroutine = null;
        if (calcDoneCallBack != null) calcDoneCallBack();
    }

    /// <summary>
    /// Starts a zoom to dest; sec is passed on as the speed. If a zoom is already running, the
    /// request is dropped unless now is true, in which case it replaces the running zoom.
    /// </summary>
    public void RecoverFocusLen(float dest, float sec, MyTween.TweenType type, bool now, System.Action callBack)
    {
        if (zoomCloseoutCoroutine != null)
        {
            if (now)
            {
                StopCoroutine(zoomCloseoutCoroutine);
                zoomCloseoutCoroutine = CalcFocusLen(dest, sec, type, callBack);
                StartCoroutine(zoomCloseoutCoroutine);
            }
        }
        else
        {
            zoomCloseoutCoroutine = CalcFocusLen(dest, sec, type, callBack);
            StartCoroutine(zoomCloseoutCoroutine);
        }

    }

    /// <summary>
    /// Starts a zoom back to 0, with the same replace-or-drop rule as RecoverFocusLen.
    /// </summary>
    public void ResetFocusLen(float sec, MyTween.TweenType type, bool now, System.Action callBack)
    {
        if (zoomCloseoutCoroutine != null)
        {
            if (now)
            {
                StopCoroutine(zoomCloseoutCoroutine);
                zoomCloseoutCoroutine = CalcFocusLenReset(sec, type, callBack);
                StartCoroutine(zoomCloseoutCoroutine);
            }
        }
        else
        {
            zoomCloseoutCoroutine = CalcFocusLenReset(sec, type, callBack);
            StartCoroutine(zoomCloseoutCoroutine);
        }
    }

    /// <summary>
    /// Eases focusPos to dest over time seconds of real time and drags camPos along with it. Moves
    /// of 0.1 units or less are skipped, and the callback still runs.
    /// </summary>
    private IEnumerator CalcFocusPoint(Vector3 dest, float time, MyTween.TweenType type, System.Action calcDoneCallBack)
    {
        if (Utils.IsZero(time, 0.001f))
        {
            camSlopeCoroutine = null;
            if (calcDoneCallBack != null) calcDoneCallBack();
            yield break;
        }

        Vector3 diff = focusPos - dest;
        float dist = diff.magnitude;
        if (dist > 0.1f)
        {
            // The filter is prewarmed before and after the move, so the filtered output does not
            // jump when the tween starts or when normal following resumes.
            posFilter.Prewarm(focusPos, 2);
            Vector3 cacheFocusPoint = focusPos;
            float t = Time.realtimeSinceStartup;
            float passTime = 0;
            while (passTime < time)
            {
                float lerpNt = MyTween.Tween(type, 0, 1, passTime / time);
                focusPos = posFilter.Filter(Vector3.Lerp(cacheFocusPoint, dest, lerpNt));
                camPos = focusPos + relVec;
                yield return null;
                passTime = Time.realtimeSinceStartup - t;
            }
            posFilter.Prewarm(focusPos, 6);
        }
        camSlopeCoroutine = null;
        if (calcDoneCallBack != null) calcDoneCallBack();
    }

    /// <summary>
    /// Same tween as CalcFocusPoint, but the target is the focus position saved at closeup start.
    /// </summary>
    private IEnumerator CalcFocusPointBack(float time, MyTween.TweenType type, System.Action calcDoneCallBack)
    {
        if (Utils.IsZero(time, 0.001f))
        {
            camSlopeCoroutine = null;
            if (calcDoneCallBack != null) calcDoneCallBack();
            yield break;
        }

        Vector3 diff = focusPos - focusTargetOrgPos;
        float dist = diff.magnitude;
        if (dist > 0.1f)
        {
            posFilter.Prewarm(focusPos, 2);
            Vector3 backOrgPos = focusPos;
            float passTime = 0;
            float t = Time.realtimeSinceStartup;
            while (passTime < time)
            {
                float lerpNt = MyTween.Tween(type, 0, 1, passTime / time);
                focusPos = posFilter.Filter(Vector3.Lerp(backOrgPos, focusTargetOrgPos, lerpNt));
                camPos = focusPos + relVec;
                yield return null;
                passTime = Time.realtimeSinceStartup - t;
            }
            posFilter.Prewarm(focusPos, 6);
        }
        camSlopeCoroutine = null;
        if (calcDoneCallBack != null) calcDoneCallBack();
    }

    /// <summary>
    /// Does nothing when no focus position was saved; otherwise it follows the same replace-or-drop
    /// rule as the zoom starters.
    /// </summary>
    private void RecoverFocusPoint(float sec, MyTween.TweenType type, bool now, System.Action callBack)
    {
        if (focusTargetOrgPos == Utils.Infinity)
            return;
        if (camSlopeCoroutine != null)
        {
            if (now)
            {
                StopCoroutine(camSlopeCoroutine);
                camSlopeCoroutine = CalcFocusPointBack(sec, type, callBack);
                StartCoroutine(camSlopeCoroutine);
            }
        }
        else
        {
            camSlopeCoroutine = CalcFocusPointBack(sec, type, callBack);
            StartCoroutine(camSlopeCoroutine);
        }
    }

    private void MoveFocusPoint(Vector3 dest, float sec, MyTween.TweenType type, bool now, System.Action callBack)
    {
        if (camSlopeCoroutine != null)
        {
            if (now)
            {
                StopCoroutine(camSlopeCoroutine);
                camSlopeCoroutine = CalcFocusPoint(dest, sec, type, callBack);
                StartCoroutine(camSlopeCoroutine);
            }
        }
        else
        {
            camSlopeCoroutine = CalcFocusPoint(dest, sec, type, callBack);
            StartCoroutine(camSlopeCoroutine);
        }
    }

    /// <summary>
    /// Shifts camPos by the target's per-frame Z movement for up to time seconds. If the target is
    /// destroyed early, it waits out the rest, so camSlopeCoroutine stays set for the whole period.
    /// </summary>
    private IEnumerator ObserveTargetMove(GameObject target, float time)
    {
        float passTime = 0;
        Vector3 lastPos = target.transform.position;
        while (target != null && passTime < time)
        {
            Vector3 curPos = target.transform.position;
            Vector3 delta = curPos - lastPos;
            camPos += new Vector3(0, 0, delta.z);
            lastPos = curPos;
            yield return null;
            passTime += Time.deltaTime;
        }
        float remainTime = time - passTime;
        if (remainTime > 0)
            yield return new WaitForSeconds(remainTime);
        camSlopeCoroutine = null;
    }

    /// <summary>
    /// Unlike the other starters, this one always replaces a running focus-point coroutine.
    /// </summary>
    public void FollowTarget(GameObject target, float time)
    {
        if (camSlopeCoroutine != null)
            StopCoroutine(camSlopeCoroutine);
        camSlopeCoroutine = ObserveTargetMove(target, time);
        StartCoroutine(camSlopeCoroutine);
    }

    /// <summary>
    /// Blends focus, relVec and FOV together with EaseOutQuad and turns the camera to face the
    /// focus every step. A two-sample filter on relVec smooths the orbit.
    /// </summary>
    private IEnumerator CalcFocusTransition(float time, Vector3 destFocus, Vector3 destRel, float destFov, System.Action calcDoneCallBack)
    {
        Vec3MeanFilter relFilter = new Vec3MeanFilter(2);
        relFilter.Prewarm(relVec, -1);
        posFilter.Prewarm(focusPos, 2);
        Vector3 orgFocus = focusPos;
        Vector3 orgRel = relVec;
        float orgFov = camera.fieldOfView;
        yield return StartCoroutine(Utils.TimeLerp01(
            time,
            true,
            delegate(float t)
            {
                float nt = MyTween.Tween(MyTween.TweenType.EaseOutQuad, 0, 1, t);
                focusPos = posFilter.Filter(Vector3.Lerp(orgFocus, destFocus, nt));
                relVec = relFilter.Filter(Vector3.Slerp(orgRel, destRel, nt));
                camera.fieldOfView = Mathf.Lerp(orgFov, destFov, nt);
                transform.rotation = Quaternion.LookRotation(-relVec);
            },
            true,
            null));
        posFilter.Prewarm(focusPos, 6);
        if (calcDoneCallBack != null) calcDoneCallBack();
    }

    private void StartCloseup(Vector2 pos, float sec)
    {
        // The focus position is saved only if nothing is saved yet, so chained closeups still
        // return to the first position.
        if (focusTargetOrgPos == Utils.Infinity)
            focusTargetOrgPos = focusPos;
        Vector3 dest = Utils.ToVec3(pos);
        MoveFocusPoint(dest, sec, MyTween.TweenType.EaseOutCubic, true, null);
        // Moves the focus to the target and zooms in by CLOSEUP_FOCUS_LEN. The speed is chosen so
        // the zoom takes sec seconds from focusLen 0.
        SingletonBehaviour<BattleCamera>.instance.RecoverFocusLen(CLOSEUP_FOCUS_LEN, CLOSEUP_FOCUS_LEN / sec, MyTween.TweenType.Linear, true, null);
    }

    /// <summary>
    /// Records the target in every mode, but in WorldBoss mode no camera movement happens.
    /// </summary>
    public void StartCloseup(Soldier target, float sec)
    {
        if (target == null)
            return;
        zoomTarget = target;
        if (camMode != CamMode.WorldBoss)
            StartCloseup(target.Pos, sec);
    }

    /// <summary>
    /// Only ends a closeup for the target recorded by StartCloseup. It moves the focus back and
    /// zooms out over time seconds, and OnFinishCloseup then clears the saved state.
    /// </summary>
    public void FinishCloseup(Soldier target, float time)
    {
        if (zoomTarget == target && target != null)
        {
            if (camMode != CamMode.WorldBoss)
            {
                RecoverFocusPoint(time, MyTween.TweenType.EaseOutCubic, true, OnFinishCloseup);
                ResetFocusLen(CLOSEUP_FOCUS_LEN / time, MyTween.TweenType.Linear, true, null);
            }
        }
    }

    /// <summary>
    /// Scales fixedDeltaTime with timeScale, so physics keeps its step count per real second. For
    /// example, 0.2 × 0.02 gives 0.004. The callback gets real-time progress from 0 to 1 and always
    /// receives a final 1.
    /// </summary>
    private IEnumerator ObserveTimeScale(float scale, float time, System.Action<float> callBack)
    {
        closeoutLock = true;
        float timer = Time.realtimeSinceStartup;
        float startTime = timer;
        Time.timeScale = scale;
        Time.fixedDeltaTime = orgFixedDeltaTime * scale;
        while (timer - startTime < time)
        {
            if (callBack != null)
                callBack.Invoke((timer - startTime) / time);
            yield return null;
            timer = Time.realtimeSinceStartup;
        }
        if (callBack != null)
            callBack.Invoke(1);
        Time.timeScale = 1;
        Time.fixedDeltaTime = orgFixedDeltaTime;
        closeoutLock = false;
    }

    /// <summary>
    /// Cuts any zoom or shake off at once and snaps focusLen and the shake offset to zero.
    /// </summary>
    public void StopZoomAndShake()
    {
        if (zoomCloseoutCoroutine != null)
        {
            StopCoroutine(zoomCloseoutCoroutine);
            zoomCloseoutCoroutine = null;
        }
        if (shakeCoroutine != null)
        {
            StopCoroutine(shakeCoroutine);
            shakeCoroutine = null;
        }
        focusLen = 0;
        shakeOffset = Vector3.zero;
    }

    /// <summary>
    /// Forwards to FinishCloseup.
    /// </summary>
    public void A(Soldier target, float time)
    {
        FinishCloseup(target, time);
    }

    /// <summary>
    /// Forwards to QuitCurScene.
    /// </summary>
    public void E()
    {
        QuitCurScene();
    }

    public bool enableZoom = true;
    public bool useMultiplier;

    /// <summary>
    /// Thin forwarding wrappers around the methods below.
    /// </summary>
    public void Track(GameObject target, float time) { FollowTarget(target, time); }
    public void D(float shake, float time) { Shake(shake, time); }
    public void Disable() { DisableCam(); }
    public void CloseBattleCamera() { DisableCam(); }
    public void EndGame() { DisableCam(); }
    public void SetCameraEnabled(bool on) { camera.enabled = on; }
    public void Show() { SetCameraEnabled(true); }
    public void Hide() { SetCameraEnabled(false); }
    /// <summary>
    /// Passing false locks out touch input and makes LateUpdate keep the camera facing the focus.
    /// </summary>
    public void NeedRotate(bool need) { rotateLocked = !need; }
    public void jdn(bool need) { NeedRotate(need); }
    public void EndPVEBattleCameraSpecial() { Show(); }
    public Vector3 B { get { return transform.position; } }

    /// <summary>
    /// Stops every coroutine and resets all shared camera state. Time.timeScale is restored here,
    /// because a stopped slow motion would otherwise leave it changed.
    /// </summary>
    public void QuitCurScene()
    {
        StopAllCoroutines();
        camSeqCoroutine = null;
        focusCam = null;
        camSeqDict = null;
        camSlopeCoroutine = null;
        zoomCloseoutCoroutine = null;

        focusLen = 0;
        shakeCoroutine = null;
        shakeOffset = Vector3.zero;
        focusTargetOrgPos = Utils.Infinity;

        closeoutLock = false;
        rotateLocked = false;

        Time.timeScale = 1;
        Time.fixedDeltaTime = orgFixedDeltaTime;

        curDistOnTouch2.Clear();

        zoomTarget = null;

        curThemeEnv = null;
    }
    //initial some value..rotation..position etc.
    public void Init(LevelBehaviour.Mode lMode, string themeEnvName)
    {
        // Must run before FadingEnable: it stores the theme used by the sequence coroutines and
        // fixes camMode.
        curThemeEnv = themeEnvName;

        camera.fieldOfView = 38f;
        camera.nearClipPlane = 0.1f;
        camera.farClipPlane = 800f;
        camera.clearFlags = CameraClearFlags.Skybox;
        camera.renderingPath = RenderingPath.Forward;

        camMode = GetCameraMode(lMode);

        // NewPVE uses a fixed 35-degree pitch and 315-degree yaw, with a start position that
        // depends on the first hero's yaw in PVE_SHOWSKILL.
        if (camMode == CamMode.NewPVE)
        {
            transform.rotation = Quaternion.Euler(35, 315, 0);
            if (SingletonBehaviour<LevelBehaviour>.instance.mode == LevelBehaviour.Mode.PVE_SHOWSKILL)
            {
                WarriorData[] heroArr = SingletonBehaviour<LevelBehaviour>.instance.GetWarDataArray(Soldier.CampType.HERO);
                if (heroArr[0].thetaYaw > 0)
                    camPos = new Vector3(9.5f, 10, -14.5f);
                else
                    camPos = new Vector3(9.5f, 10, -10.5f);
            }
            else
                camPos = new Vector3(10, 10, -9.5f);
            transform.position = camPos;

            Plane plane = new Plane(Vector3.up, Vector3.zero);

            // The view ray is cast to the ground to derive relVec and focusPos. For example, from
            // height 10 at a pitch of 35 the hit is about 10 / sin 35 ≈ 17.4 units away.
            Ray orgRay = new Ray(camPos, transform.rotation * Vector3.forward);
            float dist;
            plane.Raycast(orgRay, out dist);
            relVec = orgRay.direction * -dist;
            focusPos = camPos - relVec;
        }
        // Modes with no table row get null here, which disables rotation or pinch zoom for them.
        camRotation = CamRotationInfo.GetInfo(lMode);
        camZoom = CamZoomInfo.GetInfo(lMode);
    }

    /// <summary>
    /// A shake requested while another is running is ignored, not restarted.
    /// </summary>
    public void Shake(float shake, float time)
    {
        if (shakeCoroutine != null)
            return;
        shakeCoroutine = ObserveShake(shake, time);
        StartCoroutine(shakeCoroutine);
    }

    /// <summary>
    /// Ignored while another slow motion is running.
    /// </summary>
    public void SlowMotion(float scale, float time, System.Action<float> callBack)
    {
        if (!closeoutLock)
            StartCoroutine(ObserveTimeScale(scale, time, callBack));
    }

    /// <summary>
    /// Resets state, then turns off both the Camera and this behaviour, so FadingEnable can start
    /// again later.
    /// </summary>
    public void DisableCam()
    {
        QuitCurScene();
        camera.enabled = false;
        enabled = false;
    }

    /// <summary>
    /// Returns early if the camera is already on, so repeated calls do not start a second main
    /// coroutine.
    /// </summary>
    public void FadingEnable(bool openWait)
    {
        if (camera.enabled)
            return;
        camera.enabled = true;
        enabled = true;
        StartCamera(openWait);
    }

    /// <summary>
    /// Stops everything, places the target, and sets the camera to the reset pose. An optional pan
    /// then orbits the camera about info.Pos around world up, from 0 to Pan degrees over PanSec
    /// seconds.
    /// </summary>
    private IEnumerator PlaySpecWin(Transform target, CamSpecWin info)
    {
        QuitCurScene();
        target.position = info.Pos;
        target.rotation = info.Rot;
        transform.position = info.ResetPos;
        transform.rotation = info.ResetRot;
        camera.fieldOfView = info.Fov;
        if (info.Pan > 0)
        {
            Vector3 offset = info.ResetPos - info.Pos;
            yield return StartCoroutine(Utils.TimeLerp01(
                info.PanSec,
                false,
                delegate(float t)
                {
                    // For example, with Pan 90, halfway through the camera has turned 45 degrees,
                    // keeping its original offset from the target.
                    float angle = Mathf.LerpAngle(0, info.Pan, t);
                    Quaternion rot = Quaternion.Euler(0, angle, 0);
                    transform.position = info.Pos + rot * offset;
                    transform.rotation = rot * info.ResetRot;
                },
                false,
                null));
        }
    }

    /// <summary>
    /// Looks the pose up by the current theme; a null or unknown theme shows nothing.
    /// </summary>
    public void ShowSpecWin(Transform target)
    {
        CamSpecWin info = CamSpecWinDict.Get(curThemeEnv);
        if (info != null)
            StartCoroutine(PlaySpecWin(target, info));
    }

    /// <summary>
    /// Far Z bound of the view: the focus plus half of the visible depth.
    /// </summary>
    public float GetMaxZ()
    {
        return focusPos.z + Length;
    }

    public float GetMinZ()
    {
        return focusPos.z - Length;
    }

    /// <summary>
    /// Callback of RecoverFocusPoint that clears the closeup target and the saved focus, so a new
    /// closeup saves a fresh position.
    /// </summary>
    private void OnFinishCloseup()
    {
        zoomTarget = null;
        focusTargetOrgPos = Utils.Infinity;
    }
}
