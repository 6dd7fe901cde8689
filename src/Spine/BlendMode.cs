/*
 * Enumerates four blend modes, named in lowercase, counting from zero.
 */
namespace Spine {
public enum BlendMode {
	normal, additive, multiply, screen
}
}
