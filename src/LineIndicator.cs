/*
 * Keeps a LineRenderer's far point at the distance a forward raycast from the projectile joint
 * travels before it hits a non-ignored collider, capped at maxDistance. Start takes the joint from
 * the held item's first action when that is a launcher, and otherwise uses the transform of a
 * LineRenderer under the entity root.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class LineIndicator : MonoBehaviour
{
	[SerializeField]
	private float maxDistance = 100f;

	[SerializeField]
	private LineRenderer lineIndicator;

	[SerializeField]
	private List<Collider> ignoredColliders;

	private EntityAlive entityAlive;

    private Transform projectileJoint;

    private Vector3 linePosition = Vector3.zero;

	private void Start()
	{
        entityAlive = transform.GetComponentInParent<EntityAlive>();

        ItemActionLauncher.ItemActionDataLauncher itemActionDataLauncher = entityAlive.inventory.holdingItemData.actionData[0] as ItemActionLauncher.ItemActionDataLauncher;
        if (itemActionDataLauncher != null)
		{
            projectileJoint = itemActionDataLauncher.projectileJointT;
		}
		else
		{
            projectileJoint = entityAlive.RootTransform.GetComponentInChildren<LineRenderer>().transform;
		}
    }

	private void Update()
	{
		if (lineIndicator == null || !lineIndicator.enabled)
		{
			return;
		}

        // Only the z of point 1 changes. A hit at 12.5 sets it to 12.5, while no hit or an ignored
        // collider sets it to 100 with the default maxDistance.
        if (Physics.Raycast(projectileJoint.position, projectileJoint.forward,  out RaycastHit hitInfo, maxDistance) && !ignoredColliders.Contains(hitInfo.collider))
        {
            linePosition = lineIndicator.GetPosition(1);
            linePosition.z = hitInfo.distance;

            lineIndicator.SetPosition(1, linePosition);
        }
        else
        {
            linePosition = lineIndicator.GetPosition(1);
            linePosition.z = maxDistance;

            lineIndicator.SetPosition(1, linePosition);
        }
    }
}
