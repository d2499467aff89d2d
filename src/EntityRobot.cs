/*
 * Robot that scans for players carrying items with an electronic signature every 40 live updates.
 * It uses the same scoring as the detect-electronics AI task: the sum of inventory and bag
 * signatures, divided by 1 + 2% of the distance. The nearest qualifying player is exposed through
 * the ElectronicPlayer properties. It plays an optional sound and, when the robot is idle and
 * awake, sets an investigate position and logs the hit. CopyPropertiesFromEntityClass reads the
 * range, threshold and sound from the entity class properties.
 */
using System.Collections.Generic;
using UnityEngine;

public class EntityRobot : EntityHuman
{
    private const float DefaultDetectionRange = 50f;
    private const float DefaultThreshold = 5f;
    private const int ScanIntervalTicks = 40;

    private float electronicDetectionRange = DefaultDetectionRange;
    private float electronicDetectionThreshold = DefaultThreshold;
    private string electronicScanSound = string.Empty;

    /// <summary>
    /// Starting at 0 makes the first live update scan at once.
    /// </summary>
    private int scanTickCounter = 0;
    /// <summary>
    /// The list is shared by all robots and is cleared after each scan.
    /// </summary>
    private static readonly List<Entity> tempEntityList = new List<Entity>();

    public EntityPlayer ElectronicPlayer { get; private set; }
    public float ElectronicPlayerDistance { get; private set; }
    public float ElectronicPlayerSignature { get; private set; }

    public override void CopyPropertiesFromEntityClass()
    {
        base.CopyPropertiesFromEntityClass();

        EntityClass entityClass = EntityClass.list[this.entityClass];

        if (entityClass.Properties != null)
        {
            entityClass.Properties.ParseFloat("ElectronicDetectionRange", ref electronicDetectionRange);
            entityClass.Properties.ParseFloat("ElectronicDetectionThreshold", ref electronicDetectionThreshold);
            entityClass.Properties.ParseString("ElectronicScanSound", ref electronicScanSound);
        }
    }

    public override void OnUpdateLive()
    {
        base.OnUpdateLive();

        // Throttle scanning
        if (--scanTickCounter > 0)
        {
            return;
        }

        // Clear previous detection
        ElectronicPlayer = null;
        ElectronicPlayerDistance = 0f;
        ElectronicPlayerSignature = 0f;

        // Skip if disabled
        if (electronicDetectionRange <= 0f || IsDead())
        {
            return;
        }

        scanTickCounter = ScanIntervalTicks;
        ScanForElectronics();
    }

    private void ScanForElectronics()
    {
        float closestDistance = float.MaxValue;
        EntityPlayer detectedPlayer = null;
        float detectedSignature = 0f;

        // The box query can return players outside the range at its corners; the distance test
        // below removes them.
        world.GetEntitiesInBounds(typeof(EntityPlayer), BoundsUtils.ExpandBounds(boundingBox, electronicDetectionRange, electronicDetectionRange, electronicDetectionRange), tempEntityList);

        for (int i = 0; i < tempEntityList.Count; i++)
        {
            EntityPlayer player = (EntityPlayer)tempEntityList[i];

            if (!player.IsAlive() || player.IsIgnoredByAI() || player.IsSpectator || player.IsGodMode.Value)
            {
                continue;
            }

            float distance = GetDistance(player);

            if (distance > electronicDetectionRange)
            {
                continue;
            }

            float signature = CalculatePlayerElectronicSignature(player);
            // Example: a signature of 8 at distance 10 gives a modifier of 1.2 and an effective
            // 6.67, which passes the default threshold of 5.
            float distanceModifier = 1f + (distance * 0.02f);
            float effectiveSignature = signature / distanceModifier;

            // The nearest qualifying player wins; on equal distances the player found first is
            // kept.
            if (effectiveSignature >= electronicDetectionThreshold && distance < closestDistance)
            {
                closestDistance = distance;
                detectedPlayer = player;
                detectedSignature = signature;
            }
        }

        tempEntityList.Clear();

        if (detectedPlayer != null)
        {
            ElectronicPlayer = detectedPlayer;
            ElectronicPlayerDistance = closestDistance;
            ElectronicPlayerSignature = detectedSignature;

            // Play scan sound
            if (!string.IsNullOrEmpty(electronicScanSound))
            {
                PlayOneShot(electronicScanSound, false, false, false);
            }

            // If not already investigating something, investigate the detected player
            if (!HasInvestigatePosition && !IsSleeping)
            {
                // Aim for 80% of distance, up to 20 blocks
                float investigateDistance = Mathf.Min(closestDistance * 0.8f, 20f);
                Vector3 investigatePos = detectedPlayer.GetBreadcrumbPos(investigateDistance * rand.RandomFloat);
                int investigateTime = 300; // 15 seconds

                // No position is set while one is already pending, so a scan cannot override an
                // investigation already under way.
                SetInvestigatePosition(investigatePos, investigateTime, true);
                Log.Out($"[EntityRobot] Detected electronics on {detectedPlayer.EntityName}: signature={detectedSignature:F1}, distance={closestDistance:F1}");
            }
        }
    }

    /// <summary>
    /// Adds up the signatures of every inventory slot and every bag slot.
    /// </summary>
    private float CalculatePlayerElectronicSignature(EntityPlayer player)
    {
        float totalSignature = 0f;

        // Check main inventory
        Inventory inventory = player.inventory;
        int slotCount = inventory.GetSlotCount();

        for (int i = 0; i < slotCount; i++)
        {
            ItemStack stack = inventory.GetItemStack(i);
            totalSignature += GetItemElectronicSignature(stack);
        }

        // Check backpack
        ItemStack[] bagSlots = player.bag.GetSlots();
        foreach (ItemStack stack in bagSlots)
        {
            totalSignature += GetItemElectronicSignature(stack);
        }

        return totalSignature;
    }

    private float GetItemElectronicSignature(ItemStack stack)
    {
        if (stack == null || stack.IsEmpty() || stack.count <= 0)
        {
            return 0f;
        }

        ItemClass itemClass = stack.itemValue.ItemClass;

        if (itemClass == null || itemClass.Properties == null)
        {
            return 0f;
        }

        // The value stays 0 unless ParseFloat writes one for this item's class.
        float signaturePerItem = 0f;

        // Read the item property
        itemClass.Properties.ParseFloat(ItemProps.ElectronicSignature, ref signaturePerItem);

        // Example: a stack of 4 items with signature 1.5 contributes 6.
        return signaturePerItem * stack.count;
    }
}
