/*
 * Declares the hook that loads and unloads atlas page textures, plus enums for texture filtering,
 * wrapping and pixel format.
 */
using System;

namespace Spine {
public interface TextureLoader {
	void Load (AtlasPage page, String path);
	void Unload (Object texture);
}

public enum TextureFilter {
	Nearest, Linear, MipMap, MipMapNearestNearest, MipMapLinearNearest, MipMapNearestLinear, MipMapLinearLinear
}

public enum TextureWrap {
	MirroredRepeat, ClampToEdge, Repeat
}

public enum Format {
	Alpha, Intensity, LuminanceAlpha, RGB565, RGBA4444, RGB888, RGBA8888
}
}
