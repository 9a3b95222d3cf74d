/*
 * Easing curves that map a progress value to a point between start and end. Tween picks a curve by
 * TweenType and forwards the arguments. Every curve returns start at value 0 and end at value 1.
 * Only Spring clamps value into [0,1]; the others extrapolate outside that range, and the Back
 * curves leave it even inside.
 */
using System;

namespace LocalUtils.Animations{
    /// <summary>
    /// 缓动曲线. 每条曲线由 start 走到 end, value 为 [0,1] 的进度 (不截断).
    /// </summary>
    public static class MyTween{
	    public enum TweenType{
		    Linear,
		    Spring,
		    EaseInQuad,
		    EaseOutQuad,
		    EaseInCubic,
		    EaseOutCubic,
		    EaseInQuart,
		    EaseOutQuart,
		    EaseInQuint,
		    EaseOutQuint,
		    EaseInCirc,
		    EaseInBack,
		    EaseOutBack
	    }

	    /// <summary>
	    /// The default branch serves both Linear and any value outside the enum, so an unknown type
	    /// falls back to a straight line.
	    /// </summary>
	    public static float Tween(TweenType type, float start, float end, float value){
		    switch(type){
		    case TweenType.Spring: return Spring(start, end, value);
		    case TweenType.EaseInQuad: return EaseInQuad(start, end, value);
		    case TweenType.EaseOutQuad: return EaseOutQuad(start, end, value);
		    case TweenType.EaseInCubic: return EaseInCubic(start, end, value);
		    case TweenType.EaseOutCubic: return EaseOutCubic(start, end, value);
		    case TweenType.EaseInQuart: return EaseInQuart(start, end, value);
		    case TweenType.EaseOutQuart: return EaseOutQuart(start, end, value);
		    case TweenType.EaseInQuint: return EaseInQuint(start, end, value);
		    case TweenType.EaseOutQuint: return EaseOutQuint(start, end, value);
		    case TweenType.EaseInCirc: return EaseInCirc(start, end, value);
		    case TweenType.EaseInBack: return EaseInBack(start, end, value);
		    case TweenType.EaseOutBack: return EaseOutBack(start, end, value);
		    default: return Linear(start, end, value);
		    }
	    }

	    public static float Linear(float start, float end, float value){
		    return start + (end - start) * value;
	    }

	    /// <summary>
	    /// 弹簧: 越过 end 后来回摆动, 在 value = 1 处停在 end.
	    /// </summary>
	    public static float Spring(float start, float end, float value){
		    // Clamping makes Spring return start below 0 and end above 1, unlike the other curves.
		    double v = Math.Min(1f, Math.Max(0f, value));
		    // At v = 0 the bracket is 0, giving start. At v = 1 the sine term is multiplied by 0
		    // and the factor is 1, giving end. In between, the factor 1 + 1.2 * (1 - v) carries
		    // the result past end, e.g. v = 0.5 gives about 1.05 of the way.
		    double s = (Math.Sin(v * Math.PI * (0.2 + 2.5 * v * v * v)) * Math.Pow(1 - v, 2.2) + v) * (1 + 1.2 * (1 - v));
		    return start + (end - start) * (float)s;
	    }

	    public static float EaseInQuad(float start, float end, float value){
		    return start + (end - start) * value * value;
	    }

	    public static float EaseOutQuad(float start, float end, float value){
		    // Expands to start + d * v * (2 - v). At 0.5 that is 0.75 of the way, against 0.25 for
		    // EaseInQuad.
		    return start - (end - start) * value * (value - 2);
	    }

	    public static float EaseInCubic(float start, float end, float value){
		    return start + (end - start) * value * value * value;
	    }

	    public static float EaseOutCubic(float start, float end, float value){
		    // Shifting value by -1 mirrors the cubic: 0.5 becomes -0.5, so the result is -0.125 +
		    // 1 = 0.875 of the way.
		    value--;
		    return start + (end - start) * (value * value * value + 1);
	    }

	    public static float EaseInQuart(float start, float end, float value){
		    return start + (end - start) * value * value * value * value;
	    }

	    public static float EaseOutQuart(float start, float end, float value){
		    // Same shift, but the code subtracts (v^4 - 1). At 0.5 this gives 1 - 0.0625 = 0.9375
		    // of the way.
		    value--;
		    return start - (end - start) * (value * value * value * value - 1);
	    }

	    public static float EaseInQuint(float start, float end, float value){
		    return start + (end - start) * value * value * value * value * value;
	    }

	    public static float EaseOutQuint(float start, float end, float value){
		    value--;
		    return start + (end - start) * (value * value * value * value * value + 1);
	    }

	    public static float EaseInCirc(float start, float end, float value){
		    // Follows a quarter circle. For |value| > 1 the square root of a negative number
		    // yields NaN.
		    return start - (end - start) * ((float)Math.Sqrt(1 - value * value) - 1);
	    }

	    /// <summary>
	    /// Scales how far the Back curves move below start or above end.
	    /// </summary>
	    private const float Overshoot = 1.70158f;

	    public static float EaseInBack(float start, float end, float value){
		    // At value 0.5 this is 0.25 * (2.70158 * 0.5 - 1.70158), about -0.088, so the curve
		    // first moves away from end.
		    return start + (end - start) * value * value * ((Overshoot + 1) * value - Overshoot);
	    }

	    public static float EaseOutBack(float start, float end, float value){
		    // Mirror of EaseInBack: at value 0.5 the shifted v is -0.5, giving about 1.088 of the
		    // way, past end before settling there.
		    value--;
		    return start + (end - start) * (value * value * ((Overshoot + 1) * value + Overshoot) + 1);
	    }
    }}
