using System;

namespace Spine {
/// <summary>
/// Bounding box and path loaders get no path argument, unlike region and mesh.
/// </summary>
public interface AttachmentLoader {
	/// <returns>May be null to not load an attachment.</returns>
	RegionAttachment NewRegionAttachment (Skin skin, String name, String path);

	/// <returns>May be null to not load an attachment.</returns>
	MeshAttachment NewMeshAttachment (Skin skin, String name, String path);

	/// <returns>May be null to not load an attachment.</returns>
	BoundingBoxAttachment NewBoundingBoxAttachment (Skin skin, String name);

	/// <returns>May be null to not load an attachment.</returns>
	PathAttachment NewPathAttachment (Skin skin, String name);
}

/// <summary>
/// Linkedmesh has no loader method of its own above.
/// </summary>
public enum AttachmentType {
	Region, Boundingbox, Mesh, Linkedmesh, Path
}
}
