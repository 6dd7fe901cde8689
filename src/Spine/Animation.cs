/*
 * Declares the Timeline contract, whose Apply receives a skeleton, a time range, an event list, a
 * blend alpha and pose flags, and the kinds of timeline.
 */
using System.Runtime.CompilerServices;

namespace Spine {
	public interface Timeline {
		void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha, bool setupPose, bool mixingOut);
		int PropertyId { get; }
	}

	/// <summary>
	/// Values count up from Rotate = 0, so PathConstraintMix is 13, and inserting a member shifts
	/// every later value.
	/// </summary>
	enum TimelineType {
		Rotate = 0, Translate, Scale, Shear, // Bone
		Attachment, Color, Deform, Event, DrawOrder, // Slot
		IkConstraint, TransformConstraint, PathConstraintPosition, PathConstraintSpacing, PathConstraintMix // Constraint
	}
}
