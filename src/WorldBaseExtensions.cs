/*
 * Finds the trader area containing a position. It searches the trader areas of the first chunk
 * cluster's dynamic prefab decorator and skips null entries. It returns the first area whose
 * IsWithin check passes, or null when the list is null or no area matches.
 */
using UnityEngine;
public static class WorldBaseExtensions
{
    public static TraderArea GetTraderAreaAtExt(this WorldBase world, Vector3i posWithin)
    {
        DynamicPrefabDecorator dynamicPrefabDecorator = world.ChunkClusters[0].ChunkProvider.GetDynamicPrefabDecorator();

        if (dynamicPrefabDecorator.GetTraderAreas() != null)
        {
            for (int i = 0; i < dynamicPrefabDecorator.GetTraderAreas().Count; i++)
            {
                if (dynamicPrefabDecorator.GetTraderAreas()[i] != null && dynamicPrefabDecorator.GetTraderAreas()[i].IsWithin(posWithin))
                {
                    return dynamicPrefabDecorator.GetTraderAreas()[i];
                }
            }
        }

        return null;
    }
}
