/*
 * Harmony postfix on the TileEntityCollector(Chunk) constructor that sets each new collector's
 * container size to 5 by 2 after the constructor has run.
 */
using HarmonyLib;
using System;
[HarmonyPatch(typeof(TileEntityCollector))]
[HarmonyPatch(MethodType.Constructor)]
[HarmonyPatch(new Type[] { typeof(Chunk) })]
public class DewCollectorContainerSize_Patch
{
    public static void Postfix(TileEntityCollector __instance)
    {
        __instance.containerSize = new Vector2i(5, 2);
    }
}
