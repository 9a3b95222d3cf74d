using System;
using UnityEngine;
using LocalUtils.AdditionalMath;

public sealed class SoldierSteer
{
    /// <summary>
    /// Sums an inverse-distance push from every soldier the level passes in except bob; a soldier
    /// at distance 2 adds a vector of length 0.5.
    /// </summary>
    private sealed class RepulsionAccumulator
    {
        internal Vector2 repulForce;

        internal SoldierSteer steer;

        public RepulsionAccumulator()
        {
        }

        internal void Accumulate(Soldier soldier)
        {
            if (soldier != steer.bob)
            {
                Vector2 vector = steer.bob.pos - soldier.pos;
                vector /= vector.sqrMagnitude;
                // Downward components are dropped, so neighbours only push sideways or up.
                if (vector.y < 0.0f)
                {
                    vector.y = 0.0f;
                }
                repulForce += vector;
            }
        }
    }

    private const float oriMaxForce = 20f;

    private const float oriTargetForce = 40f;

    /// <summary>
    /// Bit flags for mCalcForce. Update tests the literal values 1, 2, 32, 256, 512, 2048, 4096 and
    /// 16384, so any change here must be mirrored there.
    /// </summary>
    private const int oriTargetDir = 1;

    private const int repulsion = 2;

    private const int rotTargetForce = 4;

    private const int rotDir = 8;

    private const int regionForce = 16;

    private const int border = 32;

    private const int followTarget = 64;

    private const int followDir = 128;

    private const int rseek = 256;

    private const int relasticBack = 512;

    private const int fly = 1024;

    private const int beatback = 2048;

    private const int straight = 4096;

    private const int arcRepul = 8192;

    private const int fatigue = 16384;

    private const float mOriMaxForce = 20f;

    private const float mTargetForce = 20f;

    private const float mRepulForce = 20f;

    private const float mRotTargetForce = 20f;

    private const float mRotDir = 20f;

    private const float mRegionForce = 20f;

    private const float mFollow = 20f;

    private const float mFlyTargetForce = 2000f;

    private const float mBorderForce = 2000f;

    private const float mBorderWidthLimit = 40f;

    private const float mElasticBackForce = 200f;

    private const float mBeatbackForce = 400f;

    private const float mStraightForce = 100f;

    private const float closestQuaraticDistance = 20f;

    private const float closestTargetDir = 0.1f;

    private const float assumedSurfaceScaleY = 1.25f;

    private const float globalGroundY = 1f;

    private const float flyingThreshold = 0.5f;

    private const float bottomDead = 0.5f;

    private const int speedArraySize = 5;

    private Vector2 afterComputeForce;

    private int mCalcForce;

    private readonly Soldier bob;

    private Vector2 dir;

    private Vector2 rdir;

    private Vector2 fdir;

    private bool dirChanged;

    private LocalUtils.AdditionalMath.Vec2MeanFilter vec2Filter;

    private Vector2 targetDir;

    private Vector2 repulDir;

    private float flyingXTarget;

    private float flyingYTarget;

    private bool testXAxisLeftBorder;

    private bool testXAxisRightBorder;

    private float elasticBackForce;

    private float straightForce;

    private Vector2 cornerForce;

    private Vector2 seekDir;

    private Vector2 fatigueForce;

    public SoldierSteer(Soldier _bob)
    {
        this.bob = _bob;
        this.seekDir = SingletonBehaviour<LevelBehaviour>.instance.GetCampDir(_bob.camp);
        this.vec2Filter = new LocalUtils.AdditionalMath.Vec2MeanFilter(5);
    }

    /// <summary>
    /// Steering terms return desired velocity minus current velocity bob.dir, which Update keeps at
    /// or below topSpeed.
    /// </summary>
    private Vector2 MaxForce(Vector2 force)
    {
        return (force * this.bob.topSpeed) - this.bob.dir;
    }

    private Vector2 TargetForce(Vector2 target)
    {
        Vector2 vector1 = (target - this.bob.pos).normalized * this.bob.topSpeed;
        return vector1 - this.bob.dir;
    }

