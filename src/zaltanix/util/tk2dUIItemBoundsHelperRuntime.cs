/*
 * Measures the mesh bounds of a transform hierarchy in the local space of a root transform. It
 * then resizes a tk2dUIItem's box or sphere collider to fit those bounds. The recursive helper
 * walks the hierarchy, transforms the eight corners of each mesh's bounds into root space, and
 * widens a shared two-element min/max array. The wrapper turns that array into a Bounds.
 */
using UnityEngine;
using System.Collections.Generic;

namespace zaltanix.util
{
	public static class tk2dUIItemBoundsHelperRuntime
	{
		static readonly Vector3[] boxExtents = {
			new Vector3(-1.0f, -1.0f, -1.0f),
			new Vector3( 1.0f, -1.0f, -1.0f),
			new Vector3(-1.0f, 1.0f, -1.0f),
			new Vector3( 1.0f, 1.0f, -1.0f),
			new Vector3(-1.0f,-1.0f, 1.0f),
			new Vector3( 1.0f,-1.0f, 1.0f),
			new Vector3(-1.0f, 1.0f, 1.0f),
			new Vector3( 1.0f,  1.0f,  1.0f)
        };
		
        private static void GetRendererBoundsInChildren(Matrix4x4 rootWorldToLocal, Vector3[] minMax, HashSet<Transform> ignoreItems, Transform t, bool includeAllChildren)
        {
            // An ignored transform skips both its own mesh and its whole subtree.
            if (!ignoreItems.Contains(t))
            {
                MeshFilter meshFilter = t.GetComponent<MeshFilter>();
				
				if (meshFilter != null && meshFilter.sharedMesh != null)
				{
					Bounds localBounds = meshFilter.sharedMesh.bounds;
					
	                Matrix4x4 localToRoot = rootWorldToLocal * t.localToWorldMatrix;
	                
					for (int x = 0; x < 8; ++x)
					{
	                	// Each boxExtents row picks one corner. For example, center (0,0,0),
	                	// extents (2,1,0.5) and row (1,-1,1) give (2,-1,0.5).
	                	Vector3 localPoint = localBounds.center + Vector3.Scale(localBounds.extents, boxExtents[x]);
	                	Vector3 rootPoint = localToRoot.MultiplyPoint(localPoint);	
	                	
	                	minMax[0] = Vector3.Min(minMax[0], rootPoint);
	                    minMax[1] = Vector3.Max(minMax[1], rootPoint);
					}
	            }
				
                // recurse over children, children who has colliders are not included
                for (int i = 0; i < t.childCount; ++i) {
                    Transform childTransform = t.GetChild(i);
                    // When includeAllChildren is false, a child with its own collider is left out
                    // along with all of its descendants.
                    if (!includeAllChildren && childTransform.collider != null) {
                        continue;
                    }
                    GetRendererBoundsInChildren(rootWorldToLocal, minMax, ignoreItems, childTransform, includeAllChildren);
                }
            }
        }
											 
        private static Bounds GetRendererBoundsInChildren(Transform root, HashSet<Transform> ignoreItems, Transform transform, bool includeAllChildren)
        {
            Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);

            Vector3[] minMax = new []{ min, max };

            GetRendererBoundsInChildren(root.worldToLocalMatrix, minMax, ignoreItems, transform, includeAllChildren);

            Bounds result = new Bounds();
			
            // If no mesh was found, the extremes stay at their start values and an empty Bounds is
            // returned, with zero center and zero size.
            if (minMax[0] != min && minMax[1] != max)
                result.SetMinMax(minMax[0], minMax[1]);
            
			return result;
        }

		public static Bounds GetRendererBoundsInChildren(Transform root, Transform transform)
		{
			return GetRendererBoundsInChildren(root, new HashSet<Transform>(), transform, true);
		}

		public static void FixColliderBounds(tk2dUIItem item){
			HashSet<Transform> ignoreTransforms = new HashSet<Transform>(item.editorIgnoreBounds);
			
			Transform hostTransform = item.transform;
			var fixRef = item.collider;
			
			// Measure without children, included children will be added below
			Bounds newBounds = GetRendererBoundsInChildren(hostTransform, ignoreTransforms, hostTransform, false);
			
			foreach (var et in item.editorExtraBounds) {
				if (et != null) {
					Bounds b = GetRendererBoundsInChildren(hostTransform, ignoreTransforms, et, false);
					// An extra transform that yields no mesh gives zero size and is not merged.
					if (b.size != Vector3.zero) {
						newBounds.Encapsulate(b);
					}
				}
			}
			
			BoxCollider box = fixRef as BoxCollider;
            if (box != null) {
                // The box keeps its own depth and z center, so only x and y follow the meshes.
                newBounds.size = new Vector3(newBounds.size.x, newBounds.size.y, box.size.z);
                newBounds.center = new Vector3(newBounds.center.x, newBounds.center.y, box.center.z);
			
	            box.size = newBounds.size;
	            box.center = newBounds.center;
			}
			SphereCollider sphere = fixRef as SphereCollider;
			if (sphere != null) {
				sphere.center = new Vector3(newBounds.center.x, newBounds.center.y, 0.0f);
				// The radius covers the larger of width and height, so a 4 by 2 area gives a
				// radius of 2. The center's z is fixed at 0.
				sphere.radius = 0.5f * Mathf.Max(newBounds.size.x, newBounds.size.y);
			}
		}
		
    }
}
