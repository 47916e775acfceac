/*
 * Attachment kinds; the implicit values run from region 0 to skinnedmesh 3.
 */
namespace Spine {
	public enum AttachmentType {
		region, boundingbox, mesh, skinnedmesh
	}
}