    private Vector2 RepulForce(Vector2 target)
    {
        Vector2 vector = (this.bob.pos - target).normalized * this.bob.topSpeed;
        return vector - this.bob.dir;
    }

    private Vector2 TargetForce(Soldier target)
    {
        // Leads a moving target by the time bob needs to cover the gap: at distance 10 and
        // topSpeed 5 it aims at target.pos plus 2 times target.dir.
        float magnitude = (target.pos - this.bob.pos).magnitude / this.bob.topSpeed;
        return this.TargetForce(target.pos + (target.dir * magnitude));
    }

    private Vector2 RepulForce(Soldier target)
    {
        float magnitude = (target.pos - this.bob.pos).magnitude / this.bob.topSpeed;
        return this.RepulForce(target.pos + (target.dir * magnitude));
    }

    private Vector2 RotTargetForce(Vector2 target)
    {
        Vector2 vector1 = target - this.bob.pos;
        float num = vector1.magnitude;
        // Within 0.1 there is no force and beyond 1 a full-speed seek. In between, desired speed
        // scales with distance, so at 0.5 it is half topSpeed.
        if (LocalUtils.Utils.IsZero(num, 0.1f))
        {
            return Vector2.zero;
        }
        if (num > 1.0f)
        {
            return this.TargetForce(target);
        }
        Vector2 vector2 = ((vector1 * this.bob.topSpeed) / 1f);
        return vector2 - this.bob.dir;
    }

    /// <summary>
    /// Adds an x correction pointing back inside the band: with left border 0, a probe at x -0.3
    /// adds 0.3 to the right. Each call overwrites both flags, so after BorderForce they reflect
    /// only the last probe.
    /// </summary>
    private void RedirectComputing(float xLeftBorder, float xRightBorder, Vector2 checkPoint, ref Vector2 result)
    {
        if (checkPoint.x < xLeftBorder)
        {
            this.testXAxisLeftBorder = true;
            this.testXAxisRightBorder = false;
            result += (xLeftBorder - checkPoint.x) * Vector2.right;
            return;
        }
        if (checkPoint.x > xRightBorder)
        {
            this.testXAxisLeftBorder = false;
            this.testXAxisRightBorder = true;
            result += (xRightBorder - checkPoint.x) * Vector2.right;
            return;
        }
        this.testXAxisLeftBorder = false;
        this.testXAxisRightBorder = false;
    }

    private Vector2 BorderForce(float xLeftBorder, float xRightBorder)
    {
        // Probes 0.5 ahead along the last normalized heading and 0.25 ahead at 45 degrees to
        // either side; the corrections from all three add up.
        Vector2 checkPoint = this.bob.pos + (0.5f * this.dir);
        Vector2 zero = Vector2.zero;
        this.RedirectComputing(xLeftBorder, xRightBorder, checkPoint, ref zero);
        Vector2 point2 = this.bob.pos + (LocalUtils.AdditionalMath.MathUtil.Rotate(this.dir, -45.0f) * (0.5f / 2f));
        this.RedirectComputing(xLeftBorder, xRightBorder, point2, ref zero);
        Vector2 point3 = this.bob.pos + (LocalUtils.AdditionalMath.MathUtil.Rotate(this.dir, 45.0f) * (0.5f / 2f));
        this.RedirectComputing(xLeftBorder, xRightBorder, point3, ref zero);
        return zero;
    }

    private Vector2 FollowForce()
    {
        RepulsionAccumulator accumulator = new RepulsionAccumulator();
        accumulator.steer = this;
        accumulator.repulForce = Vector2.zero;
        SingletonBehaviour<LevelBehaviour>.instance.EachSoldierExceptTargetInBox(this.bob.camp, true, false, accumulator.Accumulate);
        return accumulator.repulForce;
    }

    private Vector2 RSeekForce()
    {
        Vector2 normal = Vector2.up * Vector2.Dot(this.bob.dir, Vector2.up);
        return normal - this.bob.dir;
    }

    private Vector2 SeekForce()
    {
        return this.seekDir;
    }

