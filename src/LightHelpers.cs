/*
 * Checks each child in turn, keeping that child's own LightLOD or, failing that, one found under
 * the transform. Returns true only if the last one kept has a light.
 */
using UnityEngine;

public static class LightHelpers
{
    public static bool HasLightComponents(Transform _transform)
	{
		LightLOD lightLOD = null;
		foreach (Transform child in _transform)
		{
			if (!child.TryGetComponent<LightLOD>(out lightLOD))
			{
                lightLOD = _transform.GetComponentInChildren<LightLOD>();
			}
		}
		return lightLOD != null && lightLOD.GetLight() != null;
	}
}
