/*
 * Blend modes; the implicit values run from normal 0 to screen 3.
 */
namespace Spine {
	public enum BlendMode {
		normal, additive, multiply, screen
	}
}