    private Vector2 StraightForce(Vector2 point)
    {
        return point * this.bob.topSpeed;
    }

    private Vector2 ArcRepulForce(float x)
    {
        // Within 0.5 of x horizontally there is no pull; otherwise bob is pulled at full speed
        // toward x at about its current height.
        if (Mathf.Abs(this.bob.pos.x - x) < 0.5f)
        {
            return Vector2.zero;
        }
        Vector2 target = new Vector2(x, this.bob.pos.y + (this.bob.dir.y * Time.deltaTime));
        Vector2 normalized = (target - this.bob.pos).normalized;
        return (normalized * this.bob.topSpeed);
    }

    private Vector2 FlyForce(float flyStop, float ratio)
    {
        Vector2 normal = (this.bob.camp != Soldier.CampType.A) ? (-Vector2.up) : Vector2.up;
        float num = Vector2.Dot(new Vector2(0.0f, flyStop) - this.bob.pos, normal);
        if (num > ratio)
        {
            return Vector2.zero;
        }
        Vector2 zero = -normal * (ratio - num) * this.bob.topSpeed;
        return zero * Mathf.Max(0.0f, this.bob.dir.y);
    }

    private void AfterFlyForce(float flyStop)
    {
        Vector2 normal = (this.bob.camp != Soldier.CampType.A) ? (-Vector2.up) : Vector2.up;
        float num = Vector2.Dot(new Vector2(0.0f, flyStop) - this.bob.pos, normal);
        // The 1.25 y scale applies only while bob is more than 0.1 short of flyStop along the
        // camp's forward axis, which is up for camp A and down otherwise.
        if (num > 0.1f)
        {
            this.bob.dir = new Vector2(this.bob.dir.x, this.bob.dir.y * 1.25f);
        }
    }

    /// <summary>
    /// Adds forces until their summed magnitudes reach 40. The force that crosses the cap is still
    /// added, the total is rescaled to length 40, and false stops further terms. Example: 30
    /// accumulated plus a force of 15 gives a result of length 40.
    /// </summary>
    private bool AccumulateAsspectForce(Vector2 comput, ref Vector2 final, ref float accumu)
    {
        float magnitude = comput.magnitude;
        if (accumu + magnitude >= 40.0f)
        {
            accumu = 40.0f;
            final = (final + comput).normalized * accumu;
            return false;
        }
        accumu += magnitude;
        final += comput;
        return true;
    }

    public void Update(Func<Vector2, Vector2> afterComputeForce = null)
    {
        this.afterComputeForce = Vector2.zero;
        float accumu = 0.0f;
        bool accumulating = true;
        // Terms are tried in priority order: border, arc pull, repulsion, target, corner, seek,
        // fatigue. Once the cap is hit, later terms are skipped for this frame.
        if ((this.mCalcForce & 32) > 0)
        {
            // MFlying's two values serve here as the left and right x borders.
            accumulating = AccumulateAsspectForce(BorderForce(this.flyingXTarget, this.flyingYTarget) * 2000f, ref this.afterComputeForce, ref accumu);
        }
        if (accumulating && (this.mCalcForce & 512) > 0)
        {
            accumulating = AccumulateAsspectForce(ArcRepulForce(this.elasticBackForce) * 200f, ref this.afterComputeForce, ref accumu);
        }
        if (accumulating && (this.mCalcForce & 2) > 0)
        {
            accumulating = AccumulateAsspectForce(RepulForce(this.repulDir) * 20f, ref this.afterComputeForce, ref accumu);
        }
        if (accumulating && (this.mCalcForce & 1) > 0)
        {
            accumulating = AccumulateAsspectForce(TargetForce(targetDir) * 20f, ref this.afterComputeForce, ref accumu);
        }
        if (accumulating && (this.mCalcForce & 2048) > 0)
        {
            Vector2 vector = StraightForce(this.cornerForce) * 100f;
            accumulating = AccumulateAsspectForce(vector, ref this.afterComputeForce, ref accumu);
        }
        if (accumulating && (this.mCalcForce & 256) > 0)
        {
            Vector2 vector = SeekForce() * 20f;
            accumulating = AccumulateAsspectForce(vector, ref this.afterComputeForce, ref accumu);
        }
        if (accumulating && (this.mCalcForce & 16384) > 0)
        {
            Vector2 computed = MaxForce(this.fatigueForce) * 20f;
            AccumulateAsspectForce(computed, ref this.afterComputeForce, ref accumu);
        }
        if (afterComputeForce != null)
        {
            // The callback receives the capped sum, and its result is used as is, without the 40
            // cap.
            this.afterComputeForce = afterComputeForce(this.afterComputeForce);
        }
        // Integrates the force over the frame and clamps the velocity to topSpeed.
        this.bob.dir = Vector2.ClampMagnitude(this.bob.dir + (this.afterComputeForce * Time.deltaTime), this.bob.topSpeed);
        // Runs after the clamp, so the 1.25 y boost can leave speed above topSpeed until the next
        // Update.
        if ((this.mCalcForce & 4096) > 0)
        {
            AfterFlyForce(this.straightForce);
        }
        this.bob.UpdateLogic();
        // All flags are cleared, so each M* call lasts for one Update only. cornerForce is cleared
        // too because MAccumulateCornerForce adds to it.
        this.mCalcForce = 0;
        this.dir = this.bob.dir.normalized;
        // rdir is the mean of the last five headings, which smooths what Dir reports.
        this.rdir = this.vec2Filter.Filter(this.dir);
        this.dirChanged = true;
        this.cornerForce = Vector2.zero;
    }

