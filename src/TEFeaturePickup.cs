/*
 * Tile entity feature that gives a composite block a "take" command. Init reads the take delay,
 * the override item and its chance from the feature properties, and looks up lock and loot
 * features on the same parent. Activating "take" then checks those features and hands off to
 * BlockHelpers.TakeItemWithTimer.
 */
using System;
using UnityEngine.Scripting;

[Preserve]
public class TEFeaturePickup : TEFeatureAbs
{
    private float takeDelay = 1f;

    private string itemOverride = string.Empty;

    private float itemOverrideChance = 1f;

    private ILockable lockFeature;
    private ITileEntityLootable tileEntityLootableFeature;

    public override void Init(TileEntityComposite _parent, TileEntityFeatureData _featureData)
    {
        base.Init(_parent, _featureData);

        lockFeature = base.Parent.GetFeature<ILockable>();
        tileEntityLootableFeature = base.Parent.GetFeature<ITileEntityLootable>();

        DynamicProperties props = _featureData.Props;
        // Absent properties fall back to a delay of 1, no override item and a chance of 1.
        props.ParseFloat(BlockProps.TakeDelay, out takeDelay, 1.0f);
        props.ParseString(BlockProps.TakeItemOverride, out itemOverride, string.Empty);
        props.ParseFloat(BlockProps.TakeItemOverrideChance, out itemOverrideChance, 1.0f);
    }

    public override void InitBlockActivationCommands(Action<BlockActivationCommand, TileEntityComposite.EBlockCommandOrder, TileEntityFeatureData> _addCallback)
    {
        base.InitBlockActivationCommands(_addCallback);

        _addCallback(new BlockActivationCommand("take", "hand", _enabled: true), TileEntityComposite.EBlockCommandOrder.Normal, base.FeatureData);
    }

    public override bool OnBlockActivated(string _commandName, WorldBase _world, int _cIdx, Vector3i _blockPos, BlockValue _blockValue, EntityPlayerLocal _player)
    {
        // Any other command name, or a locked lock feature, ends handling with false.
        if (_commandName != "take" || (lockFeature != null && lockFeature.IsLocked()))
            return false;

        // A container must have been opened and emptied first; an untouched one is refused even if
        // it is empty.
        if (tileEntityLootableFeature != null && (!tileEntityLootableFeature.bTouched || !tileEntityLootableFeature.IsEmpty()))
        {
            GameManager.ShowTooltip(_player, Localization.Get("ttEmptyContainerBeforePickup"), string.Empty, "ui_denied");
            return false;
        }

        BlockHelpers.TakeItemWithTimer(_cIdx, _blockPos, _blockValue, _player, takeDelay, itemOverride, itemOverrideChance);
        return true;
    }
}
