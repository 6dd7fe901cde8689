/*
 * Enumeration assigning tags 1 to 7 to JSON node kinds.
 */
using System;

namespace Bone2D
{
	public enum JSONBinaryTag
	{
		Array = 1,
		Class = 2,
		Value = 3,
		IntValue = 4,
		DoubleValue = 5,
		BoolValue = 6,
		FloatValue = 7,
	}

}
