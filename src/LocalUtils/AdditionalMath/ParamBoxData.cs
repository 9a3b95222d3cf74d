using System.Collections.Generic;
using ProtoBuf;

namespace LocalUtils.AdditionalMath
{
	/// <summary>
	/// A skill's area: type 1 circle (radius), 2 sector (angle, rotation, radius), 3 and 4
	/// rectangle (length, width), 5 half circle (radius), 6 quarter circle (radius).
	/// </summary>
	[ProtoContract]
	public sealed class ParamBoxData
	{
		[ProtoMember(1, IsRequired = true)]
		public int type;

		[ProtoMember(2)]
		public List<float> param = new List<float>();

		public static ParamBoxData Create(ParamBoxData src)
		{
			if (src == null)
			{
				return null;
			}
			ParamBoxData ret = new ParamBoxData();
			ret.type = src.type;
			ret.param.AddRange(src.param);
			return ret;
		}

		public RangeBox2D CreateRangeBox()
		{
			switch (type)
			{
				case 1:
					return new Circle2D(param[0]);
				case 2:
					return new Sector2D(param[0], param[1], param[2]);
				case 3:
				case 4:
					return new Rectangle2D(param[0], param[1]);
				case 5:
					return new Sector2D(180f, 0f, param[0]);
				case 6:
					return new Sector2D(90f, 0f, param[0]);
			}
			return null;
		}
	}
}
