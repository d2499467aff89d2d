/*
 * Counts openings of bundles of one named item toward a challenge. The name comes from the item
 * attribute. The hook methods attach and detach a handler on ChallengeEventHelpers.OpenBundle, and
 * that handler adds one per matching opening and checks completion. Write and Read keep the name
 * and MaxCount after the base fields.
 */
using System.IO;
using System.Xml.Linq;

namespace Challenges
{
    // Challenge objective (type 200): counts the bundles of one item opened while its challenge is active.
    public class ChallengeObjectiveOpenBundle : BaseChallengeObjective
    {
        public string itemName = "";

        public override ChallengeObjectiveType ObjectiveType => (ChallengeObjectiveType)200;

        public override string DescriptionText => $"Open {itemName}";

        public override void ParseElement(XElement e)
        {
            base.ParseElement(e);
            if (e.HasAttribute("item"))
            {
                itemName = e.GetAttribute("item");
            }
        }

        public override void HandleAddHooks()
        {
            // Removing first keeps a repeated add from subscribing the handler twice, which would
            // count each opening twice.
            ChallengeEventHelpers.OpenBundle -= Current_OpenBundle;
            ChallengeEventHelpers.OpenBundle += Current_OpenBundle;
        }

        public override void HandleRemoveHooks()
        {
            ChallengeEventHelpers.OpenBundle -= Current_OpenBundle;
        }

        private void Current_OpenBundle(ItemValue _itemValue)
        {
            if (Complete || Owner == null || !Owner.IsActive || _itemValue?.ItemClass?.Name != itemName)
            {
                return;
            }
            Current++;
            CheckObjectiveComplete();
        }

        public override void Read(byte _currentVersion, BinaryReader _br)
        {
            base.Read(_currentVersion, _br);
            // Read must follow Write's order: name, then MaxCount.
            itemName = _br.ReadString();
            MaxCount = _br.ReadInt32();
        }

        public override void Write(BinaryWriter _bw)
        {
            base.Write(_bw);
            _bw.Write(itemName);
            _bw.Write(MaxCount);
        }
    }
}
