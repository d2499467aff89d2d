/*
 * Looks up a component near a transform, first in the transform and its descendants, then up
 * through its ancestors, and returns the first match or null. The Try variants run the same
 * two-step search and report whether anything was found. Each comes in a Type-based and a generic
 * form.
 */
using UnityEngine;

public static class Helpers
{
    public static Component FindComponent(System.Type _type, Transform _transform, bool _searchInactive = false)
    {
        Component component = _transform.GetComponentInChildren(_type, _searchInactive);
        if (component == null)
        {
            // Reached only when no descendant matched; the optional flag decides whether inactive
            // objects count in either search.
            component = _transform.GetComponentInParent(_type, _searchInactive);
        }
        return component;
    }
    
    public static T FindComponent<T>(Transform _transform, bool _searchInactive = false) where T : Component
    {
        T component = _transform.GetComponentInChildren<T>(_searchInactive);
        if (component == null)
        {
            component = _transform.GetComponentInParent<T>(_searchInactive);
        }

        return component;
    }

    public static bool TryFindComponent(System.Type _type, Transform _transform, out Component _component, bool _searchInactive = false)
    {
        _component = _transform.GetComponentInChildren(_type, _searchInactive);
        if (_component == null)
        {
            _component = _transform.GetComponentInParent(_type, _searchInactive);
        }
        return _component != null;
    }
    
    public static bool TryFindComponent<T>(Transform _transform, out T _component, bool _searchInactive = false) where T : Component
    {
        _component = _transform.GetComponentInChildren<T>(_searchInactive);
        if (_component == null)
        {
            _component = _transform.GetComponentInParent<T>(_searchInactive);
        }
        return _component != null;
    }
}
