/*
 * Names the two dismemberment property keys as shared string constants.
 */
namespace Properties
{
    public static class Dismemberment
    {
        public static readonly string Sound = "DismemberSound";

        public static readonly string UsePrefabs = "DismemberUsePrefabs";
    }
}
