/*
 * Contract for an animated skeleton raising three bone-update events, each handler receiving the
 * animated object itself.
 */
using UnityEngine;

namespace Spine.Unity {
	public interface ISkeletonAnimation {
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;
		void LateUpdate ();
		Skeleton Skeleton { get; }
	}

	public delegate void UpdateBonesDelegate (ISkeletonAnimation animated);

}
