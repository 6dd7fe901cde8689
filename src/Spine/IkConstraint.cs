/*
 * Position, spacing and rotation mode enums, each with explicit values starting at zero.
 */
namespace Spine {
public enum PositionMode {
	Fixed = 0, Percent = 1
}

public enum SpacingMode {
	Length = 0, Fixed = 1, Percent = 2
}

public enum RotateMode {
	Tangent = 0, Chain = 1, ChainScale = 2
}
}