    public void MRepulding(Vector2 repul)
    {
        this.mCalcForce |= 2;
        this.repulDir = repul;
    }

    public void MFatigueing(Vector2 point)
    {
        this.mCalcForce |= 16384;
        this.fatigueForce = point;
    }

    public void MTargetding(Vector2 target)
    {
        this.mCalcForce |= 1;
        this.targetDir = target;
    }

    public void MFlying(float x, float y)
    {
        this.mCalcForce |= 32;
        this.flyingXTarget = x;
        this.flyingYTarget = y;
    }

    public void MRseeking(Vector2 target)
    {
        this.mCalcForce |= 256;
        this.seekDir = target;
    }

    public void MAccumulateCornerForce(Vector2 force)
    {
        this.mCalcForce |= 2048;
        // Corner forces add up across calls until the next Update.
        this.cornerForce += force;
    }

    public void MCorningingForce(float ratio)
    {
        this.mCalcForce |= 512;
        this.elasticBackForce = ratio;
    }

    public void MApplyingForce(float y)
    {
        this.mCalcForce |= 4096;
        this.straightForce = y;
    }

    public Vector2 Dir
    {
        get
        {
            // Normalizes lazily, once per change.
            if (this.dirChanged)
            {
                this.dirChanged = false;
                this.fdir = this.rdir.normalized;
            }
            return this.fdir;
        }
        set
        {
            rdir = dir = value;
            // Clearing the filter keeps old headings from pulling on the new one.
            vec2Filter.Clear();
            dirChanged = true;
        }
    }

    public Vector2 Force
    {
        get
        {
            return this.afterComputeForce;
        }
    }

    public bool TestingXAxisLeftBorder
    {
        get
        {
            return this.testXAxisLeftBorder;
        }
    }

    public bool TestingXAxisRightBorder
    {
        get
        {
            return this.testXAxisRightBorder;
        }
    }

    public int Statu
    {
        get
        {
            // Reads zero right after Update; only flags set since then show.
            return this.mCalcForce;
        }
    }

    public Vector2 F
    {
        get { return this.Dir; }
    }

    public void jgn(Vector2 target) { this.MTargetding(target); }
    public void jgq(Vector2 target) { this.MRseeking(target); }
    public void jgr(float x, float y) { this.MFlying(x, y); }
    public void jgs(Vector2 force) { this.MAccumulateCornerForce(force); }
    public void B(float ratio) { this.MCorningingForce(ratio); }
    public void C(float y) { this.MApplyingForce(y); }
}
