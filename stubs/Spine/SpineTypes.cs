// Stand-in for Spine runtime: empty types that src/Spine names but does not declare.
namespace Spine
{
    /// <summary>
    /// Empty here, unlike spine-csharp, where Skeleton holds bones, slots and draw order.
    /// </summary>
    public class Skeleton
    {
    }

    public class ExposedList<T>
    {
    }

    public class Event
    {
    }

    public class AtlasPage
    {
    }

    public class Skin
    {
    }

    public class Slot
    {
    }

    public class RegionAttachment
    {
    }

    public class MeshAttachment
    {
    }

    public class BoundingBoxAttachment
    {
    }

    public class PathAttachment
    {
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset
    {
    }
}

namespace Spine.Unity.MeshGeneration
{
    public class SubmeshedMeshInstruction
    {
    }

    public class MeshAndMaterials
    {
    }

    public class SubmeshInstruction
    {
    }
}
