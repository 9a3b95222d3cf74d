/*
 * Filter interfaces: every filter can be cleared, and two variants compute a value from a target
 * and time t. The quaternion variant also takes maxDeltaAngle.
 */
using UnityEngine;

namespace LocalUtils.AdditionalMath
{
	public interface IFilter
	{
		void Clear();
	}

	public interface IQuaterionTimeFilter : IFilter
	{
		Quaternion TimeLowPass(Quaternion target, float maxDeltaAngle, float t);
	}

	public interface IVec3TimeFilter : IFilter
	{
		Vector3 TimeLowPass(Vector3 target, float t);
	}
}
