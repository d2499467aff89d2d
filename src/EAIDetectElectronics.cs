/*
 * AI task that detects players carrying items with an electronic signature and sends the entity to
 * investigate near them. Every 40th call, CanExecute searches a box around the entity for players.
 * Each player's score is the sum of their inventory and bag signatures, divided by a factor that
 * grows with distance, and the nearest player at or above the threshold is kept in the detected*
 * fields. Start reads those fields to play the sense sound and set an investigate position on the
 * player's breadcrumb trail. Continue returns false, so the task ends right after Start and the
 * investigation continues on the entity itself. SetData can override range and threshold through
 * the "range" and "threshold" keys.
 */
using System.Collections.Generic;
using UnityEngine;

[UnityEngine.Scripting.Preserve]
public class EAIDetectElectronics : EAIBase
{
    private const float DefaultRange = 50f;
    private const float DefaultThreshold = 5f;
    private const int ScanIntervalTicks = 40;
    private const float InvestigateTimeMin = 10f;
    private const float InvestigateTimeMax = 20f;

    private float detectionRange = DefaultRange;
    private float signatureThreshold = DefaultThreshold;
    
    /// <summary>
    /// Starting at 0 makes the first CanExecute call scan at once, because the decrement gives -1.
    /// </summary>
    private int scanTicks = 0;
    
    /// <summary>
    /// The list is static, so it is shared by every instance of the task; it is cleared after each
    /// scan so it does not keep player references.
    /// </summary>
    private static readonly List<Entity> tempEntityList = new List<Entity>();
    private EntityPlayer detectedPlayer;
    private float detectedPlayerDistance;
    private float detectedPlayerSignature;

    public override void Init(EntityAlive _theEntity)
    {
        base.Init(_theEntity);
        MutexBits = 0;
    }

    public override void SetData(DictionarySave<string, string> data)
    {
        base.SetData(data);

        if (data.TryGetValue("range", out string rangeStr))
        {
            StringParsers.TryParseFloat(rangeStr, out detectionRange);
        }

        if (data.TryGetValue("threshold", out string thresholdStr))
        {
            StringParsers.TryParseFloat(thresholdStr, out signatureThreshold);
        }
    }

    public override bool CanExecute()
    {
        // Can't execute while sleeping or already investigating
        if (theEntity.IsSleeping || theEntity.HasInvestigatePosition)
        {
            return false;
        }
       
        // The counter is decremented on every call and a scan runs only once it reaches 0 or
        // below. After a scan it is reset to 40, giving one scan per 40 calls.
        if (--scanTicks > 0)
        {
            return false;
        }

        scanTicks = ScanIntervalTicks;

        // Find the closest player with electronic devices
        detectedPlayer = null;
        detectedPlayerDistance = float.MaxValue;
        detectedPlayerSignature = 0f;

        // The query covers a box expanded by the range on each axis, whose corners lie farther
        // away than the range; the distance test below removes those players.
        theEntity.world.GetEntitiesInBounds(typeof(EntityPlayer), BoundsUtils.ExpandBounds(theEntity.boundingBox, detectionRange, detectionRange, detectionRange), tempEntityList);

        for (int i = 0; i < tempEntityList.Count; i++)
        {
            EntityPlayer player = (EntityPlayer)tempEntityList[i];

            if (!player.IsAlive() || player.IsIgnoredByAI() || player.IsSpectator || player.IsGodMode.Value)
            {
                continue;
            }

            float distance = theEntity.GetDistance(player);

            if (distance > detectionRange)
            {
                continue;
            }

            float signature = CalculatePlayerElectronicSignature(player);
            // Example: a raw signature of 10 at distance 25 gives a modifier of 1.5 and an
            // effective 6.67, which passes the default threshold of 5. At distance 50 the modifier
            // is 2 and the effective value is exactly 5, which still passes.
            float distanceModifier = 1f + (distance * 0.02f);
            float effectiveSignature = signature / distanceModifier;

            // The nearest qualifying player wins, not the one with the strongest signature. On
            // equal distances the player seen first is kept.
            if (effectiveSignature >= signatureThreshold && distance < detectedPlayerDistance)
            {
                detectedPlayer = player;
                detectedPlayerDistance = distance;
                detectedPlayerSignature = signature;
            }
        }

        tempEntityList.Clear();

        return detectedPlayer != null;
    }

    /// <summary>
    /// Adds up the signatures of every inventory slot and every bag slot.
    /// </summary>
    private float CalculatePlayerElectronicSignature(EntityPlayer player)
    {
        float totalSignature = 0f;

        Inventory inventory = player.inventory;
        int slotCount = inventory.GetSlotCount();

        for (int i = 0; i < slotCount; i++)
        {
            ItemStack stack = inventory.GetItemStack(i);
            totalSignature += GetItemElectronicSignature(stack);
        }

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

        float signaturePerItem = 0f;

        // signaturePerItem starts at 0, which is the value used unless ParseFloat writes one for
        // this item's class.
        itemClass.Properties.ParseFloat(ItemProps.ElectronicSignature, ref signaturePerItem);

        // Example: a stack of 3 items with signature 2 contributes 6.
        return signaturePerItem * stack.count;
    }

    public override void Start()
    {
        if (detectedPlayer == null)
        {
            return;
        }

        theEntity.PlayOneShot(theEntity.soundSense, false, false);

        // The walk-in distance is 80% of the detection distance, capped at InvestigateTimeMax
        // (20). Example: at distance 40 the result is 32, capped to 20; the breadcrumb offset is a
        // random fraction of that.
        float investigateDistance = Mathf.Min(detectedPlayerDistance * 0.8f, InvestigateTimeMax);
        Vector3 investigatePos = detectedPlayer.GetBreadcrumbPos(investigateDistance * RandomFloat);
        // With RandomFloat in 0..1, this gives (10..20) × 20, so between 200 and 400.
        int investigateTime = (int)((InvestigateTimeMin + RandomFloat * InvestigateTimeMin) * InvestigateTimeMax);

        theEntity.SetInvestigatePosition(investigatePos, investigateTime, true);
    }

    public override bool Continue()
    {
        // Returning false ends the task after Start has set the investigate position.
        return false;
    }

    public override void Reset()
    {
        detectedPlayer = null;
        detectedPlayerDistance = float.MaxValue;
        detectedPlayerSignature = 0f;
    }

    public override string ToString()
    {
        return $"{base.ToString()}, range={detectionRange}, threshold={signatureThreshold}, detected={(detectedPlayer != null ? detectedPlayer.EntityName : "none")}";
    }
}
