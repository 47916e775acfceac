/*
 * Contract for animated skeletons: exposes the Skeleton, LateUpdate, and three bone-update events,
 * each handed a SkeletonRenderer.
 */
using UnityEngine;
using Spine;

public delegate void UpdateBonesDelegate(SkeletonRenderer skeletonRenderer);

public interface ISkeletonAnimation
{
    event UpdateBonesDelegate UpdateLocal;
    event UpdateBonesDelegate UpdateWorld;
    event UpdateBonesDelegate UpdateComplete;
    
    void LateUpdate();
    Skeleton Skeleton { get; }
}
