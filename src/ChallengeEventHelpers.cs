/// <summary>
/// Static relay that raises OpenBundle with an item value; Cleanup drops every subscriber at once.
/// </summary>
public static class ChallengeEventHelpers
{
    public static event QuestEvent_ItemValueActionEvent OpenBundle;

    public static void OpenedBundle(ItemValue newValue)
    {
        OpenBundle?.Invoke(newValue);
    }

    public static void Cleanup()
    {
        OpenBundle = null;
    }
}
