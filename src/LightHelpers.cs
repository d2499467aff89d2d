using UnityEngine;

public static class LightHelpers
{
    public static bool HasLightComponents(Transform _transform)
	{
		LightLOD componentInChildren = null;
		foreach (Transform obj in _transform)
		{
			if (!obj.TryGetComponent<LightLOD>(out componentInChildren))
			{
                componentInChildren = _transform.GetComponentInChildren<LightLOD>();
			}
		}
		return componentInChildren != null && componentInChildren.GetLight() != null;
	}
}
