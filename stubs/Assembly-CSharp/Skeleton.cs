// Stand-in for the game (Assembly-CSharp): type skeleton; members live in the other files of this folder.
using System;
using UnityEngine;
public class PreserveAttribute : Attribute {}
public interface IModApi { void InitMod(Mod _modInstance); }
public partial class Mod {}
public partial interface ILockable {}
public partial interface ITileEntityLootable {}
public delegate void QuestEvent_ItemValueActionEvent(ItemValue _itemValue);
public partial struct Vector2i {}
public partial struct Vector3i {}
public partial struct BlockValue {}
public partial class WorldBase {}
public partial class World : WorldBase {}
public partial class Chunk {}
public partial class GameManager : MonoBehaviour {}
public partial class DynamicProperties {}
public partial class DictionarySave<TKey, TValue> {}
public partial class PooledBinaryReader : System.IO.BinaryReader { public PooledBinaryReader(System.IO.Stream s) : base(s) {} }
public partial class PooledBinaryWriter : System.IO.BinaryWriter { public PooledBinaryWriter(System.IO.Stream s) : base(s) {} }
public enum StreamModeRead { Persistency, FromServer, FromClient }
public enum StreamModeWrite { Persistency, ToServer, ToClient }
public abstract partial class NetPackage {}
public abstract partial class ConsoleCmdAbstract {}
public partial class CommandSenderInfo {}
public partial class Block {}
public partial class BlockActivationCommand {}
public partial class BlockLoot : Block {}
public partial class BlockSecureLoot : BlockLoot {}
public partial class BlockSecureLootSigned : BlockSecureLoot {}
public partial class BlockDoor : BlockSecure {}
public partial class BlockDoorSecure : BlockDoor {}
public partial class BlockSecure : Block {}
public partial class BlockLight : Block {}
public partial class BlockGameEvent : Block {}
public partial class BlockSleeper : Block {}
public partial class BlockShape {}
public partial class BlockShapeModelEntity : BlockShape {}
public partial class BlockPlacement {}
public partial class TileEntity {}
public partial class TileEntityLootContainer : TileEntity {}
public partial class TileEntitySecureDoor : TileEntity {}
public partial class TileEntityCollector : TileEntity {}
public partial class TileEntityComposite : TileEntity {}
public partial class TileEntityLight : TileEntity {}
public partial class TileEntityFeatureData {}
public abstract partial class TEFeatureAbs {}
/// <summary>
/// This stub lists only some of the game's tile entity types.
/// </summary>
public enum TileEntityType { None, Loot, SecureDoor, Light, Collector, Composite }
public partial class Entity : MonoBehaviour {}
public partial class EntityAlive : Entity {}
public partial class EntityPlayer : EntityAlive {}
public partial class EntityPlayerLocal : EntityPlayer {}
public partial class EntityEnemy : EntityAlive {}
public partial class EntityEnemyAnimal : EntityEnemy {}
public partial class EntityHuman : EntityEnemy {}
public partial class EntityVehicle : Entity {}
public partial class EModelBase : MonoBehaviour {}
public partial class AvatarController : MonoBehaviour {}
public partial class AvatarZombieController : AvatarController {}
public partial class AnimationEventBridge : MonoBehaviour {}
public partial class EAIBase {}
public partial class EAIBreakBlock : EAIBase {}
public enum EnumBodyPartHit { None, Torso, Head, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg }
public partial class Inventory {}
public partial class ItemValue {}
public partial class ItemStack {}
public partial class ItemInventoryData {}
public partial class ItemAction {}
public partial class ItemActionAttack : ItemAction {}
public partial class ItemActionRanged : ItemActionAttack {}
public partial class ItemActionLauncher : ItemActionRanged {}
public partial class ItemActionMelee : ItemActionAttack {}
public partial class ItemActionMakeFertile : ItemAction {}
public partial class ItemActionOpenBundle : ItemAction {}
public partial class ItemActionData {}
public partial class ItemActionAttackData : ItemActionData {}
public partial class WorldRayHitInfo {}
public partial class MinEventParams {}
/// <summary>
/// This stub holds only six of the game's many event trigger types.
/// </summary>
public enum MinEventTypes { onSelfPrimaryActionStart, onSelfBuffStart, onSelfBuffUpdate, onSelfBuffRemove, onSelfInventoryChanged, onSelfInspectingTrigger }
public abstract partial class MinEventActionBase {}
public abstract partial class MinEventActionTargetedBase : MinEventActionBase {}
public partial class MinEventActionAttachParticleEffectToEntity : MinEventActionTargetedBase {}
public abstract partial class RequirementBase {}
public abstract partial class TargetedCompareRequirementBase : RequirementBase {}
public partial class AIWanderingHordeSpawner {}
public partial class AIDirectorBloodMoonComponent {}
public partial class AIDirectorBloodMoonParty {}
public partial class SleeperVolume {}
public partial class WallVolume {}
public partial class Prefab {}
public partial class TraderArea {}
public partial class TradersFromXml {}
public partial class Explosion {}
public partial class Progression {}
public partial class PhysicsBodyInstance {}
public partial class VPEngine {}
public partial class XUi : MonoBehaviour {}
public partial class XUiController {}
public partial class XUiC_ChallengeEntryDescriptionWindow : XUiController {}
public partial class XUiC_HUDStatBar : XUiController {}
public partial class XUiC_LightEditor : XUiController {}
public partial class XUiC_MainMenu : XUiController {}
public partial class XUiC_SkillCraftingInfoWindow : XUiController {}
public partial class XUiC_ToolbeltWindow : XUiController {}
public partial class PlayerMoveController : MonoBehaviour {}
public partial class PlayerActionData {}
public partial class MainMenuMono : MonoBehaviour {}
public partial class BackgroundMusicMono : MonoBehaviour {}
public partial class EnvironmentAudioManager : MonoBehaviour {}
public partial class WeatherManager : MonoBehaviour {}
public partial class NM_Wind : MonoBehaviour {}
public partial class AudioObject {}
namespace InControl { public partial class PlayerAction {} public partial class PlayerActionSet {} public enum Key { None, Minus, Equals } }
namespace DynamicMusic { public partial class PlayerTracker {} }
namespace Challenges { public abstract partial class BaseChallengeObjective {} public enum ChallengeObjectiveType { Craft, Gather } }
