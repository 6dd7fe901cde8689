/*
 * Flag enum of transform modes, where 7 combines bits 1, 2 and 4, and 6 combines bits 2 and 4.
 */
namespace Spine {
[System.Flags]
public enum TransformMode {
	Normal = 0, OnlyTranslation = 7, NoRotationOrReflection = 1, NoScale = 2, NoScaleOrReflection = 6
}
}
